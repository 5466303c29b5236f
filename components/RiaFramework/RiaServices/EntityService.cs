using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;

namespace Ixtevo.RiaFramework.RiaServices
{
    /// <summary>
    /// Knows the entity types of the product: the classes that the session factory maps.
    /// </summary>
    public static class EntityService
    {
        private static ISessionFactory registeredSessionFactory;

        /// <summary>
        /// Registers the session factory whose mapped classes are the known entity types. The host
        /// that builds the factory calls this.
        /// </summary>
        public static void RegisterSessionFactory(ISessionFactory sessionFactory)
        {
            registeredSessionFactory = sessionFactory ?? throw new ArgumentNullException(nameof(sessionFactory));
        }

        /// <summary>
        /// Gets the mapped entity types of the registered session factory.
        /// </summary>
        public static IList<Type> GetKnownEntityTypes()
        {
            if (registeredSessionFactory == null)
            {
                throw new InvalidOperationException("No session factory is registered with the EntityService.");
            }

            return registeredSessionFactory.GetAllClassMetadata().Values
                .Select(metadata => metadata.MappedClass)
                .Where(type => type != null)
                .ToList();
        }
    }
}
