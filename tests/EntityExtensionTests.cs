/*
 * Runs three entity extensions against a fresh test database: the schema number check of
 * XmiImport.AssertSchemaVersion, the ids that GetOrganizationAndProjectIds collects under an
 * organization, and the topmost delete conflicts that GetTopMostEntityDeleteConflicts reports.
 * Each test saves its own entities through TestDatabase.Save and then calls the extension on the
 * NHibernate session behind the RiaSession.
 */
using System;
using System.Linq;
using EntitiesExportImportTests.Support;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Xunit;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// The entity extensions whose rules the jobs rest on: the schema version check of an import, the
    /// organization's context of an export and the delete conflicts of a merge.
    /// </summary>
    public class EntityExtensionTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own session on a new
        /// TestDatabase, and Dispose closes that session after the test.
        /// </summary>
        private readonly RiaSession riaSession = new TestDatabase().OpenSession();

        public void Dispose()
        {
            riaSession.Dispose();
        }

        [Fact]
        public void ImportAcceptsAnOldSchemaOnlyWhenItIsTheDatabasesHighestSchemaNumber()
        {
            ISession session = riaSession.GetNHibernateSession();
            // Clears every stored schema row first, so the two numbers saved next are the only
            // ones and 200 is the highest.
            session.CreateQuery("delete from DatabaseSchema").ExecuteUpdate();
            TestDatabase.Save(session, new DatabaseSchema { SchemaNumber = 200 }, new DatabaseSchema { SchemaNumber = 150 });

            // "200" is the highest stored number, so the call returns. "150" is stored but lower,
            // so the call throws, and the message carries the given number followed by the highest
            // one.
            XmiImport.AssertSchemaVersion(session, "Product", "1.0", "200");
            Exception exception = Assert.ThrowsAny<Exception>(() => XmiImport.AssertSchemaVersion(session, null, null, "150"));
            Assert.Equal("_MESSAGE_|ExportImport_DifferentSchema_Exception|150|200", exception.Message);
        }

        [Fact]
        public void OrganizationContextHoldsItsProjectsAndChildOrganizationsAtEveryDepth()
        {
            ISession session = riaSession.GetNHibernateSession();
            var organization = new Organization();
            var childOrganization = new Organization { Owner = organization };
            var project = new Project { Owner = organization };
            var childProject = new Project { Owner = childOrganization };
            var otherOrganization = new Organization();
            // The packages and the other organization with its project are saved as noise: none of
            // their ids may appear among the expected ids.
            TestDatabase.Save(session, organization, childOrganization, project, childProject, new IPackage { Owner = organization },
                new IPackage { Owner = project }, otherOrganization, new Project { Owner = otherOrganization });

            // Both sides are sorted, so only the set of ids is checked and not the order in which
            // the extension returns them.
            Assert.Equal(new[] { organization.Id, childOrganization.Id, project.Id, childProject.Id }.OrderBy(id => id),
                session.Get<Organization>(organization.Id).GetOrganizationAndProjectIds().OrderBy(id => id));
        }

        [Fact]
        public void DeleteConflictsAreReferencesIntoTheDeletedSubtreesExternalWhenTheReferrerStays()
        {
            ISession session = riaSession.GetNHibernateSession();
            var project = new Project();
            var deleted = new IPackage { Owner = project };
            // deletedClass refers to its own owner. That reference stays inside the deleted
            // subtree, so it never shows up as a conflict.
            var deletedClass = new IClass { Owner = deleted, ReferencedElement = deleted };
            var referrer = new IPackage { Owner = project };
            var referrerClass = new IClass { Owner = referrer, ReferencedElement = deletedClass };
            var referrerProperty = new IProperty { Parent = referrer };
            var propertyReference = new ElementPropertyReference { Property = referrerProperty, ReferencedElement = deleted };
            referrer.AllProperties.Add(referrerProperty);
            referrerProperty.ElementPropertyReferences.Add(propertyReference);
            var access = new ElementAccess { Element = deletedClass };
            var referrerOfReferrer = new IClass { Owner = project, ReferencedElement = referrer };
            TestDatabase.Save(session, project, deleted, deletedClass, referrer, referrerClass, access, referrerOfReferrer);

            // With only deleted removed, three referrers stay and each is reported as external
            // under the topmost deleted id: referrerClass points at deletedClass,
            // propertyReference points at deleted, and access belongs to deletedClass.
            Assert.Equal(Sorted((deleted.Id, referrerClass.Id, true), (deleted.Id, propertyReference.Id, true), (deleted.Id, access.Id, true)),
                Conflicts(session, deleted));
            // When referrer is deleted too, its class and property reference fall inside a deleted
            // subtree. referrer itself becomes a non-external conflict of deleted, and
            // referrerOfReferrer, which stays, becomes an external conflict under referrer.
            Assert.Equal(Sorted((deleted.Id, referrer.Id, false), (deleted.Id, access.Id, true), (referrer.Id, referrerOfReferrer.Id, true)),
                Conflicts(session, deleted, referrer));
        }

        /// <summary>
        /// Sorts the expected tuples by the same keys as Conflicts, so Assert.Equal can compare the
        /// two arrays element by element.
        /// </summary>
        private static (long, long, bool)[] Sorted(params (long, long, bool)[] conflicts)
        {
            return conflicts.OrderBy(c => c.Item1).ThenBy(c => c.Item2).ToArray();
        }

        private static (long, long, bool)[] Conflicts(ISession session, params IElement[] deleted)
        {
            // The deleted elements are passed as a map from id to runtime type. The .Value read
            // assumes that every conflict returned here carries a referencing entity id.
            return session.GetTopMostEntityDeleteConflicts(deleted.ToDictionary(e => e.Id, e => e.GetType()))
                .Select(c => (c.TopMostDeletedEntityId, c.TopMostReferencingEntityId.Value, c.IsExternalConflict))
                .OrderBy(c => c.Item1).ThenBy(c => c.Item2)
                .ToArray();
        }

    }
}
