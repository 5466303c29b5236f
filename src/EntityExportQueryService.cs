/*
 * Runs raw SQL and NHibernate criteria queries over the IElement hierarchy below a given root
 * element. Each query returns one row per element in that subtree and is used to precompute facts
 * such as which elements have references, which have children and which child entity types each
 * owner has. SQL templates are built once in the static constructor and filled in with
 * String.Format at call time. GetOwnedElements can use the owner-to-child-types map to load
 * children with one criteria query per entity type. If no map is given, it uses the owner's own
 * OwnedElements collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using NHibernate;
using NHibernate.Criterion;
using NHibernate.Proxy;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
    {
    public class EntityExportQueryService
        {
        /// <summary>
        /// Takes {0} as the root element id. The other two templates also take {1} as a table name
        /// and {2} as a column in that table.
        /// </summary>
        private static readonly string OwnerWithChildElementPerEntityTypeNameQuery;
        private static readonly string ElementWithRefeerenceQuery;
        private static readonly string ElementWithChildrenQuery;

        static EntityExportQueryService()
            {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.AppendLine("SELECT DISTINCT ownerElem.IElementID, childElem.EntityTypeName");
            strBuilder.AppendLine("FROM IElement ownerElem");
            // The prefix LIKE matches every element whose HierarchicalOwnerId begins with the
            // context element's value, including the context element itself, so the query covers
            // the whole subtree.
            strBuilder.AppendLine("JOIN IElement contextElem ON ownerElem.HierarchicalOwnerId LIKE contextElem.HierarchicalOwnerId + '%'");
            // The LEFT JOIN keeps owners with no children as a row with a null EntityTypeName.
            // GetOwnerIdToChildEntityTypesInHierarchy turns that row into an empty set.
            strBuilder.AppendLine("LEFT JOIN IElement childElem ON ownerElem.IElementID = childElem.OwnerID");
            strBuilder.AppendLine("WHERE contextElem.IElementID = {0}");
            OwnerWithChildElementPerEntityTypeNameQuery = strBuilder.ToString();

            strBuilder.Clear();
            // COUNT ignores NULLs from the left join, so an element with no matching row in table
            // {1} gets 0 and is reported as false.
            strBuilder.AppendLine("SELECT DISTINCT elem.IElementID, CASE WHEN COUNT(foreignKeyRef.{2}) > 0 THEN CONVERT(BIT, 1) ELSE CONVERT(BIT, 0) END");
            strBuilder.AppendLine("FROM IElement elem");
            strBuilder.AppendLine("JOIN IElement contextElem ON elem.HierarchicalOwnerId LIKE contextElem.HierarchicalOwnerId + '%'");
            strBuilder.AppendLine("LEFT JOIN {1} foreignKeyRef ON elem.IElementID = foreignKeyRef.{2}");
            strBuilder.AppendLine("WHERE contextElem.IElementID = {0}");
            // Grouping by element id yields one row per element, so the dictionary keys added in
            // the calling method stay unique.
            strBuilder.AppendLine("GROUP BY elem.IElementID");
            ElementWithRefeerenceQuery = strBuilder.ToString();

            strBuilder.Clear();
            strBuilder.AppendLine("SELECT DISTINCT elem.IElementID, CASE WHEN COUNT(childItem.{2}) > 0 THEN CONVERT(BIT, 1) ELSE CONVERT(BIT, 0) END");
            strBuilder.AppendLine("FROM IElement elem");
            strBuilder.AppendLine("JOIN IElement contextElem ON elem.HierarchicalOwnerId LIKE contextElem.HierarchicalOwnerId + '%'");
            strBuilder.AppendLine("LEFT JOIN {1} childItem ON elem.IElementID = childItem.{2}");
            strBuilder.AppendLine("WHERE contextElem.IElementID = {0}");
            strBuilder.AppendLine("GROUP BY elem.IElementID");
            ElementWithChildrenQuery = strBuilder.ToString();
            }

        public static IDictionary<long, bool> GetElementReferenceInfoInHierarchy(ISession session, long rootElementId, string referencingEntityType, string foreignKeyColumn)
            {
            IDictionary<long, bool> collection = new Dictionary<long, bool>();
            // The id, table name and column name are placed directly into the SQL text, so the
            // table and column must be real names in the database schema.
            var query = String.Format(ElementWithRefeerenceQuery, rootElementId, referencingEntityType, foreignKeyColumn);
            // Each row holds the element id (cast to long) and a BIT flag (cast to bool), so the
            // result tells, for every element in the subtree, whether it is referenced through the
            // given column.
            foreach (var item in session.CreateSQLQuery(query).List().OfType<object[]>())
                {
                // (key => Element.Id), (value => 0 or 1 for Element has at least one reference or not)
                collection.Add((long)item[0], (bool)item[1]);
                }

            return collection;
            }

        public static IDictionary<long, bool> GetElementChildInfoInHierarchy(ISession session, long rootElementId, string referencingEntityType, string foreignKeyColumn)
            {
            IDictionary<long, bool> collection = new Dictionary<long, bool>();
            // Same shape as the reference query. Here the flag is true when at least one row of
            // table {1} points at the element through column {2}.
            var query = String.Format(ElementWithChildrenQuery, rootElementId, referencingEntityType, foreignKeyColumn);
            foreach (var item in session.CreateSQLQuery(query).List().OfType<object[]>())
                {
                // (key => Element.Id), (value => 0 or 1 for Element has at least one child or not)
                collection.Add((long)item[0], (bool)item[1]);
                }

            return collection;
            }

        public static IDictionary<long, HashSet<string>> GetOwnerIdToChildEntityTypesInHierarchy(ISession session, long rootElementId)
            {
            IDictionary<long, HashSet<string>> ownerIdToChildEntityTypes = new Dictionary<long, HashSet<string>>();
            var query = String.Format(OwnerWithChildElementPerEntityTypeNameQuery, rootElementId);
            // Rows are grouped by owner id, because the SQL returns one row per owner and child
            // type.
            var itemsByOwnerId = session.CreateSQLQuery(query).List().OfType<object[]>().GroupBy(i => (long)i[0]);
            foreach (var item in itemsByOwnerId)
                {
                HashSet<string> childEntityTypes = new HashSet<string>();
                foreach (var innerItem in item)
                    {
                    string entityTypeName = innerItem[1] as string;
                    // Skips the null type names that the left join produces for owners without
                    // children, so those owners map to an empty set.
                    if (entityTypeName != null)
                        {
                        childEntityTypes.Add(entityTypeName);
                        }
                    }

                ownerIdToChildEntityTypes[item.Key] = childEntityTypes;
                }

            return ownerIdToChildEntityTypes;
            }

        public static ReadOnlyCollection<IElement> GetOwnedElements(ExportContext context, IElement owner)
            {
            // Passes the context's precomputed owner-to-child-types map, so children are loaded
            // with typed queries instead of the owner's collection.
            return GetOwnedElements(context.NHibernateSession, owner, context.ChildEntityTypeNamesToOwnerId);
            }

        public static ReadOnlyCollection<IElement> GetOwnedElements(ISession session, IElement owner, IDictionary<long, HashSet<string>> entityTypeNamesToOwnerId = null)
            {
            IDictionary<long, IElement> elements = new Dictionary<long, IElement>();
            if (entityTypeNamesToOwnerId != null)
                {
                HashSet<string> entityTypeNames;
                // If the owner is missing from the map, or its set is empty, nothing is queried
                // and an empty collection is returned. The method does not fall back to
                // OwnedElements in that case.
                if (entityTypeNamesToOwnerId.TryGetValue(owner.Id, out entityTypeNames) && entityTypeNames.Count > 0)
                    {
                    ExecuteCriteriaForEntityTypes(session, owner, entityTypeNames, elements);
                    }

                return new ReadOnlyCollection<IElement>(elements.Values.ToList());
                }

            // This branch is used only when no map is supplied.
            return new ReadOnlyCollection<IElement>(owner.OwnedElements);
            }

        private static void ExecuteCriteriaForEntityTypes(ISession session, IElement owner, ICollection<string> entityTypes, IDictionary<long, IElement> elements)
            {
            foreach (var entityType in entityTypes)
                {
                // Each query filters on both Owner.Id and EntityTypeName. For a type "X", it
                // returns only rows whose EntityTypeName is exactly "X", not subtypes stored under
                // another name.
                var collection = session.CreateCriteria(entityType).Add(Restrictions.Eq("Owner.Id", owner.Id)).Add(Restrictions.Eq("EntityTypeName", entityType)).List();
                foreach (var item in collection)
                    {
                    object proxy = item;
                    if (proxy is INHibernateProxy)
                        {
                        // NHibernate proxies are swapped for the underlying entity before the
                        // IElement check, so the real loaded object goes into the dictionary.
                        proxy = session.GetSessionImplementation().PersistenceContext.Unproxy(proxy);
                        }

                    // Elements are keyed by Id, so if two type queries return the same element,
                    // the first one found is kept and later ones are ignored.
                    if (proxy is IElement && !elements.ContainsKey(((IElement)proxy).Id))
                        {
                        elements.Add(((IElement)proxy).Id, (IElement)proxy);
                        }
                    }
                }
            }
        }
    }
