/*
 * Parent-child link between two view types under a role name, with a composition guid and flags
 * for manual composition and profile relevance.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ViewTypeComposition
    {
        public ViewTypeComposition()
        {
        }

        public virtual long Id { get; set; }

        public virtual string ChildRoleName { get; set; } = string.Empty;

        public virtual ViewType ChildViewType { get; set; }

        public virtual Guid CompositionUuid { get; set; }

        public virtual bool IsManualComposition { get; set; }

        public virtual bool IsProfileRelevant { get; set; }

        public virtual ViewType ParentViewType { get; set; }
    }
}
