namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one Glossary at one revision point.
    /// </summary>
    public class GlossaryRevision : IElementRevision
    {
        /// <summary>The revised Glossary; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long GlossaryId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long GlossaryRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
