using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The queries behind the generated revision extensions. A revision type's root
    /// (for example IElementRevision) holds the mapped columns <c>{Root}Id</c> and
    /// <c>{Root}RevisionPointId</c>; derived revisions only read them.
    /// </summary>
    internal static class EntityRevisionQuery
    {
        /// <summary>RevisionKind of the revision that records the deletion of an entity.</summary>
        internal const int DeletedRevisionKind = -1;

        internal static TRevision GetLastRevision<TRevision>(ISession session, long entityId)
            where TRevision : class
        {
            string root = GetRootEntityName(typeof(TRevision));
            return session.CreateCriteria<TRevision>()
                .Add(Restrictions.Eq(root + "Id", entityId))
                .AddOrder(Order.Desc(root + "RevisionPointId"))
                .AddOrder(Order.Desc("Id"))
                .SetMaxResults(1)
                .UniqueResult<TRevision>();
        }

        internal static TRevision GetRevisionByRevisionPointId<TRevision>(ISession session, long entityId, long revisionPointId)
            where TRevision : class
        {
            string root = GetRootEntityName(typeof(TRevision));
            return session.CreateCriteria<TRevision>()
                .Add(Restrictions.Eq(root + "Id", entityId))
                .Add(Restrictions.Eq(root + "RevisionPointId", revisionPointId))
                .AddOrder(Order.Desc("Id"))
                .SetMaxResults(1)
                .UniqueResult<TRevision>();
        }

        /// <summary>
        /// The deletion revisions whose HierarchicalOwnerId lies under the HierarchicalOwnerId of the
        /// project or organization with the given uuid; empty when there is no such element.
        /// </summary>
        internal static EntityEnumerable<TRevision> GetDeletedEntities<TRevision>(ISession session, Guid projectUuid)
            where TRevision : class
        {
            var result = new EntityEnumerable<TRevision>();
            string ownerId = session.Query<IElement>()
                .Where(e => e.Uuid == projectUuid)
                .Select(e => e.HierarchicalOwnerId)
                .FirstOrDefault();
            if (string.IsNullOrEmpty(ownerId))
            {
                return result;
            }

            string root = GetRootEntityName(typeof(TRevision));
            result.AddRange(session.CreateCriteria<TRevision>()
                .Add(Restrictions.Eq("RevisionKind", DeletedRevisionKind))
                .Add(Restrictions.Like("HierarchicalOwnerId", ownerId, MatchMode.Start))
                .AddOrder(Order.Asc(root + "RevisionPointId"))
                .AddOrder(Order.Asc("Id"))
                .List<TRevision>());
            return result;
        }

        /// <summary>"IElement" for ActivityRevision : IElementRevision.</summary>
        private static string GetRootEntityName(Type revisionType)
        {
            Type root = revisionType;
            while (root.BaseType != null && root.BaseType != typeof(object))
            {
                root = root.BaseType;
            }

            return root.Name.Substring(0, root.Name.Length - "Revision".Length);
        }
    }
}
