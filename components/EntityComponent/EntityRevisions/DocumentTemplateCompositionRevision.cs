namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one DocumentTemplateComposition at one revision point.
    /// </summary>
    public class DocumentTemplateCompositionRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised DocumentTemplateComposition; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long DocumentTemplateCompositionId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long DocumentTemplateCompositionRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
