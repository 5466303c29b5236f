/*
 * Exports use case generalizations to XMI. It writes an optional Note and a GeneralizedUseCase
 * reference beside the shared element exporter's output, and marks the generalized use case for
 * export together with the generalization. File streams, object elements, child marking and the
 * three ids are delegated unchanged to the element exporter held in the export context. The
 * revision id is read separately through the context's NHibernate session.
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
    public class IUseCaseGeneralizationExport
        : EntityExportBase<IUseCaseGeneralization, ExportContext>
    {
        /// <summary>
        /// The base element attributes come first. Note follows only when the context allows it and
        /// the note is not null, so a generalization without a note writes no Note attribute.
        /// </summary>
        public override void WriteXmiValueAttributes(IUseCaseGeneralization entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            if (ExportProperty("Note", context))
                if (entity.Note != null)
                    writer.WriteAttributeString("Note", entity.Note);
        }

        public override void WriteXmiReferenceAttributes(IUseCaseGeneralization entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The generalized use case is written as the XMI id that the use case exporter gives
            // it, placed after the element's own reference attributes.
            writer.WriteAttributeString("GeneralizedUseCase", context.IUseCaseExportInstance.GetXmiId(entity.GeneralizedUseCase, context));
        }

        public override void WriteFileStreamReferences(IUseCaseGeneralization entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IUseCaseGeneralization entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IUseCaseGeneralization entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// After the element exporter has marked its own dependencies, the generalized use case is
        /// marked through the exporter the context returns for its runtime type. A missing
        /// generalized use case adds nothing.
        /// </summary>
        public override void MarkDependencies(IUseCaseGeneralization entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            var associatedGeneralizedUseCaseIdentifier = GetAssociatedGeneralizedUseCaseIdentifier(entity, context);
            if (associatedGeneralizedUseCaseIdentifier != null)
                context.GetExporterInstance(associatedGeneralizedUseCaseIdentifier.Type).MarkForExport(associatedGeneralizedUseCaseIdentifier, context);
        }

        public override void MarkChildren(IUseCaseGeneralization entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(IUseCaseGeneralization entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IUseCaseGeneralization entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Yields null for an unset GeneralizedUseCase. Otherwise it builds an identifier from the
        /// use case's runtime type and the id EntityManager gives it.
        /// </summary>
        private EntityIdentifier GetAssociatedGeneralizedUseCaseIdentifier(IUseCaseGeneralization entity, ExportContext context)
        {
            var associated = entity.GeneralizedUseCase;

            if (associated != null)
                return new EntityIdentifier(associated.GetType(), EntityManager.GetIdentifier(associated, context));

            return null;
        }

        public override string GetCuid(IUseCaseGeneralization entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Uses the context's NHibernate session to find the newest revision and returns its
        /// revision point id, or -1 when no revision exists.
        /// </summary>
        public override long GetLastRevisionId(IUseCaseGeneralization entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.IUseCaseGeneralizationRevisionPointId;

            return -1;
        }
    }
}
