namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one ClassExtendsRelationship at one revision point.
    /// </summary>
    public class ClassExtendsRelationshipRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised ClassExtendsRelationship; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long ClassExtendsRelationshipId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long ClassExtendsRelationshipRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
