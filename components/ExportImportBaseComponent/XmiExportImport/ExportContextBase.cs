using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// State of one export: its settings, the exporters registered per entity type, the marked and
    /// written entities (EntityExportInformation) and the recorded file streams.
    /// </summary>
    public abstract class ExportContextBase : IExportImportContext
    {
        private readonly IDictionary<Type, IEntityExporter> exporters = new Dictionary<Type, IEntityExporter>();
        private readonly HashSet<long> contextProjectOrOrganizationIds = new HashSet<long>();
        private readonly HashSet<long> organizationIdsToMarkAsExternal = new HashSet<long>();
        private readonly IDictionary<string, IDictionary<long, bool>> entityPropertyHasItemsLookups = new Dictionary<string, IDictionary<long, bool>>();
        private int exportedEntityCount;
        private int lastPercentageDone = -1;

        protected ExportContextBase()
        {
            EntityExportInformation = new EntityExportInformation(this);
            FileStreamInformation = new FileStreamInformation();
            ExportedOrganizations = new Dictionary<long, object>();
            ExportedProjects = new Dictionary<long, object>();
        }

        /// <summary>
        /// Raised while entities are written, each time the percentage of written entities grows.
        /// </summary>
        public event EventHandler<ExportProgressChangedEventArgs> ExportProgressChanged;

        public XmlEnumConvertBase XmlEnumConvert { get; set; }

        public bool IsFullSystemExport { get; set; }

        public bool AreRevisionsEnabled { get; set; }

        public long ReplicationPointId { get; set; }

        /// <summary>
        /// The XML namespace of the entity elements.
        /// </summary>
        public string EntitiesNamespace { get; set; }

        public RiaSession RiaSession { get; set; }

        public ISession NHibernateSession { get; set; }

        public ExportContextKind ExportContextKind { get; set; }

        public ExportType ExportType { get; set; }

        /// <summary>
        /// The marked entities, their children by group name, and which of them are still to be written.
        /// </summary>
        public EntityExportInformation EntityExportInformation { get; }

        /// <summary>
        /// The file streams registered while entities are written; written at the end of the file.
        /// </summary>
        public FileStreamInformation FileStreamInformation { get; }

        /// <summary>
        /// The organizations of this export by id (filled by the organization exporter).
        /// </summary>
        public IDictionary<long, object> ExportedOrganizations { get; }

        /// <summary>
        /// The projects of this export by id (filled by the project exporter).
        /// </summary>
        public IDictionary<long, object> ExportedProjects { get; }

        /// <summary>
        /// Child entity type names per owner id in the exported hierarchy; null means no restriction.
        /// Declared here (not in the derived context) because exporters read it through ExportContextBase,
        /// like HasEntityPropertyItems.
        /// </summary>
        public IDictionary<long, HashSet<string>> ChildEntityTypeNamesToOwnerId { get; set; }

        /// <summary>
        /// Adds a project or organization to the initial context of the export.
        /// </summary>
        public void AddContextProjectOrOrganization(long id)
        {
            contextProjectOrOrganizationIds.Add(id);
        }

        /// <summary>
        /// Adds projects and organizations to the initial context of the export.
        /// </summary>
        public void AddContextProjectOrOrganizations(IEnumerable<long> ids)
        {
            contextProjectOrOrganizationIds.UnionWith(ids);
        }

        /// <summary>
        /// True when the project or organization belongs to the initial context of the export.
        /// </summary>
        public bool ContainsProjectOrOrganization(long id)
        {
            return contextProjectOrOrganizationIds.Contains(id);
        }

        /// <summary>
        /// Adds organizations whose entities are exported without their parents (listed as external).
        /// </summary>
        public void AddOrganizationIdsToMarkAsExternal(IEnumerable<long> ids)
        {
            if (ids != null)
            {
                organizationIdsToMarkAsExternal.UnionWith(ids);
            }
        }

        public bool ContainsOrganizationIdToMarkAsExternal(long id)
        {
            return organizationIdsToMarkAsExternal.Contains(id);
        }

        /// <summary>
        /// Registers for an entity property ("IElement.Code") which entity ids have items.
        /// </summary>
        public void AddEntityPropertyHasItemsLookup(string entityPropertyName, IDictionary<long, bool> entityIdHasItems)
        {
            entityPropertyHasItemsLookups[entityPropertyName] = entityIdHasItems;
        }

        /// <summary>
        /// False only when a lookup is registered for the property and it says the entity has no items
        /// (an entity the lookup does not know is not restricted, as for ChildEntityTypeNamesToOwnerId).
        /// </summary>
        public bool HasEntityPropertyItems(string entityPropertyName, long entityId)
        {
            IDictionary<long, bool> lookup;
            if (!entityPropertyHasItemsLookups.TryGetValue(entityPropertyName, out lookup) || lookup == null)
            {
                return true;
            }

            bool hasItems;
            return !lookup.TryGetValue(entityId, out hasItems) || hasItems;
        }

        /// <summary>
        /// The exporter for an entity type: the one registered for the type or its nearest base type
        /// (so an NHibernate proxy type finds the exporter of the class it stands for).
        /// </summary>
        public IEntityExporter GetExporterInstance(Type entityType)
        {
            for (var type = entityType; type != null; type = type.BaseType)
            {
                IEntityExporter exporter;
                if (exporters.TryGetValue(type, out exporter))
                {
                    return exporter;
                }
            }

            throw new InvalidOperationException("No exporter registered for entity type " + entityType + ".");
        }

        /// <summary>
        /// Registers the exporter of an entity type (called by the exporter's RegisterContext).
        /// </summary>
        internal void RegisterExporter(Type entityType, IEntityExporter exporter)
        {
            exporters[entityType] = exporter;
        }

        /// <summary>
        /// Handler of the exporters' EntityMarked events; the exporter has recorded the entity in
        /// EntityExportInformation already.
        /// </summary>
        protected virtual void OnEntityMarked(object sender, EntityMarkedEventArgs e)
        {
        }

        /// <summary>
        /// Handler of the exporters' EntityExported events: reports the progress of the writing step.
        /// </summary>
        protected virtual void OnEntityExported(object sender, EntityExportedEventArgs e)
        {
            exportedEntityCount++;
            var markedEntityCount = EntityExportInformation.MarkedEntityCount;
            var percentageDone = markedEntityCount == 0 ? 100 : Math.Min(100, exportedEntityCount * 100 / markedEntityCount);
            if (percentageDone == lastPercentageDone)
            {
                return;
            }

            lastPercentageDone = percentageDone;
            ExportProgressChanged?.Invoke(this, new ExportProgressChangedEventArgs(percentageDone));
        }
    }
}
