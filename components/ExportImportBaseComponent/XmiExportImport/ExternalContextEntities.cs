using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// References of the file into projects and organizations outside it (from the export info):
    /// xmi id to the id of the context in the target, null when the target lacks it; and xmi ids
    /// the importers found not resolvable.
    /// </summary>
    public class ExternalContextEntities
    {
        private readonly List<string> notResolvableXmiIds = new List<string>();

        public ExternalContextEntities()
        {
            ExternalProjectReferences = new Dictionary<string, object>();
            ExternalOrganizationReferences = new Dictionary<string, object>();
        }

        public IDictionary<string, object> ExternalProjectReferences { get; private set; }

        public IDictionary<string, object> ExternalOrganizationReferences { get; private set; }

        /// <summary>
        /// Records an xmi id that a reference cannot be resolved to.
        /// </summary>
        public void AddNotResolvableEntityIdentifier(string xmiId)
        {
            if (xmiId != null && !notResolvableXmiIds.Contains(xmiId))
            {
                notResolvableXmiIds.Add(xmiId);
            }
        }

        /// <summary>
        /// True when the xmi id is an external context reference of the file.
        /// </summary>
        public bool ContainsReferenceForXmiId(string xmiId)
        {
            return xmiId != null && (ExternalProjectReferences.ContainsKey(xmiId) || ExternalOrganizationReferences.ContainsKey(xmiId));
        }

        /// <summary>
        /// True when the xmi id is an external context reference that exists in the target.
        /// </summary>
        public bool ContainsExistingReferenceForXmiId(string xmiId)
        {
            return GetExistingReference(xmiId) != null;
        }

        /// <summary>
        /// The id in the target of an external context reference, or null.
        /// </summary>
        public object GetExistingReference(string xmiId)
        {
            object id;
            if (xmiId == null)
            {
                return null;
            }

            if (ExternalProjectReferences.TryGetValue(xmiId, out id) && id != null)
            {
                return id;
            }

            return ExternalOrganizationReferences.TryGetValue(xmiId, out id) ? id : null;
        }

        /// <summary>
        /// The external xmi ids that the target lacks and the ones found not resolvable.
        /// </summary>
        public IList<string> GetMissingExternalReferences()
        {
            return ExternalProjectReferences.Where(r => r.Value == null).Select(r => r.Key)
                .Concat(ExternalOrganizationReferences.Where(r => r.Value == null).Select(r => r.Key))
                .Concat(notResolvableXmiIds)
                .Distinct()
                .ToList();
        }
    }
}
