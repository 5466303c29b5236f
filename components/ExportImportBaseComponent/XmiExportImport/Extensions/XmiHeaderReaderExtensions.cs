using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Models;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Extensions
{
    /// <summary>
    /// Reads the parts of an XMI file around the entities: the ExportInfo header (its attributes
    /// SchemaVersion, Product, ProductVersion, ExportContext and its ProjectExportInfo and
    /// OrganizationExportInfo elements), the FileStreams section, and the project and
    /// organization attributes that a scan of the file needs.
    /// </summary>
    public static class XmiHeaderReaderExtensions
    {
        private const string ExportInfoElementName = "ExportInfo";
        private const string ProjectExportInfoElementName = "ProjectExportInfo";
        private const string OrganizationExportInfoElementName = "OrganizationExportInfo";
        private const string FileStreamsElementName = "FileStreams";

        public static bool IsElementNode(this XmlReader xmlReader)
        {
            return xmlReader.NodeType == XmlNodeType.Element;
        }

        public static bool IsExportInfoElement(this XmlReader xmlReader)
        {
            return xmlReader.IsElementNode() && xmlReader.LocalName == ExportInfoElementName;
        }

        public static bool IsFileStreamsElement(this XmlReader xmlReader)
        {
            return xmlReader.IsElementNode() && xmlReader.LocalName == FileStreamsElementName;
        }

        public static bool IsFileStreamElement(this XmlReader xmlReader)
        {
            return xmlReader.IsElementNode() && xmlReader.LocalName == FileStreamInformation.ElementTagName;
        }

        /// <summary>
        /// The Product attribute of the ExportInfo element.
        /// </summary>
        public static string GetExportInfoProductName(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("Product");
        }

        /// <summary>
        /// The ProductVersion attribute of the ExportInfo element.
        /// </summary>
        public static string GetExportInfoProductVersion(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("ProductVersion");
        }

        /// <summary>
        /// The SchemaVersion attribute of the ExportInfo element.
        /// </summary>
        public static string GetExportInfoProductSchemaVersion(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("SchemaVersion");
        }

        /// <summary>
        /// The Name attribute of the current element.
        /// </summary>
        public static string GetName(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("Name");
        }

        /// <summary>
        /// The ShortName attribute of the current element.
        /// </summary>
        public static string GetShortName(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("ShortName");
        }

        /// <summary>
        /// Reads the IsMigratedFromOtherSystem attribute; false when it is missing.
        /// </summary>
        public static bool TryGetIsMigratedFromOtherSystem(this XmlReader xmlReader, out bool isMigratedFromOtherSystem)
        {
            isMigratedFromOtherSystem = false;
            var value = xmlReader.GetAttribute("IsMigratedFromOtherSystem");
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            isMigratedFromOtherSystem = XmlConvert.ToBoolean(value);
            return true;
        }

        /// <summary>
        /// Reads the MigrationGuid attribute; false (and migrationGuid unchanged) when it is missing.
        /// </summary>
        public static bool TryGetMigrationGuid(this XmlReader xmlReader, ref Guid migrationGuid)
        {
            var value = xmlReader.GetAttribute("MigrationGuid");
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            migrationGuid = XmlConvert.ToGuid(value);
            return true;
        }

        /// <summary>
        /// Reads the ProjectExportInfo and OrganizationExportInfo elements of the current ExportInfo
        /// element into the dictionaries (by xmi id). The reader ends on the end of the ExportInfo element.
        /// </summary>
        public static void CollectProjectOrOrganizationExportInfos(this XmlReader xmlReader,
            IDictionary<string, ProjectExportInfo> projects, IDictionary<string, OrganizationExportInfo> organizations)
        {
            var hasProjects = false;
            var hasOrganizations = false;
            xmlReader.CollectProjectOrOrganizationExportInfos(projects, organizations, ref hasProjects, ref hasOrganizations);
        }

        /// <summary>
        /// Like the overload without flags; sets hasProjects / hasOrganizations when an info of that kind was read.
        /// </summary>
        public static void CollectProjectOrOrganizationExportInfos(this XmlReader xmlReader,
            IDictionary<string, ProjectExportInfo> projects, IDictionary<string, OrganizationExportInfo> organizations,
            ref bool hasProjects, ref bool hasOrganizations)
        {
            if (!xmlReader.IsExportInfoElement())
            {
                return;
            }

            using (var exportInfoReader = xmlReader.ReadSubtree())
            {
                while (exportInfoReader.Read())
                {
                    if (!exportInfoReader.IsElementNode())
                    {
                        continue;
                    }

                    if (exportInfoReader.LocalName == ProjectExportInfoElementName)
                    {
                        var projectExportInfo = ReadContextExportInfo<ProjectExportInfo>(exportInfoReader);
                        projects[projectExportInfo.XmiId] = projectExportInfo;
                        hasProjects = true;
                    }
                    else if (exportInfoReader.LocalName == OrganizationExportInfoElementName)
                    {
                        var organizationExportInfo = ReadContextExportInfo<OrganizationExportInfo>(exportInfoReader);
                        organizations[organizationExportInfo.XmiId] = organizationExportInfo;
                        hasOrganizations = true;
                    }
                }
            }
        }

        private static T ReadContextExportInfo<T>(XmlReader xmlReader) where T : IContextExportInfo, new()
        {
            var isExternal = xmlReader.GetAttribute("IsExternal");
            return new T
            {
                XmiId = xmlReader.GetAttribute("XmiId"),
                Uuid = xmlReader.GetAttribute("Uuid"),
                IsExternal = !string.IsNullOrEmpty(isExternal) && XmlConvert.ToBoolean(isExternal)
            };
        }
    }
}
