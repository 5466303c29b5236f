using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// An import failed because of the file's content.
    /// </summary>
    public class ImportException : Exception
    {
        public ImportException(string message)
            : base(message)
        {
        }

        public ImportException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
