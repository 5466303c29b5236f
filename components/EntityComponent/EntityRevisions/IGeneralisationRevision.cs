namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IGeneralisation at one revision point.
    /// </summary>
    public class IGeneralisationRevision : IElementRevision
    {
        /// <summary>The revised IGeneralisation; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IGeneralisationId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IGeneralisationRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
