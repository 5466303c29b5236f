/*
 * Exports extends relationships to XMI by handing each step to the shared element exporter held in
 * the export context, then adding the relationship's own data. On top of the element output, it
 * writes an optional Note attribute and an ExtendedUseCase attribute holding the use case's XMI
 * id, which comes from the use case exporter. It also marks that use case as a dependency so it
 * joins the export. Uuid, ouid and cuid come entirely from the element exporter, while the last
 * revision id is read through the context's NHibernate session.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

	public class IExtendsRelationshipExport : EntityExportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.IExtendsRelationship, ExportContext>
	{

public override void WriteXmiValueAttributes(IExtendsRelationship entity, System.Xml.XmlWriter writer, ExportContext context)
{
    // Element-level attributes are written first, so the relationship's own attributes follow them
    // on the same XML element.
    context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context); 
   // Note is written only when the context allows the property and the value is set; a null Note
   // leaves the attribute out instead of writing an empty one.
   if (ExportProperty("Note", context))
   {
    if(entity.Note != null)
        writer.WriteAttributeString("Note", entity.Note);
    }
}

public override void WriteXmiReferenceAttributes(IExtendsRelationship entity, System.Xml.XmlWriter writer, ExportContext context)
{
    context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context); 
    // The extended use case is written as a reference by its XMI id, obtained from the use case
    // exporter, rather than inlined here.
    writer.WriteAttributeString("ExtendedUseCase", context.IUseCaseExportInstance.GetXmiId(entity.ExtendedUseCase, context));
}

public override void WriteFileStreamReferences(IExtendsRelationship entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
{
    context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context); 
}

public override void WriteFileStreams(IExtendsRelationship entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
{
    context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context); 
}

public override void WriteXmiObjectElements(IExtendsRelationship entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, ExportContext context)
{
    context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
}

public override void MarkDependencies(IExtendsRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
{
    context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
    // A relationship whose ExtendedUseCase is null yields a null identifier, and nothing beyond
    // the element's own dependencies is marked.
    EntityIdentifier associatedIdentifier = GetAssociatedExtendedUseCaseIdentifier(entity, context); 
    if (associatedIdentifier != null)
        context.GetExporterInstance(associatedIdentifier.Type).MarkForExport(associatedIdentifier, context);
}

public override void MarkChildren(IExtendsRelationship entity, EntityIdentifier entityIdentifier, ExportContext context)
{
    context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
}

public override string GetUuid(IExtendsRelationship entity, ExportContext context)
{
    return context.IElementExportInstance.GetUuid(entity, context);
}

public override string GetOuid(IExtendsRelationship entity, ExportContext context)
{
    return context.IElementExportInstance.GetOuid(entity, context);
}

private EntityIdentifier GetAssociatedExtendedUseCaseIdentifier(IExtendsRelationship entity, ExportContext context)
{
    IUseCase associatedEntity = entity.ExtendedUseCase;
    // The runtime type rather than IUseCase goes into the identifier, so GetExporterInstance can
    // pick the exporter for the concrete class.
    return (associatedEntity != null) ? new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context)) : null;
}

public override string GetCuid(IExtendsRelationship entity, ExportContext context)
{
    return context.IElementExportInstance.GetCuid(entity, context);
}

public override long GetLastRevisionId(IExtendsRelationship entity, ExportContext context)
{
    IExtendsRelationshipRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
    // With a revision present, its point id is returned, e.g. a last revision with point id 42
    // yields 42; without one the result is -1.
    if (lastRevision != null)
        return lastRevision.IExtendsRelationshipRevisionPointId;
    return -1L;
}

	}
}
