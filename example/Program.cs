using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Example
{
    /// <summary>
    /// Does the server's part for the XMI export and import: opens the database file (creating it with the schema
    /// when it doesn't exist), opens a session and calls EntitiesExportImport with it.
    /// </summary>
    public static class Program
    {
        private const string Usage = @"usage: Example <database file> <command> ...
  export-organization <organization id> <output file>
  export-project <project id> <output file>
  export-partial-project <project id> <output file> <element id>...
  export-partial-organization <organization id> <output file> <element id>... [--external <organization id>...]
  import <input file>     (prints the ids of the elements in the database afterwards)";

        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }

            bool isNew = !File.Exists(args[0]);
            using (EntityDatabase database = new EntityDatabase(EntityDatabase.FileConnectionString(args[0])))
            {
                if (isNew)
                {
                    database.CreateSchema();
                }

                using (RiaSession session = database.OpenSession())
                {
                    return Run(session, args[1], args.Skip(2).ToList());
                }
            }
        }

        private static int Run(RiaSession session, string command, IList<string> arguments)
        {
            EntitiesExportImport exportImport = new EntitiesExportImport();
            if (command == "import")
            {
                using (ITransaction transaction = session.GetNHibernateSession().BeginTransaction())
                using (Stream input = File.OpenRead(arguments[0]))
                {
                    exportImport.CreateDatabaseFromXmiStream(input, session);
                    transaction.Commit();
                }

                Console.WriteLine("Imported " + arguments[0] + ". Elements (id, type, name):");
                foreach (IElement element in session.GetNHibernateSession().QueryOver<IElement>().OrderBy(element => element.Id).Asc.List())
                {
                    Console.WriteLine(element.Id + " " + element.GetType().Name + " " + element.Name);
                }

                return 0;
            }

            long contextId = long.Parse(arguments[0]);
            object topmostOrganizationId = GetTopmostOrganizationId(session, contextId);
            int externalIndex = arguments.IndexOf("--external");
            List<long> selectedIds = arguments.Skip(2).Take((externalIndex < 0 ? arguments.Count : externalIndex) - 2).Select(long.Parse).ToList();
            Dictionary<object, Type> selection = selectedIds.ToDictionary(id => (object)id, id => session.Get<IElement>(id).GetType());
            using (Stream output = File.Create(arguments[1]))
            {
                switch (command)
                {
                    case "export-organization":
                        exportImport.ExportOrganizationAsXmi(session, contextId, topmostOrganizationId, output, false, 0);
                        break;
                    case "export-project":
                        exportImport.ExportProjectAsXmi(session, contextId, topmostOrganizationId, output, false, 0);
                        break;
                    case "export-partial-project":
                        exportImport.ExportPartialProjectAsXmi(session, new XmiExportInfo(contextId, topmostOrganizationId, ExportContextKind.Project, selection), output, false, 0);
                        break;
                    case "export-partial-organization":
                        List<long> externalIds = externalIndex < 0 ? new List<long>() : arguments.Skip(externalIndex + 1).Select(long.Parse).ToList();
                        exportImport.ExportPartialOrganizationAsXmi(session, new XmiExportInfo(contextId, topmostOrganizationId, ExportContextKind.SingleOrganization, selection), output, false, 0, externalIds, ExportType.FileExport);
                        break;
                    default:
                        Console.Error.WriteLine(Usage);
                        return 1;
                }
            }

            Console.WriteLine("Wrote " + arguments[1]);
            return 0;
        }

        /// <summary>
        /// The id of the organization at the top of the project's or organization's owners.
        /// </summary>
        private static object GetTopmostOrganizationId(RiaSession session, long id)
        {
            IElement element = session.Get<IElement>(id);
            while (element.Owner != null)
            {
                element = element.Owner;
            }

            return element.Id;
        }
    }
}
