namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System.Xml;
    using System.Collections.Generic;

    /// <summary>
    /// Importer for ProjectGroupTransitionTypeAvailibility entities
    /// </summary>
    public partial class ProjectGroupTransitionTypeAvailibilityImport : EntityImportBase<ProjectGroupTransitionTypeAvailibility, ImportContext>
    {
        /// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="context">The context.</param>
        public override void SetParent(ProjectGroupTransitionTypeAvailibility entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Only the "ProjectGroupAvailabilities" collection of a transition type is a parent
            // here; any other parent or property name leaves TransitionType unchanged.
            if (parent is ITransitionType && parentChildPropertyName == "ProjectGroupAvailabilities")
            {
                entity.TransitionType = (ITransitionType)parent;
            }
        }

        /// <summary>
        /// Supporteses the unique identifiers.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// True when supports unique identifiers; otherwise False
        /// </returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Sets the entity uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="context">The context.</param>
        public override void SetUuid(ProjectGroupTransitionTypeAvailibility entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException for text that is not a GUID, which aborts
            // the import of this entity.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the entity uuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The UUID value.
        /// </returns>
        public override string GetUuid(ProjectGroupTransitionTypeAvailibility entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the entity ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="context">The context.</param>
        public override void SetOuid(ProjectGroupTransitionTypeAvailibility entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the entity ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The OUID value.
        /// </returns>
        public override string GetOuid(ProjectGroupTransitionTypeAvailibility entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the entity cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        public override void SetCuid(ProjectGroupTransitionTypeAvailibility entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the entity cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The CUID value.
        /// </returns>
        public override string GetCuid(ProjectGroupTransitionTypeAvailibility entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets whether the entity is a stub.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">True if entity is a stub; otherwise False.</param>
        /// <param name="context">The context.</param>
        public override void SetIsStub(ProjectGroupTransitionTypeAvailibility entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// Tests whether localName is the name of an element corresponding to an child XMI object.
        /// </summary>
        /// <param name="localName">Local name of the XML element.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// True when xml element is child; otherwise False.
        /// </returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // This entity has no XMI child elements, so every nested element is treated as
            // non-child.
            return false;
        }

        /// <summary>
        /// Checks whether the target entity is modified based on the given merge replication point.
        /// </summary>
        /// <param name="entity">The target entity.</param>
        /// <param name="context">The context.</param>
        /// <param name="mergeReplicationPoint">The merge replication point.</param>
        /// <returns>
        ///   <c>true</c> if target has modified; otherwise, <c>false</c>.
        /// </returns>
        public override bool CheckForModificationsOnTarget(ProjectGroupTransitionTypeAvailibility entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision stored at the last merge point; when none exists the entity
            // counts as unmodified on the target.
            var revisionAtLastMerge = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // A version newer than the one recorded at the last merge means the target changed
            // since then, e.g. merged at version 3 and now at version 5.
            if (revisionAtLastMerge != null && revisionAtLastMerge.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether the source entity's attributes are equal to the target entity's attributes.
        /// </summary>
        /// <param name="entity">The target entity.</param>
        /// <param name="attributes">The source entity's attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        ///   <c>true</c> if attributes are equal; otherwise, <c>false</c>.
        /// </returns>
        public override bool CheckEqualityOnAttributes(ProjectGroupTransitionTypeAvailibility entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The entity has no attributes of its own, so attribute comparison always reports
            // equality.
            return true;
        }

        /// <summary>
        /// Checks whether the source entity's references are equal to the target entity's references.
        /// </summary>
        /// <param name="entity">The target entity.</param>
        /// <param name="references">The source entity's references.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The comparison state of the references.
        /// </returns>
        public override ComparisionState CheckEqualityOnReferences(ProjectGroupTransitionTypeAvailibility entity, Dictionary<string, string> references, ImportContext context)
        {
            // ProjectGroup
            if (references.ContainsKey("ProjectGroup"))
            {
                // The source names a group but the target has none, so the values differ.
                if (entity.ProjectGroup == null) return ComparisionState.ValueMismatch;
                var oldProjectGroupId = references["ProjectGroup"];
                // A null reference value in the source is not compared and falls through to Equal.
                if (oldProjectGroupId != null)
                {
                    var sourceProjectGroup = context.ProjectGroupImportInstance.QueryNewEntityForOldId(oldProjectGroupId, context);
                    // The source group has not been imported yet, so equality cannot be decided
                    // and the result reports a missing reference rather than a mismatch.
                    if (sourceProjectGroup == null) return ComparisionState.MissingReference;
                    
                    // Compared by the target-side Id, because the old id belongs to the source
                    // repository.
                    if (entity.ProjectGroup.Id != sourceProjectGroup.Id) return ComparisionState.ValueMismatch;
                }
            }
            else
            {
                // The source has no group but the target does, so the values differ.
                if (entity.ProjectGroup != null) return ComparisionState.ValueMismatch;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Compares two stream blobs.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The XML reader.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The comparison state of the file streams.
        /// </returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ProjectGroupTransitionTypeAvailibility entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks whether the source entity's file streams are equal to the target entity's file streams.
        /// </summary>
        /// <param name="entity">The target entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column in the XML.</param>
        /// <param name="reader">The XML reader.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        ///   <c>true</c> if file streams are equal; otherwise, <c>false</c>.
        /// </returns>
        public override bool CheckEqualityOnFileStreams(ProjectGroupTransitionTypeAvailibility entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets the attributes of the entity.
        /// </summary>
        /// <param name="xmlAttributes">The xml attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The entity attributes.
        /// </returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Always empty because this entity type carries no attributes.
            var attributes = new Dictionary<string, string>();
            return attributes;
        }

        /// <summary>
        /// Gets the references.
        /// </summary>
        /// <param name="xmlReferences">The XML references.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The references.
        /// </returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();
            // Only the ProjectGroup reference is copied; every other reference in the XML is
            // ignored.
            if (xmlReferences.ContainsKey("ProjectGroup"))
            {
                references.Add("ProjectGroup", xmlReferences["ProjectGroup"]);
            }

            return references;
        }

        /// <summary>
        /// Reads all child entities
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        /// <summary>
        /// Removes all unnecessary children for a single entity.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        /// <param name="replicationPoint">The replication point.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Tries to get the value of the attributeName/attributeValue.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// True or False
        /// </returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Gets the revision identifier of the last entity's revision that has been merged.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// Revision identifier of the last entity's revision that has been merged
        /// </returns>
        public override long GetLastRevisionId(ProjectGroupTransitionTypeAvailibility entity, ImportContext context)
        {
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                // The revision point id of the newest stored revision identifies how far this
                // entity has been merged.
                return lastRevision.ProjectGroupTransitionTypeAvailibilityRevisionPointId;
            }

            // With no stored revision the base class decides the value.
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes the importer instance.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted revisions are collected only for non-XML imports that run in
            // conflict-warning mode, so that deletions on the target can be reported as conflicts.
            if (context.Configuration.ImportMode != ImportMode.Xml && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ConflictWarning)
            {
                var deletedEntityRevisions = ProjectGroupTransitionTypeAvailibilityRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid); //get all deleted revisions
                foreach (ProjectGroupTransitionTypeAvailibilityRevision deletedRevision in deletedEntityRevisions)
                {
                    // Deleted revisions have no uuid, ouid or cuid at hand, so empty strings are
                    // passed and the entity is identified by its id and revision point.
                    var importIdentifier = new EntityRevisionImportIdentifier(typeof(ProjectGroupTransitionTypeAvailibility), deletedRevision.ProjectGroupTransitionTypeAvailibilityId, string.Empty, string.Empty, string.Empty, deletedRevision.ProjectGroupTransitionTypeAvailibilityRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(importIdentifier);
                }
            }
        }

        /// <summary>
        /// Gets the reference names.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The reference names.
        /// </returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The single reference name must match the key used by GetReferences and
            // UpdateRequiredReferences.
            yield return "ProjectGroup";
        }

        /// <summary>
        /// Gets the attribute names.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The attribute names.
        /// </returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Gets the single child collection names.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The single child collection names.
        /// </returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Resets the required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override void ResetRequiredReferences(ProjectGroupTransitionTypeAvailibility entity, ImportContext context)
        {
            // Clears the only required reference so it can be resolved again.
            entity.ProjectGroup = null;
        }

        /// <summary>
        /// Ensures the attributes are complete
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
