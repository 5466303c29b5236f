/*
 * Attribute element of a class model: access right, type, cardinality, technical name, ordered,
 * read-only and unique flags, text and byte-array formats, and numeric specifier bits.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IAttribute : IElement
    {
        public IAttribute()
        {
        }

        public virtual AccessRight AccessType { get; set; }

        public virtual ByteArrayFormat ByteArrayFormat { get; set; }

        public virtual string Cardinality { get; set; }

        public virtual long ClassAttribute { get; set; }

        public virtual IClassProperty ClassProperty { get; set; }

        public virtual ConnectionKind ConnectionType { get; set; }

        /// <summary>
        /// An attribute can be linked to any of four relation ends: the container or part side of
        /// an aggregation and the first or second side of an association; IClassProperty has the
        /// same four links.
        /// </summary>
        public virtual IAggregation ImplementedContainerAggregation { get; set; }

        public virtual IAssociation ImplementedFirstAssociation { get; set; }

        public virtual IAggregation ImplementedPartAggregation { get; set; }

        public virtual IAssociation ImplementedSecondAssociation { get; set; }

        public virtual bool IsOrdered { get; set; }

        public virtual bool IsReadOnly { get; set; }

        public virtual bool IsUnique { get; set; }

        public virtual LargeTextFormat LargeTextFormat { get; set; }

        /// <summary>
        /// IAttribute, IClass, IClassEvent and IClassProperty each carry an MddId Guid as well as
        /// Specifiers.
        /// </summary>
        public virtual Guid MddId { get; set; }

        public virtual string Note { get; set; }

        public virtual long Specifiers { get; set; }

        public virtual string TechnicalName { get; set; } = string.Empty;

        public virtual IType Type { get; set; }
    }
}
