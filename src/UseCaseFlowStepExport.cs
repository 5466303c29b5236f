/*
 * Writes UseCaseFlowStep entities to XMI by passing all shared Element work to the
 * IElementExportInstance on the ExportContext. On top of that it writes the step's own value
 * attributes and nothing else. It adds no references, dependencies or children beyond those the
 * Element exporter handles, and it reports -1 as the last revision id when the step has no
 * revision.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   public class UseCaseFlowStepExport : EntityExportBase<Entities.UseCaseFlowStep, ExportContext>
   {
      public override void WriteXmiValueAttributes(Entities.UseCaseFlowStep entity, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
         // StepDescription is skipped when the property is filtered or null.
         if (ExportProperty("StepDescription", context) && entity.StepDescription != null)
         {
            writer.WriteAttributeString("StepDescription", entity.StepDescription);
         }
         // StepNumber and StepPosition are always written, using XmlConvert so the numbers come
         // out in culture-invariant form.
         writer.WriteAttributeString("StepNumber", System.Xml.XmlConvert.ToString(entity.StepNumber));
         writer.WriteAttributeString("StepPosition", System.Xml.XmlConvert.ToString(entity.StepPosition));
      }
      public override void WriteXmiReferenceAttributes(Entities.UseCaseFlowStep entity, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
      }
      public override void WriteFileStreamReferences(Entities.UseCaseFlowStep entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

      }
      public override void WriteFileStreams(Entities.UseCaseFlowStep entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

      }
      public override void WriteXmiObjectElements(Entities.UseCaseFlowStep entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

      }

      public override void MarkDependencies(Entities.UseCaseFlowStep entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
         
      }
      public override void MarkChildren(Entities.UseCaseFlowStep entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

      }
      public override string GetUuid(Entities.UseCaseFlowStep entity, ExportContext context)
      {
         return context.IElementExportInstance.GetUuid(entity, context);
      }
      public override string GetOuid(Entities.UseCaseFlowStep entity, ExportContext context)
      {
         return context.IElementExportInstance.GetOuid(entity, context);
      }
      public override string GetCuid(Entities.UseCaseFlowStep entity, ExportContext context)
      {
         return context.IElementExportInstance.GetCuid(entity, context);
      }

      public override long GetLastRevisionId(Entities.UseCaseFlowStep entity, ExportContext context)
      {
         EntityRevisions.UseCaseFlowStepRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
         if (lastRevision != null)
            return lastRevision.UseCaseFlowStepRevisionPointId;

         // The value -1 signals that the step has no recorded revision.
         return -1;
      }
   }
}
