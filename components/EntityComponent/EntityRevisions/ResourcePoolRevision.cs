namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ResourcePool at one revision point.
    /// </summary>
    public class ResourcePoolRevision : IElementRevision
    {
        /// <summary>The revised ResourcePool; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ResourcePoolId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ResourcePoolRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
