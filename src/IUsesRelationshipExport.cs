/*
 * Exports uses relationships to XMI. It adds an optional Note and an IncludedUseCase reference to
 * what the shared element exporter writes, and marks the included use case for export as a
 * dependency. The remaining steps (file streams, object elements, child marking and the three ids)
 * are handed to the element exporter kept in the export context. The revision id is looked up
 * separately through the context's NHibernate session.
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
    public class IUsesRelationshipExport
        : EntityExportBase<IUsesRelationship, ExportContext>
    {
        /// <summary>
        /// Note is the only attribute of its own. It appears after the element's attributes, and
        /// only when ExportProperty allows it and the value is not null.
        /// </summary>
        public override void WriteXmiValueAttributes(IUsesRelationship entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            if (ExportProperty("Note", context))
                if (entity.Note != null)
                    writer.WriteAttributeString("Note", entity.Note);
        }

        public override void WriteXmiReferenceAttributes(IUsesRelationship entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // IncludedUseCase is written as the XMI id produced by the use case exporter, after
            // the element's own reference attributes.
            writer.WriteAttributeString("IncludedUseCase", context.IUseCaseExportInstance.GetXmiId(entity.IncludedUseCase, context));
        }

        public override void WriteFileStreamReferences(IUsesRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IUsesRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IUsesRelationship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// The included use case is marked for export through the exporter the context finds for
        /// its runtime type. When IncludedUseCase is unset, the helper returns null and this step
        /// is skipped.
        /// </summary>
        public override void MarkDependencies(IUsesRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            var associatedIncludedUseCaseIdentifier = GetAssociatedIncludedUseCaseIdentifier(entity, context);
            if (associatedIncludedUseCaseIdentifier != null)
                context.GetExporterInstance(associatedIncludedUseCaseIdentifier.Type).MarkForExport(associatedIncludedUseCaseIdentifier, context);
        }

        public override void MarkChildren(IUsesRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(IUsesRelationship entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IUsesRelationship entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Pairs the included use case's runtime type with the identifier EntityManager gives it,
        /// or returns null when no included use case is set.
        /// </summary>
        private EntityIdentifier GetAssociatedIncludedUseCaseIdentifier(IUsesRelationship entity, ExportContext context)
        {
            var associated = entity.IncludedUseCase;

            if (associated != null)
                return new EntityIdentifier(associated.GetType(), EntityManager.GetIdentifier(associated, context));

            return null;
        }

        public override string GetCuid(IUsesRelationship entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns -1 for an entity without revisions; otherwise it returns the point id of the
        /// newest revision.
        /// </summary>
        public override long GetLastRevisionId(IUsesRelationship entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.IUsesRelationshipRevisionPointId;

            return -1;
        }
    }
}
