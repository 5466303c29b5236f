/*
 * Imports PseudoState entities by handing nearly every import step to the state-element importer
 * held by the import context, so a PseudoState is read, compared, merged and identified through
 * that shared logic. A few methods do their own work. The modification check and the last-revision
 * lookup read PseudoState revisions through the context's NHibernate session. Initialize records
 * deleted PseudoStates before the import runs, in some configurations. MergeChildElement lets the
 * delegate try each child first and only then inspects the element itself. The attribute and
 * reference getters copy the delegate's results into new dictionaries.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Typed importer for PseudoState with ImportContext; it keeps no fields, so all state it uses
    /// comes from the context passed into each call.
    /// </summary>
    public class PseudoStateImport : EntityImportBase<PseudoState, ImportContext>
    {
        #region public methods
        public override RequiredReferencesState UpdateRequiredReferences(PseudoState entity, object entityId,
            string oldId, EntityIdentifier parentEntity, string parentChildPropertyName,
            System.Collections.Generic.Dictionary<string, string> references,
            System.Xml.XmlReader xmlReader,
            ElementImportMode elementImportMode,
            ImportContext context)
        {
            // Only a PartiallyUpdated result from the delegate is passed on; every other result it
            // returns is reported to the caller as Updated.
            if (context.IStateElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName,
                references, xmlReader, elementImportMode, context) == RequiredReferencesState.PartiallyUpdated)
                return RequiredReferencesState.PartiallyUpdated;

            return RequiredReferencesState.Updated;
        }

        public override void UpdateAttributes(PseudoState entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
        {
            // Attribute values are applied only through the state-element importer; no
            // PseudoState-specific attribute is handled here.
            context.IStateElementImportInstance.UpdateAttributes(entity, attributes, context);
        }

        public override void ReadFileStreamReference(PseudoState entity, System.Xml.XmlReader reader, ImportContext context)
        {
            context.IStateElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(PseudoState entity,
            string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            context.IStateElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(PseudoState entity, string oldId, System.Collections.Generic.Dictionary<string, string> references,
            bool removeReferences, ImportContext context)
        {
            // The removeReferences flag is handed on unchanged, so whether existing references are
            // dropped is decided entirely by the delegate.
            context.IStateElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier,
            string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The delegate gets the first chance to merge the child. Merged and Failed are final
            // outcomes and are returned at once; any other result falls through to the checks
            // below.
            ChildMergeState childMergeState = context.IStateElementImportInstance.MergeChildElement(xmlReader, entityIdentifier,
                xmiId, uuid, ouid, cuid, context, parentImportMode);

            if (childMergeState == ChildMergeState.Merged || childMergeState == ChildMergeState.Failed)
                return childMergeState;

            // Get the type name of the child.
            #region entity info
            if (xmlReader.NamespaceURI == context.Configuration.EntitiesNamespace)
            {
                // A child in the entities namespace must carry a type name; a null name aborts the
                // import with an ImportException even though no case below uses the name.
                string? typeName = GetEntityTypeName(xmlReader);

                if (typeName == null)
                    throw new ImportException("Child entity must provide a type name.");
                

                // The switch holds only a default branch, so every child element in the entities
                // namespace ends as NotProcessed. Elements in other namespaces reach the same
                // result at the end of the method.
                switch (xmlReader.LocalName)
                {
                    default:
                        return ChildMergeState.NotProcessed;
                }
            }
            #endregion entity info

            // Not able to merge the child with the current entity.
            return ChildMergeState.NotProcessed;
        }

        public override void SetParent(PseudoState entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IStateElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Whether unique identifiers are supported is decided by the delegate; the uuid, ouid
            // and cuid accessors below rely on the same delegate.
            return context.IStateElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(PseudoState entity, string uuid, ImportContext context)
        {
            context.IStateElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string? GetUuid(PseudoState entity, ImportContext context)
        {
            return context.IStateElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(PseudoState entity, string? ouid, ImportContext context)
        {
            context.IStateElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string? GetOuid(PseudoState entity, ImportContext context)
        {
            return context.IStateElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(PseudoState entity, string? cuid, ImportContext context)
        {
            context.IStateElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string? GetCuid(PseudoState entity, ImportContext context)
        {
            return context.IStateElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(PseudoState entity, bool value, ImportContext context)
        {
            // The stub flag is set through the delegate, like the identifier accessors above.
            context.IStateElementImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // A local name counts as a child element only if the state-element importer recognises
            // it; no PseudoState-only child names are added.
            if (context.IStateElementImportInstance.IsXmiChildElement(localName, context))
                return true;
            return false;
        }

        // During merging of child entities first a check is performed on the current entity if it has been modified on the target.
        // This check determines if the merging of child entities should be continued or if the current entity should be skipped.
        public override bool CheckForModificationsOnTarget(PseudoState entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the entity's revision stored for the merge replication point. Suppose that
            // revision recorded EntityVersion 3 and the entity is now at Version 5: the entity
            // changed on the target after that point, so true is returned. If no revision exists
            // for the point, or the versions are equal, the result is false.
            PseudoStateRevision? currentEntityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (currentEntityRevision != null && currentEntityRevision.EntityVersion < entity.Version)
                return true;

            // No modifications found.
            return false;
        }

        public override bool CheckEqualityOnAttributes(PseudoState entity, System.Collections.Generic.Dictionary<string, string> attributes,
            ImportContext context)
        {
            // Attribute equality rests entirely on the delegate; false from it means the entity
            // differs, and true means equal.
            if (!context.IStateElementImportInstance.CheckEqualityOnAttributes(entity, attributes,
                context))
                return false;

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(PseudoState entity,
            System.Collections.Generic.Dictionary<string, string> references, ImportContext context)
        {
            // Any state other than Equal from the delegate is returned as is; otherwise Equal.
            ComparisionState state = context.IStateElementImportInstance.CheckEqualityOnReferences(entity, references,
                context);
            if (state != ComparisionState.Equal)
                return state;

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(PseudoState entity, System.Xml.XmlReader reader, ImportContext context)
        {
            // Same pass-through as the reference comparison: a non-Equal preliminary file-stream
            // result ends the check with that state.
            ComparisionState state = context.IStateElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader,
               context);
            if (state != ComparisionState.Equal)
                return state;

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(PseudoState entity,
            string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            // File-stream content equality is the delegate's answer, returned unchanged.
            if (!context.IStateElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName,
                reader, context))
                return false;

            return true;
        }

        public override System.Collections.Generic.Dictionary<string, string> GetAttributes(
                System.Collections.Generic.Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The delegate's attribute pairs are copied into a fresh dictionary, so callers
            // receive a separate instance. Dictionary.Add throws ArgumentException if a key
            // appears twice in the sequence.
            System.Collections.Generic.Dictionary<string, string> transformedAttributes = new System.Collections.Generic.Dictionary<string, string>();

            foreach (System.Collections.Generic.KeyValuePair<string, string> pair in context.IStateElementImportInstance.GetAttributes(
                xmlAttributes, context))
                transformedAttributes.Add(pair.Key, pair.Value);

            return transformedAttributes;
        }

        public override System.Collections.Generic.Dictionary<string, string> GetReferences(
                System.Collections.Generic.Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Same copying as GetAttributes, applied to the delegate's transformed references.
            System.Collections.Generic.Dictionary<string, string> transformedReferences = new System.Collections.Generic.Dictionary<string, string>();

            foreach (System.Collections.Generic.KeyValuePair<string, string> pair in context.IStateElementImportInstance.GetReferences(
                xmlReferences, context))
                transformedReferences.Add(pair.Key, pair.Value);

            return transformedReferences;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IStateElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context,
            ReplicationPointInformation? replicationPoint)
        {
            // The replication point may be null; it is passed to the delegate unchanged.
            context.IStateElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string? attributeName, string attributeValue, ImportContext context, out object? value)
        {
            value = null;
            // Both the return value and the out value come from the delegate's TryGetValue; the
            // earlier null assignment is overwritten by that call.
            if (context.IStateElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;

            return false;
        }

        public override long GetLastRevisionId(PseudoState entity, ImportContext context)
        {
            // The last revision is read through the NHibernate session, and its revision point id
            // is the result. If the entity has no revision yet, the base implementation supplies
            // the id.
            PseudoStateRevision? currentEntityRevision = entity.GetLastRevision(context.NHibernateSession);
            if (currentEntityRevision != null)
                return currentEntityRevision.PseudoStateRevisionPointId;

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only when the import is not a roundtrip and conflicts
            // are resolved by keeping the original. In that mode no conflict messages are added,
            // so this list is the record of deletions.
            if (context.Configuration.ImportMode != ImportMode.Roundtrip &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.KeepOriginal)
            {
                // Create a list of deleted entities because no conflict messages are added.
                foreach (PseudoStateRevision revision in PseudoStateRevisionExtension.GetDeletedEntities(null,
                    context.NHibernateSession,
                    context.TargetProjectUuid))
                {
                    // Each deleted revision becomes an identifier that carries the PseudoState
                    // type, the entity id and the revision point id, with empty strings in the
                    // three string fields.
                    EntityRevisionImportIdentifier revisionIdentifier =
                        new EntityRevisionImportIdentifier(typeof(PseudoState), revision.PseudoStateId,
                        string.Empty, string.Empty, string.Empty, revision.PseudoStateRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(revisionIdentifier);
                }
            }
        }

        public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Iterator method: the delegate's GetReferenceNames runs only when the caller starts
            // enumerating, and its names are yielded one by one.
            foreach (string entityName in context.IStateElementImportInstance.GetReferenceNames(context))
                yield return entityName;
        }

        public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Lazily yields the delegate's attribute names, in the same way as GetReferenceNames.
            foreach (string entityName in context.IStateElementImportInstance.GetAttributeNames(context))
                yield return entityName;
        }

        public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Lazily yields the delegate's single-child collection names.
            foreach (string entityName in context.IStateElementImportInstance.GetSingleChildCollectionNames(
                context))
                yield return entityName;
        }

        public override void ResetRequiredReferences(PseudoState entity, ImportContext context)
        {
            // Resetting the required references is left to the delegate, which also decides in
            // UpdateRequiredReferences whether they are fully updated.
            context.IStateElementImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(System.Collections.Generic.Dictionary<string, string> attributes,
            ImportContext context)
        {
            // Unlike the other overrides, this one calls the base importer and not the
            // state-element delegate.
            base.EnsureAttributeExists(attributes, context);
        }
        #endregion
    }
}
