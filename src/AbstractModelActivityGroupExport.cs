/*
 * Exports AbstractModelActivityGroup entities to XMI by handing nearly every step to the shared
 * exporter in context.IElementExportInstance. As a result, a group is written, identified and
 * marked for export exactly as a generic element would be. Only the revision lookup is done here,
 * because it needs the group-specific revision type. Exporters for more specific groups, such as
 * partitions, can reach this class through the context and so get the same behaviour.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Adds no attributes of its own. Every write, mark and id method passes the same entity,
    /// writer and context through unchanged, so any change to element export applies here
    /// automatically.
    /// </summary>
    public class AbstractModelActivityGroupExport : EntityExportBase<AbstractModelActivityGroup, ExportContext>
    {
        public override void WriteXmiValueAttributes(AbstractModelActivityGroup entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(AbstractModelActivityGroup entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(AbstractModelActivityGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(AbstractModelActivityGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(AbstractModelActivityGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Dependencies and children are marked by the element exporter alone, so a group pulls in
        /// nothing beyond what any element would.
        /// </summary>
        public override void MarkDependencies(AbstractModelActivityGroup entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(AbstractModelActivityGroup entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(AbstractModelActivityGroup entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(AbstractModelActivityGroup entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(AbstractModelActivityGroup entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Reads the newest revision through the context's NHibernate session and reports its
        /// revision point id. The value -1 stands for no revision found.
        /// </summary>
        public override long GetLastRevisionId(AbstractModelActivityGroup entity, ExportContext context)
        {
            AbstractModelActivityGroupRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.AbstractModelActivityGroupRevisionPointId;
            }

            return -1;
        }
    }
}
