namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one VariationAsset at one revision point.
    /// </summary>
    public class VariationAssetRevision : IDependsRelationshipRevision
    {
        /// <summary>The revised VariationAsset; stored as <see cref="IElementRevision.IElementId"/>.</summary>
        public virtual long VariationAssetId
        {
            get { return IElementId; }
        }

        /// <summary>Stored as <see cref="IElementRevision.IElementRevisionPointId"/>.</summary>
        public virtual long VariationAssetRevisionPointId
        {
            get { return IElementRevisionPointId; }
        }
    }
}
