namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one DatabaseUser at one revision point.
    /// </summary>
    public class DatabaseUserRevision : IElementRevision
    {
        /// <summary>The revised DatabaseUser; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long DatabaseUserId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long DatabaseUserRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
