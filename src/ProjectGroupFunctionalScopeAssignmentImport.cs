/*
 * Imports ProjectGroupFunctionalScopeAssignment entities, which take no attributes, file streams
 * or child elements and carry one reference, FunctionalScope, plus a link to the owning
 * ProjectGroup. GetReferences filters the XML down to that key. UpdateRequiredReferences resolves
 * its old id to the FunctionalScope already created by context.FunctionalScopeImportInstance, and
 * CheckEqualityOnReferences compares the stored scope against that same lookup. If the scope is
 * not yet available, the element is registered as a dependent unsaved entity and CircularReference
 * is returned; a later successful lookup removes that registration.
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
    /// the NHibernate session, the configuration and the FunctionalScope importer.
    /// </summary>
    public class ProjectGroupFunctionalScopeAssignmentImport : EntityImportBase<ProjectGroupFunctionalScopeAssignment, ImportContext>
    {
        #region EntityImportBase<ProjectGroupFunctionalScopeAssignment> Members

        /// <summary>
        /// Resolves the FunctionalScope reference in four ways. If the key is missing, the property
        /// is set to null and the result is UpdateSuccessful. If CheckReferenceIsValid rejects the
        /// id, the method returns early without touching the property. If the scope is found, it is
        /// assigned and any pending dependency is cleared. If the scope is not found, a dependency
        /// is registered and CircularReference is returned without assigning.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ProjectGroupFunctionalScopeAssignment entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            FunctionalScope functionalScope = null;
            if (references.ContainsKey("FunctionalScope"))
            {
                string functionalScopeOldId = references["FunctionalScope"];
                if (!this.CheckReferenceIsValid(entity, entityId, oldId, functionalScopeOldId, parentEntity, references, context))
                {
                    // Dont add dependent entity if the reference is invalid and will be overridden by properties of parent entity
                    return RequiredReferencesState.UpdateSuccessful;
                }
                // Looks up the target entity created for the file's id; a null result is handled
                // as not imported yet.
                functionalScope = context.FunctionalScopeImportInstance.QueryNewEntityForOldId(functionalScopeOldId, context);
                if (functionalScope == null)
                {
                    // Records that the element with oldId depends on the scope with
                    // functionalScopeOldId, together with the reader, parent, property name and
                    // import mode.
                    context.AddDependentUnsavedEntity(functionalScopeOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.CircularReference;
                }
                // Drops a dependency stored for this pair by an earlier call that returned
                // CircularReference, if present.
                context.RemoveDependentUnsavedEntityIfExists(functionalScopeOldId, oldId, parentEntity, xmlReader);
            }
            // Gets null when the file lacks a FunctionalScope key, which clears any scope the
            // entity already pointed to.
            entity.FunctionalScope = functionalScope;
            return RequiredReferencesState.UpdateSuccessful;
        }

        /// <summary>
        /// Nothing to apply, since GetAttributes passes on no attributes for this type.
        /// </summary>
        public override void UpdateAttributes(ProjectGroupFunctionalScopeAssignment entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        /// <summary>
        /// File stream reading does nothing for this type.
        /// </summary>
        public override void ReadFileStreamReference(ProjectGroupFunctionalScopeAssignment entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(ProjectGroupFunctionalScopeAssignment entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Empty because the only reference is set in UpdateRequiredReferences.
        /// </summary>
        public override void UpdateReferences(ProjectGroupFunctionalScopeAssignment entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Returns NotChanged in every path that does not throw. Elements from another namespace
        /// are passed over. Elements in the entities namespace must name a type, or an
        /// ImportException is thrown.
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

            // Null means the child element carries no entity type name.
            string childType = GetEntityTypeName(xmlReader);

            if (childType == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }


            return ChildMergeState.NotChanged;
        }

        /// <summary>
        /// Links the owning group only for a ProjectGroup parent reached through its
        /// FunctionalScopeAssignments property; otherwise ParentProjectGroup keeps its current
        /// value.
        /// </summary>
        public override void SetParent(ProjectGroupFunctionalScopeAssignment entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is ProjectGroup && parentChildPropertyName == "FunctionalScopeAssignments")
            {
                entity.ParentProjectGroup = (ProjectGroup)parent;
            }
        }

        /// <summary>
        /// Reports that the Uuid, Ouid and Cuid accessors below are available for this type.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(ProjectGroupFunctionalScopeAssignment entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException for text that is not a GUID, aborting the
            // import at this element.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(ProjectGroupFunctionalScopeAssignment entity, ImportContext context)
        {
            // Produces the text form that SetUuid reads back.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ProjectGroupFunctionalScopeAssignment entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ProjectGroupFunctionalScopeAssignment entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ProjectGroupFunctionalScopeAssignment entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ProjectGroupFunctionalScopeAssignment entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Copies the stub flag onto the entity.
        /// </summary>
        public override void SetIsStub(ProjectGroupFunctionalScopeAssignment entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// No local name is treated as an XMI child element.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// True only when a revision exists at the merge replication point and the entity has moved
        /// past it. Example: stored EntityVersion 2 with current Version 4 gives true. A missing
        /// revision, or versions that match, gives false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ProjectGroupFunctionalScopeAssignment entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            ProjectGroupFunctionalScopeAssignmentRevision oldRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (oldRevision != null && oldRevision.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always true, as no attributes are compared for this type.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ProjectGroupFunctionalScopeAssignment entity, Dictionary<string, string> attributes, ImportContext context)
        {

            return true;
        }

        /// <summary>
        /// The outcome depends on the key. Without the key, the result is Equal only if the entity
        /// has no scope. With the key, a missing scope on the entity is NotEqual. A null id counts
        /// as Equal. A scope not yet imported yields CircularReference. Otherwise the two Ids must
        /// match.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ProjectGroupFunctionalScopeAssignment entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("FunctionalScope"))
            {
                if (entity.FunctionalScope == null)
                {
                    return ComparisionState.NotEqual;
                }
                string functionalScopeOldId = references["FunctionalScope"];
                // A present key with a null value skips the lookup and leaves the existing scope
                // counted as equal.
                if (functionalScopeOldId != null)
                {
                    FunctionalScope importedFunctionalScope = context.FunctionalScopeImportInstance.QueryNewEntityForOldId(functionalScopeOldId, context);
                    if (importedFunctionalScope == null)
                    {
                        return ComparisionState.CircularReference;
                    }
                    // Compared by Id, so two instances of the same stored scope still match.
                    if (entity.FunctionalScope.Id != importedFunctionalScope.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if (entity.FunctionalScope != null)
                {
                    return ComparisionState.NotEqual;
                }
            }
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ProjectGroupFunctionalScopeAssignment entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(ProjectGroupFunctionalScopeAssignment entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Returns an empty dictionary, discarding all XML attributes.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Passes on only the FunctionalScope entry; other reference keys are dropped, and a null
        /// value is kept as null.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("FunctionalScope"))
            {
                references.Add("FunctionalScope", xmlReferences["FunctionalScope"]);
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
        /// No attribute conversion exists here, so the result is false with value set to null.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            return false;
        }

        /// <inheritdoc />
        public override long GetLastRevisionId(ProjectGroupFunctionalScopeAssignment entity, ImportContext context)
        {
            // Uses the revision point of the latest stored revision, or the base class result when
            // the entity has no revision.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.ProjectGroupFunctionalScopeAssignmentRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Only for imports other than FileToProject that resolve conflicts toward the target, each
        /// revision of this type deleted in the target project is registered in ImportInformation
        /// as a deleted entity.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            var configuration = context.Configuration;
            if (configuration.ImportMode != ImportMode.FileToProject && configuration.ConflictResolutionMode == ConflictResolutionMode.Target)
            {
                var deletedProjectGroupFunctionalScopeAssignmentRevisions = ProjectGroupFunctionalScopeAssignmentRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedRevision in deletedProjectGroupFunctionalScopeAssignmentRevisions)
                {
                    // Keyed by entity id and revision point id, with empty strings for the three
                    // string identifier fields.
                    var importIdentifier = new EntityRevisionImportIdentifier(typeof(ProjectGroupFunctionalScopeAssignment), deletedRevision.ProjectGroupFunctionalScopeAssignmentId, string.Empty, string.Empty, string.Empty, deletedRevision.ProjectGroupFunctionalScopeAssignmentRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(importIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The one reference name, matching the key used in GetReferences and
            // UpdateRequiredReferences.
            yield return "FunctionalScope";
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
        /// Reverses the assignment made by UpdateRequiredReferences.
        /// </summary>
        public override void ResetRequiredReferences(ProjectGroupFunctionalScopeAssignment entity, ImportContext context)
        {
            entity.FunctionalScope = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
        #endregion
    }
}
