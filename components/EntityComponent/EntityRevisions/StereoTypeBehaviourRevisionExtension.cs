using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="StereoTypeBehaviour"/>.
    /// </summary>
    public static class StereoTypeBehaviourRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static StereoTypeBehaviourRevision GetLastRevision(this StereoTypeBehaviour entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<StereoTypeBehaviourRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static StereoTypeBehaviourRevision GetRevisionByRevisionPointId(this StereoTypeBehaviour entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<StereoTypeBehaviourRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<StereoTypeBehaviourRevision> GetDeletedEntities(this StereoTypeBehaviour entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<StereoTypeBehaviourRevision>(session, projectUuid);
        }
    }
}
