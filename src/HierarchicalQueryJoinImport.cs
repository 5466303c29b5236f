/*
 * Reads hierarchical query join entities from an XML import stream and merges them into existing
 * entities or creates new ones through the shared import base. Four string attributes are copied
 * onto the entity, or reset to defaults when absent, and the equality check applies the same
 * defaults so that "equal" means an update would change nothing. Two stereotype references are
 * resolved through the stereotype importer's old-to-new id lookup, and ids that cannot yet be
 * resolved are recorded in the import context. Child joins nested under "QueryJoins" go through
 * this same importer again, so a join tree of any depth is handled. Revision history supplies
 * conflict detection, the last revision point and, in interactive mode, the list of deleted joins.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Entity importer for a join node that can hang under a query or under another join; most
    /// overrides are driven by the base class with a shared ImportContext.
    /// </summary>
    public class HierarchicalQueryJoinImport : EntityImportBase<HierarchicalQueryJoin, ImportContext>
    {
        /// <summary>
        /// The entity has no references that must be resolved before it exists, so it always
        /// reports Complete and never waits on other entities.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(HierarchicalQueryJoin entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// For each of the four attributes that is not on the ignore list, the value is copied when
        /// the key exists and reset to a default when it does not. The first two default to an
        /// empty string and the last two to null; for example, a dictionary without
        /// "SourceArtifactPropertyName" sets that property to null.
        /// </summary>
        public override void UpdateAttributes(HierarchicalQueryJoin entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore list is fetched once and is passed to ExecuteAttributeMerge for each
            // attribute name below.
            IList<string> neglectAttributes = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("NavigationProperty", neglectAttributes))
            {
                if (attributes.ContainsKey("NavigationProperty"))
                {
                    entity.NavigationProperty = attributes["NavigationProperty"];
                }
                else
                {
                    // Empty string rather than null keeps this default the same as the one
                    // GetAttributes inserts and the one CheckEqualityOnAttributes compares
                    // against.
                    entity.NavigationProperty = string.Empty;
                }
            }

            if (ExecuteAttributeMerge("EntityOrWrapperTypeFullName", neglectAttributes))
            {
                if (attributes.ContainsKey("EntityOrWrapperTypeFullName"))
                {
                    entity.EntityOrWrapperTypeFullName = attributes["EntityOrWrapperTypeFullName"];
                }
                else
                {
                    entity.EntityOrWrapperTypeFullName = string.Empty;
                }
            }

            if (ExecuteAttributeMerge("SourceArtifactPropertyName", neglectAttributes))
            {
                if (attributes.ContainsKey("SourceArtifactPropertyName"))
                {
                    entity.SourceArtifactPropertyName = attributes["SourceArtifactPropertyName"];
                }
                else
                {
                    // Null here, not empty: GetAttributes never fills this key, and the equality
                    // check expects null for a missing key.
                    entity.SourceArtifactPropertyName = null;
                }
            }

            if (ExecuteAttributeMerge("DerivedEntityOrWrapperTypeFullName", neglectAttributes))
            {
                if (attributes.ContainsKey("DerivedEntityOrWrapperTypeFullName"))
                {
                    entity.DerivedEntityOrWrapperTypeFullName = attributes["DerivedEntityOrWrapperTypeFullName"];
                }
                else
                {
                    entity.DerivedEntityOrWrapperTypeFullName = null;
                }
            }
        }

        public override void ReadFileStreamReference(HierarchicalQueryJoin entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(HierarchicalQueryJoin entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Each reference is handled on its own. If the key holds a non-null old id, the new entity
        /// is looked up and assigned. If the lookup fails, the gap is recorded in the context
        /// instead of throwing. If the key exists with a null value, the property is left
        /// unchanged. If the key is absent, the property is cleared only when removeReferences is
        /// true.
        /// </summary>
        public override void UpdateReferences(HierarchicalQueryJoin entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            if (references.ContainsKey("ContextStereoType"))
            {
                var referenceId = references["ContextStereoType"];

                if (referenceId != null)
                {
                    // Resolves the old id from the import file to the stereotype already imported
                    // in this run, through the stereotype importer held on the context.
                    var referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceId, context);

                    if (referencedEntity != null)
                    {
                        entity.ContextStereoType = referencedEntity;
                    }
                    else
                    {
                        // Records the old id, this entity, its old id and the property name, so
                        // the unresolved reference stays visible to the context rather than being
                        // dropped.
                        context.AddMissingReferenceAttribute(referenceId, entity, oldId, "ContextStereoType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContextStereoType = null;
            }

            // Same rules as ContextStereoType, applied to the derived stereotype property.
            if (references.ContainsKey("DerivedContextStereoType"))
            {
                var referenceId = references["DerivedContextStereoType"];

                if (referenceId != null)
                {
                    var referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceId, context);

                    if (referencedEntity != null)
                    {
                        entity.DerivedContextStereoType = referencedEntity;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(referenceId, entity, oldId, "DerivedContextStereoType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.DerivedContextStereoType = null;
            }
        }

        /// <summary>
        /// Only elements in the configured entities namespace are considered, and each one must
        /// carry a type name or an ImportException is thrown. A "QueryJoins" element is first
        /// matched against the existing children unless the mode is UPDATE_CREATE; in that mode the
        /// match stays null and MergeOrCreateEntity receives null. Any other element name is
        /// reported as not handled.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NEITHER_HANDLED_NOR_MERGED;
            }

            string entityTypeName = GetEntityTypeName(xmlReader);

            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            EntityImportIdentifier entity = null;

            if (xmlReader.LocalName == "QueryJoins")
            {
                // Matching existing children is skipped in UPDATE_CREATE mode, so there the out
                // value keeps its null initial value.
                if (context.Configuration.ImportMode != ImportMode.UPDATE_CREATE)
                {
                    this.MergeChildCollection(xmlReader, entityIdentifier, "QueryJoins", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out entity);
                }

                // Receives the matched identifier, or null, and merges into it or creates a new
                // child under the "QueryJoins" collection.
                return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "QueryJoins", entity, context, parentImportMode);
            }

            return ChildMergeState.NEITHER_HANDLED_NOR_MERGED;
        }

        /// <summary>
        /// A join's parent can be either a query or another join, and both relationships use the
        /// property name "QueryJoins". Any other parent type or property name leaves the entity
        /// unchanged without an error.
        /// </summary>
        public override void SetParent(HierarchicalQueryJoin entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is HierarchicalQuery && parentChildPropertyName == "QueryJoins")
            {
                entity.ParentQuery = (HierarchicalQuery)parent;
            }
            else if (parent is HierarchicalQueryJoin && parentChildPropertyName == "QueryJoins")
            {
                entity.ParentQueryJoin = (HierarchicalQueryJoin)parent;
            }
        }

        /// <summary>
        /// Returning true makes the three GUID identifiers below part of this entity's import
        /// handling.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(HierarchicalQueryJoin entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException for a string that is not a GUID, so a
            // malformed uuid attribute stops the import of this entity.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(HierarchicalQueryJoin entity, ImportContext context)
        {
            // Formatting goes through XmlConvert so the text matches the form that SetUuid parses.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(HierarchicalQueryJoin entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(HierarchicalQueryJoin entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(HierarchicalQueryJoin entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(HierarchicalQueryJoin entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Stores the stub flag that the base class passes in for this entity.
        /// </summary>
        public override void SetIsStub(HierarchicalQueryJoin entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// Only "QueryJoins" counts as an XMI child element, which matches the single name
        /// MergeChildElement handles.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            bool isChildElement = false;

            if (localName == "QueryJoins")
            {
                isChildElement = true;
            }

            return isChildElement;
        }

        /// <summary>
        /// Returns true only when a revision exists for the merge replication point and its
        /// recorded version is lower than the entity's current version. For example, a revision
        /// version of 3 against an entity version of 5 gives true, and no revision at all gives
        /// false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(HierarchicalQueryJoin entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same key checks and defaults as UpdateAttributes and returns false at the first
        /// difference. For example, an entity with SourceArtifactPropertyName "" and no key in the
        /// dictionary gives false, because the missing key stands for null. Ignored attributes are
        /// never compared.
        /// </summary>
        public override bool CheckEqualityOnAttributes(HierarchicalQueryJoin entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> neglectAttributes = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("NavigationProperty", neglectAttributes))
            {
                if (attributes.ContainsKey("NavigationProperty"))
                {
                    if (entity.NavigationProperty != attributes["NavigationProperty"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.NavigationProperty != string.Empty)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("EntityOrWrapperTypeFullName", neglectAttributes))
            {
                if (attributes.ContainsKey("EntityOrWrapperTypeFullName"))
                {
                    if (entity.EntityOrWrapperTypeFullName != attributes["EntityOrWrapperTypeFullName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EntityOrWrapperTypeFullName != string.Empty)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("SourceArtifactPropertyName", neglectAttributes))
            {
                if (attributes.ContainsKey("SourceArtifactPropertyName"))
                {
                    if (entity.SourceArtifactPropertyName != attributes["SourceArtifactPropertyName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.SourceArtifactPropertyName != null)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("DerivedEntityOrWrapperTypeFullName", neglectAttributes))
            {
                if (attributes.ContainsKey("DerivedEntityOrWrapperTypeFullName"))
                {
                    if (entity.DerivedEntityOrWrapperTypeFullName != attributes["DerivedEntityOrWrapperTypeFullName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.DerivedEntityOrWrapperTypeFullName != null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns UNEQUAL at the first definite mismatch, UNKNOWN when an old id cannot yet be
        /// resolved, and EQUAL only after both references pass. A missing key counts as "must be
        /// null" whatever the removeReferences setting used by UpdateReferences.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(HierarchicalQueryJoin entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ContextStereoType"))
            {
                // A present key with an unset property is UNEQUAL even when the key's value is
                // null; the lookup is never reached in that case.
                if (entity.ContextStereoType == null)
                {
                    return ComparisionState.UNEQUAL;
                }

                var referenceId = references["ContextStereoType"];

                if (referenceId != null)
                {
                    var referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceId, context);

                    if (referencedEntity == null)
                    {
                        // The target stereotype is not known yet, so the answer is UNKNOWN rather
                        // than a guess at equality.
                        return ComparisionState.UNKNOWN;
                    }
                    else
                    {
                        // Entities are compared by Id, not by reference, because the resolved
                        // entity and the assigned one may be different objects.
                        if (entity.ContextStereoType.Id != referencedEntity.Id)
                        {
                            return ComparisionState.UNEQUAL;
                        }
                    }
                }
            }
            else
            {
                if (entity.ContextStereoType != null)
                {
                    return ComparisionState.UNEQUAL;
                }
            }

            // Same checks as ContextStereoType, applied to the derived stereotype reference.
            if (references.ContainsKey("DerivedContextStereoType"))
            {
                if (entity.DerivedContextStereoType == null)
                {
                    return ComparisionState.UNEQUAL;
                }

                var referenceId = references["DerivedContextStereoType"];

                if (referenceId != null)
                {
                    var referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceId, context);

                    if (referencedEntity == null)
                    {
                        return ComparisionState.UNKNOWN;
                    }
                    else
                    {
                        if (entity.DerivedContextStereoType.Id != referencedEntity.Id)
                        {
                            return ComparisionState.UNEQUAL;
                        }
                    }
                }
            }
            else
            {
                if (entity.DerivedContextStereoType != null)
                {
                    return ComparisionState.UNEQUAL;
                }
            }

            return ComparisionState.EQUAL;
        }

        /// <summary>
        /// The entity has no file stream columns, so the file stream checks always report equality.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(HierarchicalQueryJoin entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.EQUAL;
        }

        public override bool CheckEqualityOnFileStreams(HierarchicalQueryJoin entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Builds the attribute set that UpdateAttributes and CheckEqualityOnAttributes read. The
        /// first two keys are always present, with an empty string when the XML lacks them. The
        /// last two are added only when the XML has them, so their absence later means null.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("NavigationProperty"))
            {
                attributes.Add("NavigationProperty", xmlAttributes["NavigationProperty"]);
            }
            else
            {
                attributes.Add("NavigationProperty", string.Empty);
            }

            if (xmlAttributes.ContainsKey("EntityOrWrapperTypeFullName"))
            {
                attributes.Add("EntityOrWrapperTypeFullName", xmlAttributes["EntityOrWrapperTypeFullName"]);
            }
            else
            {
                attributes.Add("EntityOrWrapperTypeFullName", string.Empty);
            }

            if (xmlAttributes.ContainsKey("SourceArtifactPropertyName"))
            {
                attributes.Add("SourceArtifactPropertyName", xmlAttributes["SourceArtifactPropertyName"]);
            }

            if (xmlAttributes.ContainsKey("DerivedEntityOrWrapperTypeFullName"))
            {
                attributes.Add("DerivedEntityOrWrapperTypeFullName", xmlAttributes["DerivedEntityOrWrapperTypeFullName"]);
            }

            return attributes;
        }

        /// <summary>
        /// Keeps only the two known reference names; any other reference in the XML is dropped
        /// here.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("ContextStereoType"))
            {
                references.Add("ContextStereoType", xmlReferences["ContextStereoType"]);
            }

            if (xmlReferences.ContainsKey("DerivedContextStereoType"))
            {
                references.Add("DerivedContextStereoType", xmlReferences["DerivedContextStereoType"]);
            }

            return references;
        }

        /// <summary>
        /// Registers the existing child joins of the entity with the import information, so they
        /// are known when the import reaches its children.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            ReadQueryJoinsChild(entityIdentifier, context);
        }

        /// <summary>
        /// Delegates to the base collection removal for the only child collection this entity has.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            this.RemoveChildrenFromCollection("QueryJoins", entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// All four attributes are strings, so the raw text is returned unchanged. An unknown name
        /// returns false with value left as null.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if (attributeName == "NavigationProperty")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "EntityOrWrapperTypeFullName")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "SourceArtifactPropertyName")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "DerivedEntityOrWrapperTypeFullName")
            {
                value = attributeValue;
                return true;
            }

            return false;
        }

        public override long GetLastRevisionId(HierarchicalQueryJoin entity, ImportContext context)
        {
            // Loads the latest revision through the current NHibernate session; when there is
            // none, the base implementation decides the result.
            HierarchicalQueryJoinRevision lastRevison = entity.GetLastRevision(context.NHibernateSession);

            if (lastRevison != null)
            {
                return lastRevison.HierarchicalQueryJoinRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Runs only when the mode is not UPDATE_CREATE and conflicts are resolved interactively.
        /// It loads every join recorded as deleted in the target project's revision history and
        /// registers each one as a deleted entity, presumably so conflicts with them can be shown.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.UPDATE_CREATE && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.INTERACTIVE)
            {
                var deletedEntities = HierarchicalQueryJoinRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (var entry in deletedEntities)
                {
                    // The deleted entry is identified by its id and revision point only; the three
                    // GUID strings are left empty.
                    EntityImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(HierarchicalQueryJoin), entry.HierarchicalQueryJoinId, string.Empty, string.Empty, string.Empty, entry.HierarchicalQueryJoinRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        /// <summary>
        /// These names are the same keys that GetReferences copies and that the reference methods
        /// read.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "ContextStereoType";
            yield return "DerivedContextStereoType";
        }

        /// <summary>
        /// These names are the same four keys used by GetAttributes, UpdateAttributes and
        /// TryGetValue.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "NavigationProperty";
            yield return "EntityOrWrapperTypeFullName";
            yield return "SourceArtifactPropertyName";
            yield return "DerivedEntityOrWrapperTypeFullName";
        }

        /// <summary>
        /// The entity has no single-valued child collections, so the list is always empty.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            List<string> childCollectionNames = new List<string>();

            return childCollectionNames;
        }

        /// <summary>
        /// Nothing to reset, because UpdateRequiredReferences never sets any required references.
        /// </summary>
        public override void ResetRequiredReferences(HierarchicalQueryJoin entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // No extra attributes are enforced here; the check is left entirely to the base class.
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Loads the parent join and adds an import identifier for each of its current children
        /// under "QueryJoins". Each identifier carries the child's runtime type, its id, its three
        /// GUID strings and its deviance identifier, all taken from the join importer on the
        /// context.
        /// </summary>
        private void ReadQueryJoinsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var instance = EntityManager.Load<HierarchicalQueryJoin>(entityIdentifier.Id, context);
            // The filter accepts every element, so all children are registered.
            var filter = new Func<HierarchicalQueryJoin, bool>(childEntityInstance => true);
            foreach (var element in instance.QueryJoins.Where(filter))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "QueryJoins", new EntityImportIdentifier(element.GetType(), EntityManager.GetIdentifier(element, context), context.HierarchicalQueryJoinImportInstance.GetUuid(element, context), context.HierarchicalQueryJoinImportInstance.GetOuid(element, context), context.HierarchicalQueryJoinImportInstance.GetCuid(element, context), context.HierarchicalQueryJoinImportInstance.GetDevianceEntityIdentifier(element, context)));
            }
        }
    }
}
