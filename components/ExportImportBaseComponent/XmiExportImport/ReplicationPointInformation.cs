namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// The replication point a merge compares the target against: revisions at this point show
    /// whether an entity was changed in the target since.
    /// </summary>
    public class ReplicationPointInformation
    {
        public ReplicationPointInformation(long id)
        {
            Id = id;
        }

        /// <summary>
        /// The id of the replication (revision) point.
        /// </summary>
        public long Id { get; private set; }
    }
}
