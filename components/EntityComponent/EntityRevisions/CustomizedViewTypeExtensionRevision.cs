namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one CustomizedViewTypeExtension at one revision point.
    /// </summary>
    public class CustomizedViewTypeExtensionRevision : IElementRevision
    {
        /// <summary>The revised CustomizedViewTypeExtension; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long CustomizedViewTypeExtensionId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long CustomizedViewTypeExtensionRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
