using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// An element parked because a required reference was not imported yet, with what is needed
    /// to import it again.
    /// </summary>
    public class DependentUnsavedEntityInformation
    {
        internal DependentUnsavedEntityInformation(string dependentEntityXmiId, EntityIdentifier parentIdentifier, string parentChildPropertyName, XElement element, object targetEntityId)
        {
            DependentEntityXmiId = dependentEntityXmiId;
            ParentIdentifier = parentIdentifier;
            ParentChildPropertyName = parentChildPropertyName;
            Element = element;
            TargetEntityId = targetEntityId;
        }

        /// <summary>
        /// The xmi id of the parked element.
        /// </summary>
        public string DependentEntityXmiId { get; private set; }

        public EntityIdentifier ParentIdentifier { get; private set; }

        public string ParentChildPropertyName { get; private set; }

        /// <summary>
        /// The id of the existing entity the element is merged into (null when it is created).
        /// </summary>
        public object TargetEntityId { get; private set; }

        internal XElement Element { get; private set; }
    }
}
