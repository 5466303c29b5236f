namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Element names of the XMI format that importers compare a child element's local name with.
    /// </summary>
    public static class XmlTokens
    {
        /// <summary>
        /// A generic collection element.
        /// </summary>
        public const string CollectionElement = "Collection";
    }
}
