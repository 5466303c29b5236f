namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Models
{
    /// <summary>
    /// A ProjectExportInfo element of the ExportInfo header.
    /// </summary>
    public class ProjectExportInfo : IContextExportInfo
    {
        public string XmiId { get; set; }

        public string Uuid { get; set; }

        public bool IsExternal { get; set; }

        public bool IsValidReference { get; set; }
    }
}
