/*
 * Association between a first and a second class, with one attribute, property, cardinality, role
 * name and ordered, standard and unique flags per end, plus constraints and a note. It mirrors
 * IAggregation with first and second ends instead of container and part.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IAssociation : IElement
    {
        public IAssociation()
        {
        }

        public virtual string Constraints { get; set; }

        public virtual IAttribute FirstAttribute { get; set; }

        /// <summary>
        /// Each cardinality string and role name starts empty instead of null.
        /// </summary>
        public virtual string FirstCardinality { get; set; } = string.Empty;

        public virtual IClass FirstClass { get; set; }

        public virtual bool FirstIsOrdered { get; set; }

        public virtual bool FirstIsStandard { get; set; }

        public virtual bool FirstIsUnique { get; set; }

        public virtual IClassProperty FirstProperty { get; set; }

        public virtual string FirstRoleName { get; set; } = string.Empty;

        public virtual string Note { get; set; }

        public virtual IAttribute SecondAttribute { get; set; }

        public virtual string SecondCardinality { get; set; } = string.Empty;

        public virtual IClass SecondClass { get; set; }

        public virtual bool SecondIsOrdered { get; set; }

        public virtual bool SecondIsStandard { get; set; }

        public virtual bool SecondIsUnique { get; set; }

        public virtual IClassProperty SecondProperty { get; set; }

        public virtual string SecondRoleName { get; set; } = string.Empty;
    }
}
