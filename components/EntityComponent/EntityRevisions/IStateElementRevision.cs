namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IStateElement at one revision point.
    /// </summary>
    public class IStateElementRevision : IElementRevision
    {
        /// <summary>The revised IStateElement; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IStateElementId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IStateElementRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
