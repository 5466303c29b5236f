/*
 * The ExportImportRights values are None = 0, which is the default, and All = 1.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ExportImportRights
    {
        None = 0,
        All
    }
}
