/*
 * Aggregation between a Container class and a Part class. Each end has its own attribute,
 * property, cardinality, role name and ordered, standard and unique flags, and the whole relation
 * has constraints, a note and a composition flag.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IAggregation : IElement
    {
        public IAggregation()
        {
        }

        public virtual bool Composition { get; set; }

        public virtual string Constraints { get; set; }

        public virtual IClass Container { get; set; }

        public virtual IAttribute ContainerAttribute { get; set; }

        /// <summary>
        /// Both cardinality strings and both role names start as empty strings, not null.
        /// </summary>
        public virtual string ContainerCardinality { get; set; } = string.Empty;

        public virtual bool ContainerIsOrdered { get; set; }

        public virtual bool ContainerIsStandard { get; set; }

        public virtual bool ContainerIsUnique { get; set; }

        public virtual IClassProperty ContainerProperty { get; set; }

        public virtual string ContainerRoleName { get; set; } = string.Empty;

        public virtual string Note { get; set; }

        public virtual IClass Part { get; set; }

        public virtual IAttribute PartAttribute { get; set; }

        public virtual string PartCardinality { get; set; } = string.Empty;

        public virtual bool PartIsOrdered { get; set; }

        public virtual bool PartIsStandard { get; set; }

        public virtual bool PartIsUnique { get; set; }

        public virtual IClassProperty PartProperty { get; set; }

        public virtual string PartRoleName { get; set; } = string.Empty;
    }
}
