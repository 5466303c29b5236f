/*
 * Exports Review entities to XMI on top of the exporter in context.IElementExportInstance, which
 * writes the shared element parts before this class adds the review's content, due date, kind,
 * flags and the reference to the element under review. The ElementToReview reference is both
 * written as an attribute and marked as a dependency, each behind the same ExportReferenceEntity
 * check, so a written id goes with a marked entity. File streams, object elements, children and
 * ids are taken from the element exporter as they are. Only the last revision id is computed here.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   public class ReviewExport : EntityExportBase<Review, ExportContext>
   {
      #region Xmi Serialization

      /// <summary>
      /// Optional strings are left out when ExportProperty rejects them or when they are null.
      /// ReviewKind and IsNecessary have no such check and are written on every export.
      /// </summary>
      public override void WriteXmiValueAttributes(Review entity, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

         if (ExportProperty("Content", context) && entity.Content != null)
            writer.WriteAttributeString("Content", entity.Content);

         // A null DueDate writes nothing, so the attribute is absent rather than empty.
         if (ExportProperty("DueDate", context))
            if (entity.DueDate != null)
            {
               // XmlConvert in Utc mode converts the value to UTC before formatting it, so a
               // local-kind 14:00 at offset +02:00 is written as 12:00 with a trailing Z.
               writer.WriteAttributeString("DueDate", XmlConvert.ToString(entity.DueDate.Value, XmlDateTimeSerializationMode.Utc));
            }

         // The enum goes through the context's XmlEnumConvert rather than ToString, so its text
         // follows whatever mapping that converter applies.
         writer.WriteAttributeString("ReviewKind", context.XmlEnumConvert.ToString(entity.ReviewKind));
         writer.WriteAttributeString("IsNecessary", XmlConvert.ToString(entity.IsNecessary));

         if (ExportProperty("CumulativeReviewComments", context) && entity.CumulativeReviewComments != null)
            writer.WriteAttributeString("CumulativeReviewComments", entity.CumulativeReviewComments);
      }

      public override void WriteXmiReferenceAttributes(Review entity, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

         if (ExportReferenceEntity(entity, "ElementToReview", context))
            if (entity.ElementToReview != null)
            {
               // The id comes from the IElement exporter whatever the target's concrete type is,
               // while MarkDependencies picks its exporter by runtime type.
               writer.WriteAttributeString("ElementToReview", context.IElementExportInstance.GetXmiId(entity.ElementToReview, context));
            }
      }


      public override void WriteFileStreamReferences(Review entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);


      }

      public override void WriteFileStreams(Review entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);


      }

      public override void WriteXmiObjectElements(Review entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);


      }

      #endregion

      #region Mark dependencies and children

      public override void MarkDependencies(Review entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

         // Marks the reviewed element through the exporter for its runtime type. A null identifier
         // means the reference is excluded or unset, and nothing further is marked.
         EntityIdentifier associatedElementToReviewIdentifier = GetAssociatedElementToReviewIdentifier(entity, context);
         if (associatedElementToReviewIdentifier != null)
            context.GetExporterInstance(associatedElementToReviewIdentifier.Type).MarkForExport(associatedElementToReviewIdentifier, context);


      }

      public override void MarkChildren(Review entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);


      }

      #endregion

      #region Id Getters

      public override string GetUuid(Review entity, ExportContext context)
      {
         return context.IElementExportInstance.GetUuid(entity, context);
      }

      public override string GetOuid(Review entity, ExportContext context)
      {
         return context.IElementExportInstance.GetOuid(entity, context);
      }

      public override string GetCuid(Review entity, ExportContext context)
      {
         return context.IElementExportInstance.GetCuid(entity, context);
      }

      /// <summary>
      /// Returns the ReviewRevisionPointId of the latest revision, or -1 when GetLastRevision
      /// returns null.
      /// </summary>
      public override long GetLastRevisionId(Review entity, ExportContext context)
      {
         ReviewRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
         if (lastRevision != null)
            return lastRevision.ReviewRevisionPointId;
         else
            return -1;
      }

      #endregion

      #region Associated entities

      /// <summary>
      /// Uses the same gate as the ElementToReview attribute. A null result means either the
      /// reference is not exported or the review points at no element.
      /// </summary>
      private EntityIdentifier GetAssociatedElementToReviewIdentifier(Review entity, ExportContext context)
      {
         if (!ExportReferenceEntity(entity, "ElementToReview", context))
            return null;

         IElement associatedElementToReview = entity.ElementToReview;
         return associatedElementToReview != null ? new EntityIdentifier(associatedElementToReview.GetType(), EntityManager.GetIdentifier(associatedElementToReview, context)) : null;
      }

      #endregion
   }
}
