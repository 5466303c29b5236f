/*
 * Exports an IEnumerationValue by passing each step except the revision lookup to the IElement
 * exporter held in the context. Its references, streams, nested elements, identity strings and
 * marking are therefore those of an IElement. Its value attributes extend the IElement ones with
 * TechnicalName, Value, Note and MddId. The last revision id comes from the IEnumerationValue's
 * own revision record, read through the NHibernate session.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  public class IEnumerationValueExport : EntityExportBase<IEnumerationValue, ExportContext>
  {
    public override void WriteXmiValueAttributes(IEnumerationValue entity, XmlWriter writer, ExportContext context)
    {
      // The base IElement attributes go out first, and TechnicalName and MddId are always written.
      // Value and Note are each written only when ExportProperty admits that property name and the
      // value is not null, so either may be absent from the output.
      context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
    
      //Begin:Mnn:1.0.1:ClassAttributes:TechnicalName
      writer.WriteAttributeString("TechnicalName", entity.TechnicalName);
      //End

      //Begin:Mnn:1.0.1:ClassAttributes:Value
      if (ExportProperty("Value", context) && entity.Value != null)
        writer.WriteAttributeString("Value", entity.Value);
      //End

      //Begin:Mnn:1.0.1:ClassAttributes:Note
      if (ExportProperty("Note", context) && entity.Note != null)
        writer.WriteAttributeString("Note", entity.Note);
      //End

      //Begin:Mnn:1.0.1:ClassAttributes:MddId
      writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
      //End
    }

    public override void WriteXmiReferenceAttributes(IEnumerationValue entity, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
    }

    public override void WriteFileStreamReferences(IEnumerationValue entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
    }


    public override void WriteFileStreams(IEnumerationValue entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);


    }

    public override void WriteXmiObjectElements(IEnumerationValue entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
    }

    public override void MarkDependencies(IEnumerationValue entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      // No marking is added here, so an enumeration value brings in only what the IElement
      // exporter marks for it.
      context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
    }

    public override void MarkChildren(IEnumerationValue entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
    }

    public override string GetUuid(IEnumerationValue entity, ExportContext context)
    {
      // Identity strings are not computed from this type's fields; they are the IElement
      // exporter's results for the same entity.
      return context.IElementExportInstance.GetUuid(entity, context);
    }

    public override string GetOuid(IEnumerationValue entity, ExportContext context)
    {
      return context.IElementExportInstance.GetOuid(entity, context);
    }

    public override string GetCuid(IEnumerationValue entity, ExportContext context)
    {
      return context.IElementExportInstance.GetCuid(entity, context);
    }

    public override long GetLastRevisionId(IEnumerationValue entity, ExportContext context)
    {
      var lastRevision = entity.GetLastRevision(context.NHibernateSession);
      // -1L stands for no revision: a null from GetLastRevision gives -1L, and any revision gives
      // its IEnumerationValueRevisionPointId.
      return (lastRevision != null) ? lastRevision.IEnumerationValueRevisionPointId : -1L;
    }
  } // End Class def
}
