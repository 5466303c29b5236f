using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// One difference between the file and the target that the difference pass found. The caller
    /// decides on it (OverrideTarget, ImportAsStub) and the following update writes accordingly.
    /// </summary>
    public class ConflictInformation
    {
        /// <summary>
        /// The database id of the target entity (null for an element that is new in the file).
        /// </summary>
        public object EntityId { get; set; }

        public Type EntityType { get; set; }

        /// <summary>
        /// The xmi:id of the element in the file (null for an entity the file does not hold).
        /// </summary>
        public string XmiId { get; set; }

        public string Uuid { get; set; }

        public XmiImportConflictKind ConflictKind { get; set; }

        /// <summary>
        /// The ids from the topmost entity down to this one, each followed by a comma.
        /// </summary>
        public string HierarchicalEntityId { get; set; }

        /// <summary>
        /// The parent of the entity in the file or the target.
        /// </summary>
        public EntityImportIdentifier ParentIdentifier { get; set; }

        /// <summary>
        /// The group (collection or property) of the parent the entity belongs to.
        /// </summary>
        public string ParentChildPropertyName { get; set; }

        /// <summary>
        /// True when the entity was changed in the target since the merge replication point.
        /// </summary>
        public bool IsModifiedOnTarget { get; set; }

        /// <summary>
        /// The last revision point of the target entity.
        /// </summary>
        public long LastRevisionId { get; set; }

        /// <summary>
        /// True when the references could not be compared yet (a referenced element was not read)
        /// and are compared again after all elements are read (EvaluateReferencesAndMerge).
        /// </summary>
        public bool ReEvaluateReferences { get; set; }

        /// <summary>
        /// The reference attributes of the element, kept for the repeated comparison.
        /// </summary>
        public Dictionary<string, string> References { get; set; }

        public bool HasAttributeConflict { get; set; }

        public bool HasReferenceConflict { get; set; }

        /// <summary>
        /// True when a file stream of the entity may differ (compared when the FileStreams section is read).
        /// </summary>
        public bool HasFileStreamConflict { get; set; }

        /// <summary>
        /// True when the caller accepts the file's state for this entity.
        /// </summary>
        public bool OverrideTarget { get; set; }

        /// <summary>
        /// True when the entity is imported only as a stub (to resolve references to it).
        /// </summary>
        public bool ImportAsStub { get; set; }

        /// <summary>
        /// True for a deletion whose effect on the context is to be evaluated.
        /// </summary>
        public bool CheckCanDeleteInContext { get; set; }

        public bool HasExternalDeleteConflicts { get; set; }

        public bool HasNotResolvableInternalDeleteConflicts { get; set; }

        public bool HasResolvableInternalDeleteConflicts { get; set; }

        /// <summary>
        /// Ids of the entities that reference a deleted entity and can be resolved inside the import.
        /// </summary>
        public IList<long?> ResolvableInternalConflicts { get; set; }

        public bool IsInvalid { get; set; }

        /// <summary>
        /// Text (or message key) describing the conflict.
        /// </summary>
        public string Description { get; set; }
    }
}
