namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one QueryType at one revision point.
    /// </summary>
    public class QueryTypeRevision : IElementRevision
    {
        /// <summary>The revised QueryType; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long QueryTypeId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long QueryTypeRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
