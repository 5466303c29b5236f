/*
 * Exports an IUninterpretedTextField entirely through the IElement exporter held by the context.
 * Every attribute, reference, file stream, nested element, identity string and marking call is
 * forwarded unchanged, with the same entity, identifier, writer and context. The type adds no
 * attributes of its own. Only the last revision id is looked up here, from the field's own
 * revision record in the NHibernate session.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  public class IUninterpretedTextFieldExport : EntityExportBase<IUninterpretedTextField, ExportContext>
  {
    public override void WriteXmiValueAttributes(IUninterpretedTextField entity, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
    }

    public override void WriteXmiReferenceAttributes(IUninterpretedTextField entity, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
    }

    public override void WriteFileStreamReferences(IUninterpretedTextField entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
    }


    public override void WriteFileStreams(IUninterpretedTextField entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);


    }

    public override void WriteXmiObjectElements(IUninterpretedTextField entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
    }

    public override void MarkDependencies(IUninterpretedTextField entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      // Because marking is forwarded unchanged, exporting a text field pulls in only the parents
      // and children the IElement exporter marks.
      context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
    }

    public override void MarkChildren(IUninterpretedTextField entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
    }

    public override string GetUuid(IUninterpretedTextField entity, ExportContext context)
    {
      // Uuid, Ouid and Cuid are the values the IElement exporter computes for the same object.
      return context.IElementExportInstance.GetUuid(entity, context);
    }

    public override string GetOuid(IUninterpretedTextField entity, ExportContext context)
    {
      return context.IElementExportInstance.GetOuid(entity, context);
    }

    public override string GetCuid(IUninterpretedTextField entity, ExportContext context)
    {
      return context.IElementExportInstance.GetCuid(entity, context);
    }

    public override long GetLastRevisionId(IUninterpretedTextField entity, ExportContext context)
    {
      var lastRevision = entity.GetLastRevision(context.NHibernateSession);
      // A null from GetLastRevision maps to -1L; otherwise the
      // IUninterpretedTextFieldRevisionPointId of that revision is returned.
      return (lastRevision != null) ? lastRevision.IUninterpretedTextFieldRevisionPointId : -1L;
    }
  } // End Class def
}
