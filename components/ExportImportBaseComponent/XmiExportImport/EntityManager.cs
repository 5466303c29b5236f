using System;
using System.Globalization;
using NHibernate;
using NHibernate.Metadata;
using NHibernate.Persister.Entity;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// What the export and the import contexts share: the NHibernate session that EntityManager
    /// and EntityIdentifier work on. ExportContextBase and ImportContextBase both implement it.
    /// </summary>
    public interface IExportImportContext
    {
        /// <summary>
        /// The NHibernate session of the export or import.
        /// </summary>
        ISession NHibernateSession { get; }
    }

    /// <summary>
    /// Loads entities and reads their ids through the context's NHibernate session, using only
    /// the NHibernate mapping (no entity types are known here).
    /// </summary>
    public static class EntityManager
    {
        /// <summary>
        /// Returns the entity of type T with the given id; throws when it does not exist.
        /// </summary>
        public static T Load<T>(object id, IExportImportContext context) where T : class
        {
            var entity = (T)Get(typeof(T), id, context);
            if (entity == null)
            {
                throw new ObjectNotFoundException(id, typeof(T));
            }

            return entity;
        }

        /// <summary>
        /// Returns the entity of the given type and id, or null when it does not exist. A proxy that
        /// the session holds for it is resolved to the entity itself (of its real class).
        /// </summary>
        public static object Get(Type type, object id, IExportImportContext context)
        {
            if (id == null)
            {
                return null;
            }

            var mappedType = GetMappedType(type, context);
            var entity = context.NHibernateSession.Get(mappedType, ConvertId(mappedType, id, context));
            var proxy = entity as INHibernateProxy;
            return proxy != null ? proxy.HibernateLazyInitializer.GetImplementation() : entity;
        }

        /// <summary>
        /// Returns the database id of an entity (without loading a proxy).
        /// </summary>
        public static object GetIdentifier(this object entity, IExportImportContext context)
        {
            if (entity == null)
            {
                return null;
            }

            var proxy = entity as INHibernateProxy;
            if (proxy != null)
            {
                return proxy.HibernateLazyInitializer.Identifier;
            }

            var metadata = GetClassMetadata(entity.GetType(), context);
            if (metadata != null)
            {
                return metadata.GetIdentifier(entity);
            }

            return context.NHibernateSession.GetIdentifier(entity);
        }

        /// <summary>
        /// Writes pending changes of the context's session to the database.
        /// </summary>
        public static void FlushSession(IExportImportContext context)
        {
            context.NHibernateSession.Flush();
        }

        /// <summary>
        /// Detaches all entities from the context's session.
        /// </summary>
        public static void ClearSession(IExportImportContext context)
        {
            context.NHibernateSession.Clear();
        }

        /// <summary>
        /// The nearest mapped type of a type (a proxy or other generated subclass gives its mapped base).
        /// </summary>
        internal static Type GetMappedType(Type type, IExportImportContext context)
        {
            for (var current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                if (context.NHibernateSession.SessionFactory.GetClassMetadata(current) != null)
                {
                    return current;
                }
            }

            return type;
        }

        /// <summary>
        /// The name of the root class of the mapped hierarchy the type belongs to; all entities of one
        /// hierarchy share the root's ids.
        /// </summary>
        internal static string GetRootEntityName(Type type, IExportImportContext context)
        {
            var persister = GetClassMetadata(type, context) as IEntityPersister;
            return persister != null ? persister.RootEntityName : GetMappedType(type, context).FullName;
        }

        private static IClassMetadata GetClassMetadata(Type type, IExportImportContext context)
        {
            return context.NHibernateSession.SessionFactory.GetClassMetadata(GetMappedType(type, context));
        }

        /// <summary>
        /// Converts an id to the mapped id type (for example a boxed int to long).
        /// </summary>
        private static object ConvertId(Type mappedType, object id, IExportImportContext context)
        {
            var metadata = context.NHibernateSession.SessionFactory.GetClassMetadata(mappedType);
            if (metadata == null)
            {
                return id;
            }

            var idType = metadata.IdentifierType.ReturnedClass;
            if (idType.IsInstanceOfType(id) || !(id is IConvertible))
            {
                return id;
            }

            return Convert.ChangeType(id, idType, CultureInfo.InvariantCulture);
        }
    }
}
