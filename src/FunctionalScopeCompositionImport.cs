/*
 * Imports FunctionalScopeComposition entities, which take no attributes, file streams or child
 * elements and carry one reference, IncludedFunctionalScope, plus a link to the FunctionalScope
 * that includes them. GetReferences keeps only that reference key from the XML.
 * UpdateRequiredReferences turns its old id into the FunctionalScope already created by
 * context.FunctionalScopeImportInstance, and CheckEqualityOnReferences compares against that same
 * lookup. When the scope is not yet available, the element is registered with the context as a
 * dependent unsaved entity and CircularReference is returned; a later successful lookup removes
 * that registration again.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for one entity type; its methods read shared state from the ImportContext, such as
    /// the NHibernate session, the configuration and the importer for FunctionalScope entities.
    /// </summary>
    public class FunctionalScopeCompositionImport : EntityImportBase<FunctionalScopeComposition, ImportContext>
    {
        #region EntityImportBase<FunctionalScopeComposition> Members

        /// <summary>
        /// Resolves IncludedFunctionalScope in four ways. If the key is absent, the property is set
        /// to null and UpdateSuccessful is returned. If CheckReferenceIsValid rejects the id, the
        /// method returns early and leaves the property as it was. If the scope is found, the
        /// property is assigned and any pending dependency is dropped. If the scope is not found, a
        /// dependency is recorded and CircularReference is returned, again without assigning.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(FunctionalScopeComposition entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            FunctionalScope includedFunctionalScope = null;
            if (references.ContainsKey("IncludedFunctionalScope"))
            {
                string includedFunctionalScopeOldId = references["IncludedFunctionalScope"];
                if (!this.CheckReferenceIsValid(entity, entityId, oldId, includedFunctionalScopeOldId, parentEntity, references, context))
                {
                    // Dont add dependent entity if the reference is invalid and will be overridden by properties of parent entity
                    return RequiredReferencesState.UpdateSuccessful;
                }
                // Maps the id used in the import file to the entity created for it in the target;
                // null is treated as not yet imported.
                includedFunctionalScope = context.FunctionalScopeImportInstance.QueryNewEntityForOldId(includedFunctionalScopeOldId, context);
                if (includedFunctionalScope == null)
                {
                    // Records that the element with oldId waits on the scope with
                    // includedFunctionalScopeOldId, passing along the reader, parent, property
                    // name and import mode.
                    context.AddDependentUnsavedEntity(includedFunctionalScopeOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.CircularReference;
                }
                // Clears a dependency recorded for this same pair by an earlier call that returned
                // CircularReference, if there is one.
                context.RemoveDependentUnsavedEntityIfExists(includedFunctionalScopeOldId, oldId, parentEntity, xmlReader);
            }
            // Reached with null when the file has no IncludedFunctionalScope key, which clears any
            // reference the entity already held.
            entity.IncludedFunctionalScope = includedFunctionalScope;
            return RequiredReferencesState.UpdateSuccessful;
        }

        /// <summary>
        /// Nothing to apply, because GetAttributes keeps no attributes for this type.
        /// </summary>
        public override void UpdateAttributes(FunctionalScopeComposition entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        /// <summary>
        /// File stream reading is a no-op for this type.
        /// </summary>
        public override void ReadFileStreamReference(FunctionalScopeComposition entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(FunctionalScopeComposition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Left empty because the only reference is assigned in UpdateRequiredReferences.
        /// </summary>
        public override void UpdateReferences(FunctionalScopeComposition entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Both paths return NotChanged. Elements outside the configured entities namespace are
        /// passed over. Elements inside it must carry a type name, or an ImportException stops the
        /// import.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader,
                                                           EntityIdentifier entityIdentifier,
                                                           string xmiId,
                                                           string uuid,
                                                           string ouid,
                                                           string cuid,
                                                           ImportContext context,
                                                           ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // not handled by a specialized importer
                return ChildMergeState.NotChanged;
            }

            // A null result means the element names no entity type, which is rejected below.
            string childType = GetEntityTypeName(xmlReader);

            if (childType == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }


            return ChildMergeState.NotChanged;
        }

        /// <summary>
        /// Sets the including scope only when the parent is a FunctionalScope and the child came
        /// through its IncludedFunctionalScopes property; any other combination leaves
        /// IncludingFunctionalScope unchanged.
        /// </summary>
        public override void SetParent(FunctionalScopeComposition entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is FunctionalScope && parentChildPropertyName == "IncludedFunctionalScopes")
            {
                entity.IncludingFunctionalScope = (FunctionalScope)parent;
            }
        }

        /// <summary>
        /// Reports that the Uuid, Ouid and Cuid accessors below can be used for this type.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(FunctionalScopeComposition entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException on a string that is not a valid GUID, so
            // a malformed uuid stops the import here.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(FunctionalScopeComposition entity, ImportContext context)
        {
            // Writes the GUID in the same text form that SetUuid parses, so the two round-trip.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(FunctionalScopeComposition entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(FunctionalScopeComposition entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(FunctionalScopeComposition entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(FunctionalScopeComposition entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Stores the stub flag directly on the entity.
        /// </summary>
        public override void SetIsStub(FunctionalScopeComposition entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// Claims no XMI child element, whatever the local name.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Detects a change on the target after the merge replication point. Example: a stored
        /// revision at EntityVersion 3 with the entity now at Version 5 gives true. No stored
        /// revision, or equal versions, gives false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(FunctionalScopeComposition entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            FunctionalScopeCompositionRevision oldRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (oldRevision != null && oldRevision.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True because this type compares no attributes.
        /// </summary>
        public override bool CheckEqualityOnAttributes(FunctionalScopeComposition entity, Dictionary<string, string> attributes, ImportContext context)
        {

            return true;
        }

        /// <summary>
        /// The outcome follows the reference key. If the key is absent, the result is Equal only
        /// when the entity has no scope. If the key is present, the entity must have a scope. A
        /// null id then counts as Equal. A scope not yet imported gives CircularReference.
        /// Otherwise the two scopes must share the same Id.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(FunctionalScopeComposition entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("IncludedFunctionalScope"))
            {
                if (entity.IncludedFunctionalScope == null)
                {
                    return ComparisionState.NotEqual;
                }
                string includedFunctionalScopeOldId = references["IncludedFunctionalScope"];
                // A key with a null value skips the lookup, so the existing scope counts as
                // matching.
                if (includedFunctionalScopeOldId != null)
                {
                    FunctionalScope importedIncludedFunctionalScope = context.FunctionalScopeImportInstance.QueryNewEntityForOldId(includedFunctionalScopeOldId, context);
                    if (importedIncludedFunctionalScope == null)
                    {
                        return ComparisionState.CircularReference;
                    }
                    // Compared by Id rather than by object identity, so a scope loaded separately
                    // from the session still matches.
                    if (entity.IncludedFunctionalScope.Id != importedIncludedFunctionalScope.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if (entity.IncludedFunctionalScope != null)
                {
                    return ComparisionState.NotEqual;
                }
            }
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(FunctionalScopeComposition entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(FunctionalScopeComposition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Keeps none of the XML attributes for this type.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Copies only the IncludedFunctionalScope entry and drops every other reference key; a
        /// null value is copied unchanged.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("IncludedFunctionalScope"))
            {
                references.Add("IncludedFunctionalScope", xmlReferences["IncludedFunctionalScope"]);
            }
            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// No attribute values are converted for this type, so the method always reports false with
        /// a null value.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            return false;
        }

        /// <inheritdoc />
        public override long GetLastRevisionId(FunctionalScopeComposition entity, ImportContext context)
        {
            // Prefers the revision point of the entity's latest stored revision and falls back to
            // the base class when the entity has none.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.FunctionalScopeCompositionRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Runs only for imports other than FileToProject where conflicts resolve toward the
        /// target. It adds each revision of this type that was deleted in the target project to
        /// ImportInformation as a deleted entity.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            var configuration = context.Configuration;
            if (configuration.ImportMode != ImportMode.FileToProject && configuration.ConflictResolutionMode == ConflictResolutionMode.Target)
            {
                var deletedFunctionalScopeCompositionRevisions = FunctionalScopeCompositionRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedRevision in deletedFunctionalScopeCompositionRevisions)
                {
                    // The identifier holds the entity id and revision point id; the three string
                    // identifier fields are left empty.
                    var importIdentifier = new EntityRevisionImportIdentifier(typeof(FunctionalScopeComposition), deletedRevision.FunctionalScopeCompositionId, string.Empty, string.Empty, string.Empty, deletedRevision.FunctionalScopeCompositionRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(importIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The single reference name, the same key that GetReferences and
            // UpdateRequiredReferences look for.
            yield return "IncludedFunctionalScope";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Undoes the assignment that UpdateRequiredReferences makes.
        /// </summary>
        public override void ResetRequiredReferences(FunctionalScopeComposition entity, ImportContext context)
        {
            entity.IncludedFunctionalScope = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
        #endregion
    }
}
