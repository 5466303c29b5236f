using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Raised by an importer after it created or merged an entity.
    /// </summary>
    public class EntityImportedEventArgs : EventArgs
    {
        public EntityImportedEventArgs(object entityId, Type entityType, string xmiId, bool isStub, bool isNew)
        {
            EntityId = entityId;
            EntityType = entityType;
            XmiId = xmiId;
            IsStub = isStub;
            IsNew = isNew;
        }

        /// <summary>
        /// The database id of the entity.
        /// </summary>
        public object EntityId { get; private set; }

        public Type EntityType { get; private set; }

        /// <summary>
        /// The xmi:id of the element in the file.
        /// </summary>
        public string XmiId { get; private set; }

        /// <summary>
        /// True when the element was a stub (a reference to an entity outside the file's context).
        /// </summary>
        public bool IsStub { get; private set; }

        /// <summary>
        /// True when the entity was created, false when an existing entity was merged.
        /// </summary>
        public bool IsNew { get; private set; }
    }
}
