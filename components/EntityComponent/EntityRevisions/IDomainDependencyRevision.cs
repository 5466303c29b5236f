namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IDomainDependency at one revision point.
    /// </summary>
    public class IDomainDependencyRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised IDomainDependency; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IDomainDependencyId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IDomainDependencyRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
