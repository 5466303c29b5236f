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
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Xunit;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// The reference rules that creating from a file rests on, through CreateProjectFromXmiStream on the sample project's
    /// file: the file holds the activity costs before the cost category they require, and the first activity before the
    /// document it is described by (an optional reference).
    /// </summary>
    public class ReferenceResolutionTests : IDisposable
    {
        private readonly TestDatabase database = new TestDatabase();
        private readonly List<RiaSession> sessions = new List<RiaSession>();
        private readonly SampleData sample;
        private readonly XmiFile file;

        public ReferenceResolutionTests()
        {
            RiaSession session = NewSession();
            sample = SampleData.Create(session);
            file = XmiFile.Write(stream => new EntitiesExportImport().ExportProjectAsXmi(session, sample.Project.Id, sample.Organization.Id, stream, false, 0));
            Assert.True(IsBefore(file.Entity("ActivityCost_" + sample.ActivityCosts[0].Id), file.Entity("CostCategory_" + sample.CostCategory.Id)));
            Assert.True(IsBefore(file.Entity("IElement_" + sample.Activities[0].Id), file.Entity("IElement_" + sample.Document.Id)));
        }

        public void Dispose()
        {
            sessions.ForEach(openSession => openSession.Dispose());
        }

        [Fact]
        public void ReferencesToElementsLaterInTheFile_AreSetWhenTheTargetIsImported()
        {
            EntitiesExportImport job = new EntitiesExportImport();

            object projectId = Create(job, file);

            ISession session = NewSession().GetNHibernateSession();
            CostCategory costCategory = session.QueryOver<CostCategory>().Where(c => c.Project.Id == (long)projectId).SingleOrDefault();
            Assert.Equal(3, session.QueryOver<ActivityCost>().Where(c => c.CostCategory == costCategory).RowCount());
            Activity activity = session.Get<Activity>(Id(job, "IElement_" + sample.Activities[0].Id));
            Assert.Equal(Id(job, "IElement_" + sample.Document.Id), activity.DescribingDocument.Id);
        }

        [Theory]
        [InlineData("CostCategory", "element 'ActivityCost_")]
        [InlineData("Document", "reference 'DescribingDocument' of 'IElement_")]
        public void ReferencesThatStayUnresolved_MakeTheCreateFail(string removedEntity, string reported)
        {
            string removedXmiId = removedEntity == "Document" ? "IElement_" + sample.Document.Id : "CostCategory_" + sample.CostCategory.Id;
            file.Entity(removedXmiId).Remove();

            ImportException exception = Assert.Throws<ImportException>(() => Create(new EntitiesExportImport(), file));

            Assert.StartsWith("Unresolved references: ", exception.Message);
            Assert.Contains(reported, exception.Message);
            Assert.Contains("(needs '" + removedXmiId + "')", exception.Message);
        }

        /// <summary>
        /// Empties the database, saves a new sample and creates the file's project in its organization.
        /// </summary>
        private object Create(EntitiesExportImport job, XmiFile xmiFile)
        {
            database.Database.CreateSchema();
            RiaSession session = NewSession();
            Organization organization = SampleData.Create(session).Organization;
            ProjectCreationInfo info = new ProjectCreationInfo { ProjectName = "Copy", OrganizationUuid = organization.Uuid, TopMostOrganizationId = organization.Id };
            info.ProjectToOwnerOrganizationMapping.Add("IElement_" + sample.Project.Id, session.Get<Organization>(organization.Id));
            MemoryStream stream = new MemoryStream();
            xmiFile.Document.Save(stream);
            stream.Position = 0;
            using (ITransaction transaction = session.GetNHibernateSession().BeginTransaction())
            {
                object projectId = job.CreateProjectFromXmiStream(session, stream, info, null);
                transaction.Commit();
                return projectId;
            }
        }

        private RiaSession NewSession()
        {
            sessions.Add(database.OpenSession());
            return sessions[sessions.Count - 1];
        }

        private static long Id(EntitiesExportImport job, string fileXmiId)
        {
            EntityIdentifier identifier;
            job.ImportContext.XmiIdToEntityIdMapping.TryGetValue(fileXmiId, out identifier);
            return (long)identifier.Id;
        }

        private static bool IsBefore(XElement first, XElement second)
        {
            return first.ElementsAfterSelf().Concat(first.Ancestors().SelectMany(a => a.ElementsAfterSelf())).SelectMany(e => e.DescendantsAndSelf()).Contains(second);
        }
    }
}
