namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations
{
    /// <summary>
    /// Whether a merge works in a project or an organization.
    /// </summary>
    public enum VariantMergeContext
    {
        Project,
        Organization
    }
}
