namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IAttribute at one revision point.
    /// </summary>
    public class IAttributeRevision : IElementRevision
    {
        /// <summary>The revised IAttribute; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IAttributeId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IAttributeRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
