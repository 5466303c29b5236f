namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one QueryInstance at one revision point.
    /// </summary>
    public class QueryInstanceRevision : IElementRevision
    {
        /// <summary>The revised QueryInstance; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long QueryInstanceId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long QueryInstanceRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
