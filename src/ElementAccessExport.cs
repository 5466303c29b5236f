using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Export instance for entity type 'ElementAccess'.
    /// </summary>
    public class ElementAccessExport : EntityExportBase<ElementAccess, ExportContext>
    {
        /// <summary>
        /// Writes all XMI value attributes of <paramref name="entity"/> to the output stream used by <paramref name="writer"/>, if any.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="writer">The xml writer to use.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void WriteXmiValueAttributes(ElementAccess entity, XmlWriter writer, ExportContext context)
        {
            // The access time is written in UTC, so a local time is shifted to UTC and the
            // attribute stays comparable between exporting machines in different time zones.
            writer.WriteAttributeString("AccessDateTime", XmlConvert.ToString(entity.AccessDateTime, XmlDateTimeSerializationMode.Utc));
        }

        /// <summary>
        /// Writes all XMI reference attributes of <paramref name="entity"/> to the output stream used by <paramref name="writer"/>, if any.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="writer">The xml writer to use.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void WriteXmiReferenceAttributes(ElementAccess entity, XmlWriter writer, ExportContext context)
        {
            // The element reference is written as the XMI id produced by the element exporter, so
            // the referenced element must also be in the export for the link to resolve on import.
            writer.WriteAttributeString("Element", context.IElementExportInstance.GetXmiId(entity.Element, context));
        }

        /// <summary>
        /// Writes outgoing file stream references of <paramref name="entity"/> to the output stream used by <paramref name="writer"/>, if any.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="entityIdentifier">The entity descriptor.</param>
        /// <param name="writer">The xml writer to use.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void WriteFileStreamReferences(ElementAccess entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes inread file stream of <paramref name="entity"/> to the content stream in xml format, using <paramref name="writer"/>, if any.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="entityIdentifier">The entity descriptor.</param>
        /// <param name="writer">The xml writer to use.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void WriteFileStreams(ElementAccess entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes all XMI object elements.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="entityIdentifier">The entity descriptor.</param>
        /// <param name="writer">The xml writer to use.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void WriteXmiObjectElements(ElementAccess entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Marks the dependencies using the 'ExportContext' and performs checks, like check for entity cycles.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="entityIdentifier">The entity descriptor.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void MarkDependencies(ElementAccess entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The identifier is null when the access has no ElementAccessHistory, and it is
            // dereferenced without a check, so an access is expected to always belong to a
            // history.
            EntityIdentifier parentEntityHistoryIdentifier = GetParentElementAccessHistoryIdentifier(entity, context);
            // The access is flagged as a child so it is written inside its history rather than on
            // its own.
            entityIdentifier.HasParent = true;
            // Marking the parent history lets an access exported alone still carry its history
            // and, through it, the owning project user.
            context.GetExporterInstance(parentEntityHistoryIdentifier.Type).MarkForExport(parentEntityHistoryIdentifier, context);
            // The child is registered under "ElementAccesses", the same name the history exporter
            // walks and the importer accepts.
            AddMarkedChildEntity(parentEntityHistoryIdentifier, "ElementAccesses", entityIdentifier, context);

            // The referenced element is marked too, so the "Element" attribute written in
            // WriteXmiReferenceAttributes points at an element present in the output.
            EntityIdentifier associatedElementIdentifier = GetAssociatedElementIdentifier(entity, context);
            // As with the parent, a null identifier from an access with no Element is dereferenced
            // here, so every access is expected to reference an element.
            context.GetExporterInstance(associatedElementIdentifier.Type).MarkForExport(associatedElementIdentifier, context);
        }

        /// <summary>
        /// Evaluates all children and marks them for export.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="entityIdentifier">The entity descriptor.</param>
        /// <param name="context">The 'ExportContext'.</param>
        public override void MarkChildren(ElementAccess entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Gets the unique identifier of <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="context">The 'ExportContext'.</param>
        /// <returns>The formatted unique identifier of <paramref name="entity"/>.</returns>
        public override string GetUuid(ElementAccess entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        private static EntityIdentifier GetParentElementAccessHistoryIdentifier(ElementAccess entity, ExportContext context)
        {
            ElementAccessHistory parentEntity = entity.ElementAccessHistory;
            if (parentEntity != null)
            {
                // The runtime type of the parent is used so the exporter for that exact type is
                // selected.
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }

            return null;
        }

        /// <summary>
        /// Gets the original unique identifier of <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="context">The 'ExportContext'.</param>
        /// <returns>The formatted original unique identifier of <paramref name="entity"/>.</returns>
        public override string GetOuid(ElementAccess entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns null when the access references no element.
        /// </summary>
        private EntityIdentifier GetAssociatedElementIdentifier(ElementAccess entity, ExportContext context)
        {
            IElement associatedEntity = entity.Element;
            if (associatedEntity == null)
            {
                return null;
            }

            return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        /// <summary>
        /// Gets the common unique identifier of <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">Entity instance to update.</param>
        /// <param name="context">The 'ExportContext'.</param>
        /// <returns>The formatted common unique identifier of <paramref name="entity"/>.</returns>
        public override string GetCuid(ElementAccess entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
    }
}
