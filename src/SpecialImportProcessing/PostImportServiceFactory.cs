using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using log4net;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.SpecialImportProcessing
{
    /// <summary>
    /// Runs the operations that close an import, after it is merged and validated: the imported
    /// entities are written to the database, so that whatever the server runs next in the session
    /// (its own post-import services) reads them from there.
    /// </summary>
    public static class PostImportServiceFactory
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(PostImportServiceFactory));

        /// <summary>
        /// Closes an import that created a system, organization or project.
        /// </summary>
        /// <param name="executeOptionalServices">
        /// Whether optional services run as well; this component holds none, so only the mandatory
        /// writing step runs.
        /// </param>
        public static void ExecutePostSystemCreationOperations(RiaSession session, ImportContext context, bool executeOptionalServices)
        {
            WriteImportedEntities(session, "creation");
        }

        /// <summary>
        /// Closes an import that merged into an existing system, organization or project.
        /// </summary>
        /// <param name="executeOptionalServices">
        /// Whether optional services run as well; this component holds none, so only the mandatory
        /// writing step runs.
        /// </param>
        public static void ExecutePostSystemMergeOperations(RiaSession session, ImportContext context, bool executeOptionalServices)
        {
            WriteImportedEntities(session, "merge");
        }

        private static void WriteImportedEntities(RiaSession session, string operation)
        {
            Log.Info("Post " + operation + " operations: writing the imported entities.");

            session.GetNHibernateSession().Flush();
        }
    }
}
