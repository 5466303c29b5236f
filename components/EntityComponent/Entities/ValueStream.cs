/*
 * Element for a value stream with an identifier, a description, its project and lists of assigned
 * resource pools and budgets. Both lists start empty, and Identifier starts as an empty string
 * while Description starts null.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ValueStream : IElement
    {
        public ValueStream()
        {
            AssignedResourcePools = new List<AssignedResourcePool>();
            Budgets = new List<ProjectBudget>();
        }

        public virtual IList<AssignedResourcePool> AssignedResourcePools { get; set; }

        public virtual IList<ProjectBudget> Budgets { get; set; }

        public virtual string Description { get; set; }

        public virtual string Identifier { get; set; } = string.Empty;

        public virtual Project ValueStreamProject { get; set; }
    }
}
