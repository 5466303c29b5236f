using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class that implements the export method specific for the <see cref="VariationPoint"/> EA-XMI entity.
    /// </summary>
    public class VariationPointExport : EntityExportBase<VariationPoint, ExportContext>
    {
        /// <summary>
        /// Calls the parents export method to add additional XmiValueAttributes.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteXmiValueAttributes(VariationPoint entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            // Every VariationPoint member delegates to the element exporter held by the context,
            // so the output for a variation point matches that of a general element. This call
            // adds no attribute of its own.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        /// <summary>
        /// Calls the parents export method to add additional XmiReferenceAttributes.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteXmiReferenceAttributes(VariationPoint entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            // Reference attributes come from the element exporter too; any VariationPoint-specific
            // reference has to be written here, after this call, or it never reaches the output.
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes FileStreams that have to be exported with this entity.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteFileStreamReferences(VariationPoint entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            // Only the element exporter's file stream references are written; this override adds
            // none for a variation point.
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

            // no extra filestreams for export
        }

        /// <summary>
        /// Writes FileStreams that have to be exported with this entity.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteFileStreams(VariationPoint entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            // Streams written here must match the references written by WriteFileStreamReferences,
            // so both methods use the same delegate.
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

            // no extra filestreams for export
        }

        /// <summary>
        /// Renders the <see cref="VariationPoint"/> EA-XMI entity as XML fragment.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="writer">The <see cref="System.Xml.XmlWriter"/> where to write the xml fragment to.</param>
        /// <param name="context">The Context</param>
        public override void WriteXmiObjectElements(VariationPoint entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            // The XML fragment is produced entirely by the element exporter. The writer is passed
            // on unchanged, so the fragment lands wherever the caller has placed the writer.
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Registers all dependencies of an entity
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="context">The Context</param>
        public override void MarkDependencies(VariationPoint entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependencies are registered through the element exporter. A dependency that only a
            // variation point has would not be marked unless it is added here.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Registers the childrens of an entity. Childrens are the attached media and files
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="context">The Context</param>
        public override void MarkChildren(VariationPoint entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Children are marked by the same exporter that writes the file streams, so marked
            // children and written streams stay in step.
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// returns the UUID string for an ObjectifElement entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>a unique string identification</returns>
        public override string GetUuid(VariationPoint entity, ExportContext context)
        {
            // UUID, OUID and CUID all come from the element exporter, so a variation point is
            // identified in the same way as any other element.
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// returns the OUID string for ae entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>a unique string identification</returns>
        public override string GetOuid(VariationPoint entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// returns the CUID string for an ObjectifElement entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>a unique string identification</returns>
        public override string GetCuid(VariationPoint entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// returns the Last revision for el entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>the id of the last revision point, or -1 if there is none</returns>
        public override long GetLastRevisionId(VariationPoint entity, ExportContext context)
        {
            // The last revision is read through the NHibernate session carried in the context, so
            // that session has to be open while the export runs.
            VariationPointRevision lastRevision = VariationPointRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            // An entity with no revision history yields null here. That case is reported as -1,
            // not as an exception.
            if (lastRevision != null)
            {
                // The id returned is the revision point id, not the id of the revision record
                // itself.
                return lastRevision.VariationPointRevisionPointId;
            }
            else
            {
                // -1 stands for "no revision"; a caller comparing revision ids has to treat it as
                // a sentinel value.
                return -1;
            }
        }
    }
}
