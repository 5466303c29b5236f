namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Form at one revision point.
    /// </summary>
    public class FormRevision : IElementRevision
    {
        /// <summary>The revised Form; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long FormId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long FormRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
