/*
 * Exports a ProjectGroupProfileRshp entity to XMI by passing nearly every step to the relationship
 * exporter held on the export context. Writing value and reference attributes, file stream
 * references and contents, and object elements all go to that one shared exporter, along with
 * marking dependencies and children and reading the three identifiers, so this entity's output
 * matches what that exporter produces. Only the last-revision lookup is done here: it reads the
 * entity's newest revision through the context's NHibernate session and reports that revision's
 * revision point id.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ProjectGroupProfileRshpExport : EntityExportBase<ProjectGroupProfileRshp, ExportContext>
    {
        /// <summary>
        /// The exporter on the context is shared, so any change in how it writes attributes also
        /// changes the output for this entity.
        /// </summary>
        public override void WriteXmiValueAttributes(ProjectGroupProfileRshp entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(ProjectGroupProfileRshp entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(ProjectGroupProfileRshp entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ProjectGroupProfileRshp entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ProjectGroupProfileRshp entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Dependency and child marking come entirely from the relationship exporter, so this
        /// entity adds no references of its own to the export set.
        /// </summary>
        public override void MarkDependencies(ProjectGroupProfileRshp entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(ProjectGroupProfileRshp entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// The identifier getters return the relationship exporter's values unchanged, so these
        /// identifiers come from the same place as for other relationship exports.
        /// </summary>
        public override string GetUuid(ProjectGroupProfileRshp entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ProjectGroupProfileRshp entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ProjectGroupProfileRshp entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

		public override long GetLastRevisionId(ProjectGroupProfileRshp entity, ExportContext context)
		{
			// The query runs on the session carried by the context, so it sees the same database
			// state as the rest of the export.
			ProjectGroupProfileRshpRevision revision = ProjectGroupProfileRshpRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

			if (revision != null)
			{
				return revision.ProjectGroupProfileRshpRevisionPointId;
			}

			// A missing revision is reported as -1 instead of a revision point id, so a caller
			// comparing ids must treat -1 as "no revision".
			return -1;
		}
    }
}
