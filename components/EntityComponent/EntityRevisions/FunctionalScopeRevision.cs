namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one FunctionalScope at one revision point.
    /// </summary>
    public class FunctionalScopeRevision : IElementRevision
    {
        /// <summary>The revised FunctionalScope; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long FunctionalScopeId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long FunctionalScopeRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
