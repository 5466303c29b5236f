/*
 * Exports a ProjectGroupTransitionTypeAvailibility entity to XMI. Its own output is the
 * ProjectGroup reference, written as an attribute, plus its three GUID identifiers and its last
 * revision id. During the marking pass, MarkDependencies marks the owning transition type and the
 * referenced project group for export. It also records this entity as a child under the transition
 * type's ProjectGroupAvailabilities collection. The reference attribute takes its XMI id from the
 * project group exporter held in the context, and the value, file stream, child and object element
 * hooks write nothing.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    public class ProjectGroupTransitionTypeAvailibilityExport : EntityExportBase<ProjectGroupTransitionTypeAvailibility, ExportContext>
    {
        /// <summary>
        /// Writes nothing here, so ProjectGroup in WriteXmiReferenceAttributes is the only
        /// attribute this class adds to the element.
        /// </summary>
        public override void WriteXmiValueAttributes(ProjectGroupTransitionTypeAvailibility entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiReferenceAttributes(ProjectGroupTransitionTypeAvailibility entity, XmlWriter writer, ExportContext context)
        {
            // The attribute name is the property name, and its value is the XMI id that the
            // project group exporter gives for the referenced group, not the group's database id.
            writer.WriteAttributeString(nameof(ProjectGroupTransitionTypeAvailibility.ProjectGroup), context.ProjectGroupExportInstance.GetXmiId(entity.ProjectGroup, context));
        }

        public override void WriteFileStreamReferences(ProjectGroupTransitionTypeAvailibility entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(ProjectGroupTransitionTypeAvailibility entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ProjectGroupTransitionTypeAvailibility entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// First marks the parent transition type and registers this entity under its
        /// ProjectGroupAvailabilities, then marks the referenced project group so that its id can
        /// be resolved on import. Both helpers return null when the link is missing, and that link
        /// is then skipped.
        /// </summary>
        public override void MarkDependencies(ProjectGroupTransitionTypeAvailibility entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            EntityIdentifier parentEntityIdentifier = GetParentTransitionTypeIdentifier(entity, context);
            // HasParent is set whether or not a parent transition type is found, because it is
            // assigned before the null check.
            entityIdentifier.HasParent = true;
            if (parentEntityIdentifier != null)
            {
                // The exporter is chosen from the identifier's runtime type, so the concrete
                // transition type class decides which exporter marks it.
                context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
                // Marks the parent first, then adds this entity under that parent's
                // ProjectGroupAvailabilities, so the child is attached to an identifier that has
                // already been marked.
                this.AddMarkedChildEntity(parentEntityIdentifier, nameof(ITransitionType.ProjectGroupAvailabilities), entityIdentifier, context);
            }

            EntityIdentifier associatedProjectGroupEntityIdentifier = this.GetAssociatedProjectGroupIdentifier(entity, context);
            if (associatedProjectGroupEntityIdentifier != null)
            {
                context.GetExporterInstance(associatedProjectGroupEntityIdentifier.Type).MarkForExport(associatedProjectGroupEntityIdentifier, context);
            }
        }

        public override void MarkChildren(ProjectGroupTransitionTypeAvailibility entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// XmlConvert.ToString on a Guid gives its standard hyphenated text form, and GetOuid and
        /// GetCuid use the same format.
        /// </summary>
        public override string GetUuid(ProjectGroupTransitionTypeAvailibility entity, ExportContext context) => XmlConvert.ToString(entity.Uuid);

        private static EntityIdentifier GetParentTransitionTypeIdentifier(ProjectGroupTransitionTypeAvailibility entity, ExportContext context)
        {
            ITransitionType transitionType = entity.TransitionType;
            if (transitionType != null)
            {
                // Builds the identifier from the object's runtime type and the id that
                // EntityManager reports for it in this context.
                return new EntityIdentifier(transitionType.GetType(), EntityManager.GetIdentifier(transitionType, context));
            }

            return null;
        }

        public override string GetOuid(ProjectGroupTransitionTypeAvailibility entity, ExportContext context) => XmlConvert.ToString(entity.Ouid);

        private EntityIdentifier GetAssociatedProjectGroupIdentifier(ProjectGroupTransitionTypeAvailibility entity, ExportContext context)
        {
            var projectGroup = entity.ProjectGroup;
            if (projectGroup == null)
            {
                return null;
            }
            else
            {
                // Uses the same pattern as the parent lookup: the runtime type plus the
                // EntityManager identifier.
                return new EntityIdentifier(projectGroup.GetType(), EntityManager.GetIdentifier(projectGroup, context));
            }
        }

        public override string GetCuid(ProjectGroupTransitionTypeAvailibility entity, ExportContext context) => XmlConvert.ToString(entity.Cuid);

        public override long GetLastRevisionId(ProjectGroupTransitionTypeAvailibility entity, ExportContext context)
        {
            ProjectGroupTransitionTypeAvailibilityRevision revision = entity.GetLastRevision(context.NHibernateSession);
            // Returns -1 when the entity has no revision yet, and otherwise the revision point id
            // of the newest revision from the current NHibernate session.
            return revision == null ? -1 : revision.ProjectGroupTransitionTypeAvailibilityRevisionPointId;
        }
    }
}
