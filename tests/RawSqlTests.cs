/*
 * Checks the raw queries of EntityExportQueryService and the delete check of a difference pass
 * against the test database. Two tests save a small owner tree through TestDatabase.Save. They
 * compare the queried maps of owner id to child types, child flags and reference flags, and the
 * owned elements, with expected ids. The third tries a removal on the sample data and reads the
 * element accesses the job's ImportContext collected. Flags builds the expected id-to-flag maps
 * from alternating element and flag arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntitiesExportImportTests.Support;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Xunit;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// src's raw SQL on the stand-in: the hierarchy queries of <see cref="EntityExportQueryService"/> and the element access
    /// query of a delete check (XmiImport).
    /// </summary>
    public class RawSqlTests : IDisposable
    {
        private readonly RiaSession riaSession = new TestDatabase().OpenSession();

        public void Dispose()
        {
            riaSession.Dispose();
        }

        [Fact]
        public void HierarchyQueriesReadTheProjectsElementsAndNothingOutsideIt()
        {
            ISession session = riaSession.GetNHibernateSession();
            // The tree is organization, then project, then package, then class, plus a class owned
            // directly by the project. A second project with its own class lies outside the
            // queried hierarchy.
            var organization = new Organization();
            var project = new Project { Owner = organization };
            var package = new IPackage { Owner = project };
            var packageClass = new IClass { Owner = package };
            var projectClass = new IClass { Owner = project };
            var otherProject = new Project { Owner = organization };
            var otherClass = new IClass { Owner = otherProject };
            // ElementPosition is attached to packageClass and to the outside class, IProperty to
            // the package through Parent, and ElementAccess to projectClass.
            TestDatabase.Save(session, organization, project, package, packageClass, projectClass, otherProject, otherClass,
                new ElementPosition { Element = packageClass }, new ElementPosition { Element = otherClass },
                new IProperty { Parent = package }, new ElementAccess { Element = projectClass });

            IDictionary<long, HashSet<string>> childTypes = EntityExportQueryService.GetOwnerIdToChildEntityTypesInHierarchy(session, project.Id);
            // The keys are the project and every element under it; the organization and the other
            // project are excluded.
            Assert.Equal(new[] { project.Id, package.Id, packageClass.Id, projectClass.Id }.OrderBy(id => id), childTypes.Keys.OrderBy(id => id));
            Assert.Equal(new[] { "IClass", "IPackage" }, childTypes[project.Id].OrderBy(name => name));
            Assert.Equal(new[] { "IClass" }, childTypes[package.Id]);
            // A leaf still appears as a key, with an empty set of child types.
            Assert.Empty(childTypes[packageClass.Id]);

            // Only packageClass has an ElementPosition inside the project. The one on the outside
            // class adds no key.
            Assert.Equal(Flags(project, false, package, false, packageClass, true, projectClass, false),
                EntityExportQueryService.GetElementChildInfoInHierarchy(session, project.Id, "ElementPosition", "ElementID"));
            // IProperty links through its ParentID column, so only the package is flagged.
            Assert.Equal(Flags(project, false, package, true, packageClass, false, projectClass, false),
                EntityExportQueryService.GetElementChildInfoInHierarchy(session, project.Id, "IProperty", "ParentID"));
            // The reference query flags projectClass, the element its ElementAccess row refers to.
            Assert.Equal(Flags(project, false, package, false, packageClass, false, projectClass, true),
                EntityExportQueryService.GetElementReferenceInfoInHierarchy(session, project.Id, "ElementAccess", "ElementID"));

            // Only direct children are returned: packageClass sits under the package, not directly
            // under the project.
            Assert.Equal(new[] { package.Id, projectClass.Id }, EntityExportQueryService.GetOwnedElements(session, session.Get<IElement>(project.Id), childTypes).Select(e => e.Id).OrderBy(id => id));
            Assert.Empty(EntityExportQueryService.GetOwnedElements(session, session.Get<IElement>(projectClass.Id), childTypes));
        }

        [Fact]
        public void MovedElementTakesItsSubtreeIntoTheNewOwnersHierarchy()
        {
            ISession session = riaSession.GetNHibernateSession();
            var project = new Project();
            var otherProject = new Project();
            var package = new IPackage { Owner = project };
            var packageClass = new IClass { Owner = package };
            TestDatabase.Save(session, project, otherProject, package, packageClass);

            // Moving the package should carry packageClass into the other project's hierarchy.
            session.Get<IPackage>(package.Id).Owner = session.Get<Project>(otherProject.Id);
            session.Flush();
            session.Clear();

            // After the move, the old project's hierarchy holds only the project itself.
            Assert.Equal(new[] { project.Id }, EntityExportQueryService.GetOwnerIdToChildEntityTypesInHierarchy(session, project.Id).Keys);
            Assert.Equal(new[] { otherProject.Id, package.Id, packageClass.Id }, EntityExportQueryService.GetOwnerIdToChildEntityTypesInHierarchy(session, otherProject.Id).Keys.OrderBy(id => id));
            // HierarchicalOwnerId lists ids from the root down to the element itself, each
            // followed by a comma. For ids 2, 3 and 4 this gives "2,3,4,".
            Assert.Equal(otherProject.Id + "," + package.Id + "," + packageClass.Id + ",", session.Get<IClass>(packageClass.Id).HierarchicalOwnerId);
        }

        [Fact]
        public void DeleteCheckOfARemovedElementFindsTheElementAccessesUnderIt()
        {
            SampleData sample = SampleData.Create(riaSession);
            ISession session = riaSession.GetNHibernateSession();
            // This access lies under package 1 through class 1.2. The second access, on class 2.1,
            // lies outside the package that is removed.
            var accessUnderRemoved = new ElementAccess { Element = session.Get<IClass>(sample.Classes[1].Id), Uuid = Guid.NewGuid() };
            TestDatabase.Save(session, accessUnderRemoved, new ElementAccess { Element = session.Get<IClass>(sample.Classes[2].Id), Uuid = Guid.NewGuid() });
            XmiFile file = sample.ExportProject(riaSession);
            // Removing package 1 from the file makes the difference pass treat it as removed.
            file.Entity(XmiFile.Id(sample.Packages[0])).Remove();
            var job = new EntitiesExportImport();

            List<ConflictInformation> conflicts = job.FindDifferenceFromXmiToProject(file.ToStream(), sample.Organization.Id,
                session.Get<Project>(sample.Project.Id), ImportType.MergeIntoExistingProject, true, riaSession, new List<Guid>(), new Dictionary<string, KeyValuePair<object, object>>(), false, false).ToList();

            // Exactly one removal conflict is expected, and it is for package 1.
            ConflictInformation removed = Assert.Single(conflicts, c => c.ConflictKind == XmiImportConflictKind.ElementRemovedInChildAndDeepCopied);
            Assert.Equal(sample.Packages[0].Id, removed.EntityId);
            Assert.False(removed.IsInvalid);
            // The ImportContext maps the removed package to the accesses found under it: class
            // 1.2's access, not class 2.1's.
            Assert.True(job.ImportContext.TryReferencingElementAccessIdForElement(sample.Packages[0].Id, out HashSet<long> accessIds));
            Assert.Equal(new[] { accessUnderRemoved.Id }, accessIds);
        }

        private static IDictionary<long, bool> Flags(params object[] elementsAndFlags)
        {
            var flags = new Dictionary<long, bool>();
            // The arguments are read in pairs. An odd count makes the last index + 1 throw
            // IndexOutOfRangeException.
            for (int i = 0; i < elementsAndFlags.Length; i += 2)
            {
                // A repeated element id makes Dictionary.Add throw ArgumentException.
                flags.Add(((IElement)elementsAndFlags[i]).Id, (bool)elementsAndFlags[i + 1]);
            }

            return flags;
        }
    }
}
