/*
 * A relationship with a guard string, which is null on a new instance, and a flow kind, which
 * starts at the enum's zero value.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ModelActivityFlow : IDependsRelationship
    {
        public ModelActivityFlow()
        {
        }

        public virtual string Guard { get; set; }

        public virtual ActivityFlowKind Kind { get; set; }
    }
}
