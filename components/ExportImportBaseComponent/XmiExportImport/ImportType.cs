namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// What an import is for (create, merge, variant, pattern, restore); importers decide by it
    /// which children and references they take.
    /// </summary>
    public enum ImportType
    {
        Normal,
        ApplyPattern,
        CreateFromPattern,
        CreateOrganization,
        CreateProject,
        CreateTemplate,
        CreateVariant,
        DiagramImport,
        ExtendFromPattern,
        MergeIntoExistingProject,
        Migration,
        ObjectUpdateExport,
        ProjectInNewOrganization,
        Pvers,
        ReferenceDataOnly,
        ReplaceProjectInNewOrganization,
        RestoreFromRecyleBin,
        SharedModelReuse,
        SystemOrMergeRestore,
        UpdateVariant,
        Var2Project,
        VariantInNewOrganization,
        XmiLoad
    }
}
