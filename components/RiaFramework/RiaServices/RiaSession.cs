using System;
using System.Collections.Generic;
using NHibernate;

namespace Ixtevo.RiaFramework.RiaServices
{
    /// <summary>
    /// A session of the server over the product database: wraps one NHibernate session and keeps
    /// the data that services attach to it for its lifetime.
    /// </summary>
    public class RiaSession : IDisposable
    {
        private readonly Dictionary<string, object> extendedSessionData = new Dictionary<string, object>();

        /// <summary>
        /// Creates a session over an open NHibernate session; the RiaSession owns it from then on.
        /// </summary>
        public RiaSession(ISession nhibernateSession)
        {
            NHibernateSession = nhibernateSession ?? throw new ArgumentNullException(nameof(nhibernateSession));
        }

        /// <summary>
        /// The checks that this session runs.
        /// </summary>
        public RiaSessionMode Mode { get; set; }

        internal ISession NHibernateSession { get; }

        /// <summary>
        /// Loads an entity by its id; null when there is none.
        /// </summary>
        public T Get<T>(object id)
        {
            return NHibernateSession.Get<T>(id);
        }

        /// <summary>
        /// Removes the data kept under the key, if any.
        /// </summary>
        public void RemoveExtendedSessionData(string key)
        {
            extendedSessionData.Remove(key);
        }

        /// <summary>
        /// Closes the NHibernate session.
        /// </summary>
        public void Dispose()
        {
            NHibernateSession.Dispose();
        }
    }
}
