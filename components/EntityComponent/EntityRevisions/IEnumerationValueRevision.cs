namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IEnumerationValue at one revision point.
    /// </summary>
    public class IEnumerationValueRevision : IElementRevision
    {
        /// <summary>The revised IEnumerationValue; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IEnumerationValueId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IEnumerationValueRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
