namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Variation at one revision point.
    /// </summary>
    public class VariationRevision : IElementRevision
    {
        /// <summary>The revised Variation; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long VariationId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long VariationRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
