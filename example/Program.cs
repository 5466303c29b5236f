/*
 * Runs one command-line job against a SQLite database file and exits with 0 on success or 1 on a
 * usage error. Main opens the database and one RiaSession, and Run dispatches on the command word:
 * import goes straight to EntitiesExportImport, create and clone commands go to Create, and every
 * other command is an export into a newly created file. Imports and creations each run in their
 * own NHibernate transaction, committed only when the component call returns. Every path also
 * needs the topmost organization id, which GetTopmostOrganizationId finds by walking owners.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data;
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
  import <input file>     (prints the ids of the elements in the database afterwards)
  create-project <input file> <organization id> <name> <short name>
  create-organization <input file> <owner organization id> <name> <short name>
  clone <input file>";

        public static int Main(string[] args)
        {
            // Every command needs the database file, the command word and at least one further
            // argument; anything shorter prints the usage and returns 1.
            if (args.Length < 3)
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }

            // Existence is taken before EntityDatabase is built, so only a file that was missing
            // gets the schema and its DatabaseSchema row.
            bool isNew = !File.Exists(args[0]);
            using (EntityDatabase database = new EntityDatabase(EntityDatabase.FileConnectionString(args[0])))
            {
                if (isNew)
                {
                    database.CreateSchema();
                }

                using (RiaSession session = database.OpenSession())
                {
                    // The exit code is returned from inside both using blocks, so the session and
                    // then the database are disposed after the command finishes.
                    return Run(session, args[1], args.Skip(2).ToList());
                }
            }
        }

        private static int Run(RiaSession session, string command, IList<string> arguments)
        {
            EntitiesExportImport exportImport = new EntitiesExportImport();
            if (command == "import")
            {
                // The import commits only after CreateDatabaseFromXmiStream returns; if it throws,
                // disposing the uncommitted NHibernate transaction rolls it back.
                using (ITransaction transaction = session.GetNHibernateSession().BeginTransaction())
                using (Stream input = File.OpenRead(arguments[0]))
                {
                    exportImport.CreateDatabaseFromXmiStream(input, session);
                    transaction.Commit();
                }

                Console.WriteLine("Imported " + arguments[0] + ". Elements (id, type, name):");
                // The listing queries IElement polymorphically on the same session after the
                // commit, ordered by Id, so every imported element type appears.
                foreach (IElement element in session.GetNHibernateSession().QueryOver<IElement>().OrderBy(element => element.Id).Asc.List())
                {
                    Console.WriteLine(element.Id + " " + element.GetType().Name + " " + element.Name);
                }

                return 0;
            }

            if (command.StartsWith("create-") || command == "clone")
            {
                return Create(exportImport, session, command, arguments);
            }

            // For the export commands, arguments[0] is the project or organization id and
            // arguments[1] the output file.
            long contextId = long.Parse(arguments[0]);
            object topmostOrganizationId = GetTopmostOrganizationId(session, contextId);
            int externalIndex = arguments.IndexOf("--external");
            // The selection is everything after the output file up to --external. For example, "5
            // out.xmi 7 8 --external 3" gives externalIndex 4, so Skip(2).Take(2) yields 7 and 8.
            // Without --external it takes all the rest, and with only two arguments it is empty.
            List<long> selectedIds = arguments.Skip(2).Take((externalIndex < 0 ? arguments.Count : externalIndex) - 2).Select(long.Parse).ToList();
            // Each selected id maps to the runtime type of its loaded element. A repeated id makes
            // ToDictionary throw, and an id with no element throws when GetType is called on null.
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
                        // Every id after --external is an external organization; without the flag
                        // the list is empty.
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
        /// Creates a project or organization (under the given organization, with the given names) or a clone of the
        /// system from a file, in a transaction.
        /// </summary>
        private static int Create(EntitiesExportImport exportImport, RiaSession session, string command, IList<string> arguments)
        {
            object createdId;
            using (ITransaction transaction = session.GetNHibernateSession().BeginTransaction())
            using (Stream input = File.OpenRead(arguments[0]))
            {
                // clone needs no owner; for the create commands, arguments[1] is the owner
                // organization id and arguments[2] and [3] are the new name and short name.
                Organization owner = command == "clone" ? null : session.Get<Organization>(long.Parse(arguments[1]));
                switch (command)
                {
                    case "create-project":
                        ProjectCreationInfo projectInfo = new ProjectCreationInfo { ProjectName = arguments[2], ProjectShortName = arguments[3], OrganizationUuid = owner.Uuid, TopMostOrganizationId = GetTopmostOrganizationId(session, owner.Id) };
                        // The scan finds the file's project xmi id so that the created project is
                        // mapped to the owner organization; the scan reads from the stream.
                        projectInfo.ProjectToOwnerOrganizationMapping.Add(EntitiesExportImport.ScanXmiForProjectXmiId(input, new XmlReaderSettings(), new ImportContext()), owner);
                        // The scan has consumed the stream, so it is rewound before the real
                        // creation reads the file from its start.
                        input.Seek(0, SeekOrigin.Begin);
                        createdId = exportImport.CreateProjectFromXmiStream(session, input, projectInfo, null);
                        break;
                    case "create-organization":
                        // A file of a sub-organization holds a stub of its topmost organization, which stands for the
                        // target's topmost organization; a file of a topmost organization holds none.
                        EntitiesExportImport.ScanXmiForOrganization(input, true, out XmiFileOrganizationInfo scan);
                        OrganizationCreationInfo organizationInfo = new OrganizationCreationInfo { OrganizationName = arguments[2], OrganizationShortName = arguments[3], TopMostOrganizationId = GetTopmostOrganizationId(session, owner.Id) };
                        // An empty OwnerUuid from the scan gives Guid.Empty as the parent, while a
                        // stub present gives the owner's Uuid.
                        organizationInfo.ParentOrganizationUuid = string.IsNullOrEmpty(scan.OwnerUuid) ? Guid.Empty : owner.Uuid;
                        organizationInfo.OrganizationToOwnerOrganizationMapping.Add(scan.Uuid, owner);
                        createdId = exportImport.CreateOrganizationFromXmiStream(session, input, organizationInfo, null);
                        break;
                    case "clone":
#pragma warning disable CS0618 // obsolete for the server, still one of the component's jobs
                        createdId = exportImport.CloneSystemFromXmiStream(input, session);
#pragma warning restore CS0618
                        break;
                    default:
                        Console.Error.WriteLine(Usage);
                        return 1;
                }

                // The commit comes only after the create or clone call returns, so a failure
                // leaves nothing written.
                transaction.Commit();
            }

            Console.WriteLine("Created " + createdId);
            return 0;
        }

        /// <summary>
        /// The id of the organization at the top of the project's or organization's owners.
        /// </summary>
        private static object GetTopmostOrganizationId(RiaSession session, long id)
        {
            // Climbs Owner links until an element has none. For example, a project 12 owned by
            // organization 4, which is owned by organization 1, gives 1, while a topmost
            // organization gives its own id.
            IElement element = session.Get<IElement>(id);
            while (element.Owner != null)
            {
                element = element.Owner;
            }

            return element.Id;
        }
    }
}
