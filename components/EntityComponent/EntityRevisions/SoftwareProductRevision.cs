namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one SoftwareProduct at one revision point.
    /// </summary>
    public class SoftwareProductRevision : IElementRevision
    {
        /// <summary>The revised SoftwareProduct; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long SoftwareProductId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long SoftwareProductRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
