/*
 * Links a client element to a server element, as an element of its own, with constraint text and a
 * note; IDomainDependency, ITransitionType and Import extend it.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IDependsRelationship : IElement
    {
        public IDependsRelationship()
        {
        }

        public virtual IElement ClientElement { get; set; }

        public virtual string Constraints { get; set; }

        public virtual string Note { get; set; }

        public virtual IElement ServerElement { get; set; }
    }
}
