using System;
using System.IO;
using System.Xml;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Reads the xmi frame attributes that EntityExportBase.Write writes on every entity element,
    /// and the content of file stream elements.
    /// </summary>
    public static class XmlReaderExtensions
    {
        /// <summary>
        /// The xmi:id of the current entity element, or null.
        /// </summary>
        public static string GetXmiId(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("id", XmlTokens.XmiNamespace);
        }

        /// <summary>
        /// The entity type name (xmi:type) of the current element, or null for a non-entity element.
        /// </summary>
        public static string GetEntityTypeName(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("type", XmlTokens.XmiNamespace);
        }

        /// <summary>
        /// The xmi:uuid of the current entity element, or null.
        /// </summary>
        public static string GetXmiUuid(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("uuid", XmlTokens.XmiNamespace);
        }

        /// <summary>
        /// True when the current entity element is a stub (xmi:IsStub="true": exported only as a dependency).
        /// </summary>
        public static bool GetMtIsStub(this XmlReader xmlReader)
        {
            var isStub = xmlReader.GetAttribute("IsStub", XmlTokens.XmiNamespace);
            return !string.IsNullOrEmpty(isStub) && XmlConvert.ToBoolean(isStub);
        }

        /// <summary>
        /// True when the current element is marked nil="true" (a file stream reference without content).
        /// </summary>
        public static bool IsNilAttributeSet(this XmlReader xmlReader)
        {
            var nil = xmlReader.GetAttribute("nil");
            return !string.IsNullOrEmpty(nil) && XmlConvert.ToBoolean(nil);
        }

        /// <summary>
        /// Reads the base64 content of the current element and returns it.
        /// </summary>
        public static byte[] ReadBase64(this XmlReader xmlReader)
        {
            using (var stream = new MemoryStream())
            {
                xmlReader.ReadBase64ToStream(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the base64 content of the current element into a stream.
        /// </summary>
        public static void ReadBase64ToStream(this XmlReader xmlReader, Stream stream)
        {
            if (xmlReader.NodeType != XmlNodeType.Element || xmlReader.IsEmptyElement)
            {
                return;
            }

            var buffer = new byte[64 * 1024];
            int count;
            while ((count = xmlReader.ReadElementContentAsBase64(buffer, 0, buffer.Length)) > 0)
            {
                stream.Write(buffer, 0, count);
            }
        }
    }
}
