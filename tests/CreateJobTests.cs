/*
 * Tests the create jobs of EntitiesExportImport on one test database. Each test first exports the
 * sample from the session opened in the constructor, then recreates the schema through
 * EmptyDatabase. This order is needed because recreating the schema discards the sample. Most
 * tests run the job inside Run's committed transaction, read the result through a fresh session
 * and export it again to compare it with the file. Refusal tests change the file's XML before the
 * job reads it. Every session comes from NewSession, which keeps it in a list that Dispose closes
 * after the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EntitiesExportImportTests.Support;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Xunit;
using static EntitiesExportImportTests.Support.XmiFile;

// CloneSystemFromXmiStream is marked obsolete for the server; it is still one of the component's jobs.
#pragma warning disable CS0618

namespace EntitiesExportImportTests
{
    /// <summary>
    /// The create jobs through EntitiesExportImport: the sample is exported, the database emptied, the file's
    /// content created, and the export of what was created holds the file's entities with the same values,
    /// references and file stream contents. A file with a second topmost element or an incompatible schema version is refused.
    /// A reference that stays unresolved (the cost category that the activity costs require, the document that the first
    /// activity is described by) makes the create fail.
    /// </summary>
    public class CreateJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for every test, so each test gets its own
        /// TestDatabase and sample, and Dispose runs after it.
        /// </summary>
        private readonly TestDatabase database = new TestDatabase();
        private readonly List<RiaSession> sessions = new List<RiaSession>();
        /// <summary>
        /// The source session: the sample is saved and exported through it before the schema is
        /// recreated.
        /// </summary>
        private readonly RiaSession session;
        private readonly SampleData sample;

        public CreateJobTests()
        {
            session = NewSession();
            sample = SampleData.Create(session);
        }

        public void Dispose()
        {
            // Closes every session opened through NewSession, including the target sessions handed
            // to the jobs.
            sessions.ForEach(openSession => openSession.Dispose());
        }

        [Fact]
        public void CreateProjectFromXmiStream_CreatesTheFilesProjectInTheOrganizationWithTheGivenNames()
        {
            XmiFile file = sample.ExportProject(session);
            RiaSession target = EmptyDatabase();
            ProjectCreationInfo info = NewProjectInfo(target, out Organization organization);
            EntitiesExportImport job = new EntitiesExportImport();

            // The stream wraps the exported bytes, so the job reads exactly what ExportProject
            // wrote from the sample.
            object projectId = Run(target, () => job.CreateProjectFromXmiStream(target, new MemoryStream(file.Content), info, null));

            // Read through a new session so that the values come from the database and not from
            // the target session that the job filled.
            Project project = NewSession().Get<Project>(projectId);
            // The tuple checks the names given in the info and that the owner is the target
            // organization.
            Assert.Equal(("Copy", "CPY", organization.Id), (project.Name, project.ShortName, project.Owner.Id));
            XmiFile copy = XmiFile.Write(stream => new EntitiesExportImport().ExportProjectAsXmi(NewSession(), projectId, organization.Id, stream, false, 0));
            // Name and ShortName are the values the info changed, already checked above. The
            // ImportContext is handed over so that the file's entities can be paired with the
            // created ones.
            CreatedContent.AssertSame(file, Id(sample.Project), copy, job.ImportContext, "Name", "ShortName");
        }

        [Fact]
        public void CreateOrganizationFromXmiStream_CreatesTheFilesOrganizationUnderItsNewOwnerWithTheGivenNamesThenCallsTheNameAction()
        {
            XmiFile file = sample.ExportOrganization(session);
            RiaSession target = EmptyDatabase();
            Organization owner = SampleData.Create(target).Organization;
            OrganizationCreationInfo info = new OrganizationCreationInfo
            {
                OrganizationName = "Copy",
                OrganizationShortName = "CPY",
                TopMostOrganizationId = owner.Id,
                CreateOrganizationSettings = new CreateOrgOrProjectImportSettings()
            };
            // The key is the file organization's XMI id as Id gives it; the owner is loaded
            // through the target session that the job uses.
            info.OrganizationToOwnerOrganizationMapping.Add(Id(sample.Organization), target.Get<Organization>(owner.Id));
            EntitiesExportImport job = new EntitiesExportImport();
            string nameSeenByAction = null;
            CreateOrgOrProjectImportSettings settingsSeenByAction = null;

            // The action only records what it is given, so the test can check after the job that
            // it ran with the created organization and the info's settings.
            object organizationId = Run(target, () => job.CreateOrganizationFromXmiStream(target, new MemoryStream(file.Content), info, (actionSession, created, settings) =>
            {
                nameSeenByAction = created.Name;
                settingsSeenByAction = settings;
            }));

            Organization organization = NewSession().Get<Organization>(organizationId);
            Assert.Equal(("Copy", "CPY", owner.Id), (organization.Name, organization.ShortName, organization.Owner.Id));
            Assert.Equal("Copy", nameSeenByAction);
            // Same instance: the settings object of the info reaches the action unchanged.
            Assert.Same(info.CreateOrganizationSettings, settingsSeenByAction);
            XmiFile copy = XmiFile.Write(stream => new EntitiesExportImport().ExportOrganizationAsXmi(NewSession(), organizationId, owner.Id, stream, false, 0));
            CreatedContent.AssertSame(file, Id(sample.Organization), copy, job.ImportContext, "Name", "ShortName");
        }

        [Fact]
        public void CreateDatabaseFromXmiStream_CreatesTheWholeSystemInAnEmptyDatabase()
        {
            XmiFile file = sample.ExportOrganization(session);
            RiaSession target = EmptyDatabase();
            EntitiesExportImport job = new EntitiesExportImport();

            Run(target, () => job.CreateDatabaseFromXmiStream(new MemoryStream(file.Content), target));

            // The organization without an owner is the topmost one created from the file;
            // SingleOrDefault throws if there are several.
            Organization organization = NewSession().GetNHibernateSession().QueryOver<Organization>().Where(o => o.Owner == null).SingleOrDefault();
            Assert.Equal(CreatedContent.ExportXmiId(job.ImportContext, Id(sample.Organization)), Id(organization));
            // The organization is its own topmost owner here, so its id is passed both as the
            // exported organization and as the owner.
            XmiFile copy = XmiFile.Write(stream => new EntitiesExportImport().ExportOrganizationAsXmi(NewSession(), organization.Id, organization.Id, stream, false, 0));
            CreatedContent.AssertSame(file, Id(sample.Organization), copy, job.ImportContext);
        }

        [Fact]
        public void CloneSystemFromXmiStream_CopiesTheProjectIntoAnEmptyDatabaseAndReturnsTheCopy()
        {
            XmiFile file = sample.ExportProject(session);
            RiaSession target = EmptyDatabase();
            EntitiesExportImport job = new EntitiesExportImport();

            object projectId = Run(target, () => job.CloneSystemFromXmiStream(new MemoryStream(file.Content), target));

            // The returned value is the copy's id: the copy's XMI id must be IElement_ followed by
            // that id.
            Assert.Equal(CreatedContent.ExportXmiId(job.ImportContext, Id(sample.Project)), "IElement_" + projectId);
            // The owner's id is taken from the copy, since the database was empty before the
            // clone.
            object organizationId = NewSession().Get<Project>(projectId).Owner.Id;
            XmiFile copy = XmiFile.Write(stream => new EntitiesExportImport().ExportProjectAsXmi(NewSession(), projectId, organizationId, stream, false, 0));
            CreatedContent.AssertSame(file, Id(sample.Project), copy, job.ImportContext);
        }

        [Fact]
        public void CreateProjectFromXmiStream_ReadsTheFileStreamsOfAFileWrittenWithoutWhitespace()
        {
            // The stereotype stands at top level between the export info and the organization.
            sample.GiveTheFirstClassAStereoTypeWithoutOwner(session);
            XmiFile file = sample.ExportProject(session);
            RiaSession target = EmptyDatabase();
            ProjectCreationInfo info = NewProjectInfo(target, out Organization organization);

            // DisableFormatting writes the XML with no whitespace between the elements.
            object projectId = Run(target, () => new EntitiesExportImport().CreateProjectFromXmiStream(target, file.ToStream(SaveOptions.DisableFormatting), info, null));

            XmiFile copy = XmiFile.Write(stream => new EntitiesExportImport().ExportProjectAsXmi(NewSession(), projectId, organization.Id, stream, false, 0));
            // Assert.Equal compares the two sequences of file stream contents item by item, in
            // order.
            Assert.Equal(file.FileStreams().Values, copy.FileStreams().Values);
        }

        [Fact]
        public void CreateProjectFromXmiStream_CreatesTheProjectUsersElementAccessHistory()
        {
            // The project user is loaded through the source session so that the new history row
            // refers to the sample's user. It is saved before the export, so the file holds it.
            TestDatabase.Save(session.GetNHibernateSession(), new ElementAccessHistory { ProjectUser = session.Get<ProjectUser>(sample.ProjectUser.Id), Uuid = Guid.NewGuid() });
            XmiFile file = sample.ExportProject(session);
            RiaSession target = EmptyDatabase();
            ProjectCreationInfo info = NewProjectInfo(target, out Organization organization);

            object projectId = Run(target, () => new EntitiesExportImport().CreateProjectFromXmiStream(target, file.ToStream(), info, null));

            XmiFile copy = XmiFile.Write(stream => new EntitiesExportImport().ExportProjectAsXmi(NewSession(), projectId, organization.Id, stream, false, 0));
            // Exactly one history entry in the copy: the one saved above, created once.
            Assert.Single(copy.Entities(), entity => entity.Group == "ElementAccessHistory");
        }

        /// <summary>
        /// Both import loops of XmiImport refuse it: the one creating a project or organization, and the one creating a system.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CreateJobs_RefuseAFileWithASecondTopmostElement(bool systemImport)
        {
            XmiFile file = sample.ExportProject(session);
            // Copies the topmost Organization element and inserts the copy right after it, so the
            // file has two topmost entities with the same content.
            XElement topmost = file.Document.Root.Elements().Single(element => element.Name.LocalName == "Organization");
            topmost.AddAfterSelf(new XElement(topmost));
            RiaSession target = EmptyDatabase();
            // The info is only used when systemImport is false, but NewProjectInfo saves a sample
            // in the target in both cases.
            ProjectCreationInfo info = NewProjectInfo(target, out _);

            // The cast to object gives both branches of the conditional one type, so the Func
            // overload of Run is used.
            ImportException exception = Assert.Throws<ImportException>(() => Run(target, () => systemImport
                ? (object)new EntitiesExportImport().CloneSystemFromXmiStream(file.ToStream(), target)
                : new EntitiesExportImport().CreateProjectFromXmiStream(target, file.ToStream(), info, null)));

            Assert.Equal("Topmost entity found more than once.", exception.Message);
        }

        [Fact]
        public void CreateProjectFromXmiStream_RefusesAFileOfAnIncompatibleSchemaVersionBeforeCreatingAnything()
        {
            XmiFile file = sample.ExportProject(session);
            file.ExportInfo.SetAttributeValue("SchemaVersion", "223");
            RiaSession target = EmptyDatabase();
            ProjectCreationInfo info = NewProjectInfo(target, out _);

            // Assert.Throws matches the exact type, so the job must throw a plain Exception here
            // and not an ImportException. The call runs without Run's transaction.
            Exception exception = Assert.Throws<Exception>(() => new EntitiesExportImport().CreateProjectFromXmiStream(target, file.ToStream(), info, null));

            Assert.StartsWith("_MESSAGE_|ExportImport_DifferentSchema_Exception_FileInfo|223|224|", exception.Message);
            // A count of one means no project was added to what the target held before the job.
            Assert.Equal(1, target.GetNHibernateSession().QueryOver<Project>().RowCount());
        }

        [Theory]
        [InlineData("CostCategory", "element 'ActivityCost_")]
        [InlineData("Document", "reference 'DescribingDocument' of 'IElement_")]
        public void ReferencesThatStayUnresolved_MakeTheCreateFail(string removedEntity, string reported)
        {
            XmiFile file = sample.ExportProject(session);
            // The document's XMI id comes from Id; the cost category's is built from its type name
            // and id.
            string removedXmiId = removedEntity == "Document" ? Id(sample.Document) : "CostCategory_" + sample.CostCategory.Id;
            // Removing the entity leaves the references to it in the file, and the import then
            // cannot resolve them.
            file.Entity(removedXmiId).Remove();

            ImportException exception = Assert.Throws<ImportException>(() => CreateProject(new EntitiesExportImport(), file));

            Assert.StartsWith("Unresolved references: ", exception.Message);
            Assert.Contains(reported, exception.Message);
            // For example, with the cost category removed the message names an ActivityCost_
            // element and contains (needs 'CostCategory_' followed by the sample's id).
            Assert.Contains("(needs '" + removedXmiId + "')", exception.Message);
        }

        /// <summary>
        /// Empties the database (after the sample was exported) and opens a session on it.
        /// </summary>
        private RiaSession EmptyDatabase()
        {
            // Recreates the schema on the same database, which discards every row, the sample
            // included; tests export before calling this.
            database.Database.CreateSchema();
            return NewSession();
        }

        /// <summary>
        /// A session that reads what the job wrote from the database.
        /// </summary>
        private RiaSession NewSession()
        {
            // Kept in the list so that Dispose closes it; the last entry is the session just
            // opened.
            sessions.Add(database.OpenSession());
            return sessions[sessions.Count - 1];
        }

        /// <summary>
        /// Saves a new sample in the target; the info creates the file's project in its organization as "Copy".
        /// </summary>
        private ProjectCreationInfo NewProjectInfo(RiaSession target, out Organization organization)
        {
            // A new sample in the target gives the project an organization to be created in.
            organization = SampleData.Create(target).Organization;
            ProjectCreationInfo info = new ProjectCreationInfo { ProjectName = "Copy", ProjectShortName = "CPY", OrganizationUuid = organization.Uuid, TopMostOrganizationId = organization.Id };
            // Maps the file's project, by its XMI id, to the target organization loaded through
            // the target session.
            info.ProjectToOwnerOrganizationMapping.Add(Id(sample.Project), target.Get<Organization>(organization.Id));
            return info;
        }

        /// <summary>
        /// Empties the database and creates the file's project there (see <see cref="NewProjectInfo"/>).
        /// </summary>
        private object CreateProject(EntitiesExportImport job, XmiFile file)
        {
            RiaSession target = EmptyDatabase();
            ProjectCreationInfo info = NewProjectInfo(target, out _);
            return Run(target, () => job.CreateProjectFromXmiStream(target, file.ToStream(), info, null));
        }

        /// <summary>
        /// Runs a job in a transaction, as the server does, and commits it.
        /// </summary>
        private static T Run<T>(RiaSession session, Func<T> job)
        {
            // If the job throws, the using block disposes the transaction without committing it,
            // and the exception reaches the test.
            using (ITransaction transaction = session.GetNHibernateSession().BeginTransaction())
            {
                T result = job();
                transaction.Commit();
                return result;
            }
        }

        private static void Run(RiaSession session, Action job)
        {
            // Wraps the action as a function returning 0, so both overloads share one transaction
            // path.
            Run(session, () =>
            {
                job();
                return 0;
            });
        }
    }
}
