namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ClassExtensionPoint at one revision point.
    /// </summary>
    public class ClassExtensionPointRevision : IElementRevision
    {
        /// <summary>The revised ClassExtensionPoint; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ClassExtensionPointId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ClassExtensionPointRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
