namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Kind of one difference found between the file and the target.
    /// </summary>
    public enum XmiImportConflictKind
    {
        None,

        /// <summary>
        /// The element is new in the file (a leaf; a new element holding children is Indirect).
        /// </summary>
        NewInChild,

        /// <summary>
        /// The file changed the entity; the target did not since the merge replication point.
        /// </summary>
        ChangedInChild,

        /// <summary>
        /// Both the file and the target changed the entity.
        /// </summary>
        ChangedInChildAndContext,

        /// <summary>
        /// Only a file stream of the entity may differ (compared when the FileStreams section is read).
        /// </summary>
        ChangeFileStreamDeleteInContext,

        /// <summary>
        /// The target holds the entity, the file does not: it is deleted when accepted.
        /// </summary>
        ElementRemovedInChildAndDeepCopied,

        /// <summary>
        /// A new element holding new children; imported with an accepted child.
        /// </summary>
        Indirect,

        Invalid
    }
}
