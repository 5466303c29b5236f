/*
 * Tests the static XMI scans of EntitiesExportImport on files that the project and organization
 * export jobs write from SampleData. The constructor marks the sample project as a template and
 * the project and organization as migrated with a fixed guid, commits, and clears the session, so
 * the exports read those values back from the database and the scans can be checked against them.
 * The tests cover finding the project's xmi id, reading project and organization headers, the
 * full-project scan refusing a stub project, and the export-kind checks. The helpers build a
 * partial organization export and check the fields shared by several tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using EntitiesExportImportTests.Support;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Xunit;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// The static scans of EntitiesExportImport on files that the export jobs wrote.
    /// </summary>
    public class ScanTests : IDisposable
    {
        /// <summary>
        /// A fixed guid, so the migration guid read back by the scans can be compared with the one
        /// stored.
        /// </summary>
        private static readonly Guid MigrationGuid = new Guid("6f1c2a0e-5b7d-4c3a-9e21-0d4b8a7c6e55");

        private readonly RiaSession session = new TestDatabase().OpenSession();
        private readonly SampleData sample;

        public ScanTests()
        {
            sample = SampleData.Create(session);
            ISession nhSession = session.GetNHibernateSession();
            using (ITransaction transaction = nhSession.BeginTransaction())
            {
                Project project = nhSession.Get<Project>(sample.Project.Id);
                project.ProjectKind = ProjectKind.Template;
                project.IsMigratedFromOtherSystem = true;
                project.MigrationGuid = MigrationGuid;
                Organization organization = nhSession.Get<Organization>(sample.Organization.Id);
                organization.IsMigratedFromOtherSystem = true;
                organization.MigrationGuid = MigrationGuid;
                transaction.Commit();
            }

            // Without this clear, the exports could see the session's objects instead of the
            // committed rows.
            nhSession.Clear();
        }

        public void Dispose()
        {
            session.Dispose();
        }

        [Fact]
        public void ScanXmiForProjectXmiId_FindsTheProjectOrNothing()
        {
            // A whole project export yields the project's xmi id, and a partial organization
            // export, which holds no project, yields an empty string.
            Assert.Equal(XmiFile.Id(sample.Project), EntitiesExportImport.ScanXmiForProjectXmiId(new MemoryStream(sample.ExportProject(session).Content), new XmlReaderSettings(), new ImportContext()));
            Assert.Equal(string.Empty, EntitiesExportImport.ScanXmiForProjectXmiId(new MemoryStream(ExportPartialOrganization().Content), new XmlReaderSettings(), new ImportContext()));
        }

        [Fact]
        public void ScanXmiForProject_ReadsTheProjectItsOwnerAndTheHeader()
        {
            MemoryStream stream = new MemoryStream(sample.ExportProject(session).Content);

            EntitiesExportImport.ScanXmiForProject(stream, out XmiFileProjectInfo info);

            // The scan leaves the stream at its start, so the same stream can be read again
            // afterwards.
            Assert.Equal(0, stream.Position);
            AssertProject(info, false);
            AssertHeader(info);
            Assert.Equal(sample.Project.Uuid.ToString(), info.XmiFileProjects[XmiFile.Id(sample.Project)].Uuid);
            // A project scan fills project entries but no organization entries.
            Assert.Empty(info.XmiFileOrganizations);
        }

        [Fact]
        public void ScanXmiForFullProject_ReadsAWholeProjectAndRefusesAStubProject()
        {
            EntitiesExportImport.ScanXmiForFullProject(new MemoryStream(sample.ExportProject(session).Content), out XmiFileProjectInfo info);
            AssertProject(info, false);
            AssertHeader(info);

            // Only the first activity is selected, so the partial export writes the project as a
            // stub (checked as IsStub below).
            XmiExportInfo selection = new XmiExportInfo(sample.Project.Id, sample.Organization.Id, ExportContextKind.Project, new Dictionary<object, Type> { { sample.Activities[0].Id, typeof(Activity) } });
            XmiFile partial = XmiFile.Write(stream => new EntitiesExportImport().ExportPartialProjectAsXmi(session, selection, stream, false, 0));
            EntitiesExportImport.ScanXmiForProject(new MemoryStream(partial.Content), out XmiFileProjectInfo partialInfo);
            AssertProject(partialInfo, true);
            // The full-project scan refuses that stub file with the message key that the scans
            // report.
            ImportException refusal = Assert.Throws<ImportException>(() => EntitiesExportImport.ScanXmiForFullProject(new MemoryStream(partial.Content), out XmiFileProjectInfo unused));
            Assert.Equal("_MESSAGE_|XmiImport_Exceptions_ErrorOnlyFullProjectsSupported", refusal.Message);
        }

        [Fact]
        public void ScanXmiForOrganization_ReadsTheOrganizationItsOwnerAndTheHeader()
        {
            // The true argument turns on the export-kind check, which this whole organization file
            // passes.
            EntitiesExportImport.ScanXmiForOrganization(new MemoryStream(sample.ExportOrganization(session).Content), true, out XmiFileOrganizationInfo info);

            Assert.Equal("Organization", info.Name);
            Assert.Equal("ORG", info.ShortName);
            Assert.Equal(sample.Organization.Uuid.ToString(), info.Uuid);
            // The sample organization has no owner, so its owner uuid is empty.
            Assert.Equal(string.Empty, info.OwnerUuid);
            // Demo is what the scan reads, although neither SampleData nor the constructor sets an
            // organization kind.
            Assert.True(info.HasOrganizationKind);
            Assert.Equal(OrganizationKind.Demo, info.OrganizationKind);
            Assert.True(info.HasMigratedFromOtherSystemInfo);
            Assert.True(info.IsMigratedFromOtherSystem);
            Assert.Equal(MigrationGuid, info.MigrationGuid);
            AssertHeader(info);
            Assert.Equal(sample.Project.Uuid.ToString(), info.XmiFileProjects[XmiFile.Id(sample.Project)].Uuid);

            // The check is turned off for the partial organization file, whose root is the
            // sub-organization.
            EntitiesExportImport.ScanXmiForOrganization(new MemoryStream(ExportPartialOrganization().Content), false, out XmiFileOrganizationInfo partialInfo);

            Assert.Equal("Sub-organization", partialInfo.Name);
            Assert.Equal(sample.SubOrganization.Uuid.ToString(), partialInfo.Uuid);
            Assert.Equal(sample.Organization.Uuid.ToString(), partialInfo.OwnerUuid);
            Assert.Equal("Organization", partialInfo.OwnerName);
            // The selected sub-organization is marked external in this file, and its owner
            // organization is not.
            Assert.True(partialInfo.XmiFileOrganizations[XmiFile.Id(sample.SubOrganization)].IsExternal);
            Assert.False(partialInfo.XmiFileOrganizations[XmiFile.Id(sample.Organization)].IsExternal);
        }

        [Fact]
        public void Scans_RefuseAFileOfAnotherExportKindUnlessTheCheckIsTurnedOff()
        {
            byte[] organizationFile = sample.ExportOrganization(session).Content;
            byte[] projectFile = sample.ExportProject(session).Content;

            // The project scan has no switch for the kind check, so it always refuses an
            // organization file.
            ImportException projectRefusal = Assert.Throws<ImportException>(() => EntitiesExportImport.ScanXmiForProject(new MemoryStream(organizationFile), out XmiFileProjectInfo unused));
            ImportException organizationRefusal = Assert.Throws<ImportException>(() => EntitiesExportImport.ScanXmiForOrganization(new MemoryStream(projectFile), true, out XmiFileOrganizationInfo unused));
            // With the check off, the organization scan reads a project file and reports the
            // project's owner organization as the owner (checked below).
            EntitiesExportImport.ScanXmiForOrganization(new MemoryStream(projectFile), false, out XmiFileOrganizationInfo info);

            Assert.Equal("_MESSAGE_|XmiImport_Exceptions_ErrorOnlyFullProjectsSupported", projectRefusal.Message);
            Assert.Equal("_MESSAGE_|XmiImport_Exceptions_ErrorOnlyOrganizationsSupported", organizationRefusal.Message);
            Assert.Equal(sample.Organization.Uuid.ToString(), info.OwnerUuid);
        }

        private XmiFile ExportPartialOrganization()
        {
            // The organization is both the root and the owner, and only the sub-organization is
            // selected, in the selection and in the id list.
            XmiExportInfo selection = new XmiExportInfo(sample.Organization.Id, sample.Organization.Id, ExportContextKind.SingleOrganization, new Dictionary<object, Type> { { sample.SubOrganization.Id, typeof(Organization) } });
            return XmiFile.Write(stream => new EntitiesExportImport().ExportPartialOrganizationAsXmi(session, selection, stream, false, 0, new List<long> { sample.SubOrganization.Id }, ExportType.FileExport));
        }

        /// <summary>
        /// isStub is false for a whole project export and true for the partial one.
        /// </summary>
        private void AssertProject(XmiFileProjectInfo info, bool isStub)
        {
            Assert.Equal("Project", info.Name);
            Assert.Equal("PRJ", info.ShortName);
            Assert.Equal(sample.Project.Uuid.ToString(), info.Uuid);
            Assert.Equal(sample.Organization.Uuid.ToString(), info.OwnerUuid);
            Assert.Equal("Organization", info.OwnerName);
            Assert.Equal(isStub, info.IsStub);
            Assert.True(info.HasProjectKind);
            Assert.Equal(ProjectKind.Template, info.ProjectKind);
            Assert.True(info.HasMigratedFromOtherSystemInfo);
            Assert.True(info.IsMigratedFromOtherSystem);
            Assert.Equal(MigrationGuid, info.MigrationGuid);
        }

        private static void AssertHeader(XmiFileInfoBase info)
        {
            Assert.Equal(ProductExtensions.GetProductName(), info.ExportProductName);
            Assert.Equal(ProductExtensions.GetProductVersion(), info.ExportProductVersion);
            // The expected schema version is compared as the exact string that the export writes.
            Assert.Equal("224", info.ExportProductSchemaVersion);
        }
    }
}
