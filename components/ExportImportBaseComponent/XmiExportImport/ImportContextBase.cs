using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Models;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Pattern;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// State of one import: its settings, the importers registered per entity type, the xmi id to
    /// entity mappings, the elements waiting for a required reference (dependent unsaved entities),
    /// the reference attributes waiting for their target (missing reference attributes), and the
    /// conflicts the difference pass collects.
    /// </summary>
    public abstract class ImportContextBase : IExportImportContext
    {
        /// <summary>
        /// The elements the engine read into memory, by the readers it handed to the importers, so
        /// that a parked element can be replayed from the reader an importer passes on.
        /// </summary>
        private static readonly ConditionalWeakTable<XmlReader, XElement> BufferedElements = new ConditionalWeakTable<XmlReader, XElement>();

        private readonly IDictionary<Type, IEntityImport> importers = new Dictionary<Type, IEntityImport>();
        private readonly HashSet<long> contextProjectOrOrganizationIds = new HashSet<long>();
        private readonly IDictionary<string, HashSet<string>> referencePropertyXmiIds = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// Parked elements by the xmi id of the required reference they wait for.
        /// </summary>
        private readonly IDictionary<string, List<DependentUnsavedEntityInformation>> dependentUnsavedEntities = new Dictionary<string, List<DependentUnsavedEntityInformation>>();

        /// <summary>
        /// Reference attributes of saved entities by the xmi id of the entity they wait for.
        /// </summary>
        private readonly IDictionary<string, List<MissingReferenceAttributeInformation>> missingReferenceAttributes = new Dictionary<string, List<MissingReferenceAttributeInformation>>();

        /// <summary>
        /// For each parked element (xmi id), the xmi ids it waits for.
        /// </summary>
        private readonly IDictionary<string, HashSet<string>> parkedElements = new Dictionary<string, HashSet<string>>();

        private string initializedFor;

        protected ImportContextBase()
        {
            ImportInformation = new ImportInformation();
            FileStreamInformation = new FileStreamInformation();
            ImportProgress = new ImportProgress();
            XmiIdToEntityIdMapping = new XmiIdToEntityIdMapping();
            XmiIdToEntityIdMapping.PassStarting += ImportInformation.ClearChildEntities;
            XmiIdToNewEntityMapping = new Dictionary<string, object>();
            MergeXmiIdToEntityIdMapping = new Dictionary<string, object>();
            ImportedTopLevelEntities = new List<EntityIdentifier>();
            NewEntityIds = new HashSet<long>();
            EntitiesToMerge = new List<ConflictInformation>();
            MovedEntities = new List<EntityIdentifier>();
            ExternalContextEntities = new ExternalContextEntities();
            ExternalEntityXmiConflicts = new List<string>();
            XmiFileProjects = new Dictionary<string, ProjectExportInfo>();
            XmiFileOrganizations = new Dictionary<string, OrganizationExportInfo>();
            VariantOriginalParentEntities = new List<Guid>();
            OriginalVariantEntityToOwnerMapping = new Dictionary<string, object>();
            VariantSourceToTargetOwnerPair = new Dictionary<string, KeyValuePair<object, object>>();
            RootVariantsHierarchicalKeys = new List<string>();
            PatternContextXmiIds = new HashSet<string>();
            EntityIdToSourceEntityInfoMapping = new Dictionary<string, XmiEntityInfo>();
        }

        public ImportConfiguration Configuration { get; set; }

        public ISession NHibernateSession { get; set; }

        public RiaSession RiaSession { get; set; }

        public XmlEnumConvertBase XmlEnumConvert { get; set; }

        /// <summary>
        /// The uuid of the project (or organization) imported into; Guid.Empty when a new one is created.
        /// </summary>
        public Guid TargetProjectUuid { get; set; }

        /// <summary>
        /// The replication point a merge compares the target against (null: the target counts as unchanged).
        /// </summary>
        public ReplicationPointInformation MergeReplicationPoint { get; set; }

        public ImportInformation ImportInformation { get; private set; }

        public FileStreamInformation FileStreamInformation { get; private set; }

        public ImportProgress ImportProgress { get; private set; }

        /// <summary>
        /// The entity each xmi id of the file was imported as.
        /// </summary>
        public XmiIdToEntityIdMapping XmiIdToEntityIdMapping { get; private set; }

        /// <summary>
        /// The entities created by this import by xmi id.
        /// </summary>
        public IDictionary<string, object> XmiIdToNewEntityMapping { get; private set; }

        /// <summary>
        /// Entity ids that elements of the file are merged into regardless of their uuid (for
        /// example the file's project onto the target project), by xmi id.
        /// </summary>
        public IDictionary<string, object> MergeXmiIdToEntityIdMapping { get; private set; }

        /// <summary>
        /// The entities imported from top-level elements (without a parent element).
        /// </summary>
        public IList<EntityIdentifier> ImportedTopLevelEntities { get; private set; }

        /// <summary>
        /// The ids of the entities created by this import.
        /// </summary>
        public ISet<long> NewEntityIds { get; private set; }

        /// <summary>
        /// The conflicts the difference pass collected; a following update reads the caller's decisions from them.
        /// </summary>
        public IList<ConflictInformation> EntitiesToMerge { get; private set; }

        /// <summary>
        /// Existing entities that the import put under another parent.
        /// </summary>
        public IList<EntityIdentifier> MovedEntities { get; private set; }

        /// <summary>
        /// References into projects and organizations outside the file.
        /// </summary>
        public ExternalContextEntities ExternalContextEntities { get; private set; }

        /// <summary>
        /// External project references of the file: xmi id to the id of the project in the target (null when missing).
        /// </summary>
        public IDictionary<string, object> ExternalProjectReferences
        {
            get { return ExternalContextEntities.ExternalProjectReferences; }
        }

        /// <summary>
        /// External organization references of the file: xmi id to the id in the target (null when missing).
        /// </summary>
        public IDictionary<string, object> ExternalOrganizationReferences
        {
            get { return ExternalContextEntities.ExternalOrganizationReferences; }
        }

        /// <summary>
        /// Xmi ids of elements that the check pass could not take because of missing external references.
        /// </summary>
        public IList<string> ExternalEntityXmiConflicts { get; private set; }

        public IDictionary<string, ProjectExportInfo> XmiFileProjects { get; private set; }

        public IDictionary<string, OrganizationExportInfo> XmiFileOrganizations { get; private set; }

        /// <summary>
        /// True once the export infos of the file were read.
        /// </summary>
        public bool XmiFileContextsInitialized { get; set; }

        /// <summary>
        /// Counts the merge passes over one file.
        /// </summary>
        public int CurrentImportIteration { get; set; }

        /// <summary>
        /// Uuids of the original's parents when a variant is created or merged.
        /// </summary>
        public IList<Guid> VariantOriginalParentEntities { get; set; }

        /// <summary>
        /// New owner per original: key is the uuid (or xmi id) of the original element, value its new owner entity.
        /// </summary>
        public IDictionary<string, object> OriginalVariantEntityToOwnerMapping { get; set; }

        /// <summary>
        /// New name per original (uuid or xmi id) when a variant is created.
        /// </summary>
        public IDictionary<string, string> VariantOriginalEntityToNameMapping { get; set; }

        /// <summary>
        /// Called with a variant entity and its original's uuid before the entity is saved.
        /// </summary>
        public Action<object, string> VariantEntitySaveAction { get; set; }

        /// <summary>
        /// Original and target information per variant key (see VariantEntityInformation).
        /// </summary>
        public IDictionary<string, KeyValuePair<object, object>> VariantSourceToTargetOwnerPair { get; set; }

        /// <summary>
        /// Hierarchical ids of the variant roots of a variant merge.
        /// </summary>
        public IList<string> RootVariantsHierarchicalKeys { get; private set; }

        public Guid PatternUuid { get; set; }

        public IList<Guid> SubPatternUuids { get; set; }

        public IList<Guid> PatternContextUuids { get; set; }

        /// <summary>
        /// Xmi ids of the pattern's context elements.
        /// </summary>
        public ICollection<string> PatternContextXmiIds { get; set; }

        public IDictionary<string, PlaceholderTarget> PatternPlaceholderToEntityMap { get; set; }

        /// <summary>
        /// New owner per pattern boundary element (uuid or xmi id).
        /// </summary>
        public IDictionary<string, object> PatternBoundaryEntityToOwnerMapping { get; set; }

        /// <summary>
        /// New name per pattern boundary element (uuid or xmi id).
        /// </summary>
        public IDictionary<string, string> PatternBoundaryEntityToNameMapping { get; set; }

        /// <summary>
        /// Called with a pattern boundary entity and its uuid before the entity is saved.
        /// </summary>
        public Action<object, string> PatternEntitySaveAction { get; set; }

        /// <summary>
        /// The source element (xmi id) of each entity created by the import, by entity id.
        /// </summary>
        public IDictionary<string, XmiEntityInfo> EntityIdToSourceEntityInfoMapping { get; private set; }

        /// <summary>
        /// The element a docking pattern extends, and its owner.
        /// </summary>
        public EntityIdentifier EntityToExtendIdentifier { get; set; }

        public EntityIdentifier EntityToExtendOwnerIdentifier { get; set; }

        /// <summary>
        /// The importer for an entity name ("Activity").
        /// </summary>
        public abstract IEntityImport GetImporterInstanceByName(string name);

        /// <summary>
        /// The importer for an entity type (a proxy or subclass without importer gives its nearest base's).
        /// </summary>
        public IEntityImport GetImporterInstance(Type type)
        {
            for (var current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                IEntityImport importer;
                if (importers.TryGetValue(current, out importer))
                {
                    return importer;
                }
            }

            return GetImporterInstanceByName(type.Name);
        }

        /// <summary>
        /// Registers an importer for its entity type (called by EntityImportBase.RegisterContext).
        /// </summary>
        public void RegisterImporter(Type entityType, IEntityImport importer)
        {
            importers[entityType] = importer;
        }

        /// <summary>
        /// Handler that the context wires to every importer's EntityImported event: counts the progress.
        /// </summary>
        protected virtual void OnEntityImported(object sender, EntityImportedEventArgs e)
        {
            ImportProgress.EntityImported();
        }

        /// <summary>
        /// True in the difference pass: entities are compared with the file and conflicts are
        /// collected in EntitiesToMerge; nothing is written.
        /// </summary>
        public bool IsImportInCheckMode()
        {
            return Configuration != null
                   && Configuration.ConflictResolutionMode == ConflictResolutionMode.Checks
                   && (Configuration.ImportMode == ImportMode.Variant || Configuration.ImportMode == ImportMode.Original);
        }

        /// <summary>
        /// True when a merge works in an organization.
        /// </summary>
        public bool IsMergeInOrganization()
        {
            return Configuration != null && Configuration.MergeContext == VariantMergeContext.Organization;
        }

        /// <summary>
        /// Adds a project or organization to the context the import works in.
        /// </summary>
        public void AddContextProjectOrOrganization(long id)
        {
            contextProjectOrOrganizationIds.Add(id);
        }

        public bool ContainsProjectOrOrganization(long id)
        {
            return contextProjectOrOrganizationIds.Contains(id);
        }

        /// <summary>
        /// Records that an element's reference property points at an xmi id.
        /// </summary>
        public void AddReferencePropertyToXmiId(string propertyName, string xmiId)
        {
            if (xmiId == null)
            {
                return;
            }

            referencePropertyXmiIds.GetOrAdd(propertyName, () => new HashSet<string>()).Add(xmiId);
        }

        /// <summary>
        /// True when a reference property was recorded as pointing at the xmi id.
        /// </summary>
        public bool ContainsXmiIdForReferenceProperty(string propertyName, string xmiId)
        {
            HashSet<string> xmiIds;
            return xmiId != null && referencePropertyXmiIds.TryGetValue(propertyName, out xmiIds) && xmiIds.Contains(xmiId);
        }

        /// <summary>
        /// Parks an element whose required reference (referencedOldId) is not imported yet; it is
        /// created (or merged) again from its XML when an element with that xmi id is imported.
        /// </summary>
        /// <param name="referencedOldId">The xmi id of the missing reference target.</param>
        /// <param name="oldId">The xmi id of the parked element.</param>
        /// <param name="parentEntity">The parent the element is created under (null for top-level).</param>
        /// <param name="parentChildPropertyName">The group of the parent the element belongs to.</param>
        /// <param name="elementImportMode">The mode the element is imported with.</param>
        /// <param name="xmlReader">The reader the engine handed to the importer for this element.</param>
        public void AddDependentUnsavedEntity(string referencedOldId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, ElementImportMode elementImportMode, XmlReader xmlReader)
        {
            if (referencedOldId == null || oldId == null)
            {
                return;
            }

            var dependents = dependentUnsavedEntities.GetOrAdd(referencedOldId, () => new List<DependentUnsavedEntityInformation>());

            if (dependents.Any(d => d.DependentEntityXmiId == oldId))
            {
                return;
            }

            var element = GetBufferedElement(xmlReader);
            if (element == null)
            {
                throw new ImportException($"Element '{oldId}' cannot be parked: its reader is not one the import handed out.");
            }

            dependents.Add(new DependentUnsavedEntityInformation(oldId, parentEntity, parentChildPropertyName, element, CurrentElementTargetEntityId));
            parkedElements.GetOrAdd(oldId, () => new HashSet<string>()).Add(referencedOldId);
        }

        /// <summary>
        /// Removes a parked element's registration for a reference that is resolved now.
        /// </summary>
        public void RemoveDependentUnsavedEntityIfExists(string referencedOldId, string oldId, EntityIdentifier parentEntity, XmlReader xmlReader)
        {
            List<DependentUnsavedEntityInformation> dependents;
            if (referencedOldId == null || !dependentUnsavedEntities.TryGetValue(referencedOldId, out dependents))
            {
                return;
            }

            dependents.RemoveAll(d => d.DependentEntityXmiId == oldId);
            if (dependents.Count == 0)
            {
                dependentUnsavedEntities.Remove(referencedOldId);
            }

            Unpark(oldId, referencedOldId);
        }

        private void Unpark(string oldId, string referencedOldId)
        {
            HashSet<string> waitsFor;
            if (oldId != null && parkedElements.TryGetValue(oldId, out waitsFor))
            {
                waitsFor.Remove(referencedOldId);
                if (waitsFor.Count == 0)
                {
                    parkedElements.Remove(oldId);
                }
            }
        }

        /// <summary>
        /// Takes back the registrations of an element parked only for references to elements of its
        /// own subtree: those are imported with its children, so it is created first and its required
        /// references are set after its children. False (nothing changed) when it waits for another element.
        /// </summary>
        internal bool UnparkForOwnSubtree(string oldId, XElement element)
        {
            HashSet<string> waitsFor;
            if (oldId == null || !parkedElements.TryGetValue(oldId, out waitsFor))
            {
                return false;
            }

            var subtreeXmiIds = new HashSet<string>(element.Descendants().Select(d => XmiElement.GetXmiAttribute(d, "id")).Where(id => id != null));
            if (!waitsFor.All(subtreeXmiIds.Contains))
            {
                return false;
            }

            foreach (var referencedOldId in waitsFor.ToList())
            {
                RemoveDependentUnsavedEntityIfExists(referencedOldId, oldId, null, null);
            }

            return true;
        }

        /// <summary>
        /// True while the element with the xmi id is parked for some reference.
        /// </summary>
        public bool HasDependentUnsavedEntity(string oldId)
        {
            return oldId != null && parkedElements.ContainsKey(oldId);
        }

        /// <summary>
        /// Takes the elements parked for a reference out of the registry and returns them (they
        /// are given up: replayed by the engine or reported as not created).
        /// </summary>
        public IList<DependentUnsavedEntityInformation> GetDependentUnsavedEntities(string referencedOldId)
        {
            List<DependentUnsavedEntityInformation> dependents;
            if (referencedOldId == null || !dependentUnsavedEntities.TryGetValue(referencedOldId, out dependents))
            {
                return new List<DependentUnsavedEntityInformation>();
            }

            dependentUnsavedEntities.Remove(referencedOldId);
            foreach (var dependent in dependents)
            {
                Unpark(dependent.DependentEntityXmiId, referencedOldId);
            }

            return dependents;
        }

        /// <summary>
        /// Records an optional reference of a saved entity whose target (referenceOldId) is not
        /// imported yet; it is set when the target is imported.
        /// </summary>
        public void AddMissingReferenceAttribute(string referenceOldId, object entity, string oldId, string attributeName)
        {
            if (referenceOldId == null || entity == null)
            {
                return;
            }

            var attributes = missingReferenceAttributes.GetOrAdd(referenceOldId, () => new List<MissingReferenceAttributeInformation>());

            if (attributes.Any(a => a.DependentEntityXmiId == oldId && a.DependentEntityAttributeName == attributeName))
            {
                return;
            }

            attributes.Add(new MissingReferenceAttributeInformation(referenceOldId, oldId, attributeName, EntityIdentifier.CreateFromEntity(entity, this)));
        }

        /// <summary>
        /// Takes the reference attributes waiting for an xmi id out of the registry and returns them.
        /// </summary>
        public IList<MissingReferenceAttributeInformation> GetMissingReferenceAttributes(string referenceOldId)
        {
            List<MissingReferenceAttributeInformation> attributes;
            if (referenceOldId == null || !missingReferenceAttributes.TryGetValue(referenceOldId, out attributes))
            {
                return new List<MissingReferenceAttributeInformation>();
            }

            missingReferenceAttributes.Remove(referenceOldId);
            return attributes;
        }

        /// <summary>
        /// The xmi ids that parked elements or reference attributes still wait for.
        /// </summary>
        public IEnumerable<string> GetMissingReferenceXmiIds()
        {
            return dependentUnsavedEntities.Keys.Union(missingReferenceAttributes.Keys).ToList();
        }

        /// <summary>
        /// True while parked elements or reference attributes wait for an xmi id.
        /// </summary>
        public bool HasLeftoverReferences()
        {
            return dependentUnsavedEntities.Count > 0 || missingReferenceAttributes.Count > 0;
        }

        /// <summary>
        /// Fails when parked elements or reference attributes still wait for an element the file did not hold.
        /// </summary>
        public void EnsureNoLeftoverReferences()
        {
            if (!HasLeftoverReferences())
            {
                return;
            }

            var entities = dependentUnsavedEntities.SelectMany(d => d.Value.Select(v => $"element '{v.DependentEntityXmiId}' (needs '{d.Key}')"));
            var attributes = missingReferenceAttributes.SelectMany(m => m.Value.Select(v => $"reference '{v.DependentEntityAttributeName}' of '{v.DependentEntityXmiId}' (needs '{m.Key}')"));
            throw new ImportException("Unresolved references: " + string.Join(", ", entities.Concat(attributes)));
        }

        /// <summary>
        /// Forgets the parked elements and waiting reference attributes (before another pass over the file).
        /// </summary>
        public void ClearUnsavedEntitiesDictionary()
        {
            dependentUnsavedEntities.Clear();
            missingReferenceAttributes.Clear();
            parkedElements.Clear();
        }

        /// <summary>
        /// The entity the element being imported is merged into (null while one is created); kept
        /// with a parked element so that its replay merges again.
        /// </summary>
        internal object CurrentElementTargetEntityId { get; set; }

        /// <summary>
        /// Makes the XML an importer is handed findable from its reader (for parking).
        /// </summary>
        internal static void RegisterBufferedElement(XmlReader reader, XElement element)
        {
            BufferedElements.AddOrUpdate(reader, element);
        }

        /// <summary>
        /// The element behind a reader the engine handed out, or null.
        /// </summary>
        internal static XElement GetBufferedElement(XmlReader reader)
        {
            XElement element;
            return reader != null && BufferedElements.TryGetValue(reader, out element) ? element : null;
        }

        /// <summary>
        /// Runs the importers' Initialize once per configuration (mode, conflict resolution and type).
        /// </summary>
        internal void EnsureImportersInitialized()
        {
            if (Configuration == null)
            {
                return;
            }

            var stamp = $"{Configuration.GetHashCode()}|{Configuration.ImportMode}|{Configuration.ConflictResolutionMode}|{Configuration.ImportType}";
            if (stamp == initializedFor)
            {
                return;
            }

            initializedFor = stamp;
            foreach (var importer in importers.Values.Distinct().ToList())
            {
                importer.Initialize(this);
            }
        }
    }
}
