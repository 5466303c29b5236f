/*
 * Exports a DescriptionTemplate as a leaf XMI object whose only value attribute is
 * TemplateContent; it writes no references, file streams or child elements. Unlike the
 * element-based exporters, it calls no shared base exporter, and its Uuid, Ouid and Cuid are
 * converted directly with XmlConvert. Its place in the output comes from MarkDependencies, which
 * ties it to its stereotype as a child rather than through a reference attribute.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class DescriptionTemplateExport : EntityExportBase<DescriptionTemplate, ExportContext>
    {
        /// <summary>
        /// TemplateContent is written inline as an attribute on the start tag, not as a separate
        /// file stream, so the whole text sits in the XMI element itself.
        /// </summary>
        public override void WriteXmiValueAttributes(DescriptionTemplate entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString(RoleProperty.DescriptionTemplate.TemplateContent, entity.TemplateContent);
        }

        public override void WriteXmiReferenceAttributes(DescriptionTemplate entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreamReferences(DescriptionTemplate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(DescriptionTemplate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(DescriptionTemplate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// The parent stereotype is marked for export and this template is recorded as its
        /// "DescriptionTemplate" child, so it is written under that parent. HasParent is set before
        /// marking; a template without a stereotype gets a null parent here and is left without one.
        /// </summary>
        public override void MarkDependencies(DescriptionTemplate entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            var parent = GetParentStereoTypeIdentifier(entity, context);
            if (parent == null)
            {
                return;
            }
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parent.Type).MarkForExport(parent, context);
            AddMarkedChildEntity(parent, "DescriptionTemplate", entityIdentifier, context);
        }

        /// <summary>
        /// A template has no children of its own, so there is nothing to mark here.
        /// </summary>
        public override void MarkChildren(DescriptionTemplate entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// XmlConvert produces the culture-independent XML text form, so these ids do not vary with
        /// the machine's locale.
        /// </summary>
        public override string GetUuid(DescriptionTemplate entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(DescriptionTemplate entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// No ExportReferenceEntity gate is applied here, unlike the reference lookups in the other
        /// exporters, so the stereotype is used whenever StereoType is set. The identifier carries
        /// the stereotype's runtime type, and that type selects the exporter that marks it.
        /// </summary>
        static EntityIdentifier GetParentStereoTypeIdentifier(DescriptionTemplate entity, ExportContext context)
        {
            var type = entity.StereoType;
            return type != null ? new EntityIdentifier(type.GetType(), EntityManager.GetIdentifier(type, context)) : null;
        }

        public override string GetCuid(DescriptionTemplate entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns -1L when the session finds no revision for the template.
        /// </summary>
        public override long GetLastRevisionId(DescriptionTemplate entity, ExportContext context)
        {
            var descriptionTemplateRevision = entity.GetLastRevision(context.NHibernateSession);

            if (descriptionTemplateRevision != null)
            {
                return descriptionTemplateRevision.DescriptionTemplateRevisionPointId;
            }

            return -1L;
        }
    }
}
