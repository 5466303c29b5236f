/*
 * Exports dependency relationships to XMI by first letting the shared element exporter in the
 * context handle all common element data, then adding what is specific to this relationship. Its
 * own data are two optional text properties, Constraints and Note, and references to a client
 * element and a server element. MarkDependencies queues both related elements for export through
 * the exporter chosen for each element's runtime type, so the ids written as reference attributes
 * can point at exported entities. The identity, stream, child and object-element steps delegate
 * wholly to the element exporter.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class IDependsRelationshipExport : EntityExportBase<IDependsRelationship, ExportContext>
    {
        public override void WriteXmiValueAttributes(IDependsRelationship entity, XmlWriter writer, ExportContext context)
        {
            // Shared element attributes go out before the relationship's own, so each element's
            // common attributes come first in its start tag.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // A property is written only when the context allows it and its value is non-null, so
            // a null Constraints or Note leaves no attribute rather than an empty one.
            if (ExportProperty(nameof(IDependsRelationship.Constraints), context) && entity.Constraints != null)
            {
                writer.WriteAttributeString(nameof(IDependsRelationship.Constraints), entity.Constraints);
            }

            if (ExportProperty(nameof(IDependsRelationship.Note), context) && entity.Note != null)
            {
                writer.WriteAttributeString(nameof(IDependsRelationship.Note), entity.Note);
            }
        }

        public override void WriteXmiReferenceAttributes(IDependsRelationship entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // Both references are written without a context check, each as the id the element
            // exporter returns for the related element.
            writer.WriteAttributeString(nameof(IDependsRelationship.ClientElement), context.IElementExportInstance.GetXmiId(entity.ClientElement, context));
            writer.WriteAttributeString(nameof(IDependsRelationship.ServerElement), context.IElementExportInstance.GetXmiId(entity.ServerElement, context));
        }

        public override void WriteFileStreamReferences(IDependsRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IDependsRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IDependsRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Element-level dependencies are marked first, then the client and server elements, each
        /// through the exporter the context returns for that element's type.
        /// </summary>
        public override void MarkDependencies(IDependsRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // A null ClientElement gives a null identifier, and nothing is marked for it; the same
            // holds for ServerElement below.
            EntityIdentifier clientElementIdentifier = GetAssociatedClientElementIdentifier(entity, context);
            if (clientElementIdentifier != null)
                context.GetExporterInstance(clientElementIdentifier.Type).MarkForExport(clientElementIdentifier, context);
            EntityIdentifier serverElementIdentifier = GetAssociatedServerElementIdentifier(entity, context);
            if (serverElementIdentifier != null)
                context.GetExporterInstance(serverElementIdentifier.Type).MarkForExport(serverElementIdentifier, context);
        }

        public override void MarkChildren(IDependsRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(IDependsRelationship entity, ExportContext context) => context.IElementExportInstance.GetUuid(entity, context);

        public override string GetOuid(IDependsRelationship entity, ExportContext context) => context.IElementExportInstance.GetOuid(entity, context);

        /// <summary>
        /// The runtime type is used rather than IElement, so GetExporterInstance can resolve the
        /// exporter for the concrete element class.
        /// </summary>
        private EntityIdentifier GetAssociatedClientElementIdentifier(IDependsRelationship entity, ExportContext context)
        {
            IElement associatedClientElement = entity.ClientElement;
            return associatedClientElement != null
                ? new EntityIdentifier(associatedClientElement.GetType(), EntityManager.GetIdentifier(associatedClientElement, context))
                : null;
        }

        public override string GetCuid(IDependsRelationship entity, ExportContext context) => context.IElementExportInstance.GetCuid(entity, context);

        /// <summary>
        /// Gives the revision point id of the newest revision loaded through the context's
        /// NHibernate session, or -1 when the entity has no revision; for example, a newest
        /// revision with point id 42 yields 42.
        /// </summary>
        public override long GetLastRevisionId(IDependsRelationship entity, ExportContext context)
        {
            EntityRevisions.IDependsRelationshipRevision lr = entity.GetLastRevision(context.NHibernateSession);
            return lr != null ? lr.IDependsRelationshipRevisionPointId : -1;
        }

        /// <summary>
        /// Same as the client lookup, applied to ServerElement.
        /// </summary>
        private EntityIdentifier GetAssociatedServerElementIdentifier(IDependsRelationship entity, ExportContext context)
        {
            IElement associatedServerElement = entity.ServerElement;
            return associatedServerElement != null
                ? new EntityIdentifier(associatedServerElement.GetType(), EntityManager.GetIdentifier(associatedServerElement, context))
                : null;
        }
    }
}
