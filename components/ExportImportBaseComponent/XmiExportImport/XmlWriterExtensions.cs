using System.IO;
using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Writes file stream content into the XMI file.
    /// </summary>
    public static class XmlWriterExtensions
    {
        /// <summary>
        /// Writes the stream's content from its current position as base64 text (nothing for a null stream).
        /// </summary>
        public static void WriteStreamAsBase64(this XmlWriter writer, Stream stream)
        {
            if (stream == null)
            {
                return;
            }

            var buffer = new byte[48 * 1024];
            int count;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                writer.WriteBase64(buffer, 0, count);
            }
        }
    }
}
