/*
 * Builds a pipe-separated key "name|context kind|super-stereotype UUID" for stereotypes, either
 * from XMI attributes or from an entity. The entity's ContextKind enum is converted with ToString,
 * while the XML attribute text is used as it is. Both paths share the same formatter.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions
{
    internal static class StereoTypeDevianceExtension
    {
        public static string GetStereoTypeDevianceId(this XmlReader contextReader, ImportContextBase importContext)
        {
            string name = contextReader.GetAttribute("Name");
            string contextKind = contextReader.GetAttribute("ContextKind");
            var superStereotypeXmiId = contextReader.GetAttribute("SuperStereotype");

            IStereoType superStereoType = null;

            // A blank SuperStereotype attribute means there is no super-stereotype and the last
            // segment is empty. A non-blank id that cannot be resolved makes the method return
            // null.
            if (!string.IsNullOrWhiteSpace(superStereotypeXmiId) && !importContext.XmiIdToEntityIdMapping.TryGetEntityByXmiId(superStereotypeXmiId, importContext, out superStereoType))
            {
                return null;
            }

            return GetDevianceId(name, contextKind, superStereoType);
        }

        public static string GetStereoTypeDevianceId(this IStereoType context)
        {
            return GetDevianceId(context.Name, context.ContextKind, context.SuperStereotype);
        }

        private static string GetDevianceId(string name, StereoTypeContextKind contextKind, IStereoType superStereoType)
        {
            return GetDevianceId(name, contextKind.ToString(), superStereoType);
        }

        /// <summary>
        /// Example: name "Task", context kind "Global" and no super-stereotype give "Task|Global|".
        /// With a super-stereotype of UUID S the key is "Task|Global|S".
        /// </summary>
        private static string GetDevianceId(string name, string contextKind, IStereoType superStereoType)
        {
            return $"{name}{"|"}{contextKind}{"|"}{(superStereoType != null ? superStereoType.Uuid.ToString() : string.Empty)}";
        }
    }
}
