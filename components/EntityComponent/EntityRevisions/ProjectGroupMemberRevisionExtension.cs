using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ProjectGroupMember"/>.
    /// </summary>
    public static class ProjectGroupMemberRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ProjectGroupMemberRevision GetLastRevision(this ProjectGroupMember entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ProjectGroupMemberRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ProjectGroupMemberRevision GetRevisionByRevisionPointId(this ProjectGroupMember entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ProjectGroupMemberRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ProjectGroupMemberRevision> GetDeletedEntities(this ProjectGroupMember entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ProjectGroupMemberRevision>(session, projectUuid);
        }
    }
}
