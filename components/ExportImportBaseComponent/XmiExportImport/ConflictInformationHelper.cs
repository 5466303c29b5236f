using System.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Finds conflicts of an import context.
    /// </summary>
    public static class ConflictInformationHelper
    {
        /// <summary>
        /// The first conflict of the entity with the given database id, or null.
        /// </summary>
        public static ConflictInformation GetConflictByEntityId(ImportContextBase context, object entityId)
        {
            var id = EntityIdentifier.IdToString(entityId);
            return context.EntitiesToMerge.FirstOrDefault(c => c.EntityId != null && EntityIdentifier.IdToString(c.EntityId) == id);
        }

        /// <summary>
        /// The first conflict of the element with the given xmi id, or null.
        /// </summary>
        public static ConflictInformation GetConflictByXmiId(ImportContextBase context, string xmiId)
        {
            return context.EntitiesToMerge.FirstOrDefault(c => c.XmiId != null && c.XmiId == xmiId);
        }
    }
}
