/*
 * Builds a pipe-separated key "name|type|organization UUID|project UUID" for property types,
 * either from XMI attributes or from an entity. The entity's enum Type is converted with ToString,
 * while the XML side uses the "Type" attribute text as it is. Missing context entities leave their
 * segment empty.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions
{
    internal static class PropertyTypeDevianceExtension
    {
        public static string GetPropertyTypeDevianceId(this XmlReader contextReader, ImportContextBase importContext)
        {
            string name = contextReader.GetAttribute("Name");
            string type = contextReader.GetAttribute("Type");
            var contextProjectXmiId = contextReader.GetAttribute("ContextProject");
            var contextOrganizationXmiId = contextReader.GetAttribute("ContextOrganization");

            Project project = null;

            // A blank ContextProject attribute means there is no project context and the segment
            // stays empty. A non-blank id that cannot be resolved makes the whole method return
            // null.
            if (!string.IsNullOrWhiteSpace(contextProjectXmiId) && !importContext.XmiIdToEntityIdMapping.TryGetEntityByXmiId(contextProjectXmiId, importContext, out project))
            {
                return null;
            }

            Organization organization = null;

            // Follows the same rule as the project: blank means no organization, and an
            // unresolvable id returns null.
            if (!string.IsNullOrWhiteSpace(contextOrganizationXmiId) && !importContext.XmiIdToEntityIdMapping.TryGetEntityByXmiId(contextOrganizationXmiId, importContext, out organization))
            {
                return null;
            }

            return GetDevianceId(name, type, organization, project);
        }

        public static string GetPropertyTypeDevianceId(this IPropertyType propertyType)
        {
            // Organization is passed before project to match the parameter order of GetDevianceId,
            // even though the key text is the same in both paths.
            return GetDevianceId(propertyType.Name, propertyType.Type, propertyType.ContextOrganization, propertyType.ContextProject);
        }

        private static string GetDevianceId(string name, PropertyTypeType type, Organization contextOrganization, Project contextProject)
        {
            return GetDevianceId(name, type.ToString(), contextOrganization, contextProject);
        }

        /// <summary>
        /// Example: name "Cost", type "Decimal", an organization with UUID O and no project give
        /// "Cost|Decimal|O|". A null name or type becomes an empty segment.
        /// </summary>
        private static string GetDevianceId(string name, string type, Organization contextOrganization, Project contextProject)
        {
            return $"{name}{"|"}{type}{"|"}{(contextOrganization != null ? contextOrganization.Uuid.ToString() : string.Empty)}{"|"}{(contextProject != null ? contextProject.Uuid.ToString() : string.Empty)}";
        }
    }
}
