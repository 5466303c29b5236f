namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ActivityPort at one revision point.
    /// </summary>
    public class ActivityPortRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ActivityPort; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ActivityPortId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ActivityPortRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
