namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IUsesRelationship at one revision point.
    /// </summary>
    public class IUsesRelationshipRevision : IElementRevision
    {
        /// <summary>The revised IUsesRelationship; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IUsesRelationshipId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IUsesRelationshipRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
