/*
 * Imports use-case generalization elements from XMI-style XML into persisted entities. It adds one
 * attribute (Note) and one required reference (GeneralizedUseCase) on top of the generic element
 * importer held in the context. Most methods first forward to context.IElementImportInstance for
 * the inherited element part, then handle these two members. Reference resolution maps an id from
 * the file to a use case already created in this import; when none exists yet, the entity is
 * recorded as a dependent unsaved entity and Unsaved is returned. The comparison methods mirror
 * the update methods, and Initialize registers deleted entities before a non-catalog import that
 * throws on conflicts.
 */
using System.Collections.Generic;
using System.Xml;
using ImportException = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportException;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The class declares no fields, so all state it reads or writes lives in the entity and in the
    /// ImportContext passed to each call.
    /// </summary>
    public class IUseCaseGeneralizationImport : EntityImportBase<IUseCaseGeneralization, ImportContext>
    {
        /// <summary>
        /// The base element's required references are resolved first; if they come back Unsaved,
        /// the method stops before touching GeneralizedUseCase, so that property keeps its current
        /// value.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IUseCaseGeneralization entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Unsaved)
                return RequiredReferencesState.Unsaved;

            // Stays null when the references dictionary has no GeneralizedUseCase key, so the
            // assignment below then clears the property.
            var generalizedUseCase = (IUseCase)null;
            if (references.ContainsKey("GeneralizedUseCase"))
            {
                var newId = references["GeneralizedUseCase"];
                // When CheckReferenceIsValid rejects the id, Updated is returned without any
                // assignment, leaving GeneralizedUseCase unchanged rather than cleared.
                if (!CheckReferenceIsValid(entity, entityId, oldId, newId, parentEntity, references, context)) return RequiredReferencesState.Updated;

                // Despite its name, newId holds the id from the file; QueryNewEntityForOldId maps
                // it to the use case already created for it in this import, or returns null when
                // there is none.
                generalizedUseCase = context.IUseCaseImportInstance.QueryNewEntityForOldId(newId, context);
                if (generalizedUseCase == null)
                {
                    // Records that this entity (oldId) waits on newId, storing the parent,
                    // property name, mode and reader with it; returning Unsaved tells the caller
                    // the entity is incomplete.
                    context.AddDependentUnsavedEntity(newId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Unsaved;
                }

                // After the target resolves, any dependency recorded earlier for this pair is
                // dropped; the IfExists form is harmless when nothing was recorded.
                context.RemoveDependentUnsavedEntityIfExists(newId, oldId, parentEntity, xmlReader);
            }

            entity.GeneralizedUseCase = generalizedUseCase;
            return RequiredReferencesState.Updated;
        }

        /// <summary>
        /// Note is written only when it is not in the ignore list; when the file has no Note key it
        /// is set to null, so an absent attribute clears the stored value.
        /// </summary>
        public override void UpdateAttributes(IUseCaseGeneralization entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge(nameof(entity.Note), attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(nameof(entity.Note)))
                    entity.Note = attributes[nameof (entity.Note)];
                else
                    entity.Note = null;
            }
        }

        /// <summary>
        /// This type has no file-stream columns of its own, so both stream methods only forward to
        /// the element importer.
        /// </summary>
        public override void ReadFileStreamReference(IUseCaseGeneralization entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IUseCaseGeneralization entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// GeneralizedUseCase is not handled here; it is set only through UpdateRequiredReferences
        /// and cleared by ResetRequiredReferences.
        /// </summary>
        public override void UpdateReferences(IUseCaseGeneralization entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // A Merged or Failed result from the base element is final; only NotMerged lets this
            // type try the child itself.
            if (result == ChildMergeState.Merged || result == ChildMergeState.Failed)
                return result;

            // Children outside the configured entities namespace are never merged here.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NotMerged;

            var entityName = GetEntityTypeName(xmlReader);
            // A child in the entities namespace without a type name aborts the import with an
            // ImportException instead of being skipped.
            if (entityName == null)
                throw new ImportException("Child entity must provide a type name.");
            var localName = xmlReader.LocalName;

            // The switch has only a default branch, so any child that reaches it returns
            // NotMerged.
            switch (localName)
            {
                default:
                    return ChildMergeState.NotMerged;
            }
        }

        public override void SetParent(IUseCaseGeneralization entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// UUID, OUID and CUID handling and the stub flag are all inherited; these accessors only
        /// forward to the element importer.
        /// </summary>
        public override void SetUuid(IUseCaseGeneralization entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IUseCaseGeneralization entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IUseCaseGeneralization entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IUseCaseGeneralization entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IUseCaseGeneralization entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IUseCaseGeneralization entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IUseCaseGeneralization entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Only the base element's child names are recognised; this type adds none.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
                return true;

            return false;
        }

        public override bool CheckForModificationsOnTarget(IUseCaseGeneralization entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Loads the revision stored for the merge replication point.
            var persistedRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // The target counts as modified only when such a revision exists and its EntityVersion
            // is below the current Version; for example, stored version 3 with the entity at 5
            // gives true, while a missing revision gives false.
            if (persistedRevision != null && persistedRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(IUseCaseGeneralization entity, Dictionary<string, string> attributes, ImportContext context)
        {
            //---------------------------
            //compare Attribute Note
            //---------------------------
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            // Note is skipped when it is in the ignore list, which matches UpdateAttributes, so a
            // value that would not be written is not compared either.
            if (ExecuteAttributeMerge(nameof(entity.Note), attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(nameof(entity.Note)))
                {
                    // Plain string equality; when the key is missing, only a null Note counts as
                    // equal, which again mirrors UpdateAttributes.
                    if (entity.Note != attributes[nameof(entity.Note)])
                        return false;
                }
                else
                {
                    if (entity.Note != null)
                        return false;
                }
            }

            // call base class
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context)) return false;

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(IUseCaseGeneralization entity, Dictionary<string, string> references, ImportContext context)
        {
            
                if (references.ContainsKey("GeneralizedUseCase"))
                {
                    // With the key present, a null GeneralizedUseCase is a mismatch before the id
                    // is even examined.
                    if (entity.GeneralizedUseCase == null)
                        return ComparisionState.PropertyValueMissmatch;

                    var id = references["GeneralizedUseCase"];
                    // A null id in the dictionary skips the comparison, so the reference is then
                    // treated as equal.
                    if (id != null)
                    {
                        var xmiPointedEntity = context.IUseCaseImportInstance.QueryNewEntityForOldId(id, context);
                        // An id with no imported use case yet yields RequiredReferencesMissing
                        // rather than a mismatch, because equality cannot be decided until the
                        // target exists.
                        if (xmiPointedEntity == null)
                            return ComparisionState.RequiredReferencesMissing;

                        // Entities are compared by Id rather than by reference identity.
                        if (entity.GeneralizedUseCase.Id != xmiPointedEntity.Id)
                            return ComparisionState.PropertyValueMissmatch;
                    }
                }
                else if (entity.GeneralizedUseCase != null)
                {
                    // The file has no GeneralizedUseCase but the target does, so the reference was
                    // removed.
                    return ComparisionState.PropertyValueMissmatch;
                }
            
            // The base comparison runs only after this type's reference matched; its result is
            // returned whatever it is.
            var result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.AllEqual) return result;
            return ComparisionState.AllEqual;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(IUseCaseGeneralization entity, XmlReader reader, ImportContext context)
        {
            // Pure pass-through: both branches return the base result.
            var result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (result != ComparisionState.AllEqual) return result;
            return ComparisionState.AllEqual;
        }

        public override bool CheckEqualityOnFileStreams(IUseCaseGeneralization entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)) return false;
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var result = new Dictionary<string, string>();

            // Base attributes are copied first; Dictionary.Add throws an ArgumentException if the
            // base result already held a Note key.
            var baseAttributes = context.IElementImportInstance.GetAttributes(xmlAttributes, context);
            foreach (var pair in baseAttributes)
                result.Add(pair.Key, pair.Value);

            if (xmlAttributes.ContainsKey(nameof(IUseCaseGeneralization.Note)))
                result.Add(nameof(IUseCaseGeneralization.Note), xmlAttributes[nameof(IUseCaseGeneralization.Note)]);

            return result;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var result = new Dictionary<string, string>();

            var baseReferences = context.IElementImportInstance.GetReferences(xmlReferences, context);
            foreach (var pair in baseReferences)
                result.Add(pair.Key, pair.Value);

            // Adds only this type's reference, and only when the file supplies it; absence leaves
            // the key out, which UpdateRequiredReferences then treats as clearing.
            if (xmlReferences.ContainsKey("GeneralizedUseCase"))
                result.Add("GeneralizedUseCase", xmlReferences["GeneralizedUseCase"]);
            return result;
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
            // The out parameter must be assigned on every path, hence the early null.
            value = null;

            // Note is taken verbatim as a string; any other name is resolved by the base element
            // importer.
            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }

            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;

            return false;
        }

        public override long GetLastRevisionId(IUseCaseGeneralization entity, ImportContext context)
        {
            // Returns the revision point id of the latest stored revision; when no revision
            // exists, the base implementation supplies the value.
            var repoRevision = entity.GetLastRevision(context.NHibernateSession);
            if (repoRevision != null)
                return repoRevision.IUseCaseGeneralizationRevisionPointId;

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are gathered only for non-catalog imports whose conflicts are
            // configured to throw exceptions.
            if (context.Configuration.ImportMode != ImportMode.CatalogImport &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ThrowException)
            {
                // detect deleted entities
                var deletedEntities = IUseCaseGeneralizationRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var iUseCaseGeneralizationRevision in deletedEntities)
                {
                    // Each deleted revision is keyed by entity type, entity id and revision point
                    // id; the three string identifiers are left empty.
                    var importId = new EntityRevisionImportIdentifier(typeof(IUseCaseGeneralization), iUseCaseGeneralizationRevision.IUseCaseGeneralizationId, string.Empty, string.Empty, string.Empty, iUseCaseGeneralizationRevision.IUseCaseGeneralizationRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(importId);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The enumeration is lazy, so the base call runs only when the caller enumerates; base
            // names come first and GeneralizedUseCase last.
            foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
                yield return item;
            yield return "GeneralizedUseCase";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Unlike the reference names, Note is yielded before the base attribute names.
            yield return "Note";
            foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
                yield return item;
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Only the base element's collection names are yielded; this type adds none.
            foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
                yield return item;
                    }

        public override void ResetRequiredReferences(IUseCaseGeneralization entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
            // Clears the one required reference this type adds, after the base element has reset
            // its own.
            entity.GeneralizedUseCase = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Only the base check runs; no Note-specific default is added.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
