/*
 * Defines a kind of property for a stereotype: its value type, cardinality, formats, default
 * value, an optional inverse and the organization or project it belongs to.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IPropertyType
    {
        public IPropertyType()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IStereoType AcceptedStereoType { get; set; }

        public virtual ByteArrayFormat ByteArrayFormat { get; set; }

        public virtual PropertyTypeCardinality Cardinality { get; set; }

        public virtual Organization ContextOrganization { get; set; }

        public virtual Project ContextProject { get; set; }

        /// <summary>
        /// An IProperty holding the default; that property points back through
        /// PropertyTypeWhereIAmDefault, which is set separately.
        /// </summary>
        public virtual IProperty DefaultValue { get; set; }

        public virtual string Description { get; set; }

        public virtual string FormulaConfiguration { get; set; }

        /// <summary>
        /// Self-reference; nothing here makes the inverse point back, so a pair can be one-sided.
        /// </summary>
        public virtual IPropertyType InversePropertyType { get; set; }

        public virtual bool IsBuildIn { get; set; }

        public virtual bool IsHidden { get; set; }

        public virtual LargeTextFormat LargeTextFormat { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        /// <summary>
        /// The owning stereotype, whose PropertyTypes list is kept separately from this reference.
        /// </summary>
        public virtual IStereoType Parent { get; set; }

        public virtual IPropertyType PropertyType { get; set; }

        public virtual PropertyTypeType Type { get; set; }
    }
}
