/*
 * Exports a QueryInstanceReference to XMI by handing every write, marking and identifier call to
 * the exporter held in the context's IDependsRelationshipExportInstance. The entity, writer,
 * identifier and context are passed on unchanged, so the attributes, references, file streams,
 * child elements and marked dependencies all come from that shared exporter. The one method with
 * its own logic is GetLastRevisionId. It reads the entity's last revision through the context's
 * NHibernate session.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport 
{
    /// <summary>
    /// Holds no state. The exporter that does the work is read from the context on every call, so
    /// IDependsRelationshipExportInstance has to be set on the context before any of these methods
    /// runs.
    /// </summary>
    public class QueryInstanceReferenceExport : EntityExportBase<QueryInstanceReference, ExportContext>
    {
        public override void WriteXmiValueAttributes(QueryInstanceReference entity, XmlWriter writer, ExportContext context)
        {
            // Nothing specific to QueryInstanceReference is written here. The output for this
            // entity is exactly what the shared exporter writes for it.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(QueryInstanceReference entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(QueryInstanceReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }


        public override void WriteFileStreams(QueryInstanceReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(QueryInstanceReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(QueryInstanceReference entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(QueryInstanceReference entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// All three identifiers come from the shared exporter, so the UUID, OUID and CUID written
        /// for this entity follow whatever rules that exporter applies.
        /// </summary>
        public override String GetUuid(QueryInstanceReference entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }
        public override String GetOuid(QueryInstanceReference entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }
        public override String GetCuid(QueryInstanceReference entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        public override Int64 GetLastRevisionId(QueryInstanceReference entity, ExportContext context)
        {
            // The revision is loaded through the session carried by the context, not through a
            // session of its own.
            var entityRevision = entity.GetLastRevision(context.NHibernateSession);
            // With no revision recorded the method returns -1 in place of a revision point id.
            if (entityRevision != null)
                return entityRevision.QueryInstanceReferenceRevisionPointId;
            else
                return -1;
        }
    }
}
