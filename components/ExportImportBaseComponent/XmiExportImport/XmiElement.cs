using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// One entity element of the file read into memory, with its xmi frame attributes and its value
    /// and reference attributes (the attributes without namespace).
    /// </summary>
    internal class XmiElement
    {
        public XmiElement(XElement element)
        {
            Element = element;
            XmiId = GetXmiAttribute("id");
            TypeName = GetXmiAttribute("type") ?? element.Name.LocalName;
            Uuid = GetXmiAttribute("uuid");
            Ouid = GetXmiAttribute("ouid");
            Cuid = GetXmiAttribute("cuid");
            var isStub = GetXmiAttribute("IsStub");
            IsStub = !string.IsNullOrEmpty(isStub) && XmlConvert.ToBoolean(isStub);
            Attributes = element.Attributes()
                .Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None)
                .ToDictionary(a => a.Name.LocalName, a => a.Value);
        }

        public XElement Element { get; private set; }

        public string XmiId { get; private set; }

        public string TypeName { get; private set; }

        public string Uuid { get; private set; }

        public string Ouid { get; private set; }

        public string Cuid { get; private set; }

        public bool IsStub { get; private set; }

        /// <summary>
        /// The value and reference attributes by name.
        /// </summary>
        public Dictionary<string, string> Attributes { get; private set; }

        /// <summary>
        /// The value of an xmi:* attribute of an element, or null.
        /// </summary>
        internal static string GetXmiAttribute(XElement element, string name)
        {
            return (string)element.Attribute(XName.Get(name, XmlTokens.XmiNamespace));
        }

        private string GetXmiAttribute(string name)
        {
            return GetXmiAttribute(Element, name);
        }
    }
}
