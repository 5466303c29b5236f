/*
 * Checks the rules the partial and organization XMI exports follow when writing entities. A
 * dependency that is later selected is written in full. Each file stream of an entity appears once
 * under the id its reference element carries. A dependency with no parent goes at top level as a
 * stub ahead of the organization. Missing optional references come out as empty attributes or
 * absent children. xUnit builds a new instance for each test, so every test opens its own test
 * database session and sample data in the constructor and closes the session in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using EntitiesExportImportTests.Support;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Xunit;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// The marking and writing rules that the export jobs rest on, beyond what the job tests show.
    /// </summary>
    public class ExportRulesTests : IDisposable
    {
        private readonly RiaSession session = new TestDatabase().OpenSession();
        private readonly SampleData sample;

        public ExportRulesTests()
        {
            sample = SampleData.Create(session);
        }

        public void Dispose()
        {
            session.Dispose();
        }

        [Fact]
        public void ADependencySelectedAfterwards_IsWrittenFullyOnce()
        {
            // The first activity marks its describing document as a dependency before the document itself is selected.
            XmiFile file = ExportPartialProject(sample.Activities[0], sample.Document);

            XElement document = file.Entity(XmiFile.Id(sample.Document));
            // No IsStub attribute means the document was written as a full entity rather than as a
            // stub. Its parent being the project element shows it sits in its own place in the
            // tree.
            Assert.Null(document.Attribute(XmiFile.Xmi + "IsStub"));
            Assert.Equal(XmiFile.Id(sample.Project), (string)document.Parent.Attribute(XmiFile.Xmi + "id"));
            // Single() fails if the document content was written more than once, so this also
            // checks that the stream appears only once.
            Assert.Equal(Convert.ToBase64String(SampleData.DocumentContent), file.FileStreams().Values.Single());
        }

        [Fact]
        public void AnEntityWithSeveralFileStreams_HasEachStreamWrittenOnceUnderItsReferenceId()
        {
            SoftwareProduct product;
            ProductionSnapshotBinary binary;
            ISession nhSession = session.GetNHibernateSession();
            // The whole product, release, snapshot and binary chain is committed together so the
            // export finds it in the database.
            using (ITransaction transaction = nhSession.BeginTransaction())
            {
                product = new SoftwareProduct { Name = "Product", Owner = sample.Project, StereoType = sample.StereoType, Uuid = Guid.NewGuid() };
                Release release = new Release { Name = "Release", SoftwareProduct = product, Uuid = Guid.NewGuid() };
                ProductionSnapshot snapshot = new ProductionSnapshot { Release = release, Uuid = Guid.NewGuid() };
                binary = new ProductionSnapshotBinary
                {
                    ProductionSnapshot = snapshot,
                    ProductImage = Encoding.UTF8.GetBytes("image"),
                    WixClientOutput = Encoding.UTF8.GetBytes("client"),
                    WixServerOutput = Encoding.UTF8.GetBytes("server"),
                    WixWebClientOutput = Encoding.UTF8.GetBytes("web client")
                };
                nhSession.Save(product);
                nhSession.Save(release);
                nhSession.Save(snapshot);
                nhSession.Save(binary);
                transaction.Commit();
            }

            // Clearing the session makes the export load the entities back from the database
            // instead of reusing the objects saved above.
            nhSession.Clear();
            XmiFile file = ExportPartialProject(product);

            // Maps each stream reference element under the binary from its Id attribute to its
            // local name, which is the property the bytes came from. For example, an element named
            // WixClientOutput should point to the base64 of "client".
            Dictionary<string, string> expected = file.Entity("ProductionSnapshotBinary_" + binary.Id).Elements()
                .ToDictionary(element => (string)element.Attribute("Id"), element => element.Name.LocalName);
            Dictionary<string, string> content = new Dictionary<string, string>
            {
                { "ProductImage", "image" }, { "WixClientOutput", "client" }, { "WixServerOutput", "server" }, { "WixWebClientOutput", "web client" }
            };
            Assert.Equal(4, expected.Count);
            // The FileStreams section under the root must hold exactly four entries, one for each
            // property, so no stream is written twice.
            Assert.Equal(4, file.Document.Root.Element("FileStreams").Elements().Count());
            // The id-to-content dictionary must match exactly, which ties each written stream to
            // the reference element that names it.
            Assert.Equal(expected.ToDictionary(stream => stream.Key, stream => Convert.ToBase64String(Encoding.UTF8.GetBytes(content[stream.Value]))), file.FileStreams());
        }

        [Fact]
        public void ADependencyWithoutParent_IsWrittenAtTopLevelBeforeTheOrganization()
        {
            IStereoType stereoType = sample.GiveTheFirstClassAStereoTypeWithoutOwner(session);
            session.GetNHibernateSession().Clear();
            XmiFile file = ExportPartialProject(sample.Classes[0]);

            // Only elements that carry an xmi:id are entities, so other top-level elements are
            // left out of the order check.
            List<XElement> topLevel = file.Document.Root.Elements().Where(element => element.Attribute(XmiFile.Xmi + "id") != null).ToList();
            Assert.Equal(new[] { "IStereoType", "Organization" }, topLevel.Select(element => element.Name.LocalName));
            Assert.Equal("IStereoType_" + stereoType.Id, (string)topLevel[0].Attribute(XmiFile.Xmi + "id"));
            Assert.Equal("true", (string)topLevel[0].Attribute(XmiFile.Xmi + "IsStub"));
            // The class refers to the stub by the same TypeName_Id form that is used as the stub's
            // xmi:id.
            Assert.Equal("IStereoType_" + stereoType.Id, (string)file.Entity(XmiFile.Id(sample.Classes[0])).Attribute("StereoType"));
        }

        [Fact]
        public void EntitiesWithoutTheirOptionalReferences_AreExportedWithWhatTheyHave()
        {
            User userWithoutLogin = new User { Name = "No login", Owner = sample.Organization, StereoType = sample.StereoType, Uuid = Guid.NewGuid() };
            SoftwareProduct product = new SoftwareProduct { Name = "Product", Owner = sample.Project, StereoType = sample.StereoType, Uuid = Guid.NewGuid() };
            Release release = new Release { Name = "Release", SoftwareProduct = product, Uuid = Guid.NewGuid() };
            ProductionSnapshot snapshotWithoutBinary = new ProductionSnapshot { Release = release, Uuid = Guid.NewGuid() };
            ProductionSnapshot snapshotWithImage = new ProductionSnapshot { Release = release, Uuid = Guid.NewGuid() };
            ProductionSnapshotBinary imageOnly = new ProductionSnapshotBinary { ProductionSnapshot = snapshotWithImage, ProductImage = Encoding.UTF8.GetBytes("image") };
            ConfigurableAiAssistantUserPrompts promptsWithoutAssistant = new ConfigurableAiAssistantUserPrompts { ProjectUser = sample.ProjectUser, Uuid = Guid.NewGuid() };
            TestDatabase.Save(session.GetNHibernateSession(), userWithoutLogin, product, release, snapshotWithoutBinary, snapshotWithImage, imageOnly, promptsWithoutAssistant);

            XmiFile file = sample.ExportOrganization(session);

            // Casting a missing attribute to string yields null, which would not equal the empty
            // string, so the attribute must be written and empty.
            Assert.Equal("", (string)file.Entity(XmiFile.Id(userWithoutLogin)).Attribute("DatabaseUser"));
            // A snapshot with no binary gets no binary child element at all.
            Assert.Empty(file.Entity("ProductionSnapshot_" + snapshotWithoutBinary.Id).Elements("ProductionSnapshotBinary"));
            // A binary with only ProductImage set still writes that one stream, and its reference
            // id finds the content.
            XElement imageReference = file.Entity("ProductionSnapshotBinary_" + imageOnly.Id).Elements().Single(element => element.Name.LocalName == "ProductImage");
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("image")), file.FileStreams()[(string)imageReference.Attribute("Id")]);
            Assert.Equal("", (string)file.Entity("ConfigurableAiAssistantUserPrompts_" + promptsWithoutAssistant.Id).Attribute("ConfigurableAiAssistant"));
        }

        /// <summary>
        /// Selects the given entities by id and runtime type within the sample project and
        /// organization. ToDictionary throws if two selected entities share an Id.
        /// </summary>
        private XmiFile ExportPartialProject(params IElement[] selection)
        {
            XmiExportInfo info = new XmiExportInfo(sample.Project.Id, sample.Organization.Id, ExportContextKind.Project,
                selection.ToDictionary(element => (object)element.Id, element => element.GetType()));
            return XmiFile.Write(stream => new EntitiesExportImport().ExportPartialProjectAsXmi(session, info, stream, false, 0));
        }
    }
}
