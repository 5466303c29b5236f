namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// An optional reference of a saved entity whose target was not imported yet.
    /// </summary>
    public class MissingReferenceAttributeInformation
    {
        internal MissingReferenceAttributeInformation(string referencedEntityXmiId, string dependentEntityXmiId, string dependentEntityAttributeName, EntityIdentifier dependentEntity)
        {
            ReferencedEntityXmiId = referencedEntityXmiId;
            DependentEntityXmiId = dependentEntityXmiId;
            DependentEntityAttributeName = dependentEntityAttributeName;
            DependentEntity = dependentEntity;
        }

        /// <summary>
        /// The xmi id the reference points at.
        /// </summary>
        public string ReferencedEntityXmiId { get; private set; }

        /// <summary>
        /// The xmi id of the entity holding the reference.
        /// </summary>
        public string DependentEntityXmiId { get; private set; }

        /// <summary>
        /// The reference attribute ("ProjectUser").
        /// </summary>
        public string DependentEntityAttributeName { get; private set; }

        public EntityIdentifier DependentEntity { get; private set; }
    }
}
