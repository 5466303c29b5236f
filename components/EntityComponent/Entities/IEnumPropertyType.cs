/*
 * A property type whose allowed values are a list of enumeration values.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IEnumPropertyType : IPropertyType
    {
        public IEnumPropertyType()
        {
            // Empty until values are added.
            Values = new List<IEnumPropertyTypeValue>();
        }

        public virtual IList<IEnumPropertyTypeValue> Values { get; set; }
    }
}
