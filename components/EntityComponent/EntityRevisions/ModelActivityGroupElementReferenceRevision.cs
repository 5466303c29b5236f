namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ModelActivityGroupElementReference at one revision point.
    /// </summary>
    public class ModelActivityGroupElementReferenceRevision : IElementRevision
    {
        /// <summary>The revised ModelActivityGroupElementReference; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ModelActivityGroupElementReferenceId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ModelActivityGroupElementReferenceRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
