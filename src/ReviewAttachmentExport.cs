/*
 * Exports ReviewAttachment entities to XMI by handing every serialization, marking and identifier
 * step to the exporter held in context.IDependsRelationshipExportInstance. The attachment is
 * therefore written with exactly the attributes, file streams, object elements and ids that
 * exporter produces. Only the last revision id is computed here, from the entity's own revision
 * history read through the context's NHibernate session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   /// <summary>
   /// Adds no attributes or references of its own, so any change to what an attachment exports
   /// belongs in the shared exporter it delegates to.
   /// </summary>
   public class ReviewAttachmentExport : EntityExportBase<ReviewAttachment, ExportContext>
   {
      #region Xmi Serialization

      public override void WriteXmiValueAttributes(ReviewAttachment entity, XmlWriter writer, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
      }

      public override void WriteXmiReferenceAttributes(ReviewAttachment entity, XmlWriter writer, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
      }


      public override void WriteFileStreamReferences(ReviewAttachment entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
      }

      public override void WriteFileStreams(ReviewAttachment entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
      }

      public override void WriteXmiObjectElements(ReviewAttachment entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
      }

      #endregion

      #region Mark dependencies and children

      /// <summary>
      /// Dependencies and children are whatever the delegate marks; this class marks nothing extra.
      /// </summary>
      public override void MarkDependencies(ReviewAttachment entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
      }

      public override void MarkChildren(ReviewAttachment entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
      }

      #endregion

      #region Id Getters

      /// <summary>
      /// All three ids come from the delegate, so an attachment's ids follow the same rules as the
      /// ReviewCommentRship ids that use that exporter too.
      /// </summary>
      public override string GetUuid(ReviewAttachment entity, ExportContext context)
      {
         return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
      }

      public override string GetOuid(ReviewAttachment entity, ExportContext context)
      {
         return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
      }

      public override string GetCuid(ReviewAttachment entity, ExportContext context)
      {
         return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
      }

      /// <summary>
      /// Returns the ReviewAttachmentRevisionPointId of the latest revision, or -1 when
      /// GetLastRevision returns null; callers must read -1 as "no revision" and not as a real id.
      /// </summary>
      public override long GetLastRevisionId(ReviewAttachment entity, ExportContext context)
      {
         ReviewAttachmentRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
         if (lastRevision != null)
            return lastRevision.ReviewAttachmentRevisionPointId;
         else
            return -1;
      }

      #endregion
   }
}
