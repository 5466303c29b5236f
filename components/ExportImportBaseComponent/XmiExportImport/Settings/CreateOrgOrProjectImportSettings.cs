namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings
{
    /// <summary>
    /// Settings for creating an organization or a project from a file; handed unchanged from the
    /// creation info to the configuration and to the caller's name update action.
    /// </summary>
    public class CreateOrgOrProjectImportSettings
    {
    }
}
