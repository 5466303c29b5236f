/*
 * ReplicationPointKind has one member, StorageRevision; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ReplicationPointKind
    {
        StorageRevision = 0
    }
}
