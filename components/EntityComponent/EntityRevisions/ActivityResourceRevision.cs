namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ActivityResource at one revision point.
    /// </summary>
    public class ActivityResourceRevision : IElementRevision
    {
        /// <summary>The revised ActivityResource; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ActivityResourceId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ActivityResourceRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
