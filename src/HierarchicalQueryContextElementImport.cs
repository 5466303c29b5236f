/*
 * Imports HierarchicalQueryContextElement entities from XML, where the only imported data is a
 * single "ContextElement" reference plus the link to the owning HierarchicalQuery and the three
 * GUID identifiers. GetReferences filters the raw XML references down to "ContextElement".
 * UpdateRequiredReferences then resolves that old id to a newly imported IElement, or defers the
 * entity through the import context until that element exists. CheckEqualityOnReferences and
 * CheckForModificationsOnTarget compare incoming data with the target during merges. Initialize
 * records target-side deletions before merging when conflicts are checked. Attributes, file
 * streams and child elements are not imported, so those overrides are empty or return neutral
 * results.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class HierarchicalQueryContextElementImport : EntityImportBase<HierarchicalQueryContextElement, ImportContext>
    {
        /// <summary>
        /// Returns DependentElementHasNotBeenImported while the referenced element is still
        /// unresolved, and AllRequiredReferencesAreSet otherwise, including when the XML carries no
        /// "ContextElement" key.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(HierarchicalQueryContextElement entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            IElement contextElement_entityOrNull = null;
            if (references.ContainsKey("ContextElement"))
            {
                string contextElement_referencesValue = references["ContextElement"];
                // When CheckReferenceIsValid returns false, the method returns
                // AllRequiredReferencesAreSet at once, and entity.ContextElement is left as it was
                // rather than assigned.
                if (!CheckReferenceIsValid(entity, entityId, oldId, contextElement_referencesValue, parentEntity, references, context))
                    return RequiredReferencesState.AllRequiredReferencesAreSet;
                // The reference value is the element's id from the source file, and
                // QueryNewEntityForOldId maps it to the entity created for it in this import; null
                // means that element has not been imported yet.
                contextElement_entityOrNull = context.IElementImportInstance.QueryNewEntityForOldId(contextElement_referencesValue, context);
                if (contextElement_entityOrNull == null)
                {
                    // Records this entity, keyed by the referenced old id and its own old id,
                    // together with its parent, property name, mode and reader, as waiting on the
                    // missing element.
                    context.AddDependentUnsavedEntity(contextElement_referencesValue, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.DependentElementHasNotBeenImported;
                }
                else
                    context.RemoveDependentUnsavedEntityIfExists(contextElement_referencesValue, oldId, parentEntity, xmlReader);
            }
            // Also reached when the key is absent, so a missing "ContextElement" reference sets
            // the property to null.
            entity.ContextElement = contextElement_entityOrNull;
            return RequiredReferencesState.AllRequiredReferencesAreSet;
        }

        public override void UpdateAttributes(HierarchicalQueryContextElement entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }


        public override void ReadFileStreamReference(HierarchicalQueryContextElement entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(HierarchicalQueryContextElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(HierarchicalQueryContextElement entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements from other namespaces are ignored before the type name is read, so only
            // elements in the entities namespace can raise the missing-type exception.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.ChildMergeIsIgnored;
            string childEntityType = GetEntityTypeName(xmlReader);
            if (childEntityType == null)
                throw new ImportException("Child entity must provide a type name.");
            // No child element names are handled, so every entities-namespace child that has a
            // type name ends up ignored.
            switch (xmlReader.LocalName)
            {
                default:
                    return ChildMergeState.ChildMergeIsIgnored;
            }
        }

        public override void SetParent(HierarchicalQueryContextElement entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is attached only when it is a HierarchicalQuery and the property name is
            // exactly "ContextElements"; any other parent or name leaves HierarchicalQuery
            // unchanged.
            if (parent is HierarchicalQuery && parentChildPropertyName == $"{nameof(HierarchicalQuery.ContextElements)}") { entity.HierarchicalQuery = (HierarchicalQuery)parent; }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(HierarchicalQueryContextElement entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException for a string that is not a valid GUID, so a
            // malformed identifier stops this entity's import.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(HierarchicalQueryContextElement entity, ImportContext context)
        {
            // Returns the standard hyphenated GUID form, which ToGuid in SetUuid reads back.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(HierarchicalQueryContextElement entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(HierarchicalQueryContextElement entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(HierarchicalQueryContextElement entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(HierarchicalQueryContextElement entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(HierarchicalQueryContextElement entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        public override bool CheckForModificationsOnTarget(HierarchicalQueryContextElement entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision this entity had at the replication point of the merge; with no
            // such revision the method returns false.
            HierarchicalQueryContextElementRevision existingTargetEntityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (existingTargetEntityRevision != null)
            {
                // A stored revision older than the live entity means the target changed it after
                // that point. For example, EntityVersion 3 against Version 5 returns true, while 5
                // against 5 returns false.
                if (existingTargetEntityRevision.EntityVersion < entity.Version)
                    return true;
            }
            return false;
        }

        public override bool CheckEqualityOnAttributes(HierarchicalQueryContextElement entity, Dictionary<string, string> attributes, ImportContext context)
        {
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(HierarchicalQueryContextElement entity, Dictionary<string, string> references, ImportContext context)
        {
            // An incoming reference against a null ContextElement counts as a change even before
            // the reference value is examined.
            if (references.ContainsKey("ContextElement"))
            {
                if (entity.ContextElement == null)
                    return ComparisionState.EntityHasBeenChanged;
                string contextElement_referencesValue = references["ContextElement"];
                IElement contextElement_entityOrNull;
                // A null reference value with a non-null ContextElement skips the comparison and
                // ends in NoChanges.
                if (contextElement_referencesValue != null)
                {
                    contextElement_entityOrNull = context.IElementImportInstance.QueryNewEntityForOldId(contextElement_referencesValue, context);
                    if (contextElement_entityOrNull == null)
                        return ComparisionState.DependentElementHasNotBeenImported;
                    // Compares by Id, because the resolved entity is the target's instance and the
                    // incoming value is only a source-side id.
                    if (entity.ContextElement.Id != contextElement_entityOrNull.Id)
                        return ComparisionState.EntityHasBeenChanged;
                }
            }
            else
            {
                // No incoming reference while the target still holds one counts as a change.
                if (entity.ContextElement != null)
                    return ComparisionState.EntityHasBeenChanged;
            }
            return ComparisionState.NoChanges;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(HierarchicalQueryContextElement entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.NoChanges;
        }

        public override bool CheckEqualityOnFileStreams(HierarchicalQueryContextElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Always empty, because this entity type has no imported attributes, which also
            // matches GetAttributeNames.
            Dictionary<string, string> currentEntityAttributes = new Dictionary<string, string>();
            return currentEntityAttributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> currentEntityReferences = new Dictionary<string, string>();
            // Copies only "ContextElement" and drops every other key from the XML references.
            if (xmlReferences.ContainsKey("ContextElement"))
            {
                currentEntityReferences.Add("ContextElement", xmlReferences["ContextElement"]);
            }
            return currentEntityReferences;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            return false;
        }

        public override long GetLastRevisionId(HierarchicalQueryContextElement entity, ImportContext context)
        {
            // Uses the revision point of the newest stored revision, or falls back to the base
            // result when the entity has no revision.
            HierarchicalQueryContextElementRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.HierarchicalQueryContextElementRevisionPointId;
            return base.GetLastRevisionId(entity, context);
        }
        public override void Initialize(ImportContextBase context)
        {
            // Deletions are gathered only for non-fresh imports that check for conflicts, because
            // a fresh import has no earlier target state to conflict with.
            if (context.Configuration.ImportMode != ImportMode.FreshImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.CheckForConflicts)
            {
                // Passes null as the first argument and filters by the target project's UUID,
                // returning revisions of context elements deleted in that project.
                IList<HierarchicalQueryContextElementRevision> hqceRevisions = HierarchicalQueryContextElementRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (HierarchicalQueryContextElementRevision hqceRevision in hqceRevisions)
                {
                    // The three identifier strings are empty; only the type, entity id and
                    // revision point id identify the deleted entity.
                    EntityRevisionImportIdentifier revisionIdentifier = new EntityRevisionImportIdentifier(typeof(HierarchicalQueryContextElement), hqceRevision.HierarchicalQueryContextElementId, string.Empty, string.Empty, string.Empty, hqceRevision.HierarchicalQueryContextElementRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(revisionIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This single name matches the key read by GetReferences, UpdateRequiredReferences and
            // CheckEqualityOnReferences.
            yield return "ContextElement";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }
        public override void ResetRequiredReferences(HierarchicalQueryContextElement entity, ImportContext context)
        {
            // Clearing the one required reference returns the entity to the state
            // UpdateRequiredReferences starts from when no reference is given.
            entity.ContextElement = null;
        }
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds nothing beyond the base behaviour, since this type defines no attributes of its
            // own.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
