namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IEnumeration at one revision point.
    /// </summary>
    public class IEnumerationRevision : ITypeRevision
    {
        /// <summary>The revised IEnumeration; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IEnumerationId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IEnumerationRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
