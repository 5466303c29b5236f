using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// An importer seen without its entity type (as ImportContextBase.GetImporterInstance returns it).
    /// </summary>
    public interface IEntityImport
    {
        /// <summary>
        /// Creates an entity (with its children) from the element the reader is positioned on.
        /// Returns the new id, or null when the element was parked for a missing required reference
        /// or not written (difference pass).
        /// </summary>
        object CreateEntityFromElement(EntityIdentifier parentIdentifier, string parentChildPropertyName, XmlReader xmlReader, ImportContextBase context);

        /// <summary>
        /// Merges the element the reader is positioned on (with its children) into an existing entity.
        /// </summary>
        object MergeEntityFromElement(object entityId, EntityIdentifier parentIdentifier, string parentChildPropertyName, XmlReader xmlReader, ImportContextBase context);

        /// <summary>
        /// Finds the existing entity an element stands for (by its uuid or unique identifier), without moving the reader.
        /// </summary>
        bool TryGetEntity(XmlReader xmlReader, ImportContextBase context, out object entity);

        void UpdateFileStream(object entity, string fileStreamColumnName, XmlReader reader, ImportContextBase context);

        bool CheckEqualityOnFileStreams(object entity, string fileStreamColumnName, XmlReader reader, ImportContextBase context);

        /// <summary>
        /// Compares the references of a conflict again (after all elements were read). True when
        /// they are equal now; the conflict then only stands for its other differences.
        /// </summary>
        bool EvaluateReferencesAndMerge(ConflictInformation conflictInformation, ImportContextBase context);

        void Initialize(ImportContextBase context);
    }
}
