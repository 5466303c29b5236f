/*
 * Checks, by reflection, that ExportContext and ImportContext are wired for every entity class
 * that the NHibernate mapping holds in the namespace of IElement. For each such class, the
 * exporter and importer must be named after it with Export or Import appended. Each lookup must
 * return the very instance kept in the context's property of the matching name.
 */
using System;
using System.Linq;
using EntitiesExportImportTests.Support;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate.Persister.Entity;
using Xunit;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// ExportContext and ImportContext hold one exporter and one importer for every entity type of the mapping.
    /// </summary>
    public class ContextWiringTests
    {
        [Fact]
        public void EveryEntityTypeHasItsOwnExporterAndImporter()
        {
            var exportContext = new ExportContext();
            var importContext = new ImportContext();
            // Takes the mapped classes from the session factory's persisters and keeps only those
            // in the entity namespace, so mapped classes of other namespaces are not checked.
            Type[] entityTypes = new TestDatabase().Database.SessionFactory.GetAllClassMetadata().Values.OfType<AbstractEntityPersister>()
                .Select(persister => persister.MappedClass).Where(type => type.Namespace == typeof(IElement).Namespace).ToArray();
            foreach (Type entityType in entityTypes)
            {
                string name = entityType.Name;

                IEntityExporter exporter = exportContext.GetExporterInstance(entityType);
                Assert.Equal(name + "Export", exporter.GetType().Name);
                // The property name is built from the class name, so Project gives
                // ProjectExportInstance; if that property is missing, GetProperty returns null and
                // the test fails.
                Assert.Same(exporter, typeof(ExportContext).GetProperty(name + "ExportInstance").GetValue(exportContext));

                IEntityImport importer = importContext.GetImporterInstanceByName(name);
                Assert.Equal(name + "Import", importer.GetType().Name);
                Assert.Same(importer, typeof(ImportContext).GetProperty(name + "ImportInstance").GetValue(importContext));
                // The lookup by type must hand back the same importer as the lookup by name.
                Assert.Same(importer, importContext.GetImporterInstance(entityType));
            }
        }
    }
}
