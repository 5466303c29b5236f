/*
 * Imports ElementGroupCriterion entities from XMI. The only data they carry is an optional
 * StereoType reference; they have no attributes, file streams or children. GetReferences keeps
 * only the StereoType key. UpdateRequiredReferences then resolves it through the stereotype
 * importer's mapping from source ids to newly created entities, and defers the criterion as a
 * dependent unsaved entity while the stereotype is not yet imported. In merges,
 * CheckEqualityOnReferences compares that reference and CheckForModificationsOnTarget uses
 * revision versions. SetParent links the criterion to its owning ElementGroup. For non-copy merges
 * that keep the target's state, Initialize registers criteria deleted in the target project as
 * deleted entities.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Web;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using NHibernate.Criterion;
using NHibernate;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for ElementGroupCriterion. Most hooks are empty, and StereoType is the only
    /// reference it handles.
    /// </summary>
    public class ElementGroupCriterionImport : EntityImportBase<ElementGroupCriterion, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(ElementGroupCriterion entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            IStereoType stereoType = null;

            if (references.ContainsKey("StereoType"))
            {
                string stereoTypeId = references["StereoType"];

                if (!CheckReferenceIsValid(entity, entityId, oldId, stereoTypeId, parentEntity, references, context))
                    return RequiredReferencesState.Valid;

                // Looks up the entity created during this import for the stereotype's id in the
                // source document. Null means that stereotype has not been imported yet.
                stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeId, context);

                if (stereoType == null)
                {
                    // Records that this criterion waits on the stereotype id and passes the reader
                    // along, then reports Unsaved so the criterion is not treated as complete.
                    context.AddDependentUnsavedEntity(stereoTypeId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);

                    return RequiredReferencesState.Unsaved;
                }
                else
                {
                    // The stereotype now resolves, so any earlier pending record for this
                    // criterion and stereotype is dropped.
                    context.RemoveDependentUnsavedEntityIfExists(stereoTypeId, oldId, parentEntity, xmlReader);
                }
            }

            // Reached with null when the reference is absent, which removes an existing stereotype
            // from the entity.
            entity.StereoType = stereoType;

            return RequiredReferencesState.Valid;
        }


        /// <summary>
        /// Nothing to copy, because GetAttributeNames and GetAttributes both produce empty sets.
        /// </summary>
        public override void UpdateAttributes(ElementGroupCriterion entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        public override void ReadFileStreamReference(ElementGroupCriterion entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(ElementGroupCriterion entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(ElementGroupCriterion entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }


        /// <summary>
        /// Accepts no children. Elements outside the entities namespace are unrecognized. Elements
        /// inside it must carry a type name or an ImportException is thrown, and even with a type
        /// name they are still reported as unrecognized.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.UnrecognizedChild;

            var entityType = GetEntityTypeName(xmlReader);

            if (entityType == null)
                throw new ImportException("Child entity must provide a type name.");


            return ChildMergeState.UnrecognizedChild;
        }


        /// <summary>
        /// Binds only when the parent is an ElementGroup and the property name is exactly
        /// "ElementGroupCriteria". Any other combination is ignored without error.
        /// </summary>
        public override void SetParent(ElementGroupCriterion entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is ElementGroup && parentChildPropertyName == "ElementGroupCriteria")
            {
                entity.ElementGroup = parent as ElementGroup;
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// XmlConvert.ToGuid throws a FormatException when the string is not a valid GUID. The same
        /// holds for SetOuid and SetCuid.
        /// </summary>
        public override void SetUuid(ElementGroupCriterion entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(ElementGroupCriterion entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ElementGroupCriterion entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ElementGroupCriterion entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ElementGroupCriterion entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ElementGroupCriterion entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ElementGroupCriterion entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }


        #region Merging

        /// <summary>
        /// Reports a change on the target when the revision recorded at the merge replication point
        /// has a lower EntityVersion than the entity now has. For example, revision version 3
        /// against entity version 5 gives true. Equal versions, or no revision at that point, give
        /// false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ElementGroupCriterion entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var lastRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            if (lastRevision != null && lastRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(ElementGroupCriterion entity, Dictionary<string, string> attributes, ImportContext context)
        {

            return true;
        }

        /// <summary>
        /// Outcomes: a reference is present but the entity has none, giving Unequal. The reference
        /// resolves to a different Id, giving Unequal. It cannot be resolved yet, giving
        /// NotQuerieable. No reference is present but the entity has a stereotype, giving Unequal.
        /// Otherwise the result is Equal.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ElementGroupCriterion entity, Dictionary<string, string> references, ImportContext context)
        {

            if (references.ContainsKey("StereoType"))
            {
                if (entity.StereoType == null)
                    return ComparisionState.Unequal;

                var stereoTypeId = references["StereoType"];

                // A StereoType key whose value is null skips the comparison and falls through to
                // Equal, as long as the entity has some stereotype.
                if (stereoTypeId != null)
                {
                    var relatedElement = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeId, context);

                    // The stereotype has no counterpart in this import yet, so equality cannot be
                    // decided now.
                    if (relatedElement == null)
                        return ComparisionState.NotQuerieable;
                    else if (entity.StereoType.Id != relatedElement.Id)
                        return ComparisionState.Unequal;
                }
            } else
            {
                if (entity.StereoType != null)
                    return ComparisionState.Unequal;
            }

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ElementGroupCriterion entity, XmlReader reader, ImportContext context)
        {

            return ComparisionState.Equal;
        }


        public override bool CheckEqualityOnFileStreams(ElementGroupCriterion entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        #endregion


        #region Pre processing interface implementation

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Copies only the StereoType entry and drops every other XML reference, which matches the
        /// single name that GetReferenceNames yields.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> preProcessedReferences = new Dictionary<string, string>();

            if ( xmlReferences.ContainsKey("StereoType") )
            {
                preProcessedReferences.Add("StereoType",xmlReferences["StereoType"]);
            }

            return preProcessedReferences;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }


        #endregion

        #region Revision handling interface implementation

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// This entity has no attribute values to convert, so the method always reports failure
        /// with a null value.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            return false;
        }

        #endregion

        #region Offline Assessment

        /// <summary>
        /// Uses the revision point id of the entity's latest revision. When no revision exists, it
        /// falls back to the base implementation.
        /// </summary>
        public override long GetLastRevisionId(ElementGroupCriterion entity, ImportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null) return revision.ElementGroupCriterionRevisionPointId;

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // When merging while keeping the target's state, register deletions in the target project that the source does not address.

            if (context.Configuration.ImportMode != ImportMode.Copy && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.KeepObjectif)
            {
                // The query is scoped to the target project's Uuid. Its first argument is passed
                // as null.
                var deletedEntitiesMissingFromSource = ElementGroupCriterionRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (var deletedEntity in deletedEntitiesMissingFromSource)
                {
                    // The identifier carries the entity id and its revision point id, and leaves
                    // the three unique-identifier strings empty.
                    var entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(ElementGroupCriterion), deletedEntity.ElementGroupCriterionId, String.Empty, String.Empty, String.Empty, deletedEntity.ElementGroupCriterionRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
                }
            }
        }



        #endregion

        #region Interface implementations

        /// <summary>
        /// StereoType is the only reference name this importer declares.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return ("StereoType");

        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        #endregion

        /// <summary>
        /// Clears the single required reference so it can be resolved again.
        /// </summary>
        public override void ResetRequiredReferences(ElementGroupCriterion entity, ImportContext context)
        {
            entity.StereoType = null;
        }

        /// <summary>
        /// Adds no checks of its own beyond the base class.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
