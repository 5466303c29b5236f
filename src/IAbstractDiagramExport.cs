using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Exporter for abstract diagrams. All inherited members are delegated to the diagram element
    /// exporter, which in turn delegates to the element exporter, and this class adds
    /// RoutingStrategy, TemplateName and DiagramDescription.
    /// </summary>
    public class IAbstractDiagramExport : EntityExportBase<IAbstractDiagram, ExportContext>
    {
        #region WriteMembers()

        /// <summary>
        /// Writes the string, boolean and numeric attribute values of an entity to the XML stream.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteXmiValueAttributes(IAbstractDiagram entity, XmlWriter writer, ExportContext context)
        {
            // The diagram element attributes are written first, which also writes SubtypeName and
            // the element attributes through the delegation chain.
            context.IDiagramElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // RoutingStrategy is always written, converted by the context's enum converter, so the
            // same converter must be used on import to read it back.
            writer.WriteAttributeString("RoutingStrategy", context.XmlEnumConvert.ToString(entity.RoutingStrategy));
            // TemplateName and DiagramDescription are optional. They are left out when disabled or
            // null.
            if (ExportProperty("TemplateName", context) && entity.TemplateName != null)
            {
                writer.WriteAttributeString("TemplateName", entity.TemplateName);
            }
            if (ExportProperty("DiagramDescription", context) && entity.DiagramDescription != null)
            {
                writer.WriteAttributeString("DiagramDescription", entity.DiagramDescription);
            }
        }

        /// <summary>
        /// Writes the associated object attributes of an entity to the XML stream.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteXmiReferenceAttributes(IAbstractDiagram entity, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        /// <summary>
        /// Writes XML references of FileStreams to entity attributes.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteFileStreamReferences(IAbstractDiagram entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the associated FileStreams to entity XML.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteFileStreams(IAbstractDiagram entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes entity child XML items.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="writer">The XmlWriter to write entity attributes.</param>
        /// <param name="context"></param>
        public override void WriteXmiObjectElements(IAbstractDiagram entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDiagramElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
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
        public override void MarkDependencies(IAbstractDiagram entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDiagramElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Marks child relations of an entity for export.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="entityIdentifier">XML entity identifier.</param>
        /// <param name="context">The context for export.</param>
        public override void MarkChildren(IAbstractDiagram entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The diagram element exporter marks the DiagramElementProperties children, so a
            // diagram's own properties are exported the same way as any other element's.
            context.IDiagramElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// Gets the Uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to process.</param>
        /// <param name="context">The context for export.</param>
        public override string GetUuid(IAbstractDiagram entity, ExportContext context)
        {
            return context.IDiagramElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IAbstractDiagram entity, ExportContext context)
        {
            return context.IDiagramElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IAbstractDiagram entity, ExportContext context)
        {
            return context.IDiagramElementExportInstance.GetCuid(entity, context);
        }

        public override long GetLastRevisionId(IAbstractDiagram entity, ExportContext context)
        {
            IAbstractDiagramRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
            // -1 means the diagram has no revision.
            return entityRevision == null ? -1 : entityRevision.IAbstractDiagramRevisionPointId;
        }

        #endregion
    }
}
