namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IExtendsRelationship at one revision point.
    /// </summary>
    public class IExtendsRelationshipRevision : IElementRevision
    {
        /// <summary>The revised IExtendsRelationship; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IExtendsRelationshipId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IExtendsRelationshipRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
