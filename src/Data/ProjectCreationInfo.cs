using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data
{
    /// <summary>
    /// Provides creation info for the project to be created corresponding to the project information in the XMI file.
    /// </summary>
    public class ProjectCreationInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectCreationInfo"/>
        /// </summary>
        public ProjectCreationInfo()
        {
            // The mapping starts empty so callers can add to it without a null check.
            ProjectToOwnerOrganizationMapping = new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets or sets whether the project is migrated from another database
        /// </summary>
        public bool IsMigrationFromOtherDatabase { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the project to be created
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// Gets or sets the short name of the project to be created
        /// </summary>
        public string ProjectShortName { get; set; }

        /// <summary>
        /// The (target) organization uuid to import the project in
        /// </summary>
        public Guid OrganizationUuid { get; set; }
        
        /// <summary>
        /// The TMO of the importing organization
        /// </summary>
        public object TopMostOrganizationId { get; set; }

        /// <summary>
        /// Associates the projects defined in the XMI and their owners.
        /// Key is the XMI id of the project to be imported,
        /// value tells if the owner is a project or organization and its XMI uuid.
        /// </summary>
        public IDictionary<string, object> ProjectToOwnerOrganizationMapping { get; set; }
        /// <summary>
        /// Settings applied when the project is created.
        /// </summary>
        public CreateOrgOrProjectImportSettings CreateProjectSettings { get; set; }
    }
}
