/*
 * Produces the matching key for a property, which is the UUID of a related property type. From
 * XML, the "PropertyType" attribute is resolved through the XMI id mapping, but only for the
 * DefaultValue and AllProperties collections. From an entity, the property type it is the default
 * for is preferred. Otherwise the property's own type is used, but only when the import runs in
 * the same context. If nothing applies, the key is an empty string.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions
{
    internal static class PropertyDevianceExtension
    {
        private const string DefaultValueProperty = "DefaultValue";
        private const string AllPropertiesProperty = "AllProperties";

        public static string GetPropertyDevianceId(this XmlReader contextReader, ImportContextBase importContext, string collectionName)
        {
            string result = string.Empty;

            // Both cases perform the same lookup. Any other collection name, and any failed
            // lookup, leaves the result as an empty string rather than null.
            switch (collectionName)
            {
                case DefaultValueProperty:
                    var xmiId = contextReader.GetAttribute("PropertyType");
                    if (importContext.XmiIdToEntityIdMapping.TryGetEntityByXmiId(xmiId, importContext, out IPropertyType entity))
                    {
                        result = entity.Uuid.ToString();
                    }

                    break;
                case AllPropertiesProperty:
                    var xmiAllPropertiesId = contextReader.GetAttribute("PropertyType");
                    if (importContext.XmiIdToEntityIdMapping.TryGetEntityByXmiId(xmiAllPropertiesId, importContext, out IPropertyType allPropertiesEntity))
                    {
                        result = allPropertiesEntity.Uuid.ToString();
                    }

                    break;
            }

            return result;
        }

        public static string GetPropertyDevianceId(this IProperty property, ImportContextBase importContext)
        {
            string result = string.Empty;
            // PropertyTypeWhereIAmDefault wins over PropertyType. Without that link and outside
            // the same context, the key stays empty.
            if (property.PropertyTypeWhereIAmDefault != null)
            {
                result = property.PropertyTypeWhereIAmDefault.Uuid.ToString();
            }
            else if (importContext.Configuration.IsSameContext)
            {
                result = property.PropertyType.Uuid.ToString();
            }

            return result;
        }
    }
}
