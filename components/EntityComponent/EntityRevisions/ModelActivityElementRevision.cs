namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ModelActivityElement at one revision point.
    /// </summary>
    public class ModelActivityElementRevision : IElementRevision
    {
        /// <summary>The revised ModelActivityElement; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ModelActivityElementId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ModelActivityElementRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
