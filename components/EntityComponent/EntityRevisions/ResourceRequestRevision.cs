namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ResourceRequest at one revision point.
    /// </summary>
    public class ResourceRequestRevision : IElementRevision
    {
        /// <summary>The revised ResourceRequest; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ResourceRequestId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ResourceRequestRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
