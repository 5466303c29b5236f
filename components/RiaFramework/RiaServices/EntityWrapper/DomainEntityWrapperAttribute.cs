using System;

namespace Ixtevo.RiaFramework.RiaServices.EntityWrapper
{
    /// <summary>
    /// Names the entity type that an <see cref="IDomainEntityWrapper"/> wraps.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class DomainEntityWrapperAttribute : Attribute
    {
        public DomainEntityWrapperAttribute(Type entityType)
        {
            EntityType = entityType;
        }

        /// <summary>
        /// The wrapped entity type.
        /// </summary>
        public Type EntityType { get; }

        /// <summary>
        /// Gets the attribute on the type or its base types; null when there is none.
        /// </summary>
        public static DomainEntityWrapperAttribute GetFromType(Type type)
        {
            return (DomainEntityWrapperAttribute)GetCustomAttribute(type, typeof(DomainEntityWrapperAttribute), true);
        }
    }
}
