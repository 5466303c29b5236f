/*
 * An IElement-based extension point with a note and a list of ClassExtensionPointConstraint items.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ClassExtensionPoint : IElement
    {
        public ClassExtensionPoint()
        {
            // Starts empty, not null.
            Constraints = new List<ClassExtensionPointConstraint>();
        }

        public virtual IList<ClassExtensionPointConstraint> Constraints { get; set; }

        public virtual string Note { get; set; }
    }
}
