using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// An exporter as the export context hands it out for an entity type (see ExportContextBase.GetExporterInstance).
    /// </summary>
    public interface IEntityExporter
    {
        /// <summary>
        /// Marks the entity and its dependencies for export.
        /// </summary>
        void MarkForExport(EntityIdentifier entityIdentifier, ExportContextBase context);

        /// <summary>
        /// Marks the entity, its dependencies and its children for export.
        /// </summary>
        void MarkForExportWithChildren(EntityIdentifier entityIdentifier, ExportContextBase context);

        /// <summary>
        /// Writes a marked entity as an element with the given name (once per export).
        /// </summary>
        void Write(EntityIdentifier entityIdentifier, string elementName, XmlWriter writer, ExportContextBase context);

        /// <summary>
        /// Writes the FileStream elements of an entity.
        /// </summary>
        void WriteFileStreams(object entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContextBase context);
    }
}
