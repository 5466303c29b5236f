/*
 * An IDependsRelationship type that adds only a double RelativeWorkload value.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ActivityRealizeUseCaseRship : IDependsRelationship
    {
        public ActivityRealizeUseCaseRship()
        {
        }

        public virtual double RelativeWorkload { get; set; }
    }
}
