namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Extension at one revision point.
    /// </summary>
    public class ExtensionRevision : IElementRevision
    {
        /// <summary>The revised Extension; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ExtensionId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ExtensionRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
