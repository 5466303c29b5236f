using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class that implements the export method specific for the <see cref="Variation"/> EA-XMI entity.
    /// </summary>
    public class VariationExport : EntityExportBase<Variation, ExportContext>
    {
        /// <summary>
        /// Calls the parents export method to add additional XmiValueAttributes.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteXmiValueAttributes(Variation entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            // Variation delegates every member to the element exporter in the context, so a
            // variation is written exactly like a general element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        /// <summary>
        /// Calls the parents export method to add additional XmiReferenceAttributes.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteXmiReferenceAttributes(Variation entity, System.Xml.XmlWriter writer, ExportContext context)
        {
            // Variation-specific reference attributes would have to be written here, after the
            // delegate's own.
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes FileStreams that have to be exported with this entity.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteFileStreamReferences(Variation entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            // The file stream references come only from the element exporter; a variation adds no
            // extra streams.
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes FileStreams that have to be exported with this entity.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="writer">The XML writer</param>
        /// <param name="context">The Context</param>
        public override void WriteFileStreams(Variation entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            // This uses the same delegate as WriteFileStreamReferences, so each reference has a
            // written stream.
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Renders the <see cref="Variation"/> EA-XMI entity as XML fragment.
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="writer">The <see cref="System.Xml.XmlWriter"/> where to write the xml fragment to.</param>
        /// <param name="context">The Context</param>
        public override void WriteXmiObjectElements(Variation entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
        {
            // The element exporter renders the entire fragment into the caller's writer at its
            // current position.
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Registers all dependencies of an entity
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="context">The Context</param>
        public override void MarkDependencies(Variation entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependency marking is left to the element exporter; a relation that only a variation
            // has would have to be marked here.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Registers the childrens of an entity. Childrens are the attached media and files
        /// </summary>
        /// <param name="entity">The Entity</param>
        /// <param name="entityIdentifier">A unique identifier for the entity</param>
        /// <param name="context">The Context</param>
        public override void MarkChildren(Variation entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The delegate that writes the streams also marks the children, which keeps the two
            // consistent.
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// returns the UUID string for an ObjectifElement entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>a unique string identification</returns>
        public override string GetUuid(Variation entity, ExportContext context)
        {
            // All three identifiers come from the element exporter, so the ids are formed as for
            // other elements.
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// returns the OUID string for ae entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>a unique string identification</returns>
        public override string GetOuid(Variation entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// returns the CUID string for an ObjectifElement entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>a unique string identification</returns>
        public override string GetCuid(Variation entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// returns the Last revision for el entity
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <param name="context">The Context</param>
        /// <returns>the id of the last revision point, or -1 if there is none</returns>
        public override long GetLastRevisionId(Variation entity, ExportContext context)
        {
            // The revision lookup needs the open NHibernate session from the context.
            VariationRevision lastRevision = VariationRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            // A null result means the variation has no revision; it is reported as -1.
            if (lastRevision != null)
            {
                // The revision point id is returned, not the revision's own id.
                return lastRevision.VariationRevisionPointId;
            }
            else
            {
                // -1 is a sentinel for "no revision" and is not a real revision point id.
                return -1;
            }
        }
    }
}
