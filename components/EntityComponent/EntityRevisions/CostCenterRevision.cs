namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one CostCenter at one revision point.
    /// </summary>
    public class CostCenterRevision : IElementRevision
    {
        /// <summary>The revised CostCenter; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long CostCenterId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long CostCenterRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
