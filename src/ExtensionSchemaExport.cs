/*
 * Exports an ExtensionSchema to XMI by first handing each step to the shared element exporter in
 * the export context and then adding the schema's own data. Value attributes add the entity or
 * wrapper type and, when enabled and present, the schema text and description; reference
 * attributes add the context stereotype's XMI id. The same ExportReferenceEntity check guards both
 * writing that reference and marking the stereotype as a dependency, so a stereotype is marked
 * exactly when its id is written. Identity values come from the element exporter, and the last
 * revision id is read through the NHibernate session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ExtensionSchemaExport : EntityExportBase<ExtensionSchema, ExportContext>
    {
        //------------------------------------------------------------------------------------------
        // Public Methods
        //------------------------------------------------------------------------------------------

        public override void WriteXmiValueAttributes(ExtensionSchema entity, XmlWriter writer, ExportContext context)
        {
            // The element's attributes are written before the schema's own, so they lead on the
            // same element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // EntityOrWrapperType is written unconditionally, while Schema and Description below
            // depend on ExportProperty and a non-null value.
            writer.WriteAttributeString("EntityOrWrapperType", entity.EntityOrWrapperType);
            
            // Omitted when switched off or null; an empty string still passes the null check and
            // is written as an empty attribute.
            if (ExportProperty("Schema", context) && entity.Schema != null)
            {
                writer.WriteAttributeString("Schema", entity.Schema);
            }
            
            if (ExportProperty("Description", context) && entity.Description != null)
            {
                writer.WriteAttributeString("Description", entity.Description);
            }
        }

        public override void WriteXmiReferenceAttributes(ExtensionSchema entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            
            // Written only if ExportReferenceEntity allows the reference and one is set; otherwise
            // no ContextStereoType attribute appears.
            if (ExportReferenceEntity(entity, "ContextStereoType", context) && entity.ContextStereoType != null)
            {
                writer.WriteAttributeString("ContextStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.ContextStereoType, context));
            }
        }

        public override void WriteFileStreamReferences(ExtensionSchema entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ExtensionSchema entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ExtensionSchema entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(ExtensionSchema entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // Null when the reference is switched off or unset, in which case only the element's
            // dependencies are marked.
            var associatedContextStereoTypeIdentifier = GetAssociatedContextStereoTypeIdentifier(entity,context);

            if (associatedContextStereoTypeIdentifier != null)
            {
                // The exporter comes from the stereotype's runtime type, as returned by GetType in
                // the helper.
                context.GetExporterInstance(associatedContextStereoTypeIdentifier.Type).MarkForExport(associatedContextStereoTypeIdentifier, context);
            }
        }

        public override void MarkChildren(ExtensionSchema entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(ExtensionSchema entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(ExtensionSchema entity, ExportContext context)
        {
            // This gate repeats the one in WriteXmiReferenceAttributes; changing one without the
            // other would mark a stereotype whose id is never written, or write an id for one that
            // is not marked.
            if (!ExportReferenceEntity(entity, "ContextStereoType", context))
                return null;

            var referencedEntity = entity.ContextStereoType;

            return referencedEntity != null ? new EntityIdentifier(referencedEntity.GetType(),
                EntityManager.GetIdentifier(referencedEntity, context)) : null;
        }
        
        public override string GetOuid(ExtensionSchema entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ExtensionSchema entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        public override long GetLastRevisionId(ExtensionSchema entity, ExportContext context)
        {
            // Returns -1 when the session finds no revision for this schema.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);

            if (lastRevision != null)
            {
                return lastRevision.ExtensionSchemaRevisionPointId;
            }

            return -1;
        }
    }
}
