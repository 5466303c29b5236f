/*
 * Turns a ProductionSnapshot entity into XMI, following the same mark-then-write pattern as the
 * Patch exporter. MarkDependencies marks the owning release and registers the snapshot in that
 * release's "ProductionSnapshots" slot. It also marks the binary, update and patch the snapshot
 * points to. MarkChildren marks the binary with its own children and stores it under the
 * "ProductionSnapshotBinary" slot. When writing, the optional string and flag properties become
 * attributes, the update and patch become XMI id references, and the binary is written as a nested
 * element read back from that slot.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ProductionSnapshotExport : EntityExportBase<ProductionSnapshot, ExportContext>
    {
        /// <summary>
        /// Every property here is optional. Each is written only when the context enables it by
        /// name and the value is not null, so a missing attribute can mean either case. Only
        /// IsFullExport needs conversion; the other values are strings copied as they are.
        /// </summary>
        public override void WriteXmiValueAttributes(ProductionSnapshot entity, XmlWriter writer, ExportContext context)
        {
            if (ExportProperty("IsFullExport", context))
            {
                if (entity.IsFullExport != null)
                {
                    // The cast unwraps the nullable flag after the null check, and XmlConvert
                    // writes it as "true" or "false".
                    writer.WriteAttributeString("IsFullExport", XmlConvert.ToString((bool) entity.IsFullExport));
                }
            }

            if (ExportProperty("SystemExport", context))
            {
                if (entity.SystemExport != null)
                {
                    writer.WriteAttributeString("SystemExport", entity.SystemExport);
                }
            }

            // The Wix installer and patch file values for server, client and web client repeat the
            // same check, each under its own property name, so any one of them can be switched off
            // without affecting the others.
            if (ExportProperty("WixServerInstallerFile", context))
            {
                if (entity.WixServerInstallerFile != null)
                {
                    writer.WriteAttributeString("WixServerInstallerFile", entity.WixServerInstallerFile);
                }
            }

            if (ExportProperty("WixServerPatchFile", context))
            {
                if (entity.WixServerPatchFile != null)
                {
                    writer.WriteAttributeString("WixServerPatchFile", entity.WixServerPatchFile);
                }
            }

            if (ExportProperty("WixClientInstallerFile", context))
            {
                if (entity.WixClientInstallerFile != null)
                {
                    writer.WriteAttributeString("WixClientInstallerFile", entity.WixClientInstallerFile);
                }
            }

            if (ExportProperty("WixClientPatchFile", context))
            {
                if (entity.WixClientPatchFile != null)
                {
                    writer.WriteAttributeString("WixClientPatchFile", entity.WixClientPatchFile);
                }
            }

            // ComponentImage and TemplateImage follow the same pattern and are written verbatim as
            // strings.
            if (ExportProperty("ComponentImage", context))
            {
                if (entity.ComponentImage != null)
                {
                    writer.WriteAttributeString("ComponentImage", entity.ComponentImage);
                }
            }

            if (ExportProperty("TemplateImage", context))
            {
                if (entity.TemplateImage != null)
                {
                    writer.WriteAttributeString("TemplateImage", entity.TemplateImage);
                }
            }

            if (ExportProperty("WixWebClientInstallerFile", context))
            {
                if (entity.WixWebClientInstallerFile != null)
                {
                    writer.WriteAttributeString("WixWebClientInstallerFile", entity.WixWebClientInstallerFile);
                }
            }

            if (ExportProperty("WixWebClientPatchFile", context))
            {
                if (entity.WixWebClientPatchFile != null)
                {
                    writer.WriteAttributeString("WixWebClientPatchFile", entity.WixWebClientPatchFile);
                }
            }
        }

        /// <summary>
        /// Update and patch are written as attributes holding XMI ids, each obtained from the
        /// matching exporter held by the context. The switch names "Update" and "Patch" are the
        /// same ones that gate GetAssociatedUpdateIdentifier and GetAssociatedPatchIdentifier, so a
        /// reference written here has its target marked too.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ProductionSnapshot entity, XmlWriter writer, ExportContext context)
        {
            if (ExportReferenceEntity(entity, "Update", context))
            {
                if (entity.Update != null)
                {
                    writer.WriteAttributeString("Update", context.UpdateExportInstance.GetXmiId(entity.Update, context));
                }
            }

            if (ExportReferenceEntity(entity, "Patch", context))
            {
                if (entity.Patch != null)
                {
                    writer.WriteAttributeString("Patch", context.PatchExportInstance.GetXmiId(entity.Patch, context));
                }
            }
        }

        /// <summary>
        /// Both file stream hooks are empty; the related binary entity is written instead as a
        /// nested element by WriteXmiObjectElements.
        /// </summary>
        public override void WriteFileStreamReferences(ProductionSnapshot entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(ProductionSnapshot entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ProductionSnapshot entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // This needs a binary to have been registered under "ProductionSnapshotBinary" in
            // MarkChildren, so nothing is written when the binary is unset or excluded.
            var productionSnapshotBinaryIdentifier = GetMarkedChildIdentifier(entityIdentifier, "ProductionSnapshotBinary", context);
            if (productionSnapshotBinaryIdentifier == null)
            {
                return;
            }
            // The exporter is chosen from the binary's runtime type, and the slot name is passed
            // along in the same way Patch passes its collection names.
            context.GetExporterInstance(productionSnapshotBinaryIdentifier.Type).Write(productionSnapshotBinaryIdentifier, "ProductionSnapshotBinary", writer, context);
        }

        /// <summary>
        /// Unlike Patch, the release is used without a null check: the snapshot needs a release.
        /// The binary is marked only when it is present and allowed by the context.
        /// </summary>
        public override void MarkDependencies(ProductionSnapshot entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            var releaseIdentifier = GetParentReleaseIdentifier(entity, context);
            // HasParent is set here without a condition, whereas the Patch exporter sets it only
            // when a parent is found.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(releaseIdentifier.Type).MarkForExport(releaseIdentifier, context);
            AddMarkedChildEntity(releaseIdentifier, "ProductionSnapshots", entityIdentifier, context);

            // Here the binary is only marked for export. Marking its children and registering it
            // in the slot that the write step reads both happen in MarkChildren.
            var productionSnapshotBinaryIdentifier = GetChildProductionSnapshotBinaryIdentifier(entity, context);
            if (productionSnapshotBinaryIdentifier != null)
            {
                context.GetExporterInstance(productionSnapshotBinaryIdentifier.Type).MarkForExport(productionSnapshotBinaryIdentifier, context);
            }

            // Update and patch are marked but not registered as parent or child, because they
            // appear only as reference attributes.
            var associatedUpdateIdentifier = GetAssociatedUpdateIdentifier(entity, context);
            if (associatedUpdateIdentifier != null)
            {
                context.GetExporterInstance(associatedUpdateIdentifier.Type).MarkForExport(associatedUpdateIdentifier, context);
            }

            var associatedPatchIdentifier = GetAssociatedPatchIdentifier(entity, context);
            if (associatedPatchIdentifier != null)
            {
                context.GetExporterInstance(associatedPatchIdentifier.Type).MarkForExport(associatedPatchIdentifier, context);
            }
        }

        /// <summary>
        /// Returns early when the helper yields null, that is, when the context excludes the binary
        /// or none is set. In that case no slot entry is made, and WriteXmiObjectElements writes no
        /// binary element.
        /// </summary>
        public override void MarkChildren(ProductionSnapshot entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            var productionSnapshotBinaryIdentifier = GetChildProductionSnapshotBinaryIdentifier(entity, context);
            if (productionSnapshotBinaryIdentifier == null)
            {
                return;
            }
            context.GetExporterInstance(productionSnapshotBinaryIdentifier.Type).MarkForExportWithChildren(productionSnapshotBinaryIdentifier, context);
            AddMarkedChildEntity(entityIdentifier, "ProductionSnapshotBinary", productionSnapshotBinaryIdentifier, context);
        }

        /// <summary>
        /// As with Patch, the ids are returned as XmlConvert strings, which do not vary with the
        /// current culture.
        /// </summary>
        public override string GetUuid(ProductionSnapshot entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ProductionSnapshot entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(ProductionSnapshot entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gated by ExportChildEntity, the single-child form of the switch that Patch uses for its
        /// collections. It returns null when the binary is excluded or unset, and both
        /// MarkDependencies and MarkChildren treat null as no binary.
        /// </summary>
        private EntityIdentifier GetChildProductionSnapshotBinaryIdentifier(ProductionSnapshot entity, ExportContext context)
        {
            if (!ExportChildEntity(entity, "ProductionSnapshotBinary", context))
            {
                return null;
            }

            var childEntityInstance = entity.ProductionSnapshotBinary;

            if (childEntityInstance == null)
            {
                return null;
            }

            return new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
        }

        /// <summary>
        /// This overload loads the snapshot through EntityManager by its id and reads the binary
        /// without consulting any context switch.
        /// </summary>
        private static EntityIdentifier GetChildProductionSnapshotBinaryIdentifier(object entityId, ExportContext context)
        {
            var childEntityInstance = EntityManager.Load<Entities.ProductionSnapshot>(entityId, context).ProductionSnapshotBinary;
            if (childEntityInstance != null)
            {
                return new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
            }
            return null;
        }

        /// <summary>
        /// Both associated-entity helpers return null when the named reference is switched off or
        /// not set. Otherwise they build an identifier from the entity's runtime type and its
        /// EntityManager id.
        /// </summary>
        private EntityIdentifier GetAssociatedUpdateIdentifier(ProductionSnapshot entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "Update", context))
            {
                return null;
            }

            var associatedEntity = entity.Update;
            if (associatedEntity == null)
            {
                return null;
            }

            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        private EntityIdentifier GetAssociatedPatchIdentifier(ProductionSnapshot entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "Patch", context))
            {
                return null;
            }

            var associatedEntity = entity.Patch;
            if (associatedEntity == null)
            {
                return null;
            }

            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        /// <summary>
        /// Consults no context switch; returns null only when Release is unset.
        /// </summary>
        private static EntityIdentifier GetParentReleaseIdentifier(ProductionSnapshot entity, ExportContext context)
        {
            var referencedEntity = entity.Release;
            if (referencedEntity != null)
            {
                return new EntityIdentifier(referencedEntity.GetType(), EntityManager.GetIdentifier(referencedEntity, context));
            }
            return null;
        }
    }
}
