using System;
using System.Collections.Generic;
using NHibernate;

namespace Ixtevo.RiaFramework.RiaServicesNHibernate
{
    /// <summary>
    /// Entity operations on an NHibernate session.
    /// </summary>
    public static class SessionExtensions
    {
        /// <summary>
        /// Deletes the entities given by id and type. Each is the root of a sub-hierarchy; the
        /// mapping's cascades delete what it owns. Entities that are gone already are skipped.
        /// </summary>
        public static void DeleteEntities(this ISession session, IDictionary<long, Type> entities)
        {
            foreach (KeyValuePair<long, Type> entity in entities)
            {
                object loaded = session.Get(entity.Value, entity.Key);
                if (loaded != null)
                {
                    session.Delete(loaded);
                }
            }
        }
    }
}
