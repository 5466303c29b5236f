using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Identifies an entity met during an import: its type and id with the unique ids (uuid, ouid,
    /// cuid) and the deviance identifier that incoming elements are matched against.
    /// </summary>
    public class EntityImportIdentifier : EntityIdentifier
    {
        public EntityImportIdentifier(Type type, object id, string uuid, string ouid, string cuid, string devianceEntityIdentifier)
            : base(type, id)
        {
            Uuid = uuid;
            Ouid = ouid;
            Cuid = cuid;
            DevianceEntityIdentifier = devianceEntityIdentifier;
        }

        public EntityImportIdentifier(Type type, object id, string uuid, string ouid, string cuid)
            : this(type, id, uuid, ouid, cuid, null)
        {
        }

        public string Uuid { get; private set; }

        public string Ouid { get; private set; }

        public string Cuid { get; private set; }

        /// <summary>
        /// Identifies an entity by its content where uuids differ (for example a property type by its name).
        /// </summary>
        public string DevianceEntityIdentifier { get; private set; }

        /// <summary>
        /// The ids from the topmost imported entity down to this one, each followed by a comma ("1,5,9,").
        /// </summary>
        public string HierarchicalEntityId { get; set; }
    }
}
