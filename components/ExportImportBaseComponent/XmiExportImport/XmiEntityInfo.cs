namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// The element of the file an entity was created from.
    /// </summary>
    public class XmiEntityInfo
    {
        public XmiEntityInfo(string xmiId, string uuid)
        {
            XmiId = xmiId;
            Uuid = uuid;
        }

        public string XmiId { get; private set; }

        public string Uuid { get; private set; }
    }
}
