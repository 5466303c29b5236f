/*
 * Diagram edge between a Source and a Target element, with an optional common element. It stores
 * three labels (edge, source, target), each with its own anchor, X and Y offsets and visibility
 * flag, plus the join kind, the waypoints as text and the topmost shared edge part.
 */
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IAbstractDiagramEdge : IDiagramElement
    {
        public IAbstractDiagramEdge()
        {
        }

        public virtual IDiagramElement CommonElement { get; set; }

        public virtual EdgeJoinKind CurrentEdgeJoinKind { get; set; }

        public virtual LabelAnchorKind EdgeLabelAnchor { get; set; }

        public virtual double EdgeLabelX { get; set; }

        public virtual double EdgeLabelY { get; set; }

        public virtual bool IsEdgeLabelVisible { get; set; }

        public virtual bool IsSourceLabelVisible { get; set; }

        public virtual bool IsTargetLabelVisible { get; set; }

        public virtual IDiagramElement Source { get; set; }

        public virtual LabelAnchorKind SourceLabelAnchor { get; set; }

        public virtual double SourceLabelX { get; set; }

        public virtual double SourceLabelY { get; set; }

        public virtual IDiagramElement Target { get; set; }

        public virtual LabelAnchorKind TargetLabelAnchor { get; set; }

        public virtual double TargetLabelX { get; set; }

        public virtual double TargetLabelY { get; set; }

        /// <summary>
        /// Links the edge to an IAbstractSharedEdgePart, which keeps its own waypoints text.
        /// </summary>
        public virtual IAbstractSharedEdgePart TopmostSharedPart { get; set; }

        /// <summary>
        /// Starts as an empty string, as do the waypoints of both edge-part types.
        /// </summary>
        public virtual string WaypointsAsString { get; set; } = string.Empty;
    }
}
