namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one QueryProperty at one revision point.
    /// </summary>
    public class QueryPropertyRevision : IElementRevision
    {
        /// <summary>The revised QueryProperty; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long QueryPropertyId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long QueryPropertyRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
