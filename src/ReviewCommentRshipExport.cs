/*
 * Exports ReviewCommentRship entities to XMI, first letting the exporter in
 * context.IDependsRelationshipExportInstance write the shared parts and then adding this entity's
 * own values and its MultiReviewComment reference. That reference appears in two places that must
 * agree: WriteXmiReferenceAttributes writes its XMI id and MarkDependencies marks the referenced
 * comment for export. Both are gated by the same ExportReferenceEntity check, so an id is written
 * only for a comment that is also marked. File streams, object elements, children and the three
 * ids come unchanged from the delegate, while the last revision id is read from the entity's
 * revision history.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   public class ReviewCommentRshipExport : EntityExportBase<ReviewCommentRship, ExportContext>
   {
      #region Xmi Serialization

      /// <summary>
      /// Base attributes are written first, then the local ones. The two string properties are
      /// skipped both when ExportProperty rejects them for this context and when they are null, so
      /// a null value and an excluded one look the same in the output.
      /// </summary>
      public override void WriteXmiValueAttributes(ReviewCommentRship entity, XmlWriter writer, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);

         if (ExportProperty("CumulativeReviewComments", context) && entity.CumulativeReviewComments != null)
            writer.WriteAttributeString("CumulativeReviewComments", entity.CumulativeReviewComments);

         // IsNecessary is written on every export, with no ExportProperty check, as XmlConvert's
         // lowercase "true" or "false".
         writer.WriteAttributeString("IsNecessary", XmlConvert.ToString(entity.IsNecessary));

         if (ExportProperty("Comment", context) && entity.Comment != null)
            writer.WriteAttributeString("Comment", entity.Comment);
      }

      public override void WriteXmiReferenceAttributes(ReviewCommentRship entity, XmlWriter writer, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

         // The reference is written as the XMI id that the MultiReviewComment exporter gives that
         // comment.
         if (ExportReferenceEntity(entity, "MultiReviewComment", context))
            if (entity.MultiReviewComment != null)
            {
               writer.WriteAttributeString("MultiReviewComment", context.MultiReviewCommentExportInstance.GetXmiId(entity.MultiReviewComment, context));
            }
      }

      public override void WriteFileStreamReferences(ReviewCommentRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
      }

      public override void WriteFileStreams(ReviewCommentRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
      }

      public override void WriteXmiObjectElements(ReviewCommentRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
      }

      #endregion

      #region Mark dependencies and children

      public override void MarkDependencies(ReviewCommentRship entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);

         // The referenced comment is marked through the exporter looked up by its runtime type, so
         // a subclass is handled by its own exporter. A null identifier means the reference is
         // excluded or unset, and nothing is marked.
         EntityIdentifier associatedMultiReviewCommentIdentifier = GetAssociatedMultiReviewCommentIdentifier(entity, context);
         if (associatedMultiReviewCommentIdentifier != null)
            context.GetExporterInstance(associatedMultiReviewCommentIdentifier.Type).MarkForExport(associatedMultiReviewCommentIdentifier, context);
      }

      public override void MarkChildren(ReviewCommentRship entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
      }

      #endregion

      #region Id Getters

      public override string GetUuid(ReviewCommentRship entity, ExportContext context)
      {
         return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
      }

      public override string GetOuid(ReviewCommentRship entity, ExportContext context)
      {
         return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
      }

      public override string GetCuid(ReviewCommentRship entity, ExportContext context)
      {
         return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
      }

      /// <summary>
      /// Gives the ReviewCommentRshipRevisionPointId of the latest revision, or -1 when there is
      /// none.
      /// </summary>
      public override long GetLastRevisionId(ReviewCommentRship entity, ExportContext context)
      {
         ReviewCommentRshipRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
         if (lastRevision != null)
            return lastRevision.ReviewCommentRshipRevisionPointId;
         else
            return -1;
      }

      #endregion

      #region Associated entities

      /// <summary>
      /// Returns null for an excluded or null MultiReviewComment. Otherwise it returns an
      /// identifier pairing the comment's runtime type with the id EntityManager gives it in this
      /// context.
      /// </summary>
      private EntityIdentifier GetAssociatedMultiReviewCommentIdentifier(ReviewCommentRship entity, ExportContext context)
      {
         if (!ExportReferenceEntity(entity, "MultiReviewComment", context))
            return null;

         MultiReviewComment associatedMultiReviewComment = entity.MultiReviewComment;
         return associatedMultiReviewComment != null ? new EntityIdentifier(associatedMultiReviewComment.GetType(), EntityManager.GetIdentifier(associatedMultiReviewComment, context)) : null;
      }

      #endregion
   }
}
