namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one QueryJoin at one revision point.
    /// </summary>
    public class QueryJoinRevision : IElementRevision
    {
        /// <summary>The revised QueryJoin; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long QueryJoinId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long QueryJoinRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
