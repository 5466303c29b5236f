using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Xunit;

namespace EntitiesExportImportTests.Support
{
    /// <summary>
    /// Compares what a create job made of a file with the file: the export of the created entity holds the file's
    /// entity and everything below it, each matched by the xmi id that the import mapped it to, with the same type,
    /// place, values, references and file stream contents (ids and uuids are not compared).
    /// </summary>
    public static class CreatedContent
    {
        /// <summary>
        /// The id of the entity that the file's xmi id was imported as.
        /// </summary>
        public static long CreatedId(ImportContext context, string fileXmiId)
        {
            EntityIdentifier identifier;
            Assert.True(context.XmiIdToEntityIdMapping.TryGetValue(fileXmiId, out identifier), fileXmiId + " was not imported");
            return Convert.ToInt64(identifier.Id, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The xmi id that an export gives the entity that the file's xmi id was imported as.
        /// </summary>
        public static string ExportXmiId(ImportContext context, string fileXmiId)
        {
            return fileXmiId.Substring(0, fileXmiId.LastIndexOf('_') + 1) + CreatedId(context, fileXmiId).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Asserts that the export holds the entity of the file with the xmi id as the import created it.
        /// </summary>
        /// <param name="ignoredAttributes">Value attributes of that entity itself that the job sets (name, short name).</param>
        public static void AssertSame(XmiFile file, string xmiId, XmiFile export, ImportContext context, params string[] ignoredAttributes)
        {
            Dictionary<string, string> fileXmiIds = new Dictionary<string, string>();
            foreach (string fileXmiId in file.Entities().Select(entity => entity.Id).Where(id => context.XmiIdToEntityIdMapping.TryGetValue(id, out _)))
            {
                fileXmiIds[ExportXmiId(context, fileXmiId)] = fileXmiId;
            }

            Func<string, string> fileXmiIdOf = exportXmiId => fileXmiIds.TryGetValue(exportXmiId, out string fileXmiId) ? fileXmiId : "not imported: " + exportXmiId;
            IList<string> expected = Describe(file, xmiId, id => id, ignoredAttributes);
            IList<string> actual = Describe(export, ExportXmiId(context, xmiId), fileXmiIdOf, ignoredAttributes);
            IList<string> differences = expected.Except(actual).Select(line => "file:   " + line).Concat(actual.Except(expected).Select(line => "export: " + line)).ToList();
            Assert.True(differences.Count == 0, string.Join(Environment.NewLine, differences));
        }

        /// <summary>
        /// One line for the entity and each entity below it, in the order of their keys.
        /// </summary>
        private static IList<string> Describe(XmiFile file, string xmiId, Func<string, string> key, string[] ignoredAttributes)
        {
            XElement root = file.Entity(xmiId);
            ISet<string> xmiIds = new HashSet<string>(file.Entities().Select(entity => entity.Id));
            IDictionary<string, string> fileStreams = file.Document.Root.Element("FileStreams") == null ? new Dictionary<string, string>() : file.FileStreams();
            List<string> lines = new List<string>();
            foreach (XElement entity in new[] { root }.Concat(root.Descendants().Where(element => element.Attribute(XmiFile.Xmi + "id") != null)))
            {
                List<string> parts = new List<string> { key((string)entity.Attribute(XmiFile.Xmi + "id")) + ":", (string)entity.Attribute(XmiFile.Xmi + "type") };
                if (entity != root)
                {
                    parts.Add("in " + key((string)entity.Parent.Attribute(XmiFile.Xmi + "id")) + "." + entity.Name.LocalName);
                }

                if ((string)entity.Attribute(XmiFile.Xmi + "IsStub") == "true")
                {
                    parts.Add("stub");
                }

                foreach (XAttribute attribute in entity.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None).OrderBy(a => a.Name.LocalName, StringComparer.Ordinal))
                {
                    if (entity != root || !ignoredAttributes.Contains(attribute.Name.LocalName))
                    {
                        parts.Add(attribute.Name.LocalName + "=" + (xmiIds.Contains(attribute.Value) ? "->" + key(attribute.Value) : attribute.Value));
                    }
                }

                foreach (XElement reference in entity.Elements().Where(element => element.Attribute(XmiFile.Xmi + "id") == null && element.Attribute("Id") != null))
                {
                    parts.Add(reference.Name.LocalName + " stream=" + (fileStreams.TryGetValue((string)reference.Attribute("Id"), out string content) ? content : "missing"));
                }

                lines.Add(string.Join(" ", parts));
            }

            return lines.OrderBy(line => line, StringComparer.Ordinal).ToList();
        }
    }
}
