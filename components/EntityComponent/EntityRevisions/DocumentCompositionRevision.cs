namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one DocumentComposition at one revision point.
    /// </summary>
    public class DocumentCompositionRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised DocumentComposition; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long DocumentCompositionId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long DocumentCompositionRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
