namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Helpers
{
    /// <summary>
    /// An original or target entity of a variant merge with its place in the hierarchy; paths are
    /// ids (or type names) from the root down, each followed by a comma ("1,5,9,").
    /// </summary>
    public class VariantEntityInformation
    {
        public object Entity { get; set; }

        public string HierarchicalEntityId { get; set; }

        public string HierarchicalEntityTypeId { get; set; }

        public string HierarchicalOwnerId { get; set; }
    }
}
