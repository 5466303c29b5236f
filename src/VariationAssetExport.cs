using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class that implements the export method specific for the <see cref="VariationAsset"/> EA-XMI entity.
    /// </summary>
    public class VariationAssetExport : EntityExportBase<VariationAsset, ExportContext>
    {
        /// <summary>
        /// Calls the parents export method to add additional XmiValueAttributes.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteXmiValueAttributes(VariationAsset entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            // VariationAsset delegates to the depends-relationship exporter, not the element
            // exporter, so an asset is written as a relationship.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        /// <summary>
        /// Calls the parents export method to add additional XmiReferenceAttributes.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteXmiReferenceAttributes(VariationAsset entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            // Reference attributes, which for a relationship typically include its ends, come
            // entirely from the depends-relationship exporter.
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes FileStreams that have to be exported with this entity.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteFileStreamReferences(VariationAsset entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            // File stream references come from the relationship exporter, and the asset adds none
            // of its own.
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes FileStreams that have to be exported with this entity.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteFileStreams(VariationAsset entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            // This uses the same delegate as the stream references, so every reference written
            // earlier has a matching stream.
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Renders the <see cref="VariationAsset"/> EA-XMI entity as XML fragment.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="writer">The <see cref="System.Xml.XmlWriter"/> where to write the xml fragment to.</param>
        /// <param name="context">The Context</param>
        public override void WriteXmiObjectElements(VariationAsset entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            // The fragment is rendered in relationship form into the caller's writer.
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Registers all dependencies of an entity
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="context">The Context</param>
        public override void MarkDependencies(VariationAsset entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependencies are marked the way they are for a depends relationship. A dependency
            // specific to an asset has to be added here, or it will not be exported.
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Registers the childrens of an entity. Childrens are the attached media and files
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="context">The Context</param>
        public override void MarkChildren(VariationAsset entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Children are marked by the relationship exporter, which is the same one that writes
            // the streams.
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// returns the UUID string for an ObjectifElement entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>a unique string identification</returns>
        public override string GetUuid(VariationAsset entity, ExportContext context)
        {
            // UUID, OUID and CUID are formed the same way as for depends relationships.
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// returns the OUID string for ae entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>a unique string identification</returns>
        public override string GetOuid(VariationAsset entity, ExportContext context)
        {
            // The OUID comes from the relationship exporter, like the other identifiers.
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// returns the CUID string for an ObjectifElement entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>a unique string identification</returns>
        public override string GetCuid(VariationAsset entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// returns the Last revision for el entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>the id of the last revision point, or -1 if there is none</returns>
        public override long GetLastRevisionId(VariationAsset entity, ExportContext context)
        {
            // The revision lookup relies on the open NHibernate session carried by the context.
            VariationAssetRevision lastRevision = VariationAssetRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            // An asset without any revision gets null here and is reported as -1.
            if (lastRevision != null)
            {
                // The revision point id is returned, not the revision record's id.
                return lastRevision.VariationAssetRevisionPointId;
            }
            else
            {
                // -1 means "no revision"; callers must not treat it as a valid id.
                return -1;
            }
        }
    }
}
