using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// The engine side of an importer: what one importer asks of another (a child's, a parked
    /// element's, a referencing entity's importer) without knowing its entity type.
    /// </summary>
    internal interface IElementImporter
    {
        Type EntityType { get; }

        object ImportElement(XmiElement element, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityImportIdentifier target, ImportContextBase context);

        void SetMissingReference(MissingReferenceAttributeInformation missingReference, ImportContextBase context);

        long GetLastRevisionIdOf(object entity, ImportContextBase context);

        EntityImportIdentifier FindUniqueChild(EntityIdentifier parentIdentifier, XmlReader xmlReader, ImportContextBase context);

        EntityImportIdentifier FindElsewhereInMerge(XmlReader xmlReader, EntityIdentifier parentIdentifier, ImportContextBase context);

        bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode);

        bool CanExecuteExtendedMerge(string propertyOrCollectionName);

        bool ForceMergeForSingleChild(string propertyOrCollectionName);

        bool EntityCanBeMerged(ImportContextBase contextBase);
    }
}
