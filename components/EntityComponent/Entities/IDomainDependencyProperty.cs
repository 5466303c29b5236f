/*
 * One named value of a domain dependency, stored in whichever typed slot fits: bool, bytes, date,
 * number, reference, RTF text or plain text.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IDomainDependencyProperty
    {
        public IDomainDependencyProperty()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// Back-reference to the owning dependency; adding this object to that dependency's
        /// DomainDependencyProperties does not set it.
        /// </summary>
        public virtual IDomainDependency DomainDependency { get; set; }

        public virtual string PropertyName { get; set; } = string.Empty;

        /// <summary>
        /// Each slot is nullable or a reference, so an unset value reads as null rather than as
        /// false or zero.
        /// </summary>
        public virtual bool? ValueAsBool { get; set; }

        public virtual byte[] ValueAsByteArray { get; set; }

        public virtual DateTime? ValueAsDateTime { get; set; }

        public virtual double? ValueAsDouble { get; set; }

        public virtual long? ValueAsLong { get; set; }

        public virtual IElement ValueAsReference { get; set; }

        public virtual string ValueAsRtf { get; set; }

        public virtual string ValueAsString { get; set; }
    }
}
