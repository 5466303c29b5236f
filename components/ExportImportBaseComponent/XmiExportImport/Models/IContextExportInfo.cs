namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Models
{
    /// <summary>
    /// A project or organization listed in the ExportInfo header of an XMI file.
    /// </summary>
    public interface IContextExportInfo
    {
        /// <summary>
        /// The xmi id of the project or organization element in the file.
        /// </summary>
        string XmiId { get; set; }

        string Uuid { get; set; }

        /// <summary>
        /// True when the project or organization was not part of the exported context itself.
        /// </summary>
        bool IsExternal { get; set; }

        /// <summary>
        /// Set on import when an external project or organization exists in the target database.
        /// </summary>
        bool IsValidReference { get; set; }
    }
}
