namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IParameter at one revision point.
    /// </summary>
    public class IParameterRevision : IElementRevision
    {
        /// <summary>The revised IParameter; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IParameterId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IParameterRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
