/*
 * Exports a SourceFile as an IElement plus a CodePage attribute and its nested file items. Marking
 * has to happen before writing. MarkChildren collects the item identifiers, skipping any the
 * context says to ignore, marks each item with its own children and records it under the
 * "SourceFileItems" key of this file's identifier. WriteXmiObjectElements later reads back that
 * recorded list, not the entity's live collection, and writes each item through the exporter for
 * its runtime type. FileItemExport.MarkDependencies records items under the same key when an item
 * is exported on its own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  public class SourceFileExport : EntityExportBase<SourceFile, ExportContext>
  {
    public override void WriteXmiValueAttributes(SourceFile entity, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

      //Begin:Mnn:1.0.1:ClassAttributes:CodePage
      writer.WriteAttributeString("CodePage", XmlConvert.ToString(entity.CodePage));
      //End
    }

    public override void WriteXmiReferenceAttributes(SourceFile entity, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
    }

    public override void WriteFileStreamReferences(SourceFile entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
    }


    public override void WriteFileStreams(SourceFile entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);


    }

    public override void WriteXmiObjectElements(SourceFile entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
      // Only items recorded by AddMarkedChildEntity under "SourceFileItems" are written, so an
      // item skipped during marking produces no nested output here.
      foreach(var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "SourceFileItems", context))
        context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "SourceFileItems", writer, context);
    }

    public override void MarkDependencies(SourceFile entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
    }

    public override void MarkChildren(SourceFile entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
      foreach(var childEntityIdentifier in GetChildSourceFileItemsIdentifiers(entity, context))
      {
        // Each item is marked together with its own children and is then added to this file's
        // "SourceFileItems" list, the same list WriteXmiObjectElements iterates.
        context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
        AddMarkedChildEntity(entityIdentifier, "SourceFileItems", childEntityIdentifier, context);
      }
    }

    public override string GetUuid(SourceFile entity, ExportContext context)
    {
      return context.IElementExportInstance.GetUuid(entity, context);
    }

    private IEnumerable<EntityIdentifier> GetChildSourceFileItemsIdentifiers(SourceFile entity, ExportContext context)
    {
      // An empty sequence comes back when ExportChildEntities rules out the SourceFileItems
      // relation, so no items get marked.
      if (!ExportChildEntities(entity, "SourceFileItems", context))
        return Enumerable.Empty<EntityIdentifier>();
      // The filter accepts every item, so selection depends only on the ignore check below.
      Func<FileItem, bool> filter = childEntityInstance => 
      {
        return true;
      };
      var resultList = new Collection<EntityIdentifier>();
      foreach (var childEntityInstance in entity.SourceFileItems.Where(childEntityInstance => filter(childEntityInstance)))
      {
        // The ignore check is keyed by "SourceFile.SourceFileItems" and the item's Id. For
        // example, if the context ignores item 7 under that key, item 7 gets no identifier and is
        // neither marked nor written.
        if (!context.IgnoreChildByExport("SourceFile.SourceFileItems", childEntityInstance.Id))
        {
          var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
          resultList.Add(childEntityIdentifier);
        }
      }
      return resultList;
    }

    public override string GetOuid(SourceFile entity, ExportContext context)
    {
      return context.IElementExportInstance.GetOuid(entity, context);
    }

    public override string GetCuid(SourceFile entity, ExportContext context)
    {
      return context.IElementExportInstance.GetCuid(entity, context);
    }

    public override long GetLastRevisionId(SourceFile entity, ExportContext context)
    {
      var lastRevision = entity.GetLastRevision(context.NHibernateSession);
      // -1L is returned when GetLastRevision finds nothing.
      return (lastRevision != null) ? lastRevision.SourceFileRevisionPointId : -1L;
    }
  } // End Class def
}
