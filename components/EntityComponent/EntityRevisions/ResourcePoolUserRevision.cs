namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ResourcePoolUser at one revision point.
    /// </summary>
    public class ResourcePoolUserRevision : IElementRevision
    {
        /// <summary>The revised ResourcePoolUser; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ResourcePoolUserId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ResourcePoolUserRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
