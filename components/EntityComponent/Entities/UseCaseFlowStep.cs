/*
 * Element for one flow step, holding a description, a step number and a separate position value.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class UseCaseFlowStep : IElement
    {
        public UseCaseFlowStep()
        {
        }

        public virtual string StepDescription { get; set; }

        public virtual long StepNumber { get; set; }

        public virtual long StepPosition { get; set; }
    }
}
