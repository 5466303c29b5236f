using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Identifies an entity by one of its revisions, for example an entity deleted in the target
    /// (then the unique ids are empty).
    /// </summary>
    public class EntityRevisionImportIdentifier : EntityImportIdentifier
    {
        public EntityRevisionImportIdentifier(Type type, object id, string uuid, string ouid, string cuid, long revisionPointId)
            : base(type, id, uuid, ouid, cuid)
        {
            RevisionPointId = revisionPointId;
        }

        /// <summary>
        /// The revision point of the revision.
        /// </summary>
        public long RevisionPointId { get; private set; }
    }
}
