using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace EntitiesExportImportTests.Support
{
    /// <summary>
    /// An exported XMI file, parsed, with the look-ups that the tests make on it.
    /// </summary>
    public class XmiFile
    {
        public static readonly XNamespace Xmi = "http://www.omg.org/XMI";

        public XmiFile(byte[] content)
        {
            Content = content;
            Document = XDocument.Load(new MemoryStream(content));
        }

        public byte[] Content { get; }

        public XDocument Document { get; }

        public XElement ExportInfo
        {
            get { return Document.Root.Element("ExportInfo"); }
        }

        /// <summary>
        /// The xmi id that an export gives the element.
        /// </summary>
        public static string Id(IElement element)
        {
            return "IElement_" + element.Id;
        }

        /// <summary>
        /// Runs an export into memory and parses what it wrote.
        /// </summary>
        public static XmiFile Write(Action<Stream> export)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                export(stream);
                return new XmiFile(stream.ToArray());
            }
        }

        /// <summary>
        /// The document as it stands (with the test's edits), as a stream to import; indented unless the options say otherwise.
        /// </summary>
        public Stream ToStream(SaveOptions options = SaveOptions.None)
        {
            MemoryStream stream = new MemoryStream();
            Document.Save(stream, options);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Every entity element (one with an xmi:id) as (xmi id, xmi id of the enclosing entity or null, element name, stub).
        /// </summary>
        public IList<(string Id, string Parent, string Group, bool Stub)> Entities()
        {
            return Document.Descendants()
                .Where(element => element.Attribute(Xmi + "id") != null)
                .Select(element => ((string)element.Attribute(Xmi + "id"), (string)element.Parent.Attribute(Xmi + "id"), element.Name.LocalName, (string)element.Attribute(Xmi + "IsStub") == "true"))
                .OrderBy(entity => entity.Item1 + " in " + entity.Item2, StringComparer.Ordinal)
                .ToList();
        }

        /// <summary>
        /// The element of the entity with the xmi id.
        /// </summary>
        public XElement Entity(string xmiId)
        {
            return Document.Descendants().Single(element => (string)element.Attribute(Xmi + "id") == xmiId);
        }

        /// <summary>
        /// The base64 content of the FileStreams section, by file stream id (each id once).
        /// </summary>
        public IDictionary<string, string> FileStreams()
        {
            return Document.Root.Element("FileStreams").Elements("FileStream").ToDictionary(element => (string)element.Attribute("Id"), element => element.Value);
        }
    }
}
