namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one PatternComposition at one revision point.
    /// </summary>
    public class PatternCompositionRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised PatternComposition; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long PatternCompositionId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long PatternCompositionRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
