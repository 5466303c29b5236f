namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// The purpose of an export; exporters decide by it which dependencies and children go out.
    /// </summary>
    public enum ExportType
    {
        Normal,
        Activity,
        Complete,
        CompleteObjectNetworkWithResources,
        CompleteObjectNetworkWithoutResources,
        ComponentCreation,
        ContextExport,
        ContextPackage,
        Copy,
        Dependency,
        DiagramElementExport,
        ElementExport,
        EntityServices,
        Export,
        FileExport,
        JobImport,
        ModelFragment,
        ModelFragmentNew,
        ModelFragmentReuse,
        ModelFragmentUpgrade,
        OnlyUuid,
        RelationExport,
        Reuse,
        SingleObjectExport,
        TemplateReuse,
        TransferAll,
        WeSpeakExport
    }
}
