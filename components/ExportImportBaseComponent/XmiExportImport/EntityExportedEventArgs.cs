using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Raised by an exporter when it has written an entity.
    /// </summary>
    public class EntityExportedEventArgs : EventArgs
    {
        public EntityExportedEventArgs(EntityIdentifier entityIdentifier)
        {
            EntityIdentifier = entityIdentifier;
        }

        /// <summary>
        /// The written entity.
        /// </summary>
        public EntityIdentifier EntityIdentifier { get; }
    }
}
