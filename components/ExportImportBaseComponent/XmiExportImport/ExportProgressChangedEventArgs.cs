using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Progress of the writing step of an export.
    /// </summary>
    public class ExportProgressChangedEventArgs : EventArgs
    {
        public ExportProgressChangedEventArgs(int percentageDone)
        {
            PercentageDone = percentageDone;
        }

        /// <summary>
        /// Written entities in percent of the marked ones.
        /// </summary>
        public int PercentageDone { get; }
    }
}
