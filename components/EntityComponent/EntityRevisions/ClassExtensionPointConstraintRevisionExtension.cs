using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision queries for <see cref="ClassExtensionPointConstraint"/>.
    /// </summary>
    public static class ClassExtensionPointConstraintRevisionExtension
    {
        /// <summary>The revision with the highest revision point, or null.</summary>
        public static ClassExtensionPointConstraintRevision GetLastRevision(this ClassExtensionPointConstraint entity, ISession session)
        {
            return EntityRevisionQuery.GetLastRevision<ClassExtensionPointConstraintRevision>(session, entity.Id);
        }

        /// <summary>The revision stored at the given revision point, or null.</summary>
        public static ClassExtensionPointConstraintRevision GetRevisionByRevisionPointId(this ClassExtensionPointConstraint entity, ISession session, long revisionPointId)
        {
            return EntityRevisionQuery.GetRevisionByRevisionPointId<ClassExtensionPointConstraintRevision>(session, entity.Id, revisionPointId);
        }

        /// <summary>The deletion revisions in the given project or organization; entity may be null.</summary>
        public static EntityEnumerable<ClassExtensionPointConstraintRevision> GetDeletedEntities(this ClassExtensionPointConstraint entity, ISession session, Guid projectUuid)
        {
            return EntityRevisionQuery.GetDeletedEntities<ClassExtensionPointConstraintRevision>(session, projectUuid);
        }
    }
}
