/*
 * A depends relationship that names a template and a subtype and keeps its own list of typed
 * properties.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IDomainDependency : IDependsRelationship
    {
        public IDomainDependency()
        {
            // Empty list on creation; SubtypeName starts empty and TemplateName null.
            DomainDependencyProperties = new List<IDomainDependencyProperty>();
        }

        public virtual IList<IDomainDependencyProperty> DomainDependencyProperties { get; set; }

        public virtual string SubtypeName { get; set; } = string.Empty;

        public virtual string TemplateName { get; set; }
    }
}
