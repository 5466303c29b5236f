using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Progress of an import.
    /// </summary>
    public class ImportProgressChangedEventArgs : EventArgs
    {
        public ImportProgressChangedEventArgs(int percentageDone)
        {
            PercentageDone = percentageDone;
        }

        /// <summary>
        /// The share of the file read so far, 0 to 100.
        /// </summary>
        public int PercentageDone { get; private set; }
    }
}
