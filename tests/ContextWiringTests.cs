using System;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Xunit;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// ExportContext and ImportContext hold one exporter and one importer for every entity type.
    /// </summary>
    public class ContextWiringTests
    {
        [Fact]
        public void EveryEntityTypeHasItsOwnExporterAndImporter()
        {
            var exportContext = new ExportContext();
            var importContext = new ImportContext();
            string[] names = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Support", "entities.txt")).Where(name => name.Length > 0).ToArray();
            Assert.Equal(271, names.Length);
            foreach (string name in names)
            {
                Type entityType = typeof(IElement).Assembly.GetType(typeof(IElement).Namespace + "." + name, true);

                IEntityExporter exporter = exportContext.GetExporterInstance(entityType);
                Assert.Equal(name + "Export", exporter.GetType().Name);
                Assert.Same(exporter, typeof(ExportContext).GetProperty(name + "ExportInstance").GetValue(exportContext));

                IEntityImport importer = importContext.GetImporterInstanceByName(name);
                Assert.Equal(name + "Import", importer.GetType().Name);
                Assert.Same(importer, typeof(ImportContext).GetProperty(name + "ImportInstance").GetValue(importContext));
                Assert.Same(importer, importContext.GetImporterInstance(entityType));
            }
        }
    }
}
