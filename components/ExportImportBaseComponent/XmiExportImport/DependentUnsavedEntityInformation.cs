using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// An element parked because a required reference was not imported yet, with what is needed
    /// to import it again.
    /// </summary>
    public class DependentUnsavedEntityInformation
    {
        internal DependentUnsavedEntityInformation(string referencedEntityXmiId, string dependentEntityXmiId, EntityIdentifier parentIdentifier,
            string parentChildPropertyName, ElementImportMode elementImportMode, XElement element, object targetEntityId)
        {
            ReferencedEntityXmiId = referencedEntityXmiId;
            DependentEntityXmiId = dependentEntityXmiId;
            ParentIdentifier = parentIdentifier;
            ParentChildPropertyName = parentChildPropertyName;
            ElementImportMode = elementImportMode;
            Element = element;
            TargetEntityId = targetEntityId;
        }

        /// <summary>
        /// The xmi id the element waits for.
        /// </summary>
        public string ReferencedEntityXmiId { get; private set; }

        /// <summary>
        /// The xmi id of the parked element.
        /// </summary>
        public string DependentEntityXmiId { get; private set; }

        public EntityIdentifier ParentIdentifier { get; private set; }

        public string ParentChildPropertyName { get; private set; }

        public ElementImportMode ElementImportMode { get; private set; }

        /// <summary>
        /// The id of the existing entity the element is merged into (null when it is created).
        /// </summary>
        public object TargetEntityId { get; private set; }

        internal XElement Element { get; private set; }
    }
}
