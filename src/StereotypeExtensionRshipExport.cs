namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Exports the link between a stereotype and an Extension. The link has no value attributes,
    /// file streams or children; its only data is the stereotype reference, and its identifiers
    /// come from its own fields.
    /// </summary>
    public class StereotypeExtensionRshipExport : EntityExportBase<StereotypeExtensionRship, ExportContext>
    {
        /// <summary>
        /// Writes all xmi value attributes for the given element and the given element xml attribute writer.
        /// </summary>
        /// <param name="entity">The element.</param>
        /// <param name="writer">The element xml attribute writer.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void WriteXmiValueAttributes(StereotypeExtensionRship entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all xmi reference attributes for the given element and the given element xml attribute writer.
        /// </summary>
        /// <param name="entity">The element.</param>
        /// <param name="writer">The element xml attribute writer.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void WriteXmiReferenceAttributes(StereotypeExtensionRship entity, XmlWriter writer, ExportContext context)
        {
            // Written on every export, unlike the reference checks in ExtensionExport: there is no
            // selection check here and no null check.
            writer.WriteAttributeString("StereoType", context.IStereoTypeExportInstance.GetXmiId(entity.StereoType, context));
        }

        /// <summary>
        /// Writes all xmi reference elements for the given element and the given element xml attribute writer.
        /// </summary>
        /// <param name="entity">The element.</param>
        /// <param name="entityIdentifier">The entity identifier of the entity to write the file stream references of.</param>
        /// <param name="writer">The element xml writer.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void WriteFileStreamReferences(StereotypeExtensionRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the binary file stream entities corresponding to the given element.
        /// </summary>
        /// <param name="entity">The element whose file streams needs to be written.</param>
        /// <param name="entityIdentifier">The entity identifier of the entity to be written.</param>
        /// <param name="writer">The element xml attribute writer.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void WriteFileStreams(StereotypeExtensionRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes xmi element data for all children of the given element.
        /// </summary>
        /// <param name="entity">The element.</param>
        /// <param name="entityIdentifier">The entity identifier of the entity to write the xmi element data of.</param>
        /// <param name="writer">The element xml writer.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void WriteXmiObjectElements(StereotypeExtensionRship entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Marks all dependency entities corresponding to the given element.
        /// </summary>
        /// <param name="entity">The element whose dependency entities needs to be marked.</param>
        /// <param name="entityIdentifier">The entity identifier of the entity to mark its dependencies.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void MarkDependencies(StereotypeExtensionRship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // A link cannot stand alone, so marking it also marks its parent Extension and records
            // the link as a child of that parent under the key ExtensionExport reads,
            // "StereoTypeExtensionRships". This lets the link be written inside its parent even
            // when only the link was selected.
            EntityIdentifier parentEntityIdentifier = GetParentExtensionIdentifier(entity, context);
            if (parentEntityIdentifier != null)
            {
                // HasParent is set on the identifier the caller passed in, which flags this entity as
                // nested under a parent.
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
                this.AddMarkedChildEntity(parentEntityIdentifier, "StereoTypeExtensionRships", entityIdentifier, context);
            }

            // The referenced stereotype, when set, is always marked, so that the XMI id written by
            // WriteXmiReferenceAttributes has an exported target.
            EntityIdentifier associatedStereoTypeIdentifier = this.GetAssociatedStereoTypeIdentifier(entity, context);
            if (associatedStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedStereoTypeIdentifier.Type).MarkForExport(associatedStereoTypeIdentifier, context);
            }
        }

        /// <summary>
        /// Marks all children entities corresponding to the given element.
        /// </summary>
        /// <param name="entity">The element whose children entities needs to be marked.</param>
        /// <param name="entityIdentifier">The entity identifier of the entity to mark its children.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        public override void MarkChildren(StereotypeExtensionRship entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Gets the unique universal identifier (UUID) of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose UUID needs to be determined.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        /// <returns>The UUID.</returns>
        public override string GetUuid(StereotypeExtensionRship entity, ExportContext context)
        {
            // The link writes its UUID, OUID and CUID from its own fields in XmlConvert form,
            // rather than through the shared element exporter.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns null when the link has no parent Extension.
        /// </summary>
        private static EntityIdentifier GetParentExtensionIdentifier(StereotypeExtensionRship entity, ExportContext context)
        {
            Extension parentEntity = entity.Extension;
            if (null != parentEntity)
            {
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }

            return null;
        }

        /// <summary>
        /// Gets the unique object identifier (OUID) of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose OUID needs to be determined.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        /// <returns>The OUID.</returns>
        public override string GetOuid(StereotypeExtensionRship entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        private EntityIdentifier GetAssociatedStereoTypeIdentifier(StereotypeExtensionRship entity, ExportContext context)
        {
            IStereoType stereoType = entity.StereoType;
            if (null != stereoType)
            {
                return new EntityIdentifier(stereoType.GetType(), EntityManager.GetIdentifier(stereoType, context));
            }

            return null;
        }

        /// <summary>
        /// Gets the unique configuration identifier (CUID) of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose CUID needs to be determined.</param>
        /// <param name="context">The context, provides access to dependent component exporter.</param>
        /// <returns>The CUID.</returns>
        public override string GetCuid(StereotypeExtensionRship entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Gets the last revision id of the given entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The last revision id of the given entity.</returns>
        public override long GetLastRevisionId(StereotypeExtensionRship entity, ExportContext context)
        {
            StereotypeExtensionRshipRevision stereotypeExtensionRshipRevision = entity.GetLastRevision(context.NHibernateSession);
            if (stereotypeExtensionRshipRevision != null)
            {
                return stereotypeExtensionRshipRevision.StereotypeExtensionRshipRevisionPointId;
            }

            // -1 means the link has no revision, the same sentinel ExtensionExport uses.
            return -1;
        }
    }
}
