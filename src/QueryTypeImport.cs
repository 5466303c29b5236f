/*
 * Maps XMI data onto a QueryType entity during import. Each override first hands the work for the
 * shared element data to context.IElementImportInstance, then handles this type's three attributes
 * (ContextElementFullName, QueryServiceId, ToDetailNavigationProperty) and two references
 * (DetailQueryType, ContextStereoType). GetAttributes and GetReferences build the dictionaries
 * whose keys UpdateAttributes, UpdateReferences and the two equality checks look up. References
 * are stored as old ids and resolved to new entities through the import instances held on the
 * context. Unresolved references are recorded on the context instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent;
using NHibernate.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    #region XMI Import
    // Class for executing XMI import of QueryTypes.
    public partial class QueryTypeImport : EntityImportBase<QueryType, ImportContext>
    {
        /// <summary>
        /// Folds the shared element's result into two outcomes. Only Incomplete is passed on as
        /// such; every other state the shared instance returns is reported as Complete.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(QueryType entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {

            var overallResult = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            if (overallResult == RequiredReferencesState.Incomplete)
            {
                return RequiredReferencesState.Incomplete;
            }
            return RequiredReferencesState.Complete;
        }

        public override void UpdateAttributes(QueryType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The shared element attributes are written before this type's own, so this type's
            // values are applied last.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // Each attribute below is written only when ExecuteAttributeMerge approves it against
            // this ignore list; a skipped attribute keeps its current value on the entity.
            IList<String> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("ContextElementFullName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ContextElementFullName"))
                {
                    entity.ContextElementFullName = attributes["ContextElementFullName"];
                }
                else
                {
                    // An absent key clears the property rather than keeping the old value, so an
                    // XMI element without this attribute resets it to an empty string.
                    entity.ContextElementFullName = String.Empty;
                }
            }

            if (ExecuteAttributeMerge("QueryServiceId", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("QueryServiceId"))
                {
                    entity.QueryServiceId = attributes["QueryServiceId"];
                }
                else
                {
                    entity.QueryServiceId = String.Empty;
                }
            }

            if (ExecuteAttributeMerge("ToDetailNavigationProperty", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ToDetailNavigationProperty"))
                {
                    entity.ToDetailNavigationProperty = attributes["ToDetailNavigationProperty"];
                }
                else
                {
                    // Unlike the two attributes above, an absent ToDetailNavigationProperty
                    // becomes null, not an empty string; CheckEqualityOnAttributes compares it
                    // against null to match.
                    entity.ToDetailNavigationProperty = null;
                }
            }
        }

        /// <summary>
        /// Reading file stream references is left entirely to the shared element import.
        /// </summary>
        public override void ReadFileStreamReference(QueryType entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(QueryType entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(QueryType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // Shared references are resolved first; the two references below are resolved the same
            // way for this type.
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            // Three cases for each reference. If the key holds an id, it is mapped to the new
            // entity, or recorded as missing when the mapping is not known yet. If the key holds
            // null, the entity is left unchanged. If the key is absent, the property is cleared
            // only when removeReferences is set.
            if (references.ContainsKey("DetailQueryType"))
            {
                string detailQueryTypeReference = references["DetailQueryType"];
                if (detailQueryTypeReference != null)
                {
                    // Maps the id from the XMI to the entity created or matched in this import.
                    // Null means that target has not been imported yet.
                    QueryType entityForReference     = context.QueryTypeImportInstance.QueryNewEntityForOldId(detailQueryTypeReference, context);

                    if (entityForReference != null)
                    {
                        entity.DetailQueryType = entityForReference;
                    }
                    else
                    {
                        // Records the pending reference under the property name "DetailQueryType"
                        // with the entity and its old id. The property keeps its current value
                        // until the reference can be set.
                        context.AddMissingReferenceAttribute(detailQueryTypeReference, entity, oldId, "DetailQueryType");
                    }
                }
            }
            else if (removeReferences)
            {
                // With removeReferences set, a reference missing from the XMI is treated as
                // deleted, so the local link is dropped.
                entity.DetailQueryType = null;
            }

            if (references.ContainsKey("ContextStereoType"))
            {
                string contextStereoTypeReference = references["ContextStereoType"];
                if (contextStereoTypeReference != null)
                {
                    // Stereotypes are resolved through the IStereoType import instance, so any
                    // stereotype type known to that instance can be the target.
                    IStereoType entityForReference     = context.IStereoTypeImportInstance.QueryNewEntityForOldId(contextStereoTypeReference, context);

                    if (entityForReference != null)
                    {
                        entity.ContextStereoType = entityForReference;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(contextStereoTypeReference, entity, oldId, "ContextStereoType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContextStereoType = null;
            }

        }

        /// <summary>
        /// The shared element gets the first chance to take the child. This type only decides what
        /// happens to children the shared instance left open.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, String xmiId, String uuid, String ouid, String cuid, ImportContext context, ElementImportMode parentImportMode)
        {

            ChildMergeState state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            //If the Parent returned either a fatal error or a "handled it" result, then we just pass that on.
            if(state == ChildMergeState.FatalError || state == ChildMergeState.ChildHanded)
            {
                return state;
            }

            //Now we can handle our own children, just not something from another namespace.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // Elements from any namespace other than the configured entities namespace are
                // left for others to resolve.
                return ChildMergeState.NeedsMoreInfo;
            }

            // A child in the entities namespace must carry an entity type name, and a missing one
            // aborts the import with an ImportException.
            string typeName = GetEntityTypeName(xmlReader);

            if (typeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // QueryType has no child elements of its own. Every element that gets this far, even
            // with a valid type name, ends as NeedsMoreInfo.
            switch (xmlReader.LocalName)
            {
                default:
                    return ChildMergeState.NeedsMoreInfo;

            }
        }

        public override void SetParent(QueryType entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Parent assignment is done wholly by the shared element import.
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Whether uuids, ouids and cuids are used is decided by the shared element; the get
            // and set methods below also pass straight through to it.
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(QueryType entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(QueryType entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(QueryType entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(QueryType entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(QueryType entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(QueryType entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(QueryType entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Only the shared element can claim a child element name. The switch has no cases of its
        /// own, so any other name gives false.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            switch (localName)
            {
                default:
                    return false;
            }
        }

        public override bool CheckForModificationsOnTarget(QueryType entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the entity's revision stored for the merge replication point. A lower
            // version there means the entity changed locally after that point. For example, a
            // revision with EntityVersion 3 and a current Version of 5 gives true. With no
            // revision at that point the result is false.
            QueryTypeRevision targetRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (targetRevision != null && targetRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(QueryType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The checks below mirror UpdateAttributes: the same ignore list, and the same
            // defaults for an absent key. This way an entity that UpdateAttributes has just
            // written counts as equal.
            IList<String> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("ContextElementFullName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ContextElementFullName"))
                {
                    // Compares the strings by value; the first mismatch returns false without
                    // checking further attributes.
                    if (entity.ContextElementFullName != attributes["ContextElementFullName"])
                    {
                        return false;
                    }
                }
                else if (entity.ContextElementFullName != string.Empty)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("QueryServiceId", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("QueryServiceId"))
                {
                    if (entity.QueryServiceId != attributes["QueryServiceId"])
                    {
                        return false;
                    }
                }
                else if (entity.QueryServiceId != string.Empty)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("ToDetailNavigationProperty", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ToDetailNavigationProperty"))
                {
                    if (entity.ToDetailNavigationProperty != attributes["ToDetailNavigationProperty"])
                    {
                        return false;
                    }
                }
                else if (entity.ToDetailNavigationProperty != null)
                {
                    return false;
                }
            }

            // This type's attributes are checked before the shared ones, which is the reverse of
            // the order in UpdateAttributes.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context)) return false;

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(QueryType entity, Dictionary<string, string> references, ImportContext context)
        {

            ComparisionState result;

            // A present key with no local reference is a mismatch, even when the key's value is
            // null.
            if (references.ContainsKey("DetailQueryType"))
            {
                if (entity.DetailQueryType == null)
                {
                    return ComparisionState.LocallyNotEqual;
                }

                string detailQueryTypeReference = references["DetailQueryType"];
                // A null value with a local reference present is accepted as equal here.
                // UpdateReferences likewise leaves the entity unchanged for a null value.
                if (detailQueryTypeReference != null)
                {
                    QueryType detailQueryTypeEntity = context.QueryTypeImportInstance.QueryNewEntityForOldId(detailQueryTypeReference, context);
                    if (detailQueryTypeEntity == null)
                    {
                        // A target not yet mapped to a local entity cannot be compared, so the
                        // caller gets a separate state rather than a plain mismatch.
                        return ComparisionState.ReferenceNotResolvedToLocal;
                    }
                    else if (entity.DetailQueryType.Id != detailQueryTypeEntity.Id)
                    {
                        return ComparisionState.LocallyNotEqual;
                    }
                }
            }
            else
            {
                // An absent key matches only a missing local reference.
                if (entity.DetailQueryType != null)
                {
                    return ComparisionState.LocallyNotEqual;
                }
            }

            if (references.ContainsKey("ContextStereoType"))
            {
                if (entity.ContextStereoType == null)
                {
                    return ComparisionState.LocallyNotEqual;
                }

                string contextStereoTypeReference = references["ContextStereoType"];
                if (contextStereoTypeReference != null)
                {
                    IStereoType contextStereoTypeEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(contextStereoTypeReference, context);
                    if (contextStereoTypeEntity == null)
                    {
                        return ComparisionState.ReferenceNotResolvedToLocal;
                    }
                    else if (entity.ContextStereoType.Id != contextStereoTypeEntity.Id)
                    {
                        return ComparisionState.LocallyNotEqual;
                    }
                }
            }
            else
            {
                if (entity.ContextStereoType != null)
                {
                    return ComparisionState.LocallyNotEqual;
                }
            }


            // The shared references are compared only after both own references pass. Whatever
            // state the shared instance returns becomes the result.
            result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.LocallyEqualToXmi)
            {
                return result;
            }
            return ComparisionState.LocallyEqualToXmi;

        }

        /// <summary>
        /// Perform the checks that need to be made on a file stream before actually loading the data into memory.
        /// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(QueryType entity, XmlReader reader, ImportContext context)
        {
            // QueryType adds no checks of its own, so the shared instance's state is returned
            // unchanged.
            ComparisionState result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (result != ComparisionState.LocallyEqualToXmi)
            {
                return result;
            }
            return ComparisionState.LocallyEqualToXmi;
        }

        /// <summary>
        /// Tests whether this entity has the same file streams as the one read from the XML stream.
        /// </summary>
        /// <param name="entity">The entity that has the file stream.</param>
        /// <param name="fileStreamColumnName">The name of the file stream.</param>
        /// <param name="reader">The XML-stream to read file stream from.</param>
        /// <param name="context">The current import context.</param>
        /// <returns><c>true</c> if the equal; otherwise, <c>false</c>.</returns>
		public override bool CheckEqualityOnFileStreams(QueryType entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // Equality of file streams is decided by the shared element alone.
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)) return false;
            return true;
        }

        /// <summary>
        /// Returns the attribute names of this entity used for import.
        /// </summary>
        /// <param name="xmlAttributes">The attributes as read from the XML stream.</param>
        /// <param name="context">The current import context.</param>
        /// <returns>A dictionary of attribute names to attribute values.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            // Starts from the shared element's attributes. Dictionary.Add throws ArgumentException
            // if the shared set already holds one of the three keys added below.
            foreach (KeyValuePair<string, string> pair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(pair.Key, pair.Value);
            }

            if (xmlAttributes.ContainsKey("ContextElementFullName"))
            {
                attributes.Add("ContextElementFullName", xmlAttributes["ContextElementFullName"]);
            }
            else
            {
                // A missing ContextElementFullName or QueryServiceId is stored as an empty string.
                // For example, XML attributes holding only QueryServiceId="q1" give
                // ContextElementFullName = "", QueryServiceId = "q1", and no
                // ToDetailNavigationProperty key.
                attributes.Add("ContextElementFullName", String.Empty);
            }

            if (xmlAttributes.ContainsKey("QueryServiceId"))
            {
                attributes.Add("QueryServiceId", xmlAttributes["QueryServiceId"]);
            }
            else
            {
                attributes.Add("QueryServiceId", String.Empty);
            }

            // ToDetailNavigationProperty is copied only when present, with no default. That absent
            // key is what leads UpdateAttributes to set null.
            if (xmlAttributes.ContainsKey("ToDetailNavigationProperty"))
            {
                attributes.Add("ToDetailNavigationProperty", xmlAttributes["ToDetailNavigationProperty"]);
            }

            return attributes;
        }

        /// <summary>
        /// Returns the reference names of this entity used for import.
        /// </summary>
        /// <param name="xmlReferences">The references as read from the XML stream.</param>
        /// <param name="context">The current import context.</param>
        /// <returns>A dictionary of reference names to reference values.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();

            // Shared references come first. Add throws if the shared set already contains
            // DetailQueryType or ContextStereoType.
            foreach (KeyValuePair<string, string> pair in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(pair.Key, pair.Value);
            }

            // References are copied only when present. No empty default is added, so an absent key
            // keeps its meaning in UpdateReferences and CheckEqualityOnReferences.
            if (xmlReferences.ContainsKey("DetailQueryType"))
            {
                references.Add("DetailQueryType", xmlReferences["DetailQueryType"]);
            }

            if (xmlReferences.ContainsKey("ContextStereoType"))
            {
                references.Add("ContextStereoType", xmlReferences["ContextStereoType"]);
            }


            return references;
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
            // The out value must be set before any return, so it starts as null and stays null
            // when no name matches.
            value = null;

            // All three own attributes are strings, so the raw XML text is returned unconverted as
            // the value.
            if (attributeName == "ContextElementFullName")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "QueryServiceId")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "ToDetailNavigationProperty")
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

        /// <summary>
        /// Gets the ID of the revision point when the given object was last modified. Used to support light-weight merging of file streams.
        /// </summary>
        /// <param name="entity">The entity for which to query its last revision.</param>
        /// <param name="context">The import context to use.</param>
        /// <returns>The revision point ID.</returns>
        public override long GetLastRevisionId(QueryType entity, ImportContext context)
        {

            // Uses the revision point of the entity's latest stored revision. When there is no
            // revision, the base class implementation supplies the id.
            QueryTypeRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.QueryTypeRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only outside translation imports, and only when no
            // conflict resolution mode is set.
            if (context.Configuration.ImportMode != ImportMode.Translation && context.Configuration.ConflictResolutionMode== ConflictResolutionMode.Undefined)
            {
                // Reads the revisions of QueryTypes deleted from the target project in the current
                // NHibernate session.
                IEnumerable<QueryTypeRevision> deletedEntities = default(QueryType).GetDeletedEntities(context.NHibernateSession, context.TargetProjectUuid);
                foreach (var queryRevision in deletedEntities)
                {
                    // Each deletion is identified by the QueryType id and the revision point of
                    // the deleting revision. Empty strings stand in for uuid, ouid and cuid.
                    var elementId = new EntityRevisionImportIdentifier(typeof(QueryType), queryRevision.QueryTypeId, String.Empty, String.Empty, String.Empty, queryRevision.QueryTypeRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(elementId);
                }
            }
        }

        /// <summary>
        /// Shared reference names come first, followed by this type's two. As an iterator it calls
        /// the shared instance only when the sequence is enumerated.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
                yield return item;

            yield return "DetailQueryType";
            yield return "ContextStereoType";
        }

        /// <summary>
        /// This type's three attribute names are yielded before the shared ones. That is the
        /// opposite order from GetReferenceNames.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "ContextElementFullName";
            yield return "QueryServiceId";
            yield return "ToDetailNavigationProperty";
            foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
                yield return item;
        }

        /// <summary>
        /// QueryType adds no single-child collections, so only the shared element's names are
        /// yielded.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
                yield return item;
        }

        public override void ResetRequiredReferences(QueryType entity, ImportContext context)
        {
            // No required references of this type exist to reset, so only the shared element's are
            // reset.
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // No attribute of this type needs a guaranteed entry here; the base class behaviour
            // applies unchanged.
            base.EnsureAttributeExists(attributes, context);
        }
    }
    #endregion
} // namespace
