namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Used to define the way for XMI exporting an entity of type ViewCommandType.
    /// </summary>
    public class ViewCommandTypeExport : EntityExportBase<ViewCommandType, ExportContext>
    {
        /// <summary>
        /// Writes all XMI-value attributes as specified for the ViewCommandType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiValueAttributes(ViewCommandType entity, XmlWriter writer, ExportContext context)
        {
            // Strings are written as-is; the GUID uses XmlConvert's invariant form.
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("FullyQualifiedName", entity.FullyQualifiedName);
            writer.WriteAttributeString("Type", entity.Type);
            writer.WriteAttributeString("CommandUuid", XmlConvert.ToString(entity.CommandUuid));
        }

        /// <summary>
        /// Writes all XMI-reference attributes as specified for the ViewCommandType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiReferenceAttributes(ViewCommandType entity, XmlWriter writer, ExportContext context)
        {

        }

        /// <summary>
        /// Writes all XMI file stream references as specified for the ViewCommandType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteFileStreamReferences(ViewCommandType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all file stream values as specified for the ViewCommandType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteFileStreams(ViewCommandType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all XMI-object elements as specified for the ViewCommandType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiObjectElements(ViewCommandType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {

        }

        /// <summary>
        /// Marking all dependencies, which are required for an entity of type ViewCommandType.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">The entity identifier of the current instance.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void MarkDependencies(ViewCommandType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // A command type can hang under a view type, a command extension view type, or both;
            // each parent found is marked and gets it in its "CommandTypes" slot.
            var parentViewTypeIdentifier = GetParentViewTypeIdentifier(entity, context);
            if (parentViewTypeIdentifier != null)
            {
                // HasParent is set only when a parent exists, so a command type with neither
                // parent stays at top level.
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentViewTypeIdentifier.Type).MarkForExport(parentViewTypeIdentifier, context);
                AddMarkedChildEntity(parentViewTypeIdentifier, "CommandTypes", entityIdentifier, context);
            }

            // If both parents exist, the same identifier is added to two parents' slots, so it can
            // be written under each.
            var parentCommandExtensionViewTypeIdentifier = GetParentCommandExtensionViewTypeIdentifier(entity, context);
            if (parentCommandExtensionViewTypeIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentCommandExtensionViewTypeIdentifier.Type).MarkForExport(parentCommandExtensionViewTypeIdentifier, context);
                AddMarkedChildEntity(parentCommandExtensionViewTypeIdentifier, "CommandTypes", entityIdentifier, context);
            }

        }

        /// <summary>
        /// Marking all child entities, which will be exported with.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">The entity identifier of the current instance.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void MarkChildren(ViewCommandType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {

        }

        /// <summary>
        /// Retrieves the UUID of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>UUID of given instance or null, if the class does not contain a UUID attribute.</returns>
        public override string GetUuid(ViewCommandType entity, ExportContext context)
        {
            // This type has no UUID, Ouid or Cuid of its own, so these getters return null.
            return null;
        }

        /// <summary>
        /// Gets the parent instance of a given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>An instance of type ObjectIdentifier, which contains the parent type and a unique identification value. Null, if the given instance has no parent.</returns>
        private static EntityIdentifier GetParentViewTypeIdentifier(ViewCommandType entity, ExportContext context)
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
        public override string GetOuid(ViewCommandType entity, ExportContext context)
        {
            return null;
        }

        /// <summary>
        /// Gets the parent instance of a given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>An instance of type ObjectIdentifier, which contains the parent type and a unique identification value. Null, if the given instance has no parent.</returns>
        private static EntityIdentifier GetParentCommandExtensionViewTypeIdentifier(ViewCommandType entity, ExportContext context)
        {
            var parentCommandExtensionViewType = entity.CommandExtensionViewType;
            if (parentCommandExtensionViewType != null)
            {
                var identifierValue = EntityManager.GetIdentifier(parentCommandExtensionViewType, context);
                return new EntityIdentifier(parentCommandExtensionViewType.GetType(), identifierValue);
            }

            return null;
        }

        /// <summary>
        /// Retrieves the Cuid of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>Cuid of given instance or null, if the class does not contain a Cuid attribute.</returns>
        public override string GetCuid(ViewCommandType entity, ExportContext context)
        {
            return null;
        }
    }
}
