namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Pattern at one revision point.
    /// </summary>
    public class PatternRevision : IElementRevision
    {
        /// <summary>The revised Pattern; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long PatternId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long PatternRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
