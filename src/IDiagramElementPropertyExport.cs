using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Exporter for diagram element properties. These are leaf entities: they have no references,
    /// file streams or children, and only write their name and typed values.
    /// </summary>
    public class IDiagramElementPropertyExport : EntityExportBase<IDiagramElementProperty, ExportContext>
    {
        #region WriteMembers()

        /// <summary>
        /// Writes the string, boolean and numeric attribute values of an entity to the XML stream.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteXmiValueAttributes(IDiagramElementProperty entity, XmlWriter writer, ExportContext context)
        {
            // PropertyName is always written. The typed values below are optional and are written
            // only when enabled and non-null.
            writer.WriteAttributeString("PropertyName", entity.PropertyName);
            if (ExportProperty("ValueAsString", context) && entity.ValueAsString != null)
            {
                writer.WriteAttributeString("ValueAsString", entity.ValueAsString);
            }
            if (ExportProperty("ValueAsBool", context))
            {
                // A null ValueAsBool, ValueAsLong or ValueAsDouble leaves its attribute out, so an
                // importer reads a missing attribute as null.
                if (entity.ValueAsBool.HasValue)
                {
                    writer.WriteAttributeString(
                        "ValueAsBool", XmlConvert.ToString(entity.ValueAsBool.Value));
                }
            }
            if (ExportProperty("ValueAsLong", context))
            {
                if (entity.ValueAsLong.HasValue)
                {
                    writer.WriteAttributeString(
                        "ValueAsLong", XmlConvert.ToString(entity.ValueAsLong.Value));
                }
            }
            if (ExportProperty("ValueAsDouble", context))
            {
                if (entity.ValueAsDouble.HasValue)
                {
                    // XmlConvert gives culture-invariant text, for example 1.5 becomes "1.5" and
                    // not "1,5", so the value reads back the same on any locale.
                    writer.WriteAttributeString(
                        "ValueAsDouble", XmlConvert.ToString(entity.ValueAsDouble.Value));
                }
            }
        }

        /// <summary>
        /// Writes the associated object attributes of an entity to the XML stream.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteXmiReferenceAttributes(IDiagramElementProperty entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes XML references of FileStreams to entity attributes.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteFileStreamReferences(IDiagramElementProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the associated FileStreams to entity XML.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteFileStreams(IDiagramElementProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes entity child XML items.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteXmiObjectElements(IDiagramElementProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        #endregion

        #region AnalyzeMembers()

        /// <summary>
        /// Marks other relations as well as 
        /// hierarchy information member for export.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="context">The context for export.</param>
        public override void MarkDependencies(IDiagramElementProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // This assumes the property always belongs to a diagram element. A null parent would
            // fail when its Type is read below.
            EntityIdentifier parentDiagramElementIdentifier = GetParentDiagramElementIdentifier(entity, context);
            // HasParent is set because the property is written nested inside its parent, not as a
            // top-level entity.
            entityIdentifier.HasParent = true;

            // Exporting a property alone still pulls in its parent, since the property cannot be
            // written without it.
            context.GetExporterInstance(
                parentDiagramElementIdentifier.Type).MarkForExport(parentDiagramElementIdentifier, context);
            // This registers the property under the parent, so the parent's WriteXmiObjectElements
            // emits it even when the parent's own MarkChildren did not list it.
            AddMarkedChildEntity(
                parentDiagramElementIdentifier, "DiagramElementProperties", entityIdentifier, context);
        }

        /// <summary>
        /// Marks child relations of an entity for export.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="context">The context for export.</param>
        public override void MarkChildren(IDiagramElementProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Gets the Uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="context">The context for export.</param>
        public override string GetUuid(IDiagramElementProperty entity, ExportContext context)
        {
            // The Uuid, Ouid and Cuid are read directly from the entity, because this exporter has
            // no base exporter to delegate to.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(IDiagramElementProperty entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Gets the identifier of the parent diagram element for an diagram element property.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="context">The context for export.</param>
        /// <returns>The identifier of the parent diagram element or null if there is none.</returns>
        private static EntityIdentifier GetParentDiagramElementIdentifier(IDiagramElementProperty entity, ExportContext context)
        {
            IDiagramElement entityInstance = entity.DiagramElement;
            return entityInstance != null ? new EntityIdentifier(
                entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context)) : null;
        }

        public override string GetCuid(IDiagramElementProperty entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override long GetLastRevisionId(IDiagramElementProperty entity, ExportContext context)
        {
            IDiagramElementPropertyRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
            // -1 means no revision exists.
            return entityRevision == null ? -1 : entityRevision.IDiagramElementPropertyRevisionPointId;
        }

        #endregion
    }
}
