namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ICommunicatesRelationship at one revision point.
    /// </summary>
    public class ICommunicatesRelationshipRevision : IElementRevision
    {
        /// <summary>The revised ICommunicatesRelationship; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ICommunicatesRelationshipId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ICommunicatesRelationshipRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
