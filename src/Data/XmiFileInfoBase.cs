using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Models;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data
{
    /// <summary>
    /// Base class for xmi file info
    /// </summary>
    public class XmiFileInfoBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="XmiFileInfoBase"/>.
        /// </summary>
        public XmiFileInfoBase()
        {
            // The collections are read-only properties, so they are created here once and filled
            // by the reader. String fields start as empty rather than null, so IsNullOrEmpty
            // checks treat unset and empty alike.
            XmiFileProjects = new Dictionary<string, ProjectExportInfo>();
            XmiFileOrganizations = new Dictionary<string, OrganizationExportInfo>();
            HasMigratedFromOtherSystemInfo = false;
            IsMigratedFromOtherSystem = false;
            IsTemplate = false;
            ExportProductName = string.Empty;
            ExportProductSchemaVersion = string.Empty;
            ExportProductVersion = string.Empty;
            // Guid.Empty marks that no migration id was read.
            MigrationGuid = Guid.Empty;
            Name = string.Empty;
            ShortName = string.Empty;
            OwnerUuid = string.Empty;
            OwnerName = string.Empty;
            Uuid = string.Empty;
        }

        /// <summary>
        /// Gets the export product name
        /// </summary>
        public string ExportProductName { get; set; }

        /// <summary>
        /// Gets the export product schema version.
        /// </summary>
        public string ExportProductSchemaVersion { get; set; }

        /// <summary>
        /// Gets the export product version.
        /// </summary>
        public string ExportProductVersion { get; set; }

        /// <summary>
        /// Gets whether the file search has being processed - if it doesn't find the migration information the search
        /// continues after the export information is processed.
        /// </summary>
        public bool HasProcessedExportInfo { get; set; }

        /// <summary>
        /// Gets or sets whether the XMI file content specifies whether the project has been migrated from another database.
        /// </summary>
        public bool HasMigratedFromOtherSystemInfo { get; set; }

        /// <summary>
        /// Gets or sets whether the project has been migrated from another database.
        /// </summary>
        public bool IsMigratedFromOtherSystem { get; set; }

        /// <summary>
        /// Gets whether the project in file is stub or full.
        /// </summary>
        public bool? IsStub { get; set; }

        /// <summary>
        /// Gets whether the project in file is template.
        /// </summary>
        public bool IsTemplate { get; set; }
    
        /// <summary>
        /// Gets the Id of the migration if exists
        /// </summary>
        public Guid MigrationGuid { get; set; }

        /// <summary>
        /// Gets the name of the project to be imported.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the uuid of the project to be imported.
        /// </summary>
        public string Uuid { get; set; }
        
        /// <summary>
        /// Gets the name of the owner organization.
        /// </summary>
        public string OwnerName { get; set; }
        
        /// <summary>
        /// Gets the short name of the project to be imported.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// Gets the uuid of the owner organization.
        /// </summary>
        public string OwnerUuid { get; set; }

        /// <summary>
        /// Associates all the available XMI project nodes.
        /// Key is the xmi project id (which is also the key for the XMI id -> object save) of the project,
        /// value is the project export information
        /// </summary>
        public IDictionary<string, ProjectExportInfo> XmiFileProjects { get; }

        /// <summary>
        /// Associates all the available XMI organization nodes.
        /// Key is the xmi organization id (which is also the key for the XMI id -> object save) of the organization,
        /// value is the organization export information
        /// </summary>
        public IDictionary<string, OrganizationExportInfo> XmiFileOrganizations { get; }
    }
}
