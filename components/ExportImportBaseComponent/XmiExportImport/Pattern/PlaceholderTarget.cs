namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Pattern
{
    /// <summary>
    /// The entity a placeholder of a pattern is bound to when the pattern is applied.
    /// </summary>
    public class PlaceholderTarget
    {
    }
}
