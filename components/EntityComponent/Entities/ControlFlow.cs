/*
 * Connects a source Activity and a target Activity with a relationship type, a delay in a
 * TimeUnit, and a loop-back flag.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ControlFlow : IElement
    {
        public ControlFlow()
        {
        }

        /// <summary>
        /// A long that is read together with DelayDurationUnit, so both fields are needed to
        /// compare delays.
        /// </summary>
        public virtual long DelayDuration { get; set; }

        public virtual TimeUnit DelayDurationUnit { get; set; }

        public virtual bool IsLoopBack { get; set; }

        public virtual ControlFlowRelationshipType RelationshipType { get; set; }

        public virtual Activity SourceActivity { get; set; }

        public virtual Activity TargetActivity { get; set; }
    }
}
