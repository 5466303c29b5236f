using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Raised by an exporter when it has marked an entity for export.
    /// </summary>
    public class EntityMarkedEventArgs : EventArgs
    {
        public EntityMarkedEventArgs(EntityIdentifier entityIdentifier)
        {
            EntityIdentifier = entityIdentifier;
        }

        /// <summary>
        /// The marked entity.
        /// </summary>
        public EntityIdentifier EntityIdentifier { get; }
    }
}
