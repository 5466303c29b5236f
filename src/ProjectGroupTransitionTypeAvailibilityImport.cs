namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Importer for ProjectGroupTransitionTypeAvailibility entities
    /// </summary>
    public partial class ProjectGroupTransitionTypeAvailibilityImport : EntityImportBase<ProjectGroupTransitionTypeAvailibility, ImportContext>
    {
        /// <summary>
        /// Updates the required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityId">The id of the entity.</param>
        /// <param name="oldId">The old id of the entity.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="references">The references.</param>
        /// <param name="xmlReader">The xml reader.</param>
        /// <param name="elementImportMode">The element import mode.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The state of required references.
        /// </returns>
        public override RequiredReferencesState UpdateRequiredReferences(ProjectGroupTransitionTypeAvailibility entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Stays null when the record carries no ProjectGroup reference, so the assignment
            // below then clears any group the entity already had.
            ProjectGroup projectGroup = null;

            if (references.ContainsKey("ProjectGroup"))
            {
                var oldProjectGroupId = references["ProjectGroup"];
                // When the reference is judged invalid, the method reports success without
                // touching entity.ProjectGroup, so the entity keeps its current group rather than
                // being deferred.
                if (!this.CheckReferenceIsValid(entity, entityId, oldId, oldProjectGroupId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Successful;
                }

                // Maps the id from the source repository to the entity already imported into the
                // target; null means that project group has not been imported yet.
                projectGroup = context.ProjectGroupImportInstance.QueryNewEntityForOldId(oldProjectGroupId, context);

                if (projectGroup == null)
                {
                    // Parks this entity, with its reader position and import mode, until the
                    // project group arrives; returning Deferred tells the caller not to save it
                    // now.
                    context.AddDependentUnsavedEntity(oldProjectGroupId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Deferred;
                }

                // Once the group resolves, any earlier deferral entry for this entity is dropped
                // so it is not processed a second time.
                context.RemoveDependentUnsavedEntityIfExists(oldProjectGroupId, oldId, parentEntity, xmlReader);
            }

            entity.ProjectGroup = projectGroup;
            return RequiredReferencesState.Successful;
        }

        /// <summary>
        /// Updates the attributes of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override void UpdateAttributes(ProjectGroupTransitionTypeAvailibility entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        /// <summary>
        /// Reads the file stream reference.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override void ReadFileStreamReference(ProjectGroupTransitionTypeAvailibility entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the file stream.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override void UpdateFileStream(ProjectGroupTransitionTypeAvailibility entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the references of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="oldId">The old id.</param>
        /// <param name="references">The references.</param>
        /// <param name="removeReferences">if set to <c>true</c> [remove references].</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences(ProjectGroupTransitionTypeAvailibility entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Merges the child element.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="xmiId">The XMI identifier.</param>
        /// <param name="uuid">The UUID.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        /// <param name="parentImportMode">The parent import mode.</param>
        /// <returns>
        /// The merge state.
        /// </returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the entities namespace are treated as matching, so foreign markup
            // never forces a merge.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.ChecksumMatch;
            }

            var xmlTypeName = this.GetEntityTypeName(xmlReader);
            if (xmlTypeName == null)
            {
                // A child in the entities namespace without a type name cannot be routed to an
                // importer, so the import stops here.
                throw new ImportException("Child entity must provide a type name.");
            }

            // This entity type declares no child collections, so any typed child still counts as a
            // checksum match.
            return ChildMergeState.ChecksumMatch;
        }
    }
}
