/*
 * Exports MultiReviewAttachmentRship entities to XMI by passing every attribute write, file-stream
 * write, object-element write, dependency and child marking, and identifier lookup to the shared
 * relationship exporter held in the export context. The entity, writer and context go through to
 * it unchanged. Only the last revision id is worked out here, by asking the context's NHibernate
 * session for the entity's newest revision.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Adds no XMI output of its own, so anything this relationship writes comes from
    /// context.IDependsRelationshipExportInstance, and a change there changes this export as well.
    /// </summary>
    public class MultiReviewAttachmentRshipExport : EntityExportBase<MultiReviewAttachmentRship, ExportContext>
    {
        public override void WriteXmiValueAttributes(MultiReviewAttachmentRship entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }
        public override void WriteXmiReferenceAttributes(MultiReviewAttachmentRship entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }
        public override void WriteFileStreamReferences(MultiReviewAttachmentRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
        public override void WriteFileStreams(MultiReviewAttachmentRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
        public override void WriteXmiObjectElements(MultiReviewAttachmentRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }
        /// <summary>
        /// MarkDependencies and MarkChildren run the shared exporter's marking logic over this
        /// relationship unchanged.
        /// </summary>
        public override void MarkDependencies(MultiReviewAttachmentRship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }
        public override void MarkChildren(MultiReviewAttachmentRship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// The UUID, OUID and CUID returned here are whatever the shared exporter computes for this
        /// entity.
        /// </summary>
        public override string GetUuid(MultiReviewAttachmentRship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(MultiReviewAttachmentRship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(MultiReviewAttachmentRship entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Looks up the newest MultiReviewAttachmentRshipRevision through the session and returns
        /// its revision point id. When there is none it returns -1 instead of calling the base
        /// implementation, which is what MultiReviewImport.GetLastRevisionId does in the same
        /// situation.
        /// </summary>
        public override long GetLastRevisionId(MultiReviewAttachmentRship entity, ExportContext context)
        {
            MultiReviewAttachmentRshipRevision lastRevision = MultiReviewAttachmentRshipRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            if (lastRevision != null)
            {
                return lastRevision.MultiReviewAttachmentRshipRevisionPointId;
            }
            // -1 is the result for an entity with no stored revision.
            return -1L;
        }
    }
}
