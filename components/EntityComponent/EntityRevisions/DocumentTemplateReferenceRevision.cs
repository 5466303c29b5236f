namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one DocumentTemplateReference at one revision point.
    /// </summary>
    public class DocumentTemplateReferenceRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised DocumentTemplateReference; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long DocumentTemplateReferenceId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long DocumentTemplateReferenceRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
