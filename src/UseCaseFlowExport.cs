/*
 * Writes UseCaseFlow entities to XMI. Shared Element data is written first through the
 * IElementExportInstance on the ExportContext. Then come the flow's own value attributes and its
 * ResumeStep and StartStep references, which are written as XMI ids obtained from the
 * UseCaseFlowStep exporter. MarkDependencies queues those same steps for export, using the same
 * ExportReferenceEntity filter as the reference writer, so a step written as a reference is also
 * marked.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   public class UseCaseFlowExport : EntityExportBase<Entities.UseCaseFlow, ExportContext>
   {
      public override void WriteXmiValueAttributes(Entities.UseCaseFlow entity, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
         // StartCondition is left out when the property is filtered or null, while FlowPosition is
         // always written as XmlConvert's culture-invariant text.
         if (ExportProperty("StartCondition", context) && entity.StartCondition != null)
         {
            writer.WriteAttributeString("StartCondition", entity.StartCondition);
         }
         writer.WriteAttributeString("FlowPosition", System.Xml.XmlConvert.ToString(entity.FlowPosition));
      }
      public override void WriteXmiReferenceAttributes(Entities.UseCaseFlow entity, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

         // A step reference is written only when both the filter allows it and the step is set;
         // its value is the XMI id the step exporter assigns.
         if (ExportReferenceEntity(entity, "ResumeStep", context) && entity.ResumeStep != null)
         {
            writer.WriteAttributeString("ResumeStep", context.UseCaseFlowStepExportInstance.GetXmiId(entity.ResumeStep, context));
         }
         if (ExportReferenceEntity(entity, "StartStep", context) && entity.StartStep != null)
         {
            writer.WriteAttributeString("StartStep", context.UseCaseFlowStepExportInstance.GetXmiId(entity.StartStep, context));
         }
      }
      public override void WriteFileStreamReferences(Entities.UseCaseFlow entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

      }
      public override void WriteFileStreams(Entities.UseCaseFlow entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

      }
      public override void WriteXmiObjectElements(Entities.UseCaseFlow entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

      }

      public override void MarkDependencies(Entities.UseCaseFlow entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
         
		 // The helpers return null when a reference is filtered out or unset, so only real,
		 // exportable steps are marked, each through the exporter chosen by the step's runtime
		 // type.
		 EntityIdentifier resumeSteptIdentifier = GetAssociatedResumeStepIdentifier(entity, context);
         if (resumeSteptIdentifier != null)
            context.GetExporterInstance(resumeSteptIdentifier.Type).MarkForExport(resumeSteptIdentifier, context);

		 EntityIdentifier startSteptIdentifier = GetAssociatedStartStepIdentifier(entity, context);
         if (startSteptIdentifier != null)
            context.GetExporterInstance(startSteptIdentifier.Type).MarkForExport(startSteptIdentifier, context);
      }
      public override void MarkChildren(Entities.UseCaseFlow entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

      }
      public override string GetUuid(Entities.UseCaseFlow entity, ExportContext context)
      {
         return context.IElementExportInstance.GetUuid(entity, context);
      }
      public override string GetOuid(Entities.UseCaseFlow entity, ExportContext context)
      {
         return context.IElementExportInstance.GetOuid(entity, context);
      }
      public override string GetCuid(Entities.UseCaseFlow entity, ExportContext context)
      {
         return context.IElementExportInstance.GetCuid(entity, context);
      }

      public override long GetLastRevisionId(Entities.UseCaseFlow entity, ExportContext context)
      {
         EntityRevisions.UseCaseFlowRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
         if (lastRevision != null)
            return lastRevision.UseCaseFlowRevisionPointId;

         // The value -1 signals that the flow has no recorded revision.
         return -1;
      }

		private EntityIdentifier GetAssociatedResumeStepIdentifier(Entities.UseCaseFlow entity, ExportContext context)
      {
         if (!ExportReferenceEntity(entity, "ResumeStep", context))
            return null;

         Entities.UseCaseFlowStep _associatedResumeStep = entity.ResumeStep;
         if (_associatedResumeStep == null)
            return null;
         
		 // The identifier uses the step's runtime type, so GetExporterInstance resolves the
		 // exporter for that concrete type.
		 return new EntityIdentifier(_associatedResumeStep.GetType(), EntityManager.GetIdentifier(_associatedResumeStep, context));
      }
	  
		private EntityIdentifier GetAssociatedStartStepIdentifier(Entities.UseCaseFlow entity, ExportContext context)
      {
         if (!ExportReferenceEntity(entity, "StartStep", context))
            return null;

         Entities.UseCaseFlowStep _associatedStartStep = entity.StartStep;
         if (_associatedStartStep == null)
            return null;
         
		 return new EntityIdentifier(_associatedStartStep.GetType(), EntityManager.GetIdentifier(_associatedStartStep, context));
      }
	}
}
