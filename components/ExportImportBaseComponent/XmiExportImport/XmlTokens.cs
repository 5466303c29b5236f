namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Names of the XMI format.
    /// </summary>
    public static class XmlTokens
    {
        /// <summary>
        /// A generic collection element.
        /// </summary>
        public const string CollectionElement = "Collection";

        /// <summary>
        /// Namespace of the xmi:* attributes of the entity elements.
        /// </summary>
        internal const string XmiNamespace = "http://www.omg.org/XMI";
    }
}
