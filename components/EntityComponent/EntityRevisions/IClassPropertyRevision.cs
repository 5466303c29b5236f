namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IClassProperty at one revision point.
    /// </summary>
    public class IClassPropertyRevision : IElementRevision
    {
        /// <summary>The revised IClassProperty; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long IClassPropertyId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long IClassPropertyRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
