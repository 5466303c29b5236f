using System.Linq;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using log4net;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.SpecialImportProcessing
{
    /// <summary>
    /// Validates the entities of an import after the merge: writes them to the database under the
    /// checks that the caller switched on in the session's mode, so that the session checks and the
    /// database constraints reject an invalid model. A rejection is recorded in EntitiesToMerge as
    /// an Invalid conflict, whose description the caller turns into an exception.
    /// </summary>
    public static class EntityValidator
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(EntityValidator));

        /// <summary>
        /// Validates an import that created its context; true when the model is valid.
        /// </summary>
        public static bool Validate(RiaSession session, ImportContext context)
        {
            return Validate(session, context, false);
        }

        /// <summary>
        /// Validates the imported entities; true when no Invalid conflict is recorded.
        /// </summary>
        /// <param name="session">The session, with the checks to run switched on in its mode.</param>
        /// <param name="context">The import context whose EntitiesToMerge receive the conflict.</param>
        /// <param name="clearSessionOnFailure">
        /// True where the import wrote into an existing system and the session is used on (restore,
        /// pattern): a rejected model is then dropped from the session, so no later flush writes it.
        /// </param>
        public static bool Validate(RiaSession session, ImportContext context, bool clearSessionOnFailure)
        {
            try
            {
                session.GetNHibernateSession().Flush();
            }
            catch (HibernateException exception)
            {
                Log.Error("The imported model is invalid.", exception);

                context.EntitiesToMerge.Add(new ConflictInformation
                {
                    ConflictKind = XmiImportConflictKind.Invalid,
                    IsInvalid = true,
                    Description = exception.Message
                });

                if (clearSessionOnFailure)
                {
                    EntityManager.ClearSession(context);
                }
            }

            return !context.EntitiesToMerge.Any(conflict => conflict.ConflictKind == XmiImportConflictKind.Invalid);
        }
    }
}
