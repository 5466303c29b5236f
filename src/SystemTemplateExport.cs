/*
 * Exports a SystemTemplate entity to XMI from its own fields, without delegating to another
 * exporter. It writes the template content as Base64 and the name as attributes, and forms its
 * Uuid, Ouid and Cuid by XmlConvert formatting of the entity's values. The only step touching
 * another entity is dependency marking: when the template has a DevelopmentTemplate, that parent
 * is marked for export, this template is recorded under the parent's "SystemTemplates" key, and
 * HasParent is set on the template's identifier. Reference attributes, file streams, nested
 * elements and children produce nothing.
 */
using System;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using ExportContext = Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    ///<summary>Used to serialize entity SystemTemplate.</summary>
    public class SystemTemplateExport : EntityExportBase<SystemTemplate, ExportContext>
    {
        #region Class / Member Variables
        #endregion Class / Member Variables

        #region Construction
        #endregion Construction

        #region Serialization Methods.

        public override void WriteXmiValueAttributes(SystemTemplate entity, XmlWriter writer, ExportContext context)
        {
            // Opted for use of base-64 encoded content
            writer.WriteAttributeString("Content", Convert.ToBase64String(entity.Content));
            // Both attributes are written on every export without an ExportProperty check; a null
            // Content makes Convert.ToBase64String throw ArgumentNullException.
            writer.WriteAttributeString("Name", entity.Name);
        }

        public override void WriteXmiReferenceAttributes(SystemTemplate entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreamReferences(SystemTemplate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(SystemTemplate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(SystemTemplate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(SystemTemplate entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The helper returns null when the template has no development template; such a
            // template is not recorded under a parent.
            EntityIdentifier parentDevelopmentTemplateIdentifier = GetParentDevelopmentTemplateIdentifier(entity, context);
            if (parentDevelopmentTemplateIdentifier == null)
            {
                return;
            }
            // HasParent is set only in this branch, on the identifier the caller passed in, so a
            // template without a DevelopmentTemplate leaves it untouched.
            entityIdentifier.HasParent = true;
            // The parent is marked through the exporter chosen by its runtime type, and then this
            // template is recorded as its child under "SystemTemplates".
            context.GetExporterInstance(parentDevelopmentTemplateIdentifier.Type).
                MarkForExport(parentDevelopmentTemplateIdentifier, context);
            base.AddMarkedChildEntity(parentDevelopmentTemplateIdentifier, "SystemTemplates", entityIdentifier, context);
        }

        public override void MarkChildren(SystemTemplate entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(SystemTemplate entity, ExportContext context)
        {
            // The identifier strings are formatted by XmlConvert, so they follow XML Schema
            // lexical rules rather than the current culture.
            return XmlConvert.ToString(entity.Uuid);
        }
        // child entity stuff...(begin)
        public override string GetOuid(SystemTemplate entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        public override string GetCuid(SystemTemplate entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        // child entity stuff...(end)
        #endregion Serialization Methods.

        #region Helper Methods.
        private static EntityIdentifier GetParentDevelopmentTemplateIdentifier(SystemTemplate entity, ExportContext context)
        {
            // The identifier pairs the parent's runtime type with its EntityManager id, and that
            // type decides which exporter MarkDependencies uses for the parent.
            DevelopmentTemplate parentDevelopmentTemplate = entity.DevelopmentTemplate;
            if (parentDevelopmentTemplate != null)
            {
                return new EntityIdentifier(parentDevelopmentTemplate.GetType(), EntityManager.GetIdentifier(parentDevelopmentTemplate, context));
            }
            return null;
        }
        #endregion Helper Methods.
    }
}
