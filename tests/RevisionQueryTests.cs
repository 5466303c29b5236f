/*
 * Tests the revision lookups that importers and exporters use: the last revision id through the
 * export instances, a revision by its revision point, and the deleted entities gathered when an
 * import instance initializes. Each test saves entities, then revision rows, through
 * TestDatabase.Save, which flushes and clears the session so the queries read the database.
 * PackageRevision builds rows either for a given package or for an invented package placed under
 * an owner.
 */
using System;
using System.Linq;
using EntitiesExportImportTests.Support;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Xunit;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// The revision queries that the importers and exporters use, over a database holding several revisions.
    /// </summary>
    public class RevisionQueryTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance per test, so each test gets a schema created anew and its own
        /// session, which Dispose closes.
        /// </summary>
        private readonly RiaSession riaSession = new TestDatabase().OpenSession();

        public void Dispose()
        {
            riaSession.Dispose();
        }

        [Fact]
        public void LastRevisionIsTheOneAtTheHighestRevisionPointOfTheEntity()
        {
            ISession session = riaSession.GetNHibernateSession();
            var package = new IPackage();
            var otherPackage = new IPackage();
            var packageWithoutRevisions = new IPackage();
            var cost = new ActivityCost();
            TestDatabase.Save(session, package, otherPackage, packageWithoutRevisions, cost);
            // The package's revision points are saved out of order (3, 7, 5), so the expected 7
            // must come from the highest point and not from the last row written; otherPackage's
            // point 9 must not count for package.
            TestDatabase.Save(session, PackageRevision(package, 3, 0), PackageRevision(package, 7, 0), PackageRevision(package, 5, 0), PackageRevision(otherPackage, 9, 0),
                new ActivityCostRevision { ActivityCostId = cost.Id, ActivityCostRevisionPointId = 4 },
                new ActivityCostRevision { ActivityCostId = cost.Id, ActivityCostRevisionPointId = 2 });
            var exportContext = new ExportContext { NHibernateSession = session };

            Assert.Equal(7, exportContext.IPackageExportInstance.GetLastRevisionId(package, exportContext));
            Assert.Equal(4, exportContext.ActivityCostExportInstance.GetLastRevisionId(cost, exportContext));
            // A package with no revision rows gives -1.
            Assert.Equal(-1, exportContext.IPackageExportInstance.GetLastRevisionId(packageWithoutRevisions, exportContext));
            Assert.Equal(5, package.GetRevisionByRevisionPointId(session, 5).IPackageRevisionPointId);
            // Point 9 exists only for otherPackage, so the lookup is bound to the package as well
            // as to the point.
            Assert.Null(package.GetRevisionByRevisionPointId(session, 9));
        }

        [Fact]
        public void DeletedEntitiesAreTheDeletionRevisionsOfTheTypeUnderTheTargetProject()
        {
            ISession session = riaSession.GetNHibernateSession();
            var organization = new Organization { Uuid = Guid.NewGuid() };
            var project = new Project { Owner = organization, Uuid = Guid.NewGuid() };
            var otherProject = new Project { Owner = organization };
            TestDatabase.Save(session, organization, project, otherProject);
            // Of the rows saved below, only this one is a package revision of kind -1 directly
            // under the target project: point 7 has kind 0, point 8 is under otherProject, point 9
            // under the organization, and the class revision is of another type.
            IPackageRevision deleted = PackageRevision(project, 6, -1);
            TestDatabase.Save(session, deleted, PackageRevision(project, 7, 0), PackageRevision(otherProject, 8, -1), PackageRevision(organization, 9, -1),
                new IClassRevision { IElementId = 55, IElementRevisionPointId = 10, RevisionKind = -1, HierarchicalOwnerId = project.HierarchicalOwnerId + "55," });
            var context = new ImportContext
            {
                NHibernateSession = session,
                TargetProjectUuid = project.Uuid,
                Configuration = new ImportConfiguration(false) { ImportMode = ImportMode.Update, ConflictResolutionMode = ConflictResolutionMode.PreferTarget }
            };

            // Initialize fills ImportInformation, whose deleted entities are read next.
            context.IPackageImportInstance.Initialize(context);

            EntityRevisionImportIdentifier identifier = Assert.IsType<EntityRevisionImportIdentifier>(Assert.Single(context.ImportInformation.GetDeletedEntities()));
            // The id is 1006, because PackageRevision gives an owned package the id 1000 plus the
            // revision point.
            Assert.Equal((typeof(IPackage), deleted.IElementId, 6L), (identifier.Type, (long)identifier.Id, identifier.RevisionPointId));

            // With the organization's uuid the count is 3, matching the kind -1 package revisions
            // at points 6, 8 and 9; point 7 (kind 0) and the class revision are left out.
            Assert.Equal(3, IPackageRevisionExtension.GetDeletedEntities(null, session, organization.Uuid).Count());
        }

        /// <summary>A revision of a package at the revision point; with an owner, of a package under that owner.</summary>
        private static IPackageRevision PackageRevision(IElement packageOrOwner, long revisionPointId, int revisionKind)
        {
            // With a package, the row takes that package's id and hierarchical owner id;
            // otherwise, for example PackageRevision(project, 6, -1), the id is 1006 and the
            // hierarchical owner id is the project's followed by "1006,".
            bool isPackage = packageOrOwner is IPackage;
            long packageId = isPackage ? packageOrOwner.Id : 1000 + revisionPointId;
            return new IPackageRevision
            {
                IElementId = packageId,
                IElementRevisionPointId = revisionPointId,
                RevisionKind = revisionKind,
                HierarchicalOwnerId = isPackage ? packageOrOwner.HierarchicalOwnerId : packageOrOwner.HierarchicalOwnerId + packageId + ","
            };
        }

    }
}
