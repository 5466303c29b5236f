/*
 * Exports communicates relationships to XMI. On top of the shared element exporter's output it
 * writes up to five optional text attributes (cardinality and constraints for the actor end and
 * the use case end, plus a note) and a UseCase reference. Dependency marking also pulls the linked
 * use case into the export. File streams, object elements, children and the three ids are left
 * wholly to the element exporter in the export context. The revision id comes from the newest
 * revision read through the context's NHibernate session.
 */
#region

using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using NHibernate;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ICommunicatesRelationshipExport
        : EntityExportBase<ICommunicatesRelationship, ExportContext>
    {
        /// <summary>
        /// Each of the five attributes passes two checks in turn: the context must allow the
        /// property by name, and the value must not be null. For example, a relationship with only
        /// ActorCardinality set writes that one attribute after the element's own attributes and
        /// omits the other four.
        /// </summary>
        public override void WriteXmiValueAttributes(ICommunicatesRelationship entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            if (ExportProperty("ActorCardinality", context))
                if (entity.ActorCardinality != null)
                    writer.WriteAttributeString("ActorCardinality", entity.ActorCardinality);
            if (ExportProperty("ActorConstraints", context))
                if (entity.ActorConstraints != null)
                    writer.WriteAttributeString("ActorConstraints", entity.ActorConstraints);
            if (ExportProperty("UseCaseCardinality", context))
                if (entity.UseCaseCardinality != null)
                    writer.WriteAttributeString("UseCaseCardinality", entity.UseCaseCardinality);
            if (ExportProperty("UseCaseConstraints", context))
                if (entity.UseCaseConstraints != null)
                    writer.WriteAttributeString("UseCaseConstraints", entity.UseCaseConstraints);
            if (ExportProperty("Note", context))
                if (entity.Note != null)
                    writer.WriteAttributeString("Note", entity.Note);
        }

        /// <summary>
        /// Only the use case end is written as a reference here. The element exporter's reference
        /// attributes come first, then the use case's XMI id from the use case exporter.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ICommunicatesRelationship entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            writer.WriteAttributeString("UseCase", context.IUseCaseExportInstance.GetXmiId(entity.UseCase, context));
        }

        public override void WriteFileStreamReferences(ICommunicatesRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ICommunicatesRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ICommunicatesRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Marking the linked use case brings the entity that the UseCase reference points at into
        /// the export. Its exporter is looked up by the use case's runtime type rather than its
        /// declared type. Nothing is marked when the helper returns null.
        /// </summary>
        public override void MarkDependencies(ICommunicatesRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            var associatedUseCaseIdentifier = GetAssociatedUseCaseIdentifier(entity, context);
            if (associatedUseCaseIdentifier != null)
                context.GetExporterInstance(associatedUseCaseIdentifier.Type).MarkForExport(associatedUseCaseIdentifier, context);
        }

        public override void MarkChildren(ICommunicatesRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(ICommunicatesRelationship entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ICommunicatesRelationship entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Returns null when UseCase is not set. Otherwise it pairs the use case's runtime type
        /// with the identifier EntityManager assigns it in this context.
        /// </summary>
        private EntityIdentifier GetAssociatedUseCaseIdentifier(ICommunicatesRelationship entity, ExportContext context)
        {
            var associated = entity.UseCase;

            if (associated != null)
                return new EntityIdentifier(associated.GetType(), EntityManager.GetIdentifier(associated, context));

            return null;
        }

        public override string GetCuid(ICommunicatesRelationship entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// An entity with no revision gives -1; otherwise the result is the id of its newest
        /// revision point.
        /// </summary>
        public override long GetLastRevisionId(ICommunicatesRelationship entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.ICommunicatesRelationshipRevisionPointId;

            return -1;
        }
    }
}
