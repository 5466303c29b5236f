/*
 * Element for a use case flow, with a start step, a resume step, a text start condition and a
 * position number.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class UseCaseFlow : IElement
    {
        public UseCaseFlow()
        {
        }

        public virtual long FlowPosition { get; set; }

        public virtual UseCaseFlowStep ResumeStep { get; set; }

        public virtual string StartCondition { get; set; }

        public virtual UseCaseFlowStep StartStep { get; set; }
    }
}
