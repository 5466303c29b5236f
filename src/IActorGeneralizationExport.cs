/*
 * Exports actor generalizations to XMI. It adds an optional Note value and a GeneralizedActor
 * reference to what the shared element exporter writes, and marks the generalized actor for export
 * as well. All other steps go unchanged to the element exporter held in the export context. The
 * generalized actor's XMI id comes from the actor exporter in the context, and a private helper
 * builds the identifier of the actor to mark from its runtime type.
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
    public class IActorGeneralizationExport
        : EntityExportBase<IActorGeneralization, ExportContext>
    {
        public override void WriteXmiValueAttributes(IActorGeneralization entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // Note is written only when the context lets this property through and the entity has
            // a note; otherwise the attribute is left off entirely.
            if (ExportProperty("Note", context))
                if (entity.Note != null)
                    writer.WriteAttributeString("Note", entity.Note);
        }

        public override void WriteXmiReferenceAttributes(IActorGeneralization entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The generalized actor is written as an id string produced by the actor exporter, not
            // as nested content, after the element exporter's own reference attributes.
            writer.WriteAttributeString("GeneralizedActor", context.IActorExportInstance.GetXmiId(entity.GeneralizedActor, context));
        }

        public override void WriteFileStreamReferences(IActorGeneralization entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IActorGeneralization entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IActorGeneralization entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// The element exporter marks its own dependencies first. The generalized actor is then
        /// marked for export through whichever exporter the context holds for its runtime type. If
        /// there is no generalized actor, nothing extra is marked.
        /// </summary>
        public override void MarkDependencies(IActorGeneralization entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            var associatedGeneralizedActorIdentifier = GetAssociatedGeneralizedActorIdentifier(entity, context);
            if (associatedGeneralizedActorIdentifier != null)
                context.GetExporterInstance(associatedGeneralizedActorIdentifier.Type).MarkForExport(associatedGeneralizedActorIdentifier, context);
        }

        public override void MarkChildren(IActorGeneralization entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(IActorGeneralization entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IActorGeneralization entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Builds an identifier from the associated actor's runtime type and the id EntityManager
        /// gives it. It returns null when no actor is set, so MarkDependencies can skip the
        /// marking.
        /// </summary>
        private EntityIdentifier GetAssociatedGeneralizedActorIdentifier(IActorGeneralization entity, ExportContext context)
        {
            var associated = entity.GeneralizedActor;

            if (associated != null)
                return new EntityIdentifier(associated.GetType(), EntityManager.GetIdentifier(associated, context));

            return null;
        }

        public override string GetCuid(IActorGeneralization entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns the point id of the newest revision read through the NHibernate session, or -1
        /// when the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(IActorGeneralization entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.IActorGeneralizationRevisionPointId;

            return -1;
        }
    }
}
