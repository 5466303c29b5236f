using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// The entity each xmi id of the file was imported as, with a flag telling whether that
    /// happened in the current pass over the file.
    /// </summary>
    public class XmiIdToEntityIdMapping
    {
        private readonly IDictionary<string, Entry> entries = new Dictionary<string, Entry>();

        /// <summary>
        /// Raised when a new pass over the file starts (Clear or ClearIterationFlag).
        /// </summary>
        internal event Action PassStarting;

        /// <summary>
        /// Maps an xmi id to an entity (imported in the current pass).
        /// </summary>
        public void Add(string xmiId, EntityIdentifier entityIdentifier)
        {
            entries[xmiId] = new Entry(entityIdentifier);
        }

        /// <summary>
        /// The entity an xmi id was imported as.
        /// </summary>
        public bool TryGetValue(string xmiId, out EntityIdentifier entityIdentifier)
        {
            Entry entry;
            if (xmiId != null && entries.TryGetValue(xmiId, out entry))
            {
                entityIdentifier = entry.EntityIdentifier;
                return true;
            }

            entityIdentifier = null;
            return false;
        }

        /// <summary>
        /// True when the xmi id was imported in the current pass.
        /// </summary>
        public bool IsImportedInCurrentIteration(string xmiId)
        {
            Entry entry;
            return xmiId != null && entries.TryGetValue(xmiId, out entry) && entry.ImportedInCurrentIteration;
        }

        /// <summary>
        /// Loads the entity an xmi id was imported as, when it is a T.
        /// </summary>
        public bool TryGetEntityByXmiId<T>(string xmiId, IExportImportContext context, out T entity) where T : class
        {
            entity = null;
            EntityIdentifier entityIdentifier;
            if (!TryGetValue(xmiId, out entityIdentifier))
            {
                return false;
            }

            entity = EntityManager.Get(entityIdentifier.Type, entityIdentifier.Id, context) as T;
            return entity != null;
        }

        /// <summary>
        /// Marks every entry as not imported in the current pass (before another pass over the file).
        /// </summary>
        public void ClearIterationFlag()
        {
            PassStarting?.Invoke();
            foreach (var entry in entries.Values)
            {
                entry.ImportedInCurrentIteration = false;
            }
        }

        public void Clear()
        {
            PassStarting?.Invoke();
            entries.Clear();
        }

        private class Entry
        {
            public Entry(EntityIdentifier entityIdentifier)
            {
                EntityIdentifier = entityIdentifier;
                ImportedInCurrentIteration = true;
            }

            public EntityIdentifier EntityIdentifier { get; private set; }

            public bool ImportedInCurrentIteration { get; set; }
        }
    }
}
