namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one VariationConfiguration at one revision point.
    /// </summary>
    public class VariationConfigurationRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised VariationConfiguration; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long VariationConfigurationId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long VariationConfigurationRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
