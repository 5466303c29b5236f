/*
 * Imports QueryJoin entities from XML, adding two string attributes (NavigationProperty and
 * TargetElementFullName) and one reference (ContextStereoType) on top of the shared element import
 * logic reached through context.IElementImportInstance. Nearly every method calls that instance
 * first and then deals with the QueryJoin-specific members, so base element data is handled before
 * the join's own fields. A missing attribute is treated as an empty string when attributes are
 * parsed, updated and compared, so the three steps stay consistent. ContextStereoType values are
 * old ids that are mapped to new stereotypes through context.IStereoTypeImportInstance. The
 * NHibernate session is used to read revisions for change detection and to register deleted joins
 * before import.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System.Collections.Generic;
    using System;
    using System.Xml;

    /// <summary>
    /// Import handler for QueryJoin, specialising EntityImportBase with ImportContext; it holds no
    /// state of its own and reads everything from the context passed to each call.
    /// </summary>
    public class QueryJoinImport : EntityImportBase<QueryJoin, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(QueryJoin entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // QueryJoin adds no required references of its own, so only the delegated result
            // matters.
            RequiredReferencesState state = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            // Every state other than MissingReferenceAttribute is reported as Completed, whatever
            // the delegated call returned.
            if (state == RequiredReferencesState.MissingReferenceAttribute)
            {
                return RequiredReferencesState.MissingReferenceAttribute;
            }

            return RequiredReferencesState.Completed;
        }

        public override void UpdateAttributes(QueryJoin entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Base element attributes are applied before the two join-specific ones.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // The ignore list is built once per call; ExecuteAttributeMerge checks each attribute
            // name against it to decide whether that attribute may be overwritten.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("NavigationProperty", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("NavigationProperty"))
                {
                    entity.NavigationProperty = attributes["NavigationProperty"];
                }
                else
                {
                    // When the attribute is absent the stored value is cleared, not kept; for
                    // example, a stored "Orders" becomes "" if the incoming element has no
                    // NavigationProperty.
                    entity.NavigationProperty = String.Empty;
                }
            }

            if (this.ExecuteAttributeMerge("TargetElementFullName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TargetElementFullName"))
                {
                    entity.TargetElementFullName = attributes["TargetElementFullName"];
                }
                else
                {
                    // Same absent-means-empty rule as NavigationProperty.
                    entity.TargetElementFullName = String.Empty;
                }
            }
        }

        public override void ReadFileStreamReference(QueryJoin entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(QueryJoin entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(QueryJoin entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // Base references are resolved first; ContextStereoType is handled only afterwards.
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
            if (references.ContainsKey("ContextStereoType"))
            {
                string associationOldRef = references["ContextStereoType"];
                // A null value under the key leaves the property as it is, and removeReferences is
                // not consulted in that case.
                if (associationOldRef != null)
                {
                    // Translates the id from the imported file into the stereotype already created
                    // in the target.
                    IStereoType stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(associationOldRef, context);
                    if (stereoType != null)
                    {
                        entity.ContextStereoType = stereoType;
                        return;
                    }

                    // When the stereotype cannot be found yet, the missing reference is recorded
                    // against this entity and property name, and the current value is left
                    // unchanged.
                    context.AddMissingReferenceAttribute(associationOldRef, entity, oldId, "ContextStereoType");
                    return;
                }
            }
            else if (removeReferences)
            {
                // The reference is cleared only when the key is absent and the caller asked for
                // references to be removed.
                entity.ContextStereoType = null;
            }
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The delegated merge runs first; Merged and NotSupported end the decision at once.
            ChildMergeState state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (state == ChildMergeState.Merged || state == ChildMergeState.NotSupported)
            {
                return state;
            }
            else if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // Child elements outside the configured entities namespace are never merged here.
                return ChildMergeState.NotMerged;
            }

            // An entities-namespace child must carry a type name or the import fails; even with a
            // name, no QueryJoin-specific child is merged, so the result is still NotMerged.
            string type = this.GetEntityTypeName(xmlReader);
            if (type == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.NotMerged;
        }

        public override void SetParent(QueryJoin entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Parent, identifier and stub handling from here on is passed unchanged to the element
            // import instance.
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(QueryJoin entity, String uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override String GetUuid(QueryJoin entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(QueryJoin entity, String ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override String GetOuid(QueryJoin entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(QueryJoin entity, String cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override String GetCuid(QueryJoin entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(QueryJoin entity, Boolean value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(String localName, ImportContext context)
        {
            // Only the element import instance decides which local names count as XMI child
            // elements.
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            return false;
        }

        public override bool CheckForModificationsOnTarget(QueryJoin entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up this entity's revision recorded at the merge replication point.
            QueryJoinRevision currentEntityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            // A revision whose EntityVersion is below the current Version means the target changed
            // after that point; for example, revision version 3 against entity version 5 returns
            // true. With no revision at that point the result is false.
            if (currentEntityRevision != null && currentEntityRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(QueryJoin entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Applies the same rules as UpdateAttributes, so an absent attribute equals an empty
            // stored value. For example, stored "" with no attribute is equal, but stored "A" with
            // no attribute is not.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("NavigationProperty", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("NavigationProperty"))
                {
                    if (entity.NavigationProperty != attributes["NavigationProperty"])
                    {
                        return false;
                    }
                }
                else if (entity.NavigationProperty != string.Empty)
                {
                    return false;
                }
            }

            if (this.ExecuteAttributeMerge("TargetElementFullName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TargetElementFullName"))
                {
                    if (entity.TargetElementFullName != attributes["TargetElementFullName"])
                    {
                        return false;
                    }
                }
                else if (entity.TargetElementFullName != string.Empty)
                {
                    return false;
                }
            }

            // Join-specific attributes are compared first, so a difference there returns false
            // before the base comparison runs.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }
        public override ComparisionState CheckEqualityOnReferences(QueryJoin entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ContextStereoType"))
            {
                // A reference in the input while the entity has none is NotEqual; this is checked
                // before any id lookup.
                if (entity.ContextStereoType == null)
                {
                    return ComparisionState.NotEqual;
                }

                string associationOldRef = references["ContextStereoType"];
                // A null value skips the comparison and falls through to the base reference check.
                if (associationOldRef != null)
                {
                    IStereoType stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(associationOldRef, context);
                    // An unresolved old id gives MissingReferencedElement rather than NotEqual,
                    // which separates "not imported yet" from "different".
                    if (stereoType == null)
                    {
                        return ComparisionState.MissingReferencedElement;
                    }
                    else if (entity.ContextStereoType.Id != stereoType.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else if (entity.ContextStereoType != null)
            {
                // No reference in the input while the entity still has one is NotEqual.
                return ComparisionState.NotEqual;
            }
            // Base references are checked only after ContextStereoType matched; any state other
            // than Equal is returned unchanged.
            ComparisionState state = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (state != ComparisionState.Equal)
            {
                return state;
            }

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(QueryJoin entity, XmlReader reader, ImportContext context)
        {
            // No file-stream data is specific to QueryJoin, so both file-stream checks simply pass
            // on the base result.
            ComparisionState state = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (state != ComparisionState.Equal)
            {
                return state;
            }

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(QueryJoin entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Base attributes are copied first; Dictionary.Add throws ArgumentException if the
            // base result already contains one of the two join-specific keys.
            Dictionary<string, string> parsedAttributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> parsed in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                parsedAttributes.Add(parsed.Key, parsed.Value);
            }
            if (xmlAttributes.ContainsKey("NavigationProperty"))
            {
                parsedAttributes.Add("NavigationProperty", xmlAttributes["NavigationProperty"]);
            }
            else
            {
                // Both join attributes are always present in the result and default to an empty
                // string, which is what UpdateAttributes and CheckEqualityOnAttributes expect.
                parsedAttributes.Add("NavigationProperty", string.Empty);
            }
            if (xmlAttributes.ContainsKey("TargetElementFullName"))
            {
                parsedAttributes.Add("TargetElementFullName", xmlAttributes["TargetElementFullName"]);
            }
            else
            {
                parsedAttributes.Add("TargetElementFullName", string.Empty);
            }
            return parsedAttributes;
        }
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> parsed = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                parsed.Add(pair.Key, pair.Value);
            }
            // Unlike the attributes, ContextStereoType is added only when present, so
            // UpdateReferences and CheckEqualityOnReferences can tell an absent reference apart
            // from one that is set.
            if (xmlReferences.ContainsKey("ContextStereoType"))
            {
                parsed.Add("ContextStereoType", xmlReferences["ContextStereoType"]);
            }
            return parsed;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // value starts as null; on the delegated path it holds whatever the base call wrote.
            value = null;
            if (attributeName == "NavigationProperty")
            {
                // The join attributes are plain strings, so the raw XML value is returned without
                // conversion.
                value = attributeValue;
                return true;
            }
            else if (attributeName == "TargetElementFullName")
            {
                value = attributeValue;
                return true;
            }
            else if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }

        public override long GetLastRevisionId(QueryJoin entity, ImportContext context)
        {
            // Uses the revision point id of the newest revision, and falls back to the base
            // implementation when the entity has no revision.
            QueryJoinRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.QueryJoinRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted joins are collected only for imports other than NewCopyImport and only while
            // no conflict resolution mode has been chosen.
            if (context.Configuration.ImportMode != ImportMode.NewCopyImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Undefined)
            {
                // The extension method is called with a null first argument and is scoped to the
                // target project by its uuid.
                foreach (QueryJoinRevision deletedEntity in QueryJoinRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Each deleted revision is identified by its QueryJoin id and revision point
                    // id; the three identifier strings are left empty.
                    var queryEntityImportIdentifier = new EntityRevisionImportIdentifier(typeof(QueryJoin), deletedEntity.QueryJoinId, String.Empty, String.Empty, String.Empty, deletedEntity.QueryJoinRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(queryEntityImportIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Base reference names come first and ContextStereoType is added last; as an iterator,
            // the base call runs only when the sequence is enumerated.
            foreach (string reference in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return reference;
            }

            yield return "ContextStereoType";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Unlike GetReferenceNames, the join-specific attribute names come before the base
            // names.
            yield return "NavigationProperty";

            yield return "TargetElementFullName";

            foreach (string reference in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return reference;
            }
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // QueryJoin contributes no single-child collections beyond those of the base element.
            foreach (string singleChildCollection in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return singleChildCollection;
            }
        }

        public override void ResetRequiredReferences(QueryJoin entity, ImportContext context)
        {
            // There are no join-specific required references to reset, so only the base reset
            // runs.
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
