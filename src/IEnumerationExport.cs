/*
 * Exports an IEnumeration by handing every step except the revision lookup to the IType exporter
 * held in the context. Its references, file streams, nested elements, identity strings and
 * dependency and child marking are therefore those of its IType part. Only the value attributes
 * add anything: after the IType attributes it writes Note, MddId, AccessType and Specifiers. The
 * last revision id is the one value read from the IEnumeration's own revision record.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  public class IEnumerationExport : EntityExportBase<IEnumeration, ExportContext>
  {
    public override void WriteXmiValueAttributes(IEnumeration entity, XmlWriter writer, ExportContext context)
    {
      // The IType attributes are written first. Note follows only when ExportProperty allows it
      // and it is not null, while MddId, AccessType and Specifiers are always written. AccessType
      // is converted through the context's XmlEnumConvert rather than XmlConvert.
      context.ITypeExportInstance.WriteXmiValueAttributes(entity, writer, context);

      //Begin:Mnn:1.0.1:ClassAttributes:Note
      if (ExportProperty("Note", context) && entity.Note != null)
        writer.WriteAttributeString("Note", entity.Note);
      //End

      //Begin:Mnn:1.0.1:ClassAttributes:MddId
      writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
      //End

      //Begin:Mnn:1.0.1:ClassAttributes:AccessType
      writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
      //End

      //Begin:Mnn:1.0.1:ClassAttributes:Specifiers
      writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
      //End
    }

    public override void WriteXmiReferenceAttributes(IEnumeration entity, XmlWriter writer, ExportContext context)
    {
      context.ITypeExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
    }

    public override void WriteFileStreamReferences(IEnumeration entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.ITypeExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
    }


    public override void WriteFileStreams(IEnumeration entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.ITypeExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);


    }

    public override void WriteXmiObjectElements(IEnumeration entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.ITypeExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
    }

    public override void MarkDependencies(IEnumeration entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      // Marking is left wholly to the IType exporter, so this type adds no parent or dependency
      // links of its own.
      context.ITypeExportInstance.MarkDependencies(entity, entityIdentifier, context);
    }

    public override void MarkChildren(IEnumeration entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      context.ITypeExportInstance.MarkChildren(entity, entityIdentifier, context);
    }

    public override string GetUuid(IEnumeration entity, ExportContext context)
    {
      // Uuid, Ouid and Cuid come from the IType exporter for the same entity, not from fields read
      // here.
      return context.ITypeExportInstance.GetUuid(entity, context);
    }

    public override string GetOuid(IEnumeration entity, ExportContext context)
    {
      return context.ITypeExportInstance.GetOuid(entity, context);
    }

    public override string GetCuid(IEnumeration entity, ExportContext context)
    {
      return context.ITypeExportInstance.GetCuid(entity, context);
    }

    public override long GetLastRevisionId(IEnumeration entity, ExportContext context)
    {
      var lastRevision = entity.GetLastRevision(context.NHibernateSession);
      // Yields -1L when GetLastRevision returns null, otherwise the IEnumerationRevisionPointId of
      // that revision.
      return (lastRevision != null) ? lastRevision.IEnumerationRevisionPointId : -1L;
    }
  } // End Class def
}
