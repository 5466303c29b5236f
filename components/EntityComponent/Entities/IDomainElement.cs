/*
 * A domain element that names a template and a subtype and keeps a list of typed properties.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IDomainElement : IElement
    {
        public IDomainElement()
        {
            // Initialized here, so reading the list of a new element never meets null.
            DomainElementProperties = new List<IDomainElementProperty>();
        }

        public virtual IList<IDomainElementProperty> DomainElementProperties { get; set; }

        public virtual string SubtypeName { get; set; } = string.Empty;

        public virtual string TemplateName { get; set; }
    }
}
