namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ModelActivity at one revision point.
    /// </summary>
    public class ModelActivityRevision : IElementRevision
    {
        /// <summary>The revised ModelActivity; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ModelActivityId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ModelActivityRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
