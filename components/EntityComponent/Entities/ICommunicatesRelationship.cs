/*
 * Relationship element linking to a use case, with cardinality and constraint strings for both the
 * actor side and the use-case side, plus a note.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ICommunicatesRelationship : IElement
    {
        public ICommunicatesRelationship()
        {
        }

        public virtual string ActorCardinality { get; set; }

        public virtual string ActorConstraints { get; set; }

        public virtual string Note { get; set; }

        public virtual IUseCase UseCase { get; set; }

        public virtual string UseCaseCardinality { get; set; }

        public virtual string UseCaseConstraints { get; set; }
    }
}
