namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.XmiImporters
{
    using System.Xml;

    /// <summary>
    /// A merger for import context on organization level. Used e.g.
    /// on xmi import to the Change Workspace.
    /// </summary>
    internal class OrganizationMerger : XmiImporter
    {
        /// <summary>
        /// Code to be run after an import is complete.
        /// </summary>
        protected override void AfterImportDone(ImportContext importContext)
        {
            // Organization merges share the system-level completion steps used by the project
            // merger.
            XmiImport.AfterSystemImportDone(importContext);
        }

        /// <summary>
        /// Is used to evaluate the delete conflicts in the import on context level.
        /// e.g. if the deleted element has deleted child relationships or backward references from any entities
        /// </summary>
        /// <param name="importContext">The import context.</param>
        protected override void EvaluateDeleteConflicts(ImportContext importContext)
        {
            // Delete conflicts are evaluated within the context, for example a deleted element
            // that still has child relationships or backward references.
            XmiImport.EvaluateDeleteInContextConflicts(importContext);
        }

        /// <summary>
        /// Evaluates the context external references.
        /// </summary>
        /// <param name="context">The context.</param>
        protected override void EvaluateExternalReferences(ImportContext context)
        {
            XmiImport.EvaluateContextExternalReferences(context);
        }

        /// <summary>
        /// Read the export information from the Xml file.
        /// </summary>
        /// <param name="xmlReader">The xml reader.</param>
        /// <param name="importContext">The import context.</param>
        protected override void ReadExportInfos(XmlReader xmlReader, ImportContext importContext)
        {
            // Export info is read at context level, so the same reader serves both organization
            // and project merges.
            XmiImport.ReadContextExportInfos(xmlReader, importContext);
        }
    }
}
