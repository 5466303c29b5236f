/*
 * Exercises EntitiesExportImport's pattern and variant jobs. Each test builds sample data, then
 * ExportPattern writes a partial export rooted at the first package into a temporary file. The
 * test reopens that file and applies it with ApplyCreatingPattern, ApplyDockingPattern or
 * ApplyCreateVariant, then flushes, clears and reads elements by owner to check names, identities
 * and references. Dispose closes the session and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EntitiesExportImportTests.Support;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Pattern;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Xunit;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// The pattern and variant jobs through EntitiesExportImport. The pattern (or the original of the variant) is
    /// the sample's first package with its two classes, exported as a partial project, as the server exports it
    /// before it applies it to a project.
    /// </summary>
    public class PatternJobTests : IDisposable
    {
        private readonly RiaSession session = new TestDatabase().OpenSession();
        private readonly ISession nhSession;
        private readonly SampleData sample;
        private readonly EntitiesExportImport job = new EntitiesExportImport();
        /// <summary>
        /// GetTempFileName creates an empty file when the instance is constructed. ExportPattern
        /// overwrites it with File.Create, and Dispose deletes it.
        /// </summary>
        private readonly string file = Path.GetTempFileName();

        public PatternJobTests()
        {
            sample = SampleData.Create(session);
            nhSession = session.GetNHibernateSession();
        }

        public void Dispose()
        {
            session.Dispose();
            File.Delete(file);
        }

        [Fact]
        public void ApplyCreatingPattern_CopiesThePatternUnderTheMappedOwnerWithNewIdentities()
        {
            // the copy of an element: the class left out by the duplication info is not copied; references inside
            // the pattern point to the copies, references out of it to the existing elements
            SetReference(sample.Packages[0], sample.Classes[0]);
            // Package 1 refers to class 1.1 inside the pattern, while class 1.1 refers to activity
            // 1 outside it.
            SetReference(sample.Classes[0], sample.Activities[0]);
            EntityDuplicationExportInfo duplication = new EntityDuplicationExportInfo();
            // Class 1.2 is excluded, so the copied package should hold class 1.1 alone.
            duplication.AddElementToIgnore(sample.Classes[1].Id);
            ExportPattern(duplication);
            IPackage owner = nhSession.Get<IPackage>(sample.Packages[1].Id);
            // The pattern package's uuid string keys both the owner mapping and the name mapping,
            // and the save callback receives it too.
            string package = sample.Packages[0].Uuid.ToString();
            // The callback records each (entity, uuid key) pair the job reports as saved.
            List<(object, string)> saved = new List<(object, string)>();

            using (FileStream stream = File.OpenRead(file))
            {
                job.ApplyCreatingPattern(stream, sample.Organization.Id, sample.Project.Id, session, Guid.NewGuid(), new List<Guid>(),
                    new Dictionary<string, object> { { package, owner } }, new Dictionary<string, string> { { package, "Package 1 copy" } },
                    new Dictionary<string, PlaceholderTarget>(), (entity, uuid) => saved.Add((entity, uuid)), true, duplication);
            }

            // The flush sends the job's pending writes to the database, and the clear makes the
            // queries below read them back.
            nhSession.Flush();
            nhSession.Clear();
            // Package 2 had only classes, so the single package under it must be the copy.
            IPackage copy = Children(sample.Packages[1]).OfType<IPackage>().Single();
            IClass copiedClass = (IClass)Children(copy).Single();
            // The name comes from the name mapping, while the technical name is carried over from
            // the original package.
            Assert.Equal(("Package 1 copy", "package1"), (copy.Name, copy.TechnicalName));
            Assert.Equal(("Class 1.1", "C11"), (copiedClass.Name, copiedClass.ClassKey));
            AssertNewIdentity(copy, sample.Packages[0]);
            AssertNewIdentity(copiedClass, sample.Classes[0]);
            // The reference inside the pattern now targets the copied class rather than class 1.1.
            Assert.Equal(copiedClass.Id, copy.ReferencedElement.Id);
            // The reference out of the pattern still targets the existing activity 1.
            Assert.Equal(sample.Activities[0].Id, copiedClass.ReferencedElement.Id);
            // The callback fired once, for the copied package, with the pattern package's uuid
            // key.
            Assert.Equal(copy.Id, ((IElement)saved.Single().Item1).Id);
            Assert.Equal(package, saved.Single().Item2);
            Assert.Equal(new[] { "Class 2.1", "Class 2.2", "Package 1 copy" }, Names(Children(sample.Packages[1])));
            // Applying the pattern left the source package and its children unchanged.
            Assert.Equal(new[] { "Class 1.1", "Class 1.2" }, Names(Children(sample.Packages[0])));
        }

        [Fact]
        public void ApplyDockingPattern_AddsThePatternToTheExtendedElementInPlaceOfItsContext()
        {
            // the package is the pattern's context, the element that the pattern extends; a class of the pattern refers to it
            SetReference(sample.Classes[0], sample.Packages[0]);
            // No duplication info is given, so both classes of the package are part of the
            // pattern.
            ExportPattern(null);
            IPackage extended = nhSession.Get<IPackage>(sample.Packages[1].Id);

            using (FileStream stream = File.OpenRead(file))
            {
                // The list holding package 1's uuid names the pattern's context, and package 2 is
                // the element it extends.
                job.ApplyDockingPattern(stream, sample.Organization.Id, sample.Project.Id, session, Guid.NewGuid(), new List<Guid> { sample.Packages[0].Uuid }, new List<Guid>(),
                    extended, new Dictionary<string, object>(), null, new Dictionary<string, PlaceholderTarget>(), null);
            }

            nhSession.Flush();
            nhSession.Clear();
            // Package 2 keeps its own name, so the context package was not copied over it.
            Assert.Equal("Package 2", nhSession.Get<IPackage>(sample.Packages[1].Id).Name);
            Assert.Equal(new[] { "Class 1.1", "Class 1.2", "Class 2.1", "Class 2.2" }, Names(Children(sample.Packages[1])));
            IClass docked = (IClass)Children(sample.Packages[1]).Single(element => element.Name == "Class 1.1");
            AssertNewIdentity(docked, sample.Classes[0]);
            // Class 1.1's reference to the context is redirected to the extended package 2.
            Assert.Equal(sample.Packages[1].Id, docked.ReferencedElement.Id);
            Assert.Equal(new[] { "Class 1.1", "Class 1.2" }, Names(Children(sample.Packages[0])));
            // The source class still refers to package 1, so the original was not touched.
            Assert.Equal(sample.Packages[0].Id, nhSession.Get<IClass>(sample.Classes[0].Id).ReferencedElement.Id);
        }

        [Fact]
        public void ApplyCreateVariant_CreatesElementsWhoseOuidPointToTheirOriginals()
        {
            ExportPattern(null);
            IPackage parent = nhSession.Get<IPackage>(sample.Packages[1].Id);

            using (FileStream stream = File.OpenRead(file))
            {
                // The project uuid and the package uuid are passed, and the variant is created
                // under parent package 2.
                job.ApplyCreateVariant(stream, sample.Organization.Id, sample.Project.Id, session, sample.Project.Uuid, sample.Packages[0].Uuid, parent);
            }

            nhSession.Clear();
            IPackage variant = Children(sample.Packages[1]).OfType<IPackage>().Single();
            List<IElement> variants = new List<IElement> { variant };
            // Children are sorted by name so the variant list lines up with originals: package,
            // class 1.1, class 1.2.
            variants.AddRange(Children(variant).OrderBy(element => element.Name));
            IElement[] originals = { sample.Packages[0], sample.Classes[0], sample.Classes[1] };
            // Each variant has its original's name, and its Ouid equals its original's Uuid.
            Assert.Equal(originals.Select(original => (original.Name, original.Uuid)), variants.Select(element => (element.Name, element.Ouid)));
            Assert.DoesNotContain(variants, element => originals.Any(original => original.Uuid == element.Uuid));
            // Every variant has a non-empty uuid, and no two variants share one.
            Assert.Equal(variants.Count, variants.Select(element => element.Uuid).Where(uuid => uuid != Guid.Empty).Distinct().Count());
        }

        [Fact]
        public void PatternAndVariantJobs_RefuseADeletedTarget()
        {
            ExportPattern(null);
            Project project = nhSession.Get<Project>(sample.Project.Id);
            Organization organization = nhSession.Get<Organization>(sample.Organization.Id);
            // Both the project and the organization are marked deleted and flushed, so the jobs
            // see them deleted when they check their targets.
            project.IsDeleted = true;
            organization.IsEntityDeleted = true;
            nhSession.Flush();
            Dictionary<string, object> owners = new Dictionary<string, object> { { sample.Packages[0].Uuid.ToString(), project } };

            using (FileStream stream = File.OpenRead(file))
            {
                // Targeting the project id gives the project message, and targeting the
                // organization id in the next call gives the organization message.
                Assert.Equal("Project doesn't exist anymore.", Assert.Throws<Exception>(() =>
                    job.ApplyCreatingPattern(stream, sample.Organization.Id, sample.Project.Id, session, Guid.NewGuid(), owners)).Message);
                Assert.Equal("Organization doesn't exist anymore.", Assert.Throws<Exception>(() =>
                    job.ApplyCreatingPattern(stream, sample.Organization.Id, sample.Organization.Id, session, Guid.NewGuid(), owners)).Message);
                Assert.Equal("Project doesn't exist anymore.", Assert.Throws<Exception>(() =>
                    job.ApplyDockingPattern(stream, sample.Organization.Id, sample.Project.Id, session, Guid.NewGuid(), new List<Guid>(), new List<Guid>(),
                        project, owners, null, new Dictionary<string, PlaceholderTarget>(), null)).Message);
                // ArgumentException adds the parameter name to its message when one is given, so
                // only the start of the message is compared.
                Assert.StartsWith("Project is null or doesn't exist anymore.", Assert.Throws<ArgumentException>(() =>
                    job.ApplyCreateVariant(stream, sample.Organization.Id, sample.Project.Id, session, sample.Project.Uuid, sample.Packages[0].Uuid, project)).Message);
            }

            nhSession.Clear();
            // The package count is unchanged, so none of the refused calls created anything.
            Assert.Equal(sample.Packages.Count, nhSession.QueryOver<IPackage>().RowCount());
        }

        /// <summary>
        /// Exports the first package (with its classes) as a partial project into the test's file.
        /// </summary>
        private void ExportPattern(EntityDuplicationExportInfo duplication)
        {
            // The export is rooted at package 1's id, and the same duplication info is passed here
            // and again as a named argument.
            XmiExportInfo info = new XmiExportInfo(sample.Project.Id, sample.Organization.Id, ExportContextKind.Project,
                new Dictionary<object, Type> { { sample.Packages[0].Id, typeof(IPackage) } }, duplication);
            using (FileStream stream = File.Create(file))
            {
                job.ExportPartialProjectAsXmi(session, info, stream, false, 0, entityDuplicationExportInfo: duplication);
            }
        }

        private void SetReference(IElement element, IElement referenced)
        {
            // The flush stores the reference, and the clear keeps the next reads from seeing
            // cached instances.
            nhSession.Get<IElement>(element.Id).ReferencedElement = nhSession.Get<IElement>(referenced.Id);
            nhSession.Flush();
            nhSession.Clear();
        }

        private IList<IElement> Children(IElement owner)
        {
            // Only direct children are returned, not the whole subtree under owner.
            return nhSession.QueryOver<IElement>().Where(element => element.Owner.Id == owner.Id).List();
        }

        private static string[] Names(IEnumerable<IElement> elements)
        {
            // Sorting ordinally lets the results compare with fixed arrays regardless of query
            // order.
            return elements.Select(element => element.Name).OrderBy(name => name, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// A copy must differ from its original in both Uuid and Cuid.
        /// </summary>
        private static void AssertNewIdentity(IElement copy, IElement original)
        {
            Assert.NotEqual(original.Uuid, copy.Uuid);
            Assert.NotEqual(original.Cuid, copy.Cuid);
        }
    }
}
