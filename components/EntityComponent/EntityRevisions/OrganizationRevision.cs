namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Organization at one revision point.
    /// </summary>
    public class OrganizationRevision : IElementRevision
    {
        /// <summary>The revised Organization; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long OrganizationId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long OrganizationRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
