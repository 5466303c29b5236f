/*
 * Join record that links an including scope to an included one, letting scopes nest.
 * FunctionalScope.IncludedFunctionalScopes holds these records, not the scopes themselves.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class FunctionalScopeComposition
    {
        public FunctionalScopeComposition()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual FunctionalScope IncludedFunctionalScope { get; set; }

        public virtual FunctionalScope IncludingFunctionalScope { get; set; }
    }
}
