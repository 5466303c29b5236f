/*
 * Row that ties a ReplicationPoint to an entity by its numeric id.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ReplicationPointEntity
    {
        public ReplicationPointEntity()
        {
        }

        public virtual long Id { get; set; }

        /// <summary>
        /// A raw long rather than a navigation reference, so nothing here checks that the id
        /// exists.
        /// </summary>
        public virtual long EntityId { get; set; }

        public virtual ReplicationPoint ReplicationPoint { get; set; }
    }
}
