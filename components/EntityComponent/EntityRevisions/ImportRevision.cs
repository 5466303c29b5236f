namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Import at one revision point.
    /// </summary>
    public class ImportRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised Import; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ImportId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ImportRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
