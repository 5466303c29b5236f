using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Raised by an importer after it created or merged an entity.
    /// </summary>
    public class EntityImportedEventArgs : EventArgs
    {
        public EntityImportedEventArgs(object entityId, bool isStub)
        {
            EntityId = entityId;
            IsStub = isStub;
        }

        /// <summary>
        /// The database id of the entity.
        /// </summary>
        public object EntityId { get; private set; }

        /// <summary>
        /// True when the element was a stub (a reference to an entity outside the file's context).
        /// </summary>
        public bool IsStub { get; private set; }
    }
}
