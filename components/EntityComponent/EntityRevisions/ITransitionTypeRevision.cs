namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ITransitionType at one revision point.
    /// </summary>
    public class ITransitionTypeRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ITransitionType; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ITransitionTypeId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ITransitionTypeRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
