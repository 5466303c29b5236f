namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations
{
    /// <summary>
    /// What an export file holds; written as the ExportContext attribute of the ExportInfo header.
    /// </summary>
    public enum ExportContextKind
    {
        Project,
        Organization,
        SingleOrganization,
        FullSystemExport
    }
}
