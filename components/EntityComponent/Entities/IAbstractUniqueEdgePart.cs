/*
 * Edge part that belongs to one element only: its label anchor, offsets and visibility, plus its
 * waypoints as text.
 */
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IAbstractUniqueEdgePart : IDiagramElement
    {
        public IAbstractUniqueEdgePart()
        {
        }

        public virtual bool IsLabelVisible { get; set; }

        public virtual LabelAnchorKind LabelAnchor { get; set; }

        public virtual double LabelX { get; set; }

        public virtual double LabelY { get; set; }

        public virtual IDiagramElement UniqueElement { get; set; }

        public virtual string WaypointsAsString { get; set; } = string.Empty;
    }
}
