using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data
{
    /// <summary>
    /// Provides creation info for the organization to be created corresponding to the organization information in the XMI file.
    /// </summary>
    public class OrganizationCreationInfo
    {
        /// <summary>
        /// Initializes a new instance of <see cref="OrganizationCreationInfo"/>
        /// </summary>
        public OrganizationCreationInfo()
        {
            // The mapping starts empty so callers can add to it without a null check.
            OrganizationToOwnerOrganizationMapping = new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets or sets whether the organization is migrated from another database
        /// </summary>
        public bool IsMigrationFromOtherDatabase { get; set; }
        
        /// <summary>
        /// Gets the name of the organization to be created
        /// </summary>
        public string OrganizationName { get; set; }

        /// <summary>
        /// Gets the short name of the organization to be created
        /// </summary>
        public string OrganizationShortName { get; set; }

        /// <summary>
        /// The parent organization uuid to import the organization as sub organization
        /// </summary>
        public Guid ParentOrganizationUuid { get; set; }
        
        /// <summary>
        /// The TMO of the importing organization
        /// </summary>
        public object TopMostOrganizationId { get; set; }

        /// <summary>
        /// Associates the organizations defined in the XMI and their owners.
        /// Key is the XMI id of the organization to be imported,
        /// value tells if the owner is an organization and its XMI uuid.
        /// </summary>
        public IDictionary<string, object> OrganizationToOwnerOrganizationMapping { get; set; }
        /// <summary>
        /// Settings applied when the organization is created.
        /// </summary>
        public CreateOrgOrProjectImportSettings CreateOrganizationSettings { get; set; }
    }

}
