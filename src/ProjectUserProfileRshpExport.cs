/*
 * Exports a ProjectUserProfileRshp entity to XMI, with almost every export step passed unchanged
 * to the relationship exporter on the export context. Attributes, references, file streams and
 * object elements are written by that exporter, which also marks dependencies and children and
 * supplies the three identifiers. The one step handled locally is finding the entity's newest
 * stored revision through the context's NHibernate session and returning its revision point id, or
 * -1 when no revision is found.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ProjectUserProfileRshpExport : EntityExportBase<ProjectUserProfileRshp, ExportContext>
    {
        /// <summary>
        /// Value attributes come entirely from the relationship exporter; this class writes none of
        /// its own.
        /// </summary>
        public override void WriteXmiValueAttributes(ProjectUserProfileRshp entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(ProjectUserProfileRshp entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(ProjectUserProfileRshp entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ProjectUserProfileRshp entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Object elements are written by the shared exporter against the given identifier, so
        /// nested output matches other relationship entities.
        /// </summary>
        public override void WriteXmiObjectElements(ProjectUserProfileRshp entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// The shared exporter decides which related entities are pulled into the export because of
        /// this one.
        /// </summary>
        public override void MarkDependencies(ProjectUserProfileRshp entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(ProjectUserProfileRshp entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Each identifier getter returns the shared exporter's result as is.
        /// </summary>
        public override string GetUuid(ProjectUserProfileRshp entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ProjectUserProfileRshp entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ProjectUserProfileRshp entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

		public override long GetLastRevisionId(ProjectUserProfileRshp entity, ExportContext context)
		{
			// Uses the export's own session, so the revision seen here is consistent with the data
			// being written.
			ProjectUserProfileRshpRevision revision = ProjectUserProfileRshpRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

			if (revision != null)
			{
				return revision.ProjectUserProfileRshpRevisionPointId;
			}

			// -1 stands for "no revision found"; for example, an entity whose lookup returns null
			// reports -1.
			return -1;
		}
    }
}
