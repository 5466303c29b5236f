/*
 * Exports an ExtensionCommand to XMI by writing its fields itself rather than through a shared
 * element exporter: plain values become attributes, Icon and Localizations are gated by
 * ExportProperty, and the stereotype and extension are written as XMI ids. It has no file streams,
 * object elements or children, so those overrides are empty. MarkDependencies marks the owning
 * project, records the command under that project's ExtensionCommands list, and marks the
 * stereotype and extension through exporters chosen by runtime type. Identity values are formatted
 * with XmlConvert, and the last revision id comes from the NHibernate session, with -1 when none
 * exists.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ExtensionCommandExport : EntityExportBase<ExtensionCommand, ExportContext>
    {
        //------------------------------------------------------------------------------------------
        // Public Methods
        //------------------------------------------------------------------------------------------

        public override void WriteXmiValueAttributes(ExtensionCommand entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("Name", entity.Name);
            // XmlConvert gives the XML schema form of the flag, lowercase true or false,
            // independent of the current culture.
            writer.WriteAttributeString("IsTopLevelCommandInContextMenu", XmlConvert.ToString(entity.IsTopLevelCommandInContextMenu));
            writer.WriteAttributeString("ContextMenuGroupName", entity.ContextMenuGroupName);

            // Both the ExportProperty switch and a non-null value are needed; if either fails the
            // attribute is left out entirely rather than written empty.
            if (ExportProperty("Icon", context) && entity.Icon != null)
            {
                // The icon is held as bytes, so it is Base64-encoded to fit in an attribute; for
                // example three bytes become four characters.
                writer.WriteAttributeString("Icon", System.Convert.ToBase64String(entity.Icon));
            }

            if (ExportProperty("Localizations", context) && entity.Localizations != null)
            {
                writer.WriteAttributeString("Localizations", entity.Localizations);
            }

            // Weight also goes through XmlConvert, so its text does not vary with culture
            // settings.
            writer.WriteAttributeString("Weight", XmlConvert.ToString(entity.Weight));
        }

        public override void WriteXmiReferenceAttributes(ExtensionCommand entity, XmlWriter writer, ExportContext context)
        {
            // Both references are written as XMI ids issued by the matching exporters, and
            // MarkDependencies marks the same two entities for export.
            writer.WriteAttributeString("StereoType", context.IStereoTypeExportInstance.GetXmiId(entity.StereoType, context));
            writer.WriteAttributeString("Extension", context.ExtensionExportInstance.GetXmiId(entity.Extension, context));
        }

        /// <summary>
        /// Commands carry no file streams or object elements, so these three overrides write
        /// nothing.
        /// </summary>
        public override void WriteFileStreamReferences(ExtensionCommand entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(ExtensionCommand entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ExtensionCommand entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(ExtensionCommand entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Mark the parent project as for export and add itself as parent to the child list
            var parentProjectIdentifier = GetParentProjectIdentifier(entity, context);
            
            // HasParent is set on the identifier passed in, before that same identifier is added
            // as a child of the project below.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentProjectIdentifier.Type).MarkForExport(parentProjectIdentifier, context);
            // ExtensionCommands is the property name under which the command is recorded for the
            // parent project identifier.
            base.AddMarkedChildEntity(parentProjectIdentifier, "ExtensionCommands", entityIdentifier, context);

            var associatedStereoTypeIdentifier  = GetAssociatedStereoTypeIdentifier(entity, context);
            // Stereotype and extension are marked after the parent, each through the exporter for
            // its runtime type.
            context.GetExporterInstance(associatedStereoTypeIdentifier.Type).MarkForExport(associatedStereoTypeIdentifier, context);
            
            var associatedExtensionIdentifier = GetAssociatedExtensionIdentifier(entity, context);
            context.GetExporterInstance(associatedExtensionIdentifier.Type).MarkForExport(associatedExtensionIdentifier, context);
        }

        /// <summary>
        /// A command has no children to mark, so this is empty.
        /// </summary>
        public override void MarkChildren(ExtensionCommand entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(ExtensionCommand entity, ExportContext context)
        {
            // Return a string rather than an object to preserve formatting (such as leading zeroes)
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Builds the identifier from the project's runtime type and the id EntityManager gives for
        /// this context, or returns null when the command has no project.
        /// </summary>
        private static EntityIdentifier GetParentProjectIdentifier(ExtensionCommand entity, ExportContext context)
        {
            var referencedEntity = entity.Project;

            return referencedEntity != null ? new EntityIdentifier(referencedEntity.GetType(),
                EntityManager.GetIdentifier(referencedEntity, context)) : null;
        }

        // Return a string rather than an object to preserve formatting (such as leading zeroes)
        public override string GetOuid(ExtensionCommand entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        // Return a string rather than an object to preserve formatting (such as leading zeroes)
        public override string GetCuid(ExtensionCommand entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        private EntityIdentifier GetAssociatedStereoTypeIdentifier(ExtensionCommand entity, ExportContext context)
        {
            var referencedEntity = entity.StereoType;
            return referencedEntity != null ? new EntityIdentifier(referencedEntity.GetType(),
                EntityManager.GetIdentifier(referencedEntity, context)) : null;
        }
        
        public override long GetLastRevisionId(ExtensionCommand entity, ExportContext context)
        {
            // Returns the revision point id of the last revision found through the session, or -1
            // when there is none.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);

            if (lastRevision != null)
            {
                return lastRevision.ExtensionCommandRevisionPointId;
            }

            return -1;
        }

        /// <summary>
        /// Follows the same pattern as the stereotype helper for the Extension reference, returning
        /// null when none is set.
        /// </summary>
        private EntityIdentifier GetAssociatedExtensionIdentifier(ExtensionCommand entity, ExportContext context)
        {
            var referencedEntity = entity.Extension;

            return referencedEntity != null ? new EntityIdentifier(referencedEntity.GetType(),
                EntityManager.GetIdentifier(referencedEntity, context)) : null;
        }
    }
}
