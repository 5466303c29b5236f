using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Models;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data
{
    /// <summary>
    /// Provides organization information about the organization which should be created on the server side.
    /// </summary>
    public class XmiFileOrganizationInfo : XmiFileInfoBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="XmiFileOrganizationInfo"/>
        /// </summary>
        public XmiFileOrganizationInfo()
        {
        }

        /// <summary>
        /// Gets whether the file content specifies the organization kind.
        /// </summary>
        public bool HasOrganizationKind { get; set; }

        /// <summary>
        /// Gets the organization kind.
        /// </summary>
        public EntityEnums.OrganizationKind OrganizationKind { get; set; }

        /// <summary>
        /// Gets whether the organization has a valid organization definition.
        /// </summary>
        /// <returns>whether it has a valid organization definition</returns>
        public bool HasValidOrganizationDefinition()
        {
            // Only the organization's own uuid is needed here. No owner uuid is required, unlike
            // for projects.
            return !string.IsNullOrEmpty(Uuid);
        }
    }
}
