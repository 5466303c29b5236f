using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Settings of one import: how entities are created or merged and how conflicts are handled.
    /// </summary>
    public class ImportConfiguration
    {
        /// <summary>
        /// Creates a configuration.
        /// </summary>
        /// <param name="generateCuid">True when created entities get a new cuid instead of the one in the file.</param>
        public ImportConfiguration(bool generateCuid)
        {
            GenerateCuid = generateCuid;
        }

        /// <summary>
        /// True when created entities get a new cuid instead of the one in the file.
        /// </summary>
        public bool GenerateCuid { get; private set; }

        /// <summary>
        /// The XML namespace of the entity elements.
        /// </summary>
        public string EntitiesNamespace { get; set; }

        /// <summary>
        /// Set by the jobs, always to false; the import does not read it: children of a merged entity that the
        /// file does not hold are not deleted (in the difference pass and in a restore they become deletion conflicts).
        /// </summary>
        public bool RemoveLeftoverChildren { get; set; }

        /// <summary>
        /// True when created entities keep the uuid of the file; otherwise they get a new one.
        /// </summary>
        public bool ApplyUuid { get; set; }

        public ImportMode ImportMode { get; set; }

        public ImportType ImportType { get; set; }

        public ConflictResolutionMode ConflictResolutionMode { get; set; }

        /// <summary>
        /// Whether a merge works in a project or an organization.
        /// </summary>
        public VariantMergeContext MergeContext { get; set; }

        public bool IsVariantInProject { get; set; }

        public bool IsCopyOperation { get; set; }

        public bool IsSameContext { get; set; }

        public CreateOrgOrProjectImportSettings CreateOrgOrProjectImportSettings { get; set; }
    }
}
