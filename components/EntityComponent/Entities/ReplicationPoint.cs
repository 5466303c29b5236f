/*
 * Revision point specialised for replication. It adds a kind, an optional source Uuid and the list
 * of entities it covers to the fields inherited from RevisionPoint.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ReplicationPoint : RevisionPoint
    {
        public ReplicationPoint()
        {
            // The entity list starts empty rather than null.
            ReplicationPointEntities = new List<Entities.ReplicationPointEntity>();
        }

        public virtual IList<Entities.ReplicationPointEntity> ReplicationPointEntities { get; set; }

        public virtual ReplicationPointKind ReplicationPointKind { get; set; }

        public virtual Guid? SourceUuid { get; set; }
    }
}
