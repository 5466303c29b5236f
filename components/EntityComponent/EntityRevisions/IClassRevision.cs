namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IClass at one revision point.
    /// </summary>
    public class IClassRevision : ITypeRevision
    {
        /// <summary>The revised IClass; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IClassId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IClassRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
