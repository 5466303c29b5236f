using System;
using System.Collections.Generic;
using System.Linq;
using EntitiesExportImportTests.Support;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Xunit;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// The raw SQL of <see cref="EntityExportQueryService"/> on the stand-in, over the IElement hierarchy of one project.
    /// </summary>
    public class EntityExportQueryServiceTests : IDisposable
    {
        private readonly RiaSession riaSession = new TestDatabase().OpenSession();

        public void Dispose()
        {
            riaSession.Dispose();
        }

        [Fact]
        public void QueriesReadTheProjectsHierarchyAndNothingOutsideIt()
        {
            ISession session = riaSession.GetNHibernateSession();
            var organization = new Organization();
            var project = new Project { Owner = organization };
            var package = new IPackage { Owner = project };
            var packageClass = new IClass { Owner = package };
            var projectClass = new IClass { Owner = project };
            var otherProject = new Project { Owner = organization };
            var otherClass = new IClass { Owner = otherProject };
            Save(session, organization, project, package, packageClass, projectClass, otherProject, otherClass,
                new ElementPosition { Element = packageClass }, new ElementPosition { Element = otherClass },
                new IProperty { Parent = package }, new ElementAccess { Element = projectClass });

            IDictionary<long, HashSet<string>> childTypes = EntityExportQueryService.GetOwnerIdToChildEntityTypesInHierarchy(session, project.Id);
            Assert.Equal(new[] { project.Id, package.Id, packageClass.Id, projectClass.Id }.OrderBy(id => id), childTypes.Keys.OrderBy(id => id));
            Assert.Equal(new[] { "IClass", "IPackage" }, childTypes[project.Id].OrderBy(name => name));
            Assert.Equal(new[] { "IClass" }, childTypes[package.Id]);
            Assert.Empty(childTypes[packageClass.Id]);

            Assert.Equal(Flags(project, false, package, false, packageClass, true, projectClass, false),
                EntityExportQueryService.GetElementChildInfoInHierarchy(session, project.Id, "ElementPosition", "ElementID"));
            Assert.Equal(Flags(project, false, package, true, packageClass, false, projectClass, false),
                EntityExportQueryService.GetElementChildInfoInHierarchy(session, project.Id, "IProperty", "ParentID"));
            Assert.Equal(Flags(project, false, package, false, packageClass, false, projectClass, true),
                EntityExportQueryService.GetElementReferenceInfoInHierarchy(session, project.Id, "ElementAccess", "ElementID"));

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
            Save(session, project, otherProject, package, packageClass);

            session.Get<IPackage>(package.Id).Owner = session.Get<Project>(otherProject.Id);
            session.Flush();
            session.Clear();

            Assert.Equal(new[] { project.Id }, EntityExportQueryService.GetOwnerIdToChildEntityTypesInHierarchy(session, project.Id).Keys);
            Assert.Equal(new[] { otherProject.Id, package.Id, packageClass.Id }, EntityExportQueryService.GetOwnerIdToChildEntityTypesInHierarchy(session, otherProject.Id).Keys.OrderBy(id => id));
            Assert.Equal(otherProject.Id + "," + package.Id + "," + packageClass.Id + ",", session.Get<IClass>(packageClass.Id).HierarchicalOwnerId);
        }

        /// <summary>Saves the entities, then empties the session (the queries read what the database holds).</summary>
        private static void Save(ISession session, params object[] entities)
        {
            foreach (object entity in entities)
            {
                session.Save(entity);
            }

            session.Flush();
            session.Clear();
        }

        private static IDictionary<long, bool> Flags(params object[] elementsAndFlags)
        {
            var flags = new Dictionary<long, bool>();
            for (int i = 0; i < elementsAndFlags.Length; i += 2)
            {
                flags.Add(((IElement)elementsAndFlags[i]).Id, (bool)elementsAndFlags[i + 1]);
            }

            return flags;
        }
    }
}
