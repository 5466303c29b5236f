/*
 * Exports model activities to XMI, building on the shared element exporter from the export context
 * for common attributes, identifiers and dependencies. Beyond those, it writes the optional Note
 * and an IsUml15 flag that is always present. It treats the activity's use case references as
 * child entities. MarkChildren collects them, filters them by the context's ignore rules, marks
 * each for export together with its own children and records it under the "UseCaseReferences" key.
 * WriteXmiObjectElements later reads that key back and lets each child's exporter write it as a
 * nested element. The last revision id comes from the NHibernate session held in the context.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

	public class ModelActivityExport : EntityExportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity, ExportContext>
	{

public override void WriteXmiValueAttributes(ModelActivity entity, System.Xml.XmlWriter writer, ExportContext context)
{
    context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context); 
   // Like the other optional values, Note is skipped both when the context excludes the property
   // and when it is null.
   if (ExportProperty("Note", context))
   {
    if(entity.Note != null)
        writer.WriteAttributeString("Note", entity.Note);
    }
    // IsUml15 is written on every export, without an ExportProperty check; XmlConvert renders the
    // bool as lowercase "true" or "false".
    writer.WriteAttributeString("IsUml15", XmlConvert.ToString(entity.IsUml15));
}

public override void WriteXmiReferenceAttributes(ModelActivity entity, System.Xml.XmlWriter writer, ExportContext context)
{
    context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context); 
    }

public override void WriteFileStreamReferences(ModelActivity entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
{
    context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context); 
}

public override void WriteFileStreams(ModelActivity entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
{
    context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context); 
}

public override void WriteXmiObjectElements(ModelActivity entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
{
    context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
    // Childs
    foreach(EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "UseCaseReferences", context))
    {
        // Each child is written by the exporter resolved for its runtime type, under the same
        // "UseCaseReferences" name that MarkChildren used when recording it.
        context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "UseCaseReferences", writer, context);
    }
}

public override void MarkDependencies(ModelActivity entity, EntityIdentifier entityIdentifier, ExportContext context)
{
    context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
}

public override void MarkChildren(ModelActivity entity, EntityIdentifier entityIdentifier, ExportContext context)
{
    context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
    // The sequence may be empty when child export is disabled for this collection or when every
    // child is ignored.
    foreach (EntityIdentifier childIdentifier in GetChildUseCaseReferencesIdentifiers(entity, context))
    {
        // Marking with children first pulls in the child's whole subtree; recording the identifier
        // under "UseCaseReferences" afterwards is what lets WriteXmiObjectElements find it.
        context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
		AddMarkedChildEntity(entityIdentifier, "UseCaseReferences", childIdentifier, context);
    }
}

public override string GetUuid(ModelActivity entity, ExportContext context)
{
    return context.IElementExportInstance.GetUuid(entity, context);
}

private IEnumerable<EntityIdentifier> GetChildUseCaseReferencesIdentifiers(ModelActivity entity, ExportContext context)
{
	// When ExportChildEntities rejects this collection, an empty sequence comes back, so
	// MarkChildren marks and records nothing.
	if(!ExportChildEntities(entity, "UseCaseReferences", context))
        return Enumerable.Empty<EntityIdentifier>();

    var validChildren = entity.UseCaseReferences.Where(childEntityInstance => true);
    var childIdentifiers = new Collection<EntityIdentifier>();
    foreach (var childEntityInstance in validChildren)
    {
        // Ignore rules are looked up by the qualified name "ModelActivity.UseCaseReferences" plus
        // the child's Id; an ignored child is neither marked nor recorded.
        if (context.IgnoreChildByExport("ModelActivity.UseCaseReferences", childEntityInstance.Id))
            continue;

        // Each identifier pairs the child's runtime type with the id from EntityManager, so the
        // matching exporter can be resolved later.
        var childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
        childIdentifiers.Add(childIdentifier);
    }

    // A filled collection is returned rather than a lazy query, so the ignore checks run once even
    // if the caller enumerates the result again.
    return childIdentifiers;
}

public override string GetOuid(ModelActivity entity, ExportContext context)
{
    return context.IElementExportInstance.GetOuid(entity, context);
}

public override string GetCuid(ModelActivity entity, ExportContext context)
{
    return context.IElementExportInstance.GetCuid(entity, context);
}

public override long GetLastRevisionId(ModelActivity entity, ExportContext context)
{
    ModelActivityRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
    if (lastRevision != null)
        return lastRevision.ModelActivityRevisionPointId;
    // -1 stands for an activity that has no revision yet.
    return -1L;
}

	}
}
