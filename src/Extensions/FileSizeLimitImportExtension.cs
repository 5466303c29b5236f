/*
 * Chooses which file-size-limit attributes an import skips, based on the configured import type.
 * When IgnoreFileSizeLimitPropertiesOnImport reports true, the empty list is returned and no
 * attribute is skipped. Otherwise both "UploadFileSizeLimit" and "MaxFileSize" are returned.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions
{
    public static class FileSizeLimitImportExtension
    {
        /// <summary>
        /// These are shared static list instances handed to every caller. Any caller that modifies
        /// a returned list changes it for all later imports.
        /// </summary>
        private static readonly IList<string> EmptyList = new List<string>();

        private static readonly IList<string> AttributesToIgnore = new List<string>
        {
            "UploadFileSizeLimit",
            "MaxFileSize"
        };

        public static IList<string> GetAttributesToIgnoreByImport(this ImportContextBase context)
        {
            if (context.IgnoreFileSizeLimitPropertiesOnImport())
            {
                return EmptyList;
            }

            return AttributesToIgnore;
        }

        /// <summary>
        /// Returns true for organization creation, project creation, applying a pattern, replacing
        /// a project in a new organization and creating a template. The three merge and
        /// new-organization types, and any import type not listed, give false.
        /// </summary>
        public static bool IgnoreFileSizeLimitPropertiesOnImport(this ImportContextBase context)
        {
            switch (context.Configuration.ImportType)
            {
                case ImportType.CreateOrganization:
                case ImportType.CreateProject:
                case ImportType.ApplyPattern:
                case ImportType.ReplaceProjectInNewOrganization:
                case ImportType.CreateTemplate:
                    return true;

                case ImportType.MergeIntoExistingProject:
                case ImportType.ProjectInNewOrganization:
                case ImportType.VariantInNewOrganization:
                    // registered organization always uses the license limit
                    return false;
            }

            return false;
        }
    }
}
