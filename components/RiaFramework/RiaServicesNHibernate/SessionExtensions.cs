using System;
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Metadata;
using NHibernate.Type;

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
                    RemoveFromOwnerCollections(session, loaded);
                    session.Delete(loaded);
                }
            }
        }

        /// <summary>
        /// Takes the entity out of the loaded collections of the entities it refers to (its owner's
        /// children), which would otherwise save it again by cascade when the session is flushed.
        /// </summary>
        private static void RemoveFromOwnerCollections(ISession session, object entity)
        {
            IClassMetadata metadata = session.SessionFactory.GetClassMetadata(NHibernateUtil.GetClass(entity));
            if (metadata == null)
            {
                return;
            }

            foreach (string propertyName in metadata.PropertyNames)
            {
                object owner = metadata.GetPropertyType(propertyName).IsEntityType ? metadata.GetPropertyValue(entity, propertyName) : null;
                IClassMetadata ownerMetadata = owner == null ? null : session.SessionFactory.GetClassMetadata(NHibernateUtil.GetClass(owner));
                if (ownerMetadata == null)
                {
                    continue;
                }

                foreach (string collectionName in ownerMetadata.PropertyNames)
                {
                    CollectionType collectionType = ownerMetadata.GetPropertyType(collectionName) as CollectionType;
                    ICollectionMetadata collectionMetadata = collectionType == null ? null : session.SessionFactory.GetCollectionMetadata(collectionType.Role);
                    IList collection = collectionMetadata != null && collectionMetadata.ElementType.ReturnedClass.IsInstanceOfType(entity)
                        ? ownerMetadata.GetPropertyValue(owner, collectionName) as IList
                        : null;
                    if (collection != null && NHibernateUtil.IsInitialized(collection))
                    {
                        collection.Remove(entity);
                    }
                }
            }
        }
    }
}
