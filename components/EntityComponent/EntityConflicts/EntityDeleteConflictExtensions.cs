using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Engine;
using NHibernate.Persister.Collection;
using NHibernate.Persister.Entity;
using NHibernate.Type;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityConflicts
{
    /// <summary>
    /// Finds the references that a delete of entities would break, from the NHibernate metadata
    /// of the mapped classes.
    /// </summary>
    public static class EntityDeleteConflictExtensions
    {
        private const int ChunkSize = 1000;

        /// <summary>
        /// Deleting one of the given entities (id and type) also deletes the elements under it
        /// (by HierarchicalOwnerId) and the entities that its collections cascade the delete to.
        /// Every mapped many-to-one and many-to-many reference to an entity deleted that way is
        /// a conflict of the given entity; it is external when the referencing entity is not
        /// deleted along with any of the given entities. References within the delete of one
        /// given entity are no conflicts.
        /// </summary>
        public static List<ConflictInfo> GetTopMostEntityDeleteConflicts(this ISession session, IDictionary<long, Type> entities)
        {
            var factory = (ISessionFactoryImplementor)session.SessionFactory;
            var elementPersister = factory.GetClassMetadata(typeof(Entities.IElement)) as IEntityPersister;
            string elementRoot = elementPersister != null ? elementPersister.RootEntityName : null;

            // (root entity name, id) of every entity deleted, to the given entity whose delete takes it along.
            var deleted = new Dictionary<(string, long), long>();
            var added = new List<(string, long)>();
            var elementIds = new List<long>();
            foreach (KeyValuePair<long, Type> entity in entities)
            {
                var persister = factory.GetClassMetadata(entity.Value) as IEntityPersister;
                if (persister == null)
                {
                    continue;
                }

                if (persister.RootEntityName == elementRoot)
                {
                    elementIds.Add(entity.Key);
                }
                else
                {
                    Claim(deleted, added, (persister.RootEntityName, entity.Key), entity.Key);
                }
            }

            // Elements whose subtree has been claimed.
            var explored = new HashSet<long>();
            added.AddRange(ClaimSubtrees(session, elementRoot, elementIds, deleted, explored));
            while (added.Count > 0)
            {
                added = ClaimCascadedChildren(session, factory, added, deleted);
                List<long> addedElementIds = added.Where(k => k.Item1 == elementRoot).Select(k => k.Item2).ToList();
                added.AddRange(ClaimSubtrees(session, elementRoot, addedElementIds, deleted, explored));
            }

            return FindReferences(session, factory, deleted);
        }

        /// <summary>
        /// Claims the elements and the elements under them (by HierarchicalOwnerId); an element not
        /// claimed yet claims itself, and an outer element claims before the elements inside it.
        /// Returns those newly claimed.
        /// </summary>
        private static List<(string, long)> ClaimSubtrees(ISession session, string elementRoot, List<long> elementIds, Dictionary<(string, long), long> deleted, HashSet<long> explored)
        {
            var added = new List<(string, long)>();
            var elements = new List<object[]>();
            foreach (long[] chunk in elementIds.Where(id => !explored.Contains(id)).Chunk(ChunkSize))
            {
                elements.AddRange(session.CreateQuery("select e.id, e.HierarchicalOwnerId from " + elementRoot + " e where e.id in (:ids)")
                    .SetParameterList("ids", chunk)
                    .List<object[]>());
            }

            foreach (object[] element in elements.OrderBy(e => e[1] == null ? 0 : ((string)e[1]).Length))
            {
                long elementId = Convert.ToInt64(element[0]);
                Claim(deleted, added, (elementRoot, elementId), elementId);
                var hierarchicalOwnerId = (string)element[1];
                if (!explored.Add(elementId) || string.IsNullOrEmpty(hierarchicalOwnerId))
                {
                    continue;
                }

                long topMostId = deleted[(elementRoot, elementId)];
                IList<object> descendantIds = session.CreateQuery("select e.id from " + elementRoot + " e where e.HierarchicalOwnerId like :path")
                    .SetParameter("path", hierarchicalOwnerId + "%")
                    .List<object>();
                foreach (object descendantId in descendantIds)
                {
                    long id = Convert.ToInt64(descendantId);
                    explored.Add(id);
                    Claim(deleted, added, (elementRoot, id), topMostId);
                }
            }

            return added;
        }

        /// <summary>
        /// Claims the entities that the collections of the given deleted entities cascade the
        /// delete to, for the same given entity; returns those newly claimed.
        /// </summary>
        private static List<(string, long)> ClaimCascadedChildren(ISession session, ISessionFactoryImplementor factory, List<(string, long)> parents, Dictionary<(string, long), long> deleted)
        {
            var added = new List<(string, long)>();
            foreach (IEntityPersister persister in GetPersisters(factory))
            {
                List<long> parentIds = parents.Where(p => p.Item1 == persister.RootEntityName).Select(p => p.Item2).ToList();
                if (parentIds.Count == 0)
                {
                    continue;
                }

                foreach (int i in GetDeclaredPropertyIndexes(factory, persister))
                {
                    IQueryableCollection collection = GetEntityCollection(factory, persister.PropertyTypes[i]);
                    if (collection == null || !persister.PropertyCascadeStyles[i].DoCascade(CascadingAction.Delete))
                    {
                        continue;
                    }

                    string childRoot = collection.ElementPersister.RootEntityName;
                    foreach (object[] row in QueryCollection(session, persister.EntityName, persister.PropertyNames[i], "c.id", parentIds))
                    {
                        long parentId = Convert.ToInt64(row[0]);
                        Claim(deleted, added, (childRoot, Convert.ToInt64(row[1])), deleted[(persister.RootEntityName, parentId)]);
                    }
                }
            }

            return added;
        }

        /// <summary>
        /// The many-to-one and (not cascading) many-to-many references to the deleted entities.
        /// </summary>
        private static List<ConflictInfo> FindReferences(ISession session, ISessionFactoryImplementor factory, Dictionary<(string, long), long> deleted)
        {
            var conflicts = new List<ConflictInfo>();
            var found = new HashSet<(long, long, bool)>();
            Dictionary<string, List<long>> deletedIdsByRoot = deleted.Keys
                .GroupBy(k => k.Item1)
                .ToDictionary(g => g.Key, g => g.Select(k => k.Item2).ToList());

            foreach (IEntityPersister persister in GetPersisters(factory))
            {
                foreach (int i in GetDeclaredPropertyIndexes(factory, persister))
                {
                    IType type = persister.PropertyTypes[i];
                    string propertyName = persister.PropertyNames[i];
                    IEnumerable<object[]> rows;
                    string targetRoot;
                    var manyToOne = type as ManyToOneType;
                    if (manyToOne != null)
                    {
                        targetRoot = factory.GetEntityPersister(manyToOne.GetAssociatedEntityName()).RootEntityName;
                        List<long> targetIds;
                        if (!deletedIdsByRoot.TryGetValue(targetRoot, out targetIds))
                        {
                            continue;
                        }

                        rows = QueryManyToOne(session, persister.EntityName, propertyName, targetIds);
                    }
                    else
                    {
                        IQueryableCollection collection = GetEntityCollection(factory, type);
                        if (collection == null || !collection.IsManyToMany || persister.PropertyCascadeStyles[i].DoCascade(CascadingAction.Delete))
                        {
                            continue;
                        }

                        targetRoot = collection.ElementPersister.RootEntityName;
                        List<long> targetIds;
                        if (!deletedIdsByRoot.TryGetValue(targetRoot, out targetIds))
                        {
                            continue;
                        }

                        rows = QueryCollection(session, persister.EntityName, propertyName, "child.id", targetIds);
                    }

                    foreach (object[] row in rows)
                    {
                        long referencingId = Convert.ToInt64(row[0]);
                        long deletedTopMostId = deleted[(targetRoot, Convert.ToInt64(row[1]))];
                        long referencingTopMostId;
                        bool isExternal = !deleted.TryGetValue((persister.RootEntityName, referencingId), out referencingTopMostId);
                        if (isExternal)
                        {
                            referencingTopMostId = referencingId;
                        }
                        else if (referencingTopMostId == deletedTopMostId)
                        {
                            continue;
                        }

                        if (found.Add((deletedTopMostId, referencingTopMostId, isExternal)))
                        {
                            conflicts.Add(new ConflictInfo
                            {
                                TopMostDeletedEntityId = deletedTopMostId,
                                TopMostReferencingEntityId = referencingTopMostId,
                                IsExternalConflict = isExternal
                            });
                        }
                    }
                }
            }

            return conflicts;
        }

        /// <summary>Rows of (referencing id, referenced id) whose many-to-one points at one of the ids.</summary>
        private static IEnumerable<object[]> QueryManyToOne(ISession session, string entityName, string propertyName, List<long> targetIds)
        {
            string hql = "select c.id, c." + propertyName + ".id from " + entityName + " c where c." + propertyName + ".id in (:ids)";
            return targetIds.Chunk(ChunkSize).SelectMany(chunk => session.CreateQuery(hql).SetParameterList("ids", chunk).List<object[]>());
        }

        /// <summary>
        /// Rows of (owner id, element id) of the collection whose <paramref name="restricted"/>
        /// ("c.id" for the owner, "child.id" for the element) is one of the ids.
        /// </summary>
        private static IEnumerable<object[]> QueryCollection(ISession session, string entityName, string propertyName, string restricted, List<long> ids)
        {
            string hql = "select c.id, child.id from " + entityName + " c join c." + propertyName + " child where " + restricted + " in (:ids)";
            return ids.Chunk(ChunkSize).SelectMany(chunk => session.CreateQuery(hql).SetParameterList("ids", chunk).List<object[]>());
        }

        private static void Claim(Dictionary<(string, long), long> deleted, List<(string, long)> added, (string, long) key, long topMostId)
        {
            if (!deleted.ContainsKey(key))
            {
                deleted.Add(key, topMostId);
                added.Add(key);
            }
        }

        private static IEnumerable<IEntityPersister> GetPersisters(ISessionFactoryImplementor factory)
        {
            return factory.GetAllClassMetadata().Values.OfType<IEntityPersister>();
        }

        /// <summary>The indexes of the properties that the class maps itself, not those of its superclass.</summary>
        private static IEnumerable<int> GetDeclaredPropertyIndexes(ISessionFactoryImplementor factory, IEntityPersister persister)
        {
            string superclass = persister.EntityMetamodel.Superclass;
            string[] inherited = superclass != null ? factory.GetClassMetadata(superclass).PropertyNames : new string[0];
            for (int i = 0; i < persister.PropertyNames.Length; i++)
            {
                if (!inherited.Contains(persister.PropertyNames[i]))
                {
                    yield return i;
                }
            }
        }

        /// <summary>The collection persister when the type is a collection of entities, else null.</summary>
        private static IQueryableCollection GetEntityCollection(ISessionFactoryImplementor factory, IType type)
        {
            var collectionType = type as CollectionType;
            if (collectionType == null)
            {
                return null;
            }

            var collection = factory.GetCollectionPersister(collectionType.Role) as IQueryableCollection;
            return collection != null && collection.ElementType.IsEntityType ? collection : null;
        }
    }
}
