using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class that implements the export method specific for the <see cref="VariationConfiguration"/> EA-XMI entity.
    /// </summary>
    public class VariationConfigurationExport : EntityExportBase<VariationConfiguration, ExportContext>
    {
        /// <summary>
        /// Calls the parents export method to add additional XmiValueAttributes.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteXmiValueAttributes(VariationConfiguration entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            // VariationConfiguration is exported as a depends relationship: every member delegates
            // to the relationship exporter in the context.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        /// <summary>
        /// Calls the parents export method to add additional XmiReferenceAttributes.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteXmiReferenceAttributes(VariationConfiguration entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            // The relationship exporter writes every reference attribute. A reference specific to
            // a configuration would have to follow this call.
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes FileStreams that have to be exported with this entity.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteFileStreamReferences(VariationConfiguration entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            // Only the relationship exporter's stream references are written; the configuration
            // adds none.
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes FileStreams that have to be exported with this entity.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteFileStreams(VariationConfiguration entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            // This uses the same delegate as the references, so written streams and references
            // match.
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Renders the <see cref="VariationConfiguration"/> EA-XMI entity as XML fragment.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="writer">The <see cref="System.Xml.XmlWriter"/> where to write the xml fragment to.</param>
        /// <param name="context">The Context</param>
        public override void WriteXmiObjectElements(VariationConfiguration entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            // The fragment is rendered in relationship form at the writer's current position.
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Registers all dependencies of an entity
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="context">The Context</param>
        public override void MarkDependencies(VariationConfiguration entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependencies are registered as for a depends relationship. Anything extra a
            // configuration depends on must be marked here.
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Registers the childrens of an entity. Childrens are the attached media and files
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="context">The Context</param>
        public override void MarkChildren(VariationConfiguration entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Children are marked by the exporter that writes the streams, so the two stay
            // consistent.
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// returns the UUID string for an ObjectifElement entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>a unique string identification</returns>
        public override string GetUuid(VariationConfiguration entity, ExportContext context)
        {
            // The identifiers come from the relationship exporter, so configurations are
            // identified like other depends relationships.
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// returns the OUID string for ae entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>a unique string identification</returns>
        public override string GetOuid(VariationConfiguration entity, ExportContext context)
        {
            // The OUID is delegated in the same way as the UUID and the CUID.
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// returns the CUID string for an ObjectifElement entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>a unique string identification</returns>
        public override string GetCuid(VariationConfiguration entity, ExportContext context)
        {
            // The CUID comes from the same delegate, which keeps all three identifiers consistent.
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// returns the Last revision for el entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>the id of the last revision point, or -1 if there is none</returns>
        public override long GetLastRevisionId(VariationConfiguration entity, ExportContext context)
        {
            // The lookup needs the NHibernate session from the context to be open while the export
            // runs.
            VariationConfigurationRevision lastRevision = VariationConfigurationRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            // A configuration with no revision yields null, and that case is reported as -1.
            if (lastRevision != null)
            {
                // The revision point id is returned, not the id of the revision record.
                return lastRevision.VariationConfigurationRevisionPointId;
            }
            else
            {
                // -1 is the "no revision" sentinel and has to be handled separately from real ids.
                return -1;
            }
        }
    }
}
