namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IUninterpretedTextField at one revision point.
    /// </summary>
    public class IUninterpretedTextFieldRevision : IElementRevision
    {
        /// <summary>The revised IUninterpretedTextField; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IUninterpretedTextFieldId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IUninterpretedTextFieldRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
