using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// The entities marked for an export: each one once (by mapped hierarchy and id, so a proxy and
    /// the real instance are the same entity), whether it is exported fully or only as a
    /// dependency, whether it was written, and its marked children by group name.
    /// </summary>
    public class EntityExportInformation
    {
        private readonly IExportImportContext context;
        private readonly IDictionary<Type, string> rootEntityNames = new Dictionary<Type, string>();
        private readonly IDictionary<string, MarkedEntity> markedEntities = new Dictionary<string, MarkedEntity>();
        private readonly List<MarkedEntity> markingOrder = new List<MarkedEntity>();
        private readonly IDictionary<string, IDictionary<string, ChildGroup>> markedChildren = new Dictionary<string, IDictionary<string, ChildGroup>>();

        internal EntityExportInformation(IExportImportContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The marked entities not written yet, in marking order (a copy: writing may go on while it is read).
        /// </summary>
        public IEnumerable<EntityIdentifier> RemainingEntitiesToExport
        {
            get { return markingOrder.Where(m => !m.IsWritten).Select(m => m.Identifier).ToList(); }
        }

        /// <summary>
        /// The entities marked together with their children, in marking order.
        /// </summary>
        public IEnumerable<EntityIdentifier> EntitiesToExportFully
        {
            get { return markingOrder.Where(m => m.IsFullExport).Select(m => m.Identifier).ToList(); }
        }

        /// <summary>
        /// Number of marked entities.
        /// </summary>
        public int MarkedEntityCount
        {
            get { return markingOrder.Count; }
        }

        /// <summary>
        /// The identifier under which the entity was marked, or null when it is not marked.
        /// </summary>
        internal EntityIdentifier GetMarkedIdentifier(EntityIdentifier entityIdentifier)
        {
            var marked = Find(entityIdentifier);
            return marked == null ? null : marked.Identifier;
        }

        internal void AddMarked(EntityIdentifier entityIdentifier, bool isFullExport)
        {
            var marked = new MarkedEntity(entityIdentifier) { IsFullExport = isFullExport };
            markedEntities.Add(GetKey(entityIdentifier), marked);
            markingOrder.Add(marked);
        }

        internal bool IsFullExport(EntityIdentifier entityIdentifier)
        {
            var marked = Find(entityIdentifier);
            return marked != null && marked.IsFullExport;
        }

        internal void SetFullExport(EntityIdentifier entityIdentifier)
        {
            Find(entityIdentifier).IsFullExport = true;
        }

        internal bool IsWritten(EntityIdentifier entityIdentifier)
        {
            var marked = Find(entityIdentifier);
            return marked != null && marked.IsWritten;
        }

        internal void SetWritten(EntityIdentifier entityIdentifier)
        {
            Find(entityIdentifier).IsWritten = true;
        }

        /// <summary>
        /// Records a child under its parent and group name, once, in the order of recording.
        /// </summary>
        internal void AddChild(EntityIdentifier parentIdentifier, string groupName, EntityIdentifier childIdentifier)
        {
            var child = GetMarkedIdentifier(childIdentifier) ?? childIdentifier;
            var parentKey = GetKey(parentIdentifier);
            var groups = markedChildren.GetOrAdd(parentKey, () => new Dictionary<string, ChildGroup>());
            var group = groups.GetOrAdd(groupName, () => new ChildGroup());

            if (group.Keys.Add(GetKey(child)))
            {
                group.Children.Add(child);
            }
        }

        /// <summary>
        /// The children recorded under the parent and group name (a copy), empty when there are none.
        /// </summary>
        internal IList<EntityIdentifier> GetChildren(EntityIdentifier parentIdentifier, string groupName)
        {
            IDictionary<string, ChildGroup> groups;
            ChildGroup group;
            if (markedChildren.TryGetValue(GetKey(parentIdentifier), out groups) && groups.TryGetValue(groupName, out group))
            {
                return group.Children.ToList();
            }

            return new List<EntityIdentifier>();
        }

        private MarkedEntity Find(EntityIdentifier entityIdentifier)
        {
            MarkedEntity marked;
            return markedEntities.TryGetValue(GetKey(entityIdentifier), out marked) ? marked : null;
        }

        /// <summary>
        /// Root class of the mapped hierarchy plus id: one key per entity whatever type it is known by.
        /// </summary>
        private string GetKey(EntityIdentifier entityIdentifier)
        {
            var rootEntityName = rootEntityNames.GetOrAdd(entityIdentifier.Type, () => EntityManager.GetRootEntityName(entityIdentifier.Type, context));
            return rootEntityName + "#" + EntityIdentifier.IdToString(entityIdentifier.Id);
        }

        private class MarkedEntity
        {
            public MarkedEntity(EntityIdentifier identifier)
            {
                Identifier = identifier;
            }

            public EntityIdentifier Identifier { get; }

            public bool IsFullExport { get; set; }

            public bool IsWritten { get; set; }
        }

        private class ChildGroup
        {
            public List<EntityIdentifier> Children { get; } = new List<EntityIdentifier>();

            public HashSet<string> Keys { get; } = new HashSet<string>();
        }
    }
}
