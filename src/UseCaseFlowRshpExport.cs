namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Linq;
    using System.Xml;
    using EntityRevisions;
    using NHibernate;
    using Entities;
    using ExportImportBaseComponent.XmiExportImport;


    /// <summary>
    /// Exporter for UseCaseFlowRshp. It adds nothing of its own, so all writing and marking is done
    /// by the shared IDependsRelationship exporter on the context.
    /// </summary>
    public class UseCaseFlowRshpExport : EntityExportBase<UseCaseFlowRshp, ExportContext>
    {
        /// <summary>
        /// Writes the Xmi Attributes of a Project.
        /// </summary>
        /// <param name="entity">The project to write the attributes of.</param>
        /// <param name="writer">The XmlWriter to write the attributes to.</param>
        /// <param name="context">The Export Context.</param>
        public override void WriteXmiValueAttributes(UseCaseFlowRshp entity, XmlWriter writer, ExportContext context)
        {
            // No attributes beyond those of the shared relationship exporter are written.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);

        }

        /// <summary>
        /// Writes the Xmi reference attributes of a project.
        /// </summary>
        /// <param name="entity">The entity to write the attributes of.</param>
        /// <param name="writer">The XmlWriter to write the attributes to.</param>
        /// <param name="context">The importcontext.</param>
        public override void WriteXmiReferenceAttributes(UseCaseFlowRshp entity, XmlWriter writer, ExportContext context)
        {
            // Only the shared relationship references are written, so references of this type are
            // limited to them.
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

        }

        /// <summary>
        /// Writes the filestream references of an entity.
        /// </summary>
        /// <param name="entity">The entity to write the filestream references of.</param>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="writer">The XmlWriter to write the references to.</param>
        /// <param name="context">The export context.</param>
        public override void WriteFileStreamReferences(UseCaseFlowRshp entity, EntityIdentifier entityIdentifier, XmlWriter writer,
                    ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer,
                        context);
        }

        /// <summary>
        /// Writes all filestreams of an entity.
        /// </summary>
        /// <param name="entity">The entity to obtain a filestream from.</param>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="writer">The XmlWriter to write the fileStreams to.</param>
        /// <param name="context">The ExportContext to obtain the filestream and store further information into.</param>
        public override void WriteFileStreams(UseCaseFlowRshp entity, EntityIdentifier entityIdentifier, XmlWriter writer,
                    ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer,
                        context);
        }

        /// <summary>
        /// Writes the Xmi child elements of an entity.
        /// </summary>
        /// <param name="entity">The entity to write the children of.</param>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="writer">The XmlWriter to write the attributes to.</param>
        /// <param name="context">The export context.</param>
        public override void WriteXmiObjectElements(UseCaseFlowRshp entity,
                EntityIdentifier entityIdentifier,
                XmlWriter writer,
                ExportContext context)
        {
            // Child elements come only from the shared relationship exporter.
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

        }

        /// <summary>
        /// Marks all dependend entities of the entity.
        /// </summary>
        /// <param name="entity">The entity to mark its' dependencies.</param>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="context">The export context.</param>
        public override void MarkDependencies(UseCaseFlowRshp entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependency marking decides which related entities enter the export, and it is left
            // entirely to the shared relationship exporter.
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);

        }

        /// <summary>
        /// Marks all children of the entity.
        /// </summary>
        /// <param name="entity">The entity to mark its' dependencies.</param>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="context">The export context.</param>
        public override void MarkChildren(UseCaseFlowRshp entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Only children known to the shared relationship exporter are marked.
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);

        }



        /// <summary>
        /// Gets the Uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to get the uuid of.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The uuid of the entity.</returns>
        public override string GetUuid(UseCaseFlowRshp entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the Team Uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to get the uuid of.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The team uuid of the entity.</returns>
        public override string GetOuid(UseCaseFlowRshp entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the Client Uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to get the uuid of.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The team uuid of the entity.</returns>
        public override string GetCuid(UseCaseFlowRshp entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Gets either the actual last revision id (if the entity already exists in this project)
        /// The favored revision id from the export configuration (target project does not exist) 
        /// or -1 if the entity is newly created in the project.
        /// </summary>
        /// <param name="entity">The entity to get the last revision id of.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Either an export dump provided revision id or -1 if none exists.</returns>
        public override long GetLastRevisionId(UseCaseFlowRshp entity, ExportContext context)
        {
            // The last revision found in the session is returned when present. Entities without
            // one fall to -1 below.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.UseCaseFlowRshpRevisionPointId;
            
            // -1 marks an entity with no revision yet, meaning it is new in this project.
            return -1;
        }

    }
}
