/*
 * Functional scope element with a description, its per-stereotype configurations and its
 * composition records to other scopes.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class FunctionalScope : IElement
    {
        public FunctionalScope()
        {
            // Both lists are created here so that a new scope never has null collections.
            FunctionalScopeStereotypeConfigurations = new List<FunctionalScopeStereotypeConfiguration>();
            IncludedFunctionalScopes = new List<FunctionalScopeComposition>();
        }

        public virtual string Description { get; set; }

        public virtual IList<FunctionalScopeStereotypeConfiguration> FunctionalScopeStereotypeConfigurations { get; set; }

        public virtual IList<FunctionalScopeComposition> IncludedFunctionalScopes { get; set; }
    }
}
