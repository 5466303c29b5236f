/*
 * Writes one AvailableDocumentTemplateForStereotype entity into an XMI export through an
 * XmlWriter, and tells the export context which related entities must be exported with it. Value
 * attributes carry the context-menu group name and weight, an optional localization string, an
 * optional icon and the export format. Reference attributes carry XMI ids that come from the
 * exporters the context holds for the document template, the optional target directory product and
 * the stereotype. MarkDependencies marks the parent context element configuration and each
 * referenced entity for export, and records this entity as a child of that parent. The Uuid, Ouid
 * and Cuid are formatted with XmlConvert, and the revision id is read through the context's
 * NHibernate session.
 */
using System;
using System.Xml;
using System.Resources;

using NHibernate;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class AvailableDocumentTemplateForStereotypeExport : EntityExportBase<AvailableDocumentTemplateForStereotype, ExportContext>
    {

        public override void WriteXmiValueAttributes(AvailableDocumentTemplateForStereotype entity, XmlWriter writer, ExportContext context)
        {

            writer.WriteAttributeString("CommandContextMenuGroupName", entity.CommandContextMenuGroupName);

            // XmlConvert formats the weight independent of the current culture, so the attribute
            // text does not depend on the machine's locale.
            writer.WriteAttributeString("CommandContextMenuWeight", XmlConvert.ToString(entity.CommandContextMenuWeight));

            // Written only when the context allows this property and the value is not null, so a
            // missing attribute means either that the property was excluded or that it had no
            // value.
            if (ExportProperty("CommandLocalizations", context) && (entity.CommandLocalizations != null))
            {
                writer.WriteAttributeString("CommandLocalizations", entity.CommandLocalizations);
            }
            if (ExportProperty("CommandIcon", context) && (entity.CommandIcon != null))
            {
                // Attribute values must be text, so the icon bytes are Base64-encoded; for
                // example, the bytes 1, 2, 3 become "AQID".
                writer.WriteAttributeString("CommandIcon", Convert.ToBase64String(entity.CommandIcon));
            }

            // The enum's text comes from the converter held by the context rather than from the
            // enum's own ToString.
            writer.WriteAttributeString("ExportFormat", context.XmlEnumConvert.ToString(entity.ExportFormat));
        }

        public override void WriteXmiReferenceAttributes(AvailableDocumentTemplateForStereotype entity, XmlWriter writer, ExportContext context)
        {
            // The document template and stereotype references are always written, while the target
            // directory product is written under the same ExportReferenceEntity check that
            // GetAssociatedTargetDirectoryProductIdentifier applies, so the written reference and
            // the marked dependency agree.
            writer.WriteAttributeString("DocumentTemplate", context.DocumentTemplateExportInstance.GetXmiId(entity.DocumentTemplate, context));
            if (ExportReferenceEntity(entity, "TargetDirectoryProduct", context) && (entity.TargetDirectoryProduct != null))
            {
                writer.WriteAttributeString("TargetDirectoryProduct", context.DirectoryProductExportInstance.GetXmiId(entity.TargetDirectoryProduct, context));
            }
            writer.WriteAttributeString("StereoType", context.IStereoTypeExportInstance.GetXmiId(entity.StereoType, context));
        }

        /// <summary>
        /// This entity type writes no file streams and no nested object elements, so this override
        /// and the two that follow are empty.
        /// </summary>
        public override void WriteFileStreamReferences(AvailableDocumentTemplateForStereotype entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(AvailableDocumentTemplateForStereotype entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(AvailableDocumentTemplateForStereotype entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Marks the parent first, then the document template, the target directory product and the
        /// stereotype, each through the exporter that the context returns for the identifier's
        /// type.
        /// </summary>
        public override void MarkDependencies(AvailableDocumentTemplateForStereotype entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            EntityIdentifier identifier = GetParentContextElementConfigurationIdentifier(entity, context);
            // Without a parent configuration, HasParent stays unset and the entity is not added to
            // any parent's child list.
            if (identifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(identifier.Type).MarkForExport(identifier, context);
                // The string names the collection on the parent configuration under which this
                // entity is recorded.
                AddMarkedChildEntity(identifier, "AvailableDocumentTemplatesForStereotypes", entityIdentifier, context);
            }
            {
                EntityIdentifier associatedEntityIdentifier = GetAssociatedDocumentTemplateIdentifier(entity, context);
                context.GetExporterInstance(associatedEntityIdentifier.Type).MarkForExport(associatedEntityIdentifier, context);
            }
            {
                EntityIdentifier associatedEntityIdentifier = GetAssociatedTargetDirectoryProductIdentifier(entity, context);
                // A null identifier here means either that the reference is excluded by the
                // context or that no directory product is set.
                if (associatedEntityIdentifier != null)
                {
                    context.GetExporterInstance(associatedEntityIdentifier.Type).MarkForExport(associatedEntityIdentifier, context);
                }
            }
            {
                EntityIdentifier associatedEntityIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
                context.GetExporterInstance(associatedEntityIdentifier.Type).MarkForExport(associatedEntityIdentifier, context);
            }
        }

        /// <summary>
        /// This entity owns no child entities, so nothing is marked here.
        /// </summary>
        public override void MarkChildren(AvailableDocumentTemplateForStereotype entity, EntityIdentifier entityIdentifier, ExportContext context)
        {

        }

        public override string GetUuid(AvailableDocumentTemplateForStereotype entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        static private EntityIdentifier GetParentContextElementConfigurationIdentifier(AvailableDocumentTemplateForStereotype entity, ExportContext context)
        {
            ContextElementConfiguration parentEntity = entity.ContextElementConfiguration;
            if (parentEntity != null)
            {
                // The identifier uses the parent's runtime type, and MarkDependencies uses that
                // type to pick the exporter.
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }
            return null;
        }

        public override string GetOuid(AvailableDocumentTemplateForStereotype entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(AvailableDocumentTemplateForStereotype entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        EntityIdentifier GetAssociatedDocumentTemplateIdentifier(AvailableDocumentTemplateForStereotype entity, ExportContext context)
        {
            DocumentTemplate associatedEntity = entity.DocumentTemplate;
            if (associatedEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        public override long GetLastRevisionId(AvailableDocumentTemplateForStereotype entity, ExportContext context)
        {
            // The last revision is loaded through the context's NHibernate session; -1 is returned
            // when no revision exists.
            AvailableDocumentTemplateForStereotypeRevision revision = AvailableDocumentTemplateForStereotypeRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (revision != null)
            {
                return revision.AvailableDocumentTemplateForStereotypeRevisionPointId;
            }
            return -1;
        }

        EntityIdentifier GetAssociatedTargetDirectoryProductIdentifier(AvailableDocumentTemplateForStereotype entity, ExportContext context)
        {
            // When the context excludes this reference, null is returned, which MarkDependencies
            // treats the same as an unset product.
            if (!ExportReferenceEntity(entity, "TargetDirectoryProduct", context))
            {
                return null;
            }
            DirectoryProduct associatedEntity = entity.TargetDirectoryProduct;
            if (associatedEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        EntityIdentifier GetAssociatedStereoTypeIdentifier(AvailableDocumentTemplateForStereotype entity, ExportContext context)
        {
            IStereoType associatedEntity = entity.StereoType;
            if (associatedEntity == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

    }

}
