/*
 * Diagram element with a description, a routing strategy and a template name.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IAbstractDiagram : IDiagramElement
    {
        public IAbstractDiagram()
        {
        }

        public virtual string DiagramDescription { get; set; }

        public virtual RoutingStrategy RoutingStrategy { get; set; }

        public virtual string TemplateName { get; set; }
    }
}
