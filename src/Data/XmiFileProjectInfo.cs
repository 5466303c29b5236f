using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Models;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data
{
    /// <summary>
    /// Provides project information about the project which should be created on the server side.
    /// </summary>
    public class XmiFileProjectInfo : XmiFileInfoBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="XmiFileProjectInfo"/>.
        /// </summary>
        public XmiFileProjectInfo()
        {
        }

        /// <summary>
        /// Gets whether the file content specifies the project kind.
        /// </summary>
        public bool HasProjectKind { get; set; }

        /// <summary>
        /// Gets the project kind.
        /// </summary>
        public EntityEnums.ProjectKind ProjectKind { get; set; }

        /// <summary>
        /// Gets whether the project has a valid project definition.
        /// </summary>
        /// <returns>whether it has a valid project definition</returns>
        public bool HasValidProjectDefinition()
        {
            // A project is valid only with both its own uuid and its owner's uuid. The defaults
            // are empty, so an unread file is invalid.
            return !string.IsNullOrEmpty(Uuid) && !string.IsNullOrEmpty(OwnerUuid);
        }
    }
}
