/*
 * The value of one property on an element, typed by an IPropertyType and held in whichever
 * nullable slot fits, from bool up to an element reference.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IProperty
    {
        public IProperty()
        {
            // Starts empty, so references can be added without a null check.
            ElementPropertyReferences = new List<ElementPropertyReference>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IList<ElementPropertyReference> ElementPropertyReferences { get; set; }

        public virtual string OriginalValueAsString { get; set; }

        /// <summary>
        /// Points back to the owning element; adding this property to that element's AllProperties
        /// does not set it.
        /// </summary>
        public virtual IElement Parent { get; set; }

        public virtual IPropertyType PropertyType { get; set; }

        /// <summary>
        /// Pairs with IPropertyType.DefaultValue; each side is assigned separately.
        /// </summary>
        public virtual IPropertyType PropertyTypeWhereIAmDefault { get; set; }

        public virtual bool? ValueAsBool { get; set; }

        public virtual byte[] ValueAsByteArray { get; set; }

        /// <summary>
        /// Goes with ValueAsByteArray; nothing here clears one when the other changes.
        /// </summary>
        public virtual string ValueAsByteArrayName { get; set; }

        public virtual DateTime? ValueAsDateTime { get; set; }

        public virtual double? ValueAsDouble { get; set; }

        public virtual IEnumPropertyTypeValue ValueAsEnumValue { get; set; }

        public virtual long? ValueAsLong { get; set; }

        public virtual IElement ValueAsReference { get; set; }

        public virtual string ValueAsString { get; set; }
    }
}
