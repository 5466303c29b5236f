namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IPackage at one revision point.
    /// </summary>
    public class IPackageRevision : IElementRevision
    {
        /// <summary>The revised IPackage; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IPackageId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IPackageRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
