using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Counts the entity elements of an import: each top-level element announces the entity elements
    /// it holds, each imported element counts one; ImportProgressChanged is raised whenever the
    /// percentage grows.
    /// </summary>
    public class ImportProgress
    {
        private int lastPercentageDone = -1;

        /// <summary>
        /// Raised each time the percentage of imported entity elements grows.
        /// </summary>
        public event EventHandler<ImportProgressChangedEventArgs> ImportProgressChanged;

        /// <summary>
        /// The entity elements announced so far.
        /// </summary>
        public int TotalEntityCount { get; private set; }

        /// <summary>
        /// The entity elements imported so far.
        /// </summary>
        public int ImportedEntityCount { get; private set; }

        /// <summary>
        /// Announces entity elements that are about to be imported.
        /// </summary>
        public void AddEntitiesToImport(int count)
        {
            TotalEntityCount += count;
        }

        /// <summary>
        /// Counts one imported entity element.
        /// </summary>
        public void EntityImported()
        {
            ImportedEntityCount++;
            var total = Math.Max(TotalEntityCount, ImportedEntityCount);
            var percentageDone = (int)(100L * ImportedEntityCount / total);
            if (percentageDone <= lastPercentageDone)
            {
                return;
            }

            lastPercentageDone = percentageDone;
            ImportProgressChanged?.Invoke(this, new ImportProgressChangedEventArgs(percentageDone));
        }
    }
}
