using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions
{
    /// <summary>
    /// Sorts an ImportConfiguration into groups of import kinds. It combines ImportType (or
    /// ImportMode in the first method) with the IsVariantInProject flag. In each group, a merge
    /// into an existing project counts only when it is not a variant in a project.
    /// </summary>
    internal static class ImportConfigurationExtensions
    {
        /// <summary>
        ///     // it is a variant for organization or project importation or it is a variant replacement in organization
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns></returns>
        public static bool IsCreateVariantProjectOrOrganization(this ImportConfiguration configuration)
        {
            // This method reads ImportMode, while every other method here switches on ImportType.
            var importMode = configuration.ImportMode;

            // Because && binds tighter than ||, this means: a variant in a new organization that
            // is not a variant in a project, or any project in a new organization regardless of
            // the flag.
            return importMode == ImportMode.VariantInNewOrganization && !configuration.IsVariantInProject || importMode == ImportMode.ProjectInNewOrganization;
        }

        public static bool IsMergeProjectOrOrganization(this ImportConfiguration configuration)
        {
            return configuration.ImportType == ImportType.MergeIntoExistingProject && !configuration.IsVariantInProject;
        }

        /// <summary>
        /// ProjectInNewOrganization, VariantInNewOrganization and RestoreFromRecyleBin always
        /// return true. MergeIntoExistingProject returns true only without IsVariantInProject.
        /// Every other type returns false.
        /// </summary>
        public static bool IsMergeOrRestoreProjectOrOrganization(this ImportConfiguration configuration)
        {
            switch (configuration.ImportType)
            {
                case ImportType.ProjectInNewOrganization:
                case ImportType.VariantInNewOrganization:
                case ImportType.RestoreFromRecyleBin:
                    return true;

                case ImportType.MergeIntoExistingProject:
                    return !configuration.IsVariantInProject;
            }

            return false;
        }

        /// <summary>
        /// Same as IsMergeOrRestoreProjectOrOrganization except that ProjectInNewOrganization is
        /// not listed, so it falls through to false.
        /// </summary>
        public static bool IsMergeOrImportProjectOrOrganization(this ImportConfiguration configuration)
        {
            switch (configuration.ImportType)
            {
                case ImportType.VariantInNewOrganization:
                case ImportType.RestoreFromRecyleBin:
                    return true;

                case ImportType.MergeIntoExistingProject:
                    return !configuration.IsVariantInProject;
            }

            return false;
        }
    }
}
