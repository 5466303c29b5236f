/*
 * One value of an enumeration, an element with a technical name, raw value text and a note;
 * TechnicalName starts empty, Value null.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IEnumerationValue : IElement
    {
        public IEnumerationValue()
        {
        }

        public virtual Guid MddId { get; set; }

        public virtual string Note { get; set; }

        public virtual string TechnicalName { get; set; } = string.Empty;

        public virtual string Value { get; set; }
    }
}
