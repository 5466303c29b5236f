namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Used to define the way for XMI exporting an entity of type ViewAttribute.
    /// </summary>
    public class ViewAttributeExport : EntityExportBase<ViewAttribute, ExportContext>
    {
        /// <summary>
        /// Writes all XMI-value attributes as specified for the ViewAttribute type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiValueAttributes(ViewAttribute entity, XmlWriter writer, ExportContext context)
        {
            // Name and Type go out as given; the XmlWriter escapes special characters in the text.
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("Type", entity.Type);
            // GUID and bool are written via XmlConvert for invariant text, e.g. "true" not "True".
            writer.WriteAttributeString("AttributeUuid", XmlConvert.ToString(entity.AttributeUuid));
            writer.WriteAttributeString("IsProfileRelevant", XmlConvert.ToString(entity.IsProfileRelevant));
        }

        /// <summary>
        /// Writes all XMI-reference attributes as specified for the ViewAttribute type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiReferenceAttributes(ViewAttribute entity, XmlWriter writer, ExportContext context)
        {
            // Writing optional XMI-reference attribute
            // Do not write empty XMI references
            if (ExportReferenceEntity(entity, "ViewTypePath", context) && entity.ViewTypePath != null)
            {
                // The attribute is omitted when the reference is excluded or null, so an empty XMI
                // id is never written; this mirrors the check in
                // GetAssociatedViewTypePathIdentifier.
                writer.WriteAttributeString("ViewTypePath", context.ViewTypePathExportInstance.GetXmiId(entity.ViewTypePath, context));
            }
        }

        /// <summary>
        /// Writes all XMI file stream references as specified for the ViewAttribute type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteFileStreamReferences(ViewAttribute entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all file stream values as specified for the ViewAttribute type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteFileStreams(ViewAttribute entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all XMI-object elements as specified for the ViewAttribute type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiObjectElements(ViewAttribute entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        /// <summary>
        /// Marking all dependencies, which are required for an entity of type ViewAttribute.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">The entity identifier of the current instance.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void MarkDependencies(ViewAttribute entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The parent view type is treated as required: a null parent makes the next lines
            // throw.
            var parentViewTypeIdentifier = GetParentViewTypeIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentViewTypeIdentifier.Type).MarkForExport(parentViewTypeIdentifier, context);
            // Registers this attribute under the parent's "ViewAttributes" slot so the parent
            // writes it nested.
            AddMarkedChildEntity(parentViewTypeIdentifier, "ViewAttributes", entityIdentifier, context);

            // The view type path is optional; it is marked only when present and not excluded,
            // matching the attribute written in WriteXmiReferenceAttributes.
            var associatedViewTypePathIdentifier = this.GetAssociatedViewTypePathIdentifier(entity, context);
            if (associatedViewTypePathIdentifier != null)
            {
                context.GetExporterInstance(associatedViewTypePathIdentifier.Type).MarkForExport(associatedViewTypePathIdentifier, context);
            }
        }

        /// <summary>
        /// Marking all child entities, which will be exported with.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">The entity identifier of the current instance.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void MarkChildren(ViewAttribute entity, EntityIdentifier entityIdentifier, ExportContext context)
        {

        }

        /// <summary>
        /// Retrieves the UUID of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>UUID of given instance or null, if the class does not contain a UUID attribute.</returns>
        public override string GetUuid(ViewAttribute entity, ExportContext context)
        {
            return null;
        }

        /// <summary>
        /// Gets the parent instance of a given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>An instance of type ObjectIdentifier, which contains the parent type and a unique identification value. Null, if the given instance has no parent.</returns>
        private static EntityIdentifier GetParentViewTypeIdentifier(ViewAttribute entity, ExportContext context)
        {
            var parentViewType = entity.ViewType;
            if (parentViewType != null)
            {
                var identifierValue = EntityManager.GetIdentifier(parentViewType, context);
                return new EntityIdentifier(parentViewType.GetType(), identifierValue);
            }

            return null;
        }

        /// <summary>
        /// Retrieves the Ouid of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>Ouid of given instance or null, if the class does not contain a Ouid attribute.</returns>
        public override string GetOuid(ViewAttribute entity, ExportContext context)
        {
            return null;
        }

        /// <summary>
        /// Retrieves the ObjectIdentifier of the associated ViewTypePath instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>The ObjectIdentifier of the associated ViewTypePath instance; null otherwise.</returns>
        private EntityIdentifier GetAssociatedViewTypePathIdentifier(ViewAttribute entity, ExportContext context)
        {
            // A reference entity can be ignored by a type-safe identifying string during export operation.
            if (!ExportReferenceEntity(entity, "ViewTypePath", context))
            {
                // An excluded reference yields null so it is neither marked nor written.
                return null;
            }

            var associatedViewTypePath = entity.ViewTypePath;
            if (associatedViewTypePath == null)
            {
                return null;
            }

            var associatedViewTypePathIdentifierValue = EntityManager.GetIdentifier(associatedViewTypePath, context);
            return new EntityIdentifier(associatedViewTypePath.GetType(), associatedViewTypePathIdentifierValue);
        }

        /// <summary>
        /// Retrieves the Cuid of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>Cuid of given instance or null, if the class does not contain a Cuid attribute.</returns>
        public override string GetCuid(ViewAttribute entity, ExportContext context)
        {
            return null;
        }

    }
}
