namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// How an element is imported, handed to its children: New (created), Overwritable (merged into
    /// an existing entity), Link (existing entity only referenced, not updated), ExternalReference
    /// (created as a stub).
    /// </summary>
    public enum ElementImportMode
    {
        New,
        Overwritable,
        Link,
        ExternalReference,
        AttributeMerge,
        Delete,
        IgnoreOnUpdate,
        SKIP
    }
}
