namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one FormReference at one revision point.
    /// </summary>
    public class FormReferenceRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised FormReference; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long FormReferenceId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long FormReferenceRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
