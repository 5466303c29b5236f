namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Used to define the way for XMI exporting an entity of type CommandExtensionViewType.
    /// </summary>
    public class CommandExtensionViewTypeExport : EntityExportBase<CommandExtensionViewType, ExportContext>
    {
        /// <summary>
        /// Writes all XMI-value attributes as specified for the CommandExtensionViewType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiValueAttributes(CommandExtensionViewType entity, XmlWriter writer, ExportContext context)
        {
            // Written with XmlConvert so the GUID text is culture-independent.
            writer.WriteAttributeString("CommandExtensionViewUuid", XmlConvert.ToString(entity.CommandExtensionViewUuid));
        }

        /// <summary>
        /// Writes all XMI-reference attributes as specified for the CommandExtensionViewType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiReferenceAttributes(CommandExtensionViewType entity, XmlWriter writer, ExportContext context)
        {
            // Required reference: the view type is marked in MarkDependencies so this XMI id
            // resolves inside the same file.
            writer.WriteAttributeString("ViewType", context.ViewTypeExportInstance.GetXmiId(entity.ViewType, context));
        }

        /// <summary>
        /// Writes all XMI file stream references as specified for the CommandExtensionViewType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteFileStreamReferences(CommandExtensionViewType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all file stream values as specified for the CommandExtensionViewType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteFileStreams(CommandExtensionViewType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all XMI-object elements as specified for the CommandExtensionViewType type.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">Entity identifier to export.</param>
        /// <param name="writer">Responsible writer.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void WriteXmiObjectElements(CommandExtensionViewType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Only children recorded by MarkChildren under "CommandTypes" are written, so filtered
            // or ignored command types never appear here.
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "CommandTypes", context))
            {
                // Each child is written by the exporter for its runtime type, with the same
                // "CommandTypes" slot name used when it was marked.
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "CommandTypes", writer, context);
            }
        }

        /// <summary>
        /// Marking all dependencies, which are required for an entity of type CommandExtensionViewType.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">The entity identifier of the current instance.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void MarkDependencies(CommandExtensionViewType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The owning component is assumed present; a null parent makes the following lines
            // throw.
            var parentComponentIdentifier = GetParentComponentIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentComponentIdentifier.Type).MarkForExport(parentComponentIdentifier, context);
            // The slot name "CommandExtensionViewTypes" must match the one the component's
            // exporter reads when writing its children.
            AddMarkedChildEntity(parentComponentIdentifier, "CommandExtensionViewTypes", entityIdentifier, context);

            // The associated view type is a plain reference: marked alone, not attached as a
            // child.
            var associatedViewTypeIdentifier = this.GetAssociatedViewTypeIdentifier(entity, context);
            context.GetExporterInstance(associatedViewTypeIdentifier.Type).MarkForExport(associatedViewTypeIdentifier, context);
        }

        /// <summary>
        /// Marking all child entities, which will be exported with.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="entityIdentifier">The entity identifier of the current instance.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        public override void MarkChildren(CommandExtensionViewType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Children are marked with their own children so whole command type subtrees travel
            // with this element.
            foreach (var type in this.GetChildCommandTypesIdentifiers(entity, context))
            {
                context.GetExporterInstance(type.Type).MarkForExportWithChildren(type, context);
                // Recording the child under "CommandTypes" is what makes WriteXmiObjectElements
                // emit it.
                AddMarkedChildEntity(entityIdentifier, "CommandTypes", type, context);
            }
        }

        /// <summary>
        /// Retrieves the UUID of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>UUID of given instance or null, if the class does not contain a UUID attribute.</returns>
        public override string GetUuid(CommandExtensionViewType entity, ExportContext context)
        {
            return null;
        }

        /// <summary>
        /// Gets all child instances of a given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>A collection of instances of type ObjectIdentifier, which contains the child types and a unique identification value. Empty collection if the given instance has no children.</returns>
        private IEnumerable<EntityIdentifier> GetChildCommandTypesIdentifiers(CommandExtensionViewType entity, ExportContext context)
        {
            // When the context excludes the "CommandTypes" role, no children are marked or written
            // at all.
            if (!ExportChildEntities(entity, "CommandTypes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // This filter accepts every command type; per-item exclusion happens only through
            // IgnoreChildByExport below.
            bool ChildEntityIsFilteredByExport(ViewCommandType childEntityInstance)
            {
                return true;
            }

            var childIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.CommandTypes.Where(ChildEntityIsFilteredByExport))
            {
                // A child is skipped when the context lists its Id under the qualified key
                // "CommandExtensionViewType.CommandTypes".
                if (!context.IgnoreChildByExport("CommandExtensionViewType.CommandTypes", childEntityInstance.Id))
                {
                    var childIdentifierValue = EntityManager.GetIdentifier(childEntityInstance, context);
                    var childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), childIdentifierValue);
                    childIdentifiers.Add(childIdentifier);
                }
            }

            // Returns an empty collection, never null, when nothing qualifies, so callers can
            // iterate without a check.
            return childIdentifiers;
        }

        /// <summary>
        /// Retrieves the Ouid of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>Ouid of given instance or null, if the class does not contain a Ouid attribute.</returns>
        public override string GetOuid(CommandExtensionViewType entity, ExportContext context)
        {
            return null;
        }

        /// <summary>
        /// Gets the parent instance of a given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>An instance of type ObjectIdentifier, which contains the parent type and a unique identification value. Null, if the given instance has no parent.</returns>
        private static EntityIdentifier GetParentComponentIdentifier(CommandExtensionViewType entity, ExportContext context)
        {
            // Null means no owning component; the caller does not guard against that.
            var parentComponent = entity.Component;
            if (parentComponent != null)
            {
                var identifierValue = EntityManager.GetIdentifier(parentComponent, context);
                return new EntityIdentifier(parentComponent.GetType(), identifierValue);
            }

            return null;
        }

        /// <summary>
        /// Retrieves the Cuid of the given entity instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>Cuid of given instance or null, if the class does not contain a Cuid attribute.</returns>
        public override string GetCuid(CommandExtensionViewType entity, ExportContext context)
        {
            return null;
        }

        /// <summary>
        /// Retrieves the ObjectIdentifier of the associated ViewType instance.
        /// </summary>
        /// <param name="entity">Instance to export.</param>
        /// <param name="context">Context of export operation. May contain some additional information.</param>
        /// <returns>The ObjectIdentifier of the associated ViewType instance; null otherwise.</returns>
        private EntityIdentifier GetAssociatedViewTypeIdentifier(CommandExtensionViewType entity, ExportContext context)
        {
            // Returns null when ViewType is unset, but MarkDependencies dereferences the result
            // without a check.
            var associatedViewType = entity.ViewType;
            if (associatedViewType == null)
            {
                return null;
            }

            var associatedViewTypeIdentifierValue = EntityManager.GetIdentifier(associatedViewType, context);
            return new EntityIdentifier(associatedViewType.GetType(), associatedViewTypeIdentifierValue);
        }

    }
}
