using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Entity lookups that importers share.
    /// </summary>
    public static class ImportEntityHelper
    {
        /// <summary>
        /// The parent entity that an identifier stands for, or null when there is no parent or no
        /// entity with its id.
        /// </summary>
        public static object GetParentEntity(EntityIdentifier parentIdentifier, ImportContext context)
        {
            if (parentIdentifier == null)
            {
                return null;
            }

            return EntityManager.Get(parentIdentifier.Type, parentIdentifier.Id, context);
        }
    }
}
