/*
 * Property element of a class: its type, technical name, note, specifier bits and access rights
 * for the whole property and for each accessor, with flags for getter and setter code and
 * auto-implementation.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IClassProperty : IElement
    {
        public IClassProperty()
        {
        }

        public virtual AccessRight AccessType { get; set; }

        /// <summary>
        /// Points to a backing attribute, while IAttribute.ClassProperty can point the other way;
        /// the two links are stored separately.
        /// </summary>
        public virtual IAttribute Attribute { get; set; }

        public virtual AccessRight GetterAccessType { get; set; }

        public virtual bool HasAutoAttribute { get; set; }

        public virtual bool HasGetterCode { get; set; }

        public virtual bool HasSetterCode { get; set; }

        /// <summary>
        /// The same four aggregation and association ends as on IAttribute.
        /// </summary>
        public virtual IAggregation ImplementedContainerAggregation { get; set; }

        public virtual IAssociation ImplementedFirstAssociation { get; set; }

        public virtual IAggregation ImplementedPartAggregation { get; set; }

        public virtual IAssociation ImplementedSecondAssociation { get; set; }

        public virtual bool IsAutoImplemented { get; set; }

        public virtual Guid MddId { get; set; }

        public virtual string Note { get; set; }

        public virtual AccessRight SetterAccessType { get; set; }

        public virtual long Specifiers { get; set; }

        public virtual bool StdAttribute { get; set; }

        public virtual string TechnicalName { get; set; } = string.Empty;

        public virtual IType Type { get; set; }
    }
}
