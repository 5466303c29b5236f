/*
 * Exports actor entities to XMI. It writes the actor's own value attributes on top of those
 * written by the shared element exporter in the export context. Every other step goes unchanged to
 * that element exporter: reference attributes, file streams, child object elements, dependency and
 * child marking, and the three ids. Only the value attributes and the revision id are worked out
 * here, and the revision id is read through the context's NHibernate session.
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
    public class IActorExport
        : EntityExportBase<IActor, ExportContext>
    {
        /// <summary>
        /// The element exporter writes its attributes first. Abstract and Identifier are then
        /// always written, while ActorDescription is written only when the context allows that
        /// property and its value is not null.
        /// </summary>
        public override void WriteXmiValueAttributes(IActor entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // XmlConvert turns the value into its culture-independent XML text form rather than a
            // locale-dependent one.
            writer.WriteAttributeString("Abstract", System.Xml.XmlConvert.ToString(entity.Abstract));
            if (ExportProperty("ActorDescription", context))
                if (entity.ActorDescription != null)
                    writer.WriteAttributeString("ActorDescription", entity.ActorDescription);
            // Unlike ActorDescription, Identifier is neither gated by ExportProperty nor checked
            // for null.
            writer.WriteAttributeString("Identifier", entity.Identifier);
        }

        public override void WriteXmiReferenceAttributes(IActor entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(IActor entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IActor entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IActor entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(IActor entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(IActor entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(IActor entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IActor entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IActor entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Reads the newest revision through the context's NHibernate session and returns its
        /// revision point id. An actor with no revision yields -1 instead.
        /// </summary>
        public override long GetLastRevisionId(IActor entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.IActorRevisionPointId;

            return -1;
        }
    }
}
