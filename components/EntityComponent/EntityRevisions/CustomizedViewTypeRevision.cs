namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one CustomizedViewType at one revision point.
    /// </summary>
    public class CustomizedViewTypeRevision : IElementRevision
    {
        /// <summary>The revised CustomizedViewType; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long CustomizedViewTypeId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long CustomizedViewTypeRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
