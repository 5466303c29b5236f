/*
 * Describes one element of an activity: its kind, fork/join kind and note, a called activity, and
 * an object class, state and multiplicity. ObjectIsMultiple is nullable, so null stays distinct
 * from false.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ModelActivityElement : IElement
    {
        public ModelActivityElement()
        {
        }

        public virtual ModelActivity CalledModelActivity { get; set; }

        public virtual ActivityForkJoinKind ForkJoinKind { get; set; }

        public virtual ActivityElementKind Kind { get; set; }

        public virtual string Note { get; set; }

        public virtual IClass ObjectClass { get; set; }

        public virtual bool? ObjectIsMultiple { get; set; }

        public virtual string ObjectState { get; set; }
    }
}
