using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// What an import knows about the target: the existing children of merged entities by group
    /// name (ReadChildEntities), which of them the file matched, and the entities deleted in the
    /// target (registered by the importers' Initialize).
    /// </summary>
    public class ImportInformation
    {
        private readonly IDictionary<EntityIdentifier, IDictionary<string, List<EntityImportIdentifier>>> childEntities =
            new Dictionary<EntityIdentifier, IDictionary<string, List<EntityImportIdentifier>>>();

        private readonly HashSet<EntityIdentifier> mergedChildEntities = new HashSet<EntityIdentifier>();

        private readonly List<EntityIdentifier> deletedEntities = new List<EntityIdentifier>();

        /// <summary>
        /// Records an existing child of a parent in a group (collection or single child property).
        /// </summary>
        public void AddChildEntity(EntityIdentifier parentIdentifier, string groupName, EntityImportIdentifier childIdentifier)
        {
            var groups = childEntities.GetOrAdd(parentIdentifier, () => new Dictionary<string, List<EntityImportIdentifier>>());
            var children = groups.GetOrAdd(groupName, () => new List<EntityImportIdentifier>());

            if (!children.Contains(childIdentifier))
            {
                children.Add(childIdentifier);
            }
        }

        /// <summary>
        /// The recorded existing children of a parent in a group.
        /// </summary>
        public IList<EntityImportIdentifier> GetChildEntities(EntityIdentifier parentIdentifier, string groupName)
        {
            IDictionary<string, List<EntityImportIdentifier>> groups;
            List<EntityImportIdentifier> children;
            if (parentIdentifier != null && childEntities.TryGetValue(parentIdentifier, out groups) && groups.TryGetValue(groupName, out children))
            {
                return children;
            }

            return new List<EntityImportIdentifier>();
        }

        /// <summary>
        /// The recorded existing children of a parent in a group that no element matched yet (a copy).
        /// </summary>
        internal IList<EntityImportIdentifier> GetUnmergedChildEntities(EntityIdentifier parentIdentifier, string groupName)
        {
            return GetChildEntities(parentIdentifier, groupName).Where(c => !IsChildEntityMerged(c)).ToList();
        }

        /// <summary>
        /// True when the children of the parent were read already.
        /// </summary>
        public bool HasReadChildEntities(EntityIdentifier parentIdentifier)
        {
            return childEntities.ContainsKey(parentIdentifier);
        }

        /// <summary>
        /// Marks that the parent's children were read, also when it has none.
        /// </summary>
        public void SetChildEntitiesRead(EntityIdentifier parentIdentifier)
        {
            childEntities.GetOrAdd(parentIdentifier, () => new Dictionary<string, List<EntityImportIdentifier>>());
        }

        /// <summary>
        /// Marks an existing child as matched by an element of the file.
        /// </summary>
        public void SetChildEntityMerged(EntityIdentifier childIdentifier)
        {
            mergedChildEntities.Add(childIdentifier);
        }

        /// <summary>
        /// True when an element of the file was matched with the child.
        /// </summary>
        public bool IsChildEntityMerged(EntityIdentifier childIdentifier)
        {
            return mergedChildEntities.Contains(childIdentifier);
        }

        /// <summary>
        /// Registers an entity deleted in the target (usually an EntityRevisionImportIdentifier).
        /// </summary>
        public void AddDeletedEntity(EntityIdentifier identifier)
        {
            if (!deletedEntities.Contains(identifier))
            {
                deletedEntities.Add(identifier);
            }
        }

        /// <summary>
        /// The registered entities deleted in the target.
        /// </summary>
        public IList<EntityIdentifier> GetDeletedEntities()
        {
            return deletedEntities;
        }

        /// <summary>
        /// Forgets the recorded and matched children (a new pass over the file reads them again).
        /// </summary>
        public void ClearChildEntities()
        {
            childEntities.Clear();
            mergedChildEntities.Clear();
        }
    }
}
