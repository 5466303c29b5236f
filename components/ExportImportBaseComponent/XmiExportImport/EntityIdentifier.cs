using System;
using System.Globalization;
using NHibernate;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Identifies one entity by its type and its database id.
    /// </summary>
    public class EntityIdentifier
    {
        /// <summary>
        /// Creates an identifier. An NHibernate proxy type is replaced by the mapped type it stands for.
        /// </summary>
        public EntityIdentifier(Type type, object id)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            while (typeof(INHibernateProxy).IsAssignableFrom(type) && type.BaseType != null)
            {
                type = type.BaseType;
            }

            Type = type;
            Id = id;
        }

        /// <summary>
        /// The entity type.
        /// </summary>
        public Type Type { get; }

        /// <summary>
        /// The database id of the entity.
        /// </summary>
        public object Id { get; }

        /// <summary>
        /// The database id of the entity (same value as <see cref="Id"/>).
        /// </summary>
        public object EntityId
        {
            get { return Id; }
        }

        /// <summary>
        /// True when the entity is written nested in its parent's element instead of at top level.
        /// </summary>
        public bool HasParent { get; set; }

        /// <summary>
        /// The xmi:id of the element the entity was imported from (set during an import).
        /// </summary>
        public string XmiId { get; set; }

        /// <summary>
        /// True when the element was a stub.
        /// </summary>
        public bool XmiIsStub { get; set; }

        /// <summary>
        /// Creates the identifier of an entity, with the entity's real class (a proxy is resolved).
        /// </summary>
        public static EntityIdentifier CreateFromEntity(object entity, IExportImportContext context)
        {
            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            return new EntityIdentifier(NHibernateUtil.GetClass(entity), EntityManager.GetIdentifier(entity, context));
        }

        public override bool Equals(object obj)
        {
            var other = obj as EntityIdentifier;
            return other != null && other.Type == Type && IdToString(other.Id) == IdToString(Id);
        }

        public override int GetHashCode()
        {
            return Type.GetHashCode() ^ (IdToString(Id) ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return Type.Name + "#" + IdToString(Id);
        }

        /// <summary>
        /// Culture-independent text of an id, so that boxed int and long ids of the same value compare equal.
        /// </summary>
        internal static string IdToString(object id)
        {
            return Convert.ToString(id, CultureInfo.InvariantCulture);
        }
    }
}
