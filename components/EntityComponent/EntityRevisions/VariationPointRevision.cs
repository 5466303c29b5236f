namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one VariationPoint at one revision point.
    /// </summary>
    public class VariationPointRevision : IElementRevision
    {
        /// <summary>The revised VariationPoint; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long VariationPointId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long VariationPointRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
