/*
 * Serializes a FileItem into XMI: its Position goes out as a value attribute and its associated
 * element as a reference attribute, with no file streams or nested elements of its own. During
 * marking it brings the owning SourceFile and the associated element into the export. It also
 * records the item as a marked child of that source file under "SourceFileItems", the list
 * SourceFileExport later walks to write its nested items. Identity strings and the last revision
 * id are read directly from the entity and the context's NHibernate session.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  public class FileItemExport : EntityExportBase<FileItem, ExportContext>
  {
    public override void WriteXmiValueAttributes(FileItem entity, XmlWriter writer, ExportContext context)
    {
      writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
    }

    public override void WriteXmiReferenceAttributes(FileItem entity, XmlWriter writer, ExportContext context)
    {
      // The element is written by reference, as the XMI id the element exporter gives it, rather
      // than as nested content.
      writer.WriteAttributeString("Element", context.IElementExportInstance.GetXmiId(entity.Element, context));
    }

    public override void WriteFileStreamReferences(FileItem entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
    }

    public override void WriteFileStreams(FileItem entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
    }

    public override void WriteXmiObjectElements(FileItem entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
    }

    public override void MarkDependencies(FileItem entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      var parentEntityIdentifier = GetParentSourceFileIdentifier(entity, context);
      // HasParent is set, then the parent is marked and this item is recorded under the parent's
      // "SourceFileItems" key. That record is what makes SourceFileExport.WriteXmiObjectElements
      // emit the item inside its source file.
      entityIdentifier.HasParent = true;
      context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
      AddMarkedChildEntity(parentEntityIdentifier, "SourceFileItems", entityIdentifier, context);
      // The associated element is also marked for export, so the id written by
      // WriteXmiReferenceAttributes refers to an object that is exported too.
      var associatedEntityIdentifier = GetAssociatedElementIdentifier(entity, context);
      context.GetExporterInstance(associatedEntityIdentifier.Type).MarkForExport(associatedEntityIdentifier, context);
    }

    public override void MarkChildren(FileItem entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
    }

    public override string GetUuid(FileItem entity, ExportContext context)
    {
      return XmlConvert.ToString(entity.Uuid);
    }

    public override string GetOuid(FileItem entity, ExportContext context)
    {
      return XmlConvert.ToString(entity.Ouid);
    }

    /// <summary>
    /// The identifier uses the runtime type of SourceFile, so GetExporterInstance picks the
    /// exporter for that concrete type; it is null when the item has no source file.
    /// </summary>
    private static EntityIdentifier GetParentSourceFileIdentifier(FileItem entity, ExportContext context)
    {
      var parentEntityInstance = entity.SourceFile;
      return (parentEntityInstance != null) 
        ? new EntityIdentifier(parentEntityInstance.GetType(), EntityManager.GetIdentifier(parentEntityInstance, context)) 
        : null;
    }

    public override string GetCuid(FileItem entity, ExportContext context)
    {
      return XmlConvert.ToString(entity.Cuid);
    }

    public override long GetLastRevisionId(FileItem entity, ExportContext context)
    {
      var lastRevision = entity.GetLastRevision(context.NHibernateSession);
      // When GetLastRevision yields null the result is -1L; otherwise it is the
      // FileItemRevisionPointId of that revision.
      return (lastRevision != null) ? lastRevision.FileItemRevisionPointId : -1L;
    }

    private EntityIdentifier GetAssociatedElementIdentifier(FileItem entity, ExportContext context)
    {
      var associatedEntityInstance = entity.Element;
      return (associatedEntityInstance != null) 
        ? new EntityIdentifier(associatedEntityInstance.GetType(), EntityManager.GetIdentifier(associatedEntityInstance, context)) 
        : null;
    }
  } // End Class def
}
