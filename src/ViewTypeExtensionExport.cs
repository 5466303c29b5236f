namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Used to define the way for XMI exporting an entity of type ViewTypeExtension.
    /// </summary>
    public class ViewTypeExtensionExport : EntityExportBase<ViewTypeExtension, ExportContext>
    {
        /// <summary>
        /// Writes all XMI-value attributes as specified for the ViewTypeExtension type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiValueAttributes(ViewTypeExtension entity, XmlWriter writer, ExportContext context)
        {
            // The GUID is written in XmlConvert's invariant form so the file reads the same on any
            // culture.
            writer.WriteAttributeString("ExtensionUuid", XmlConvert.ToString(entity.ExtensionUuid));
            writer.WriteAttributeString("ExtensionPointName", entity.ExtensionPointName);
            writer.WriteAttributeString("IsProfileRelevant", XmlConvert.ToString(entity.IsProfileRelevant));
        }

        /// <summary>
        /// Writes all XMI-reference attributes as specified for the ViewTypeExtension type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiReferenceAttributes(ViewTypeExtension entity, XmlWriter writer, ExportContext context)
        {
            // The extended view type is written as a required reference with no null check;
            // MarkDependencies marks the same target so its XMI id exists in the file.
            writer.WriteAttributeString("ExtendedViewType", context.ViewTypeExportInstance.GetXmiId(entity.ExtendedViewType, context));
        }

        /// <summary>
        /// Writes all XMI file stream references as specified for the ViewTypeExtension type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteFileStreamReferences(ViewTypeExtension entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all file stream values as specified for the ViewTypeExtension type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteFileStreams(ViewTypeExtension entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all XMI-object elements as specified for the ViewTypeExtension type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiObjectElements(ViewTypeExtension entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        /// <summary>
        /// Marking all dependencies, which are required for an entity of type ViewTypeExtension.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">The entity identifier of the current instance.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void MarkDependencies(ViewTypeExtension entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The parent extending view type is treated as mandatory here: a null result makes the
            // next lines throw a NullReferenceException instead of exporting an orphan.
            var parentExtendingViewTypeIdentifier = GetParentExtendingViewTypeIdentifier(entity, context);
            // HasParent is set before marking the parent so this extension is written nested
            // inside its parent rather than as a top-level element.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentExtendingViewTypeIdentifier.Type).MarkForExport(parentExtendingViewTypeIdentifier, context);
            // Registers this extension under the parent's "ExtendedViewTypes" slot; the parent's
            // exporter writes it from there, so the slot name must match the one that exporter
            // reads.
            AddMarkedChildEntity(parentExtendingViewTypeIdentifier, "ExtendedViewTypes", entityIdentifier, context);

            // The extended view type is only a reference, so it is marked for export without
            // children and is not attached as a child.
            var associatedExtendedViewTypeIdentifier = this.GetAssociatedExtendedViewTypeIdentifier(entity, context);
            // No null check here, unlike ViewAttribute's optional reference; a missing
            // ExtendedViewType fails at this call.
            context.GetExporterInstance(associatedExtendedViewTypeIdentifier.Type).MarkForExport(associatedExtendedViewTypeIdentifier, context);
        }

        /// <summary>
        /// Marking all child entities, which will be exported with.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">The entity identifier of the current instance.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void MarkChildren(ViewTypeExtension entity, EntityIdentifier entityIdentifier, ExportContext context)
        {

        }

        /// <summary>
        /// Retrieves the UUID of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>UUID of given instance or null, if the class does not contain a UUID attribute.</returns>
        public override string GetUuid(ViewTypeExtension entity, ExportContext context)
        {
            // This type carries no UUID, Ouid or Cuid of its own, so all three getters return
            // null.
            return null;
        }

        /// <summary>
        /// Gets the parent instance of a given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>An instance of type ObjectIdentifier, which contains the parent type and a unique identification value. Null, if the given instance has no parent.</returns>
        private static EntityIdentifier GetParentExtendingViewTypeIdentifier(ViewTypeExtension entity, ExportContext context)
        {
            // Returns null when there is no parent; MarkDependencies does not handle that case.
            var parentExtendingViewType = entity.ExtendingViewType;
            if (parentExtendingViewType != null)
            {
                var identifierValue = EntityManager.GetIdentifier(parentExtendingViewType, context);
                return new EntityIdentifier(parentExtendingViewType.GetType(), identifierValue);
            }

            return null;
        }

        /// <summary>
        /// Retrieves the Ouid of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>Ouid of given instance or null, if the class does not contain a Ouid attribute.</returns>
        public override string GetOuid(ViewTypeExtension entity, ExportContext context)
        {
            return null;
        }

        /// <summary>
        /// Retrieves the ObjectIdentifier of the associated ExtendedViewType instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>The ObjectIdentifier of the associated ExtendedViewType instance; null otherwise.</returns>
        private EntityIdentifier GetAssociatedExtendedViewTypeIdentifier(ViewTypeExtension entity, ExportContext context)
        {
            // The null return here is not guarded by the caller, which dereferences the result.
            var associatedExtendedViewType = entity.ExtendedViewType;
            if (associatedExtendedViewType == null)
            {
                return null;
            }

            var associatedExtendedViewTypeIdentifierValue = EntityManager.GetIdentifier(associatedExtendedViewType, context);
            return new EntityIdentifier(associatedExtendedViewType.GetType(), associatedExtendedViewTypeIdentifierValue);
        }


        /// <summary>
        /// Retrieves the Cuid of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>Cuid of given instance or null, if the class does not contain a Cuid attribute.</returns>
        public override string GetCuid(ViewTypeExtension entity, ExportContext context)
        {
            return null;
        }

    }
}
