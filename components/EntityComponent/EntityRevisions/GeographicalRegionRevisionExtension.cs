using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="GeographicalRegion"/>.
    /// </summary>
    public static class GeographicalRegionRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static GeographicalRegionRevision GetLastRevision(this GeographicalRegion entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<GeographicalRegionRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static GeographicalRegionRevision GetRevisionByRevisionPointId(this GeographicalRegion entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<GeographicalRegionRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<GeographicalRegionRevision> GetDeletedEntities(this GeographicalRegion entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<GeographicalRegionRevision>(session, projectUuid);
        }
    }
}
