/*
 * Gives the key that matches an enum property type value in XMI against an existing one. The key
 * is the plain Name on both sides: the "Name" attribute on the XML side and the Name property on
 * the entity side.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions
{
    public static class EnumPropertyTypeValueExtension
    {
        public static string GetEnumPropertyTypeValueDevianceId(this XmlReader contextReader)
        {
            // When the attribute is absent, GetAttribute returns null, so the key is null.
            return contextReader.GetAttribute("Name");
        }

        public static string GetEnumPropertyTypeValueDevianceId(this IEnumPropertyTypeValue enumPropertyTypeValue)
        {
            return enumPropertyTypeValue.Name;
        }
    }
}
