/*
 * Builds a matching key for a stereotype and hierarchical query pair, either from an existing
 * entity or from an XMI element whose "StereoType" and "HierarchicalQuery" attributes hold XMI
 * ids. Those ids are resolved through the import context's XMI-to-entity mapping. Both paths end
 * in GetDevianceEntityId, so they produce keys in the same format.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions
{
    internal static class AvailableHierarchicalQueryForStereotypeExtension
    {
        public static string GetAvailableHierarchicalQueryForStereotypeDevianceId(this AvailableHierarchicalQueryForStereotype availableHierarchicalQueryForStereotype)
        {
            return GetDevianceEntityId(availableHierarchicalQueryForStereotype.StereoType, availableHierarchicalQueryForStereotype.HierarchicalQuery);
        }

        /// <summary>
        /// Returns null when either XMI id is blank or cannot be resolved. This is different from
        /// the empty string that GetDevianceEntityId returns when it is given a null entity.
        /// </summary>
        public static string GetAvailableHierarchicalQueryForStereotypeDevianceId(this XmlReader contextReader, ImportContextBase importContext)
        {
            var stereoTypeXmiId = contextReader.GetAttribute("StereoType");
            var hierarchicalQueryXmiId = contextReader.GetAttribute("HierarchicalQuery");

            if (!TryGetInstancePerXmiId(stereoTypeXmiId, importContext, out IStereoType stereoType))
            {
                return null;
            }

            if (!TryGetInstancePerXmiId(hierarchicalQueryXmiId, importContext, out HierarchicalQuery hierarchicalQuery))
            {
                return null;
            }

            return GetDevianceEntityId(stereoType, hierarchicalQuery);
        }

        /// <summary>
        /// Joins the two UUIDs with an underscore, stereotype first. For example, UUIDs A and B
        /// give "A_B". If either entity is null the result is an empty string.
        /// </summary>
        private static string GetDevianceEntityId(IStereoType stereoType, HierarchicalQuery hierarchicalQuery)
        {
            if (hierarchicalQuery == null || stereoType == null)
            {
                return string.Empty;
            }

            return $"{stereoType.Uuid}_{hierarchicalQuery.Uuid}";
        }

        /// <summary>
        /// Returns true only when the id is not blank, the mapping lookup succeeds and the resolved
        /// entity is not null. In every other case the out value is null.
        /// </summary>
        private static bool TryGetInstancePerXmiId<TType>(string xmiId, ImportContextBase importContext, out TType contextEntity)
            where TType : class, new()
        {
            contextEntity = default(TType);

            if (string.IsNullOrWhiteSpace(xmiId))
            {
                return false;
            }

            if (!importContext.XmiIdToEntityIdMapping.TryGetEntityByXmiId(xmiId, importContext, out contextEntity))
            {
                return false;
            }

            return contextEntity != null;
        }
    }
}
