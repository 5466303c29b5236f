/*
 * Exports an IAbstractSharedEdgePart entity by handing each export step except the revision lookup
 * to the exporter held in the context as IDiagramElementExportInstance. Its only addition is the
 * WaypointsAsString value attribute. Identifiers, dependency and child marking, file streams and
 * object elements all come from that shared exporter, so changing them there changes them here
 * too. Only the last revision id is read directly, through the context's NHibernate session.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class IAbstractSharedEdgePartExport : EntityExportBase<IAbstractSharedEdgePart, ExportContext>
    {
        #region Public Methods
        public override void WriteXmiValueAttributes(IAbstractSharedEdgePart entity, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // WaypointsAsString is written after the delegated attributes, on the same element.
            // The raw property value goes straight to WriteAttributeString with no conversion.
            writer.WriteAttributeString("WaypointsAsString", entity.WaypointsAsString);
        }

        public override void WriteXmiReferenceAttributes(IAbstractSharedEdgePart entity, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(IAbstractSharedEdgePart entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IAbstractSharedEdgePart entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IAbstractSharedEdgePart entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(IAbstractSharedEdgePart entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDiagramElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(IAbstractSharedEdgePart entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDiagramElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// GetUuid, GetOuid and GetCuid all come from the diagram element exporter, so these ids
        /// match what that exporter produces for the same entity.
        /// </summary>
        public override string GetUuid(IAbstractSharedEdgePart entity, ExportContext context)
        {
            return context.IDiagramElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IAbstractSharedEdgePart entity, ExportContext context)
        {
            return context.IDiagramElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IAbstractSharedEdgePart entity, ExportContext context)
        {
            return context.IDiagramElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Looks up the newest revision through the context's NHibernate session and returns its
        /// IAbstractSharedEdgePartRevisionPointId. An entity with no revision yields -1, which is
        /// the value that stands for no revision here.
        /// </summary>
        public override long GetLastRevisionId(IAbstractSharedEdgePart entity, ExportContext context)
        {
            IAbstractSharedEdgePartRevision iAbstractSharedEdgePartRevision = entity.GetLastRevision(context.NHibernateSession);

            if (iAbstractSharedEdgePartRevision != null)
            {
                return iAbstractSharedEdgePartRevision.IAbstractSharedEdgePartRevisionPointId;
            }

            return -1;
        }
        #endregion Public Methods
    }
}
