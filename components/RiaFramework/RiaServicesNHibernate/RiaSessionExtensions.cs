using Ixtevo.RiaFramework.RiaServices;
using NHibernate;

namespace Ixtevo.RiaFramework.RiaServicesNHibernate
{
    /// <summary>
    /// NHibernate access of a <see cref="RiaSession"/>.
    /// </summary>
    public static class RiaSessionExtensions
    {
        /// <summary>
        /// Gets the NHibernate session that the RiaSession wraps.
        /// </summary>
        public static ISession GetNHibernateSession(this RiaSession session)
        {
            return session.NHibernateSession;
        }
    }
}
