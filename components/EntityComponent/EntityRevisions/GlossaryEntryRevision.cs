namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one GlossaryEntry at one revision point.
    /// </summary>
    public class GlossaryEntryRevision : IElementRevision
    {
        /// <summary>The revised GlossaryEntry; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long GlossaryEntryId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long GlossaryEntryRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
