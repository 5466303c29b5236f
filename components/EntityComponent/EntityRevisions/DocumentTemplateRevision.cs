namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one DocumentTemplate at one revision point.
    /// </summary>
    public class DocumentTemplateRevision : IElementRevision
    {
        /// <summary>The revised DocumentTemplate; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long DocumentTemplateId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long DocumentTemplateRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
