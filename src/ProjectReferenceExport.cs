using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Export of the <see cref="ProjectReference"/> entity.
    /// </summary>
    public class ProjectReferenceExport : EntityExportBase<ProjectReference, ExportContext>
    {

        /// <summary>
        /// Writes all value attributes of the Xmi element.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> to which you want to write.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiValueAttributes(ProjectReference entity, XmlWriter writer, ExportContext context)
        {
            // ProjectReference writes nothing of its own. Every export step is delegated to the
            // shared depends-relationship exporter, so the XML it writes matches what the
            // depends-relationship import reads.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes all reference attributes of the Xmi element
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> to which you want to write.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiReferenceAttributes(ProjectReference entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes all references entities within file streasm.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> to which you want to write.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(ProjectReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> to which you want to write.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreams(ProjectReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes all Xmi object elements (children and owned collections).
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> to which you want to write.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(ProjectReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Marks all dependencies for export (e.g. all referenced entities.)
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="context">The export context.</param>
        public override void MarkDependencies(ProjectReference entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Any dependency marking, such as referenced entities, comes from the shared exporter.
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Marks all children (e.g. all non-referenced entites) for export.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="context">The export context.</param>
        public override void MarkChildren(ProjectReference entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Child marking is also fully delegated, so this type adds no children to the export.
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Gets the uuid (universal unique) id of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Returns the uuid of the entity.</returns>
        public override string GetUuid(ProjectReference entity, ExportContext context)
        {
            // All unique ids come from the shared exporter, which keeps them consistent with the
            // import side.
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the ouid (original unique) id of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Returns the ouid of the entity.</returns>
        public override string GetOuid(ProjectReference entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the cuid (common unique) id of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Returns the cuid of the entity.</returns>
        public override string GetCuid(ProjectReference entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets the revision id of the last revision of the entity
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Returns the revision id of the last revision of the entity</returns>
        public override long GetLastRevisionId(ProjectReference entity, ExportContext context)
        {
            // The revision point id comes from the last revision in the current NHibernate
            // session.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.ProjectReferenceRevisionPointId;

            // -1 marks an entity without any revision, so it is never a valid revision point id.
            return -1; 
        }

    }
}
