namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Resources
{
    /// <summary>
    /// Names of the component's message resources. Callers pass only the member name on
    /// (nameof, after the "_MESSAGE_|" marker), so the client looks the text up.
    /// </summary>
    public static class Strings
    {
        public static string EntitiesExportImport_Exceptions_NoEntitiesSelectedForExport { get; }

        public static string ExportImport_Exceptions_ImportedModelInvalid { get; }
    }
}
