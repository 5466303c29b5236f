using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace EntitiesExportImportTests.Support
{
    /// <summary>
    /// The sample content of the tests, saved through NHibernate: an organization with a sub-organization, a user of
    /// it, and a project holding a project user, a cost category, three activities (each with a cost and a working
    /// time), two packages with two classes each and a document with file stream content that describes the first
    /// activity. Every element has the organization's stereotype.
    /// </summary>
    public class SampleData
    {
        public static readonly byte[] DocumentContent = Encoding.UTF8.GetBytes("Sample document content");

        public IStereoType StereoType { get; private set; }

        public Organization Organization { get; private set; }

        public Organization SubOrganization { get; private set; }

        public User User { get; private set; }

        public Project Project { get; private set; }

        public ProjectUser ProjectUser { get; private set; }

        public CostCategory CostCategory { get; private set; }

        public IList<Activity> Activities { get; } = new List<Activity>();

        public IList<ActivityCost> ActivityCosts { get; } = new List<ActivityCost>();

        public IList<ActivityWorkingTime> ActivityWorkingTimes { get; } = new List<ActivityWorkingTime>();

        public IList<IPackage> Packages { get; } = new List<IPackage>();

        public IList<IClass> Classes { get; } = new List<IClass>();

        public Document Document { get; private set; }

        /// <summary>
        /// Saves the sample in a transaction of its own and returns its entities (with their ids), detached from the session.
        /// </summary>
        public static SampleData Create(RiaSession session)
        {
            ISession nhSession = session.GetNHibernateSession();
            SampleData sample = new SampleData();
            using (ITransaction transaction = nhSession.BeginTransaction())
            {
                sample.Build(nhSession);
                transaction.Commit();
            }

            // The jobs read the sample back from the database, as a later session of the server would (the
            // collections of the new objects in the session are not filled in).
            nhSession.Clear();

            return sample;
        }

        /// <summary>
        /// The sample's project exported whole.
        /// </summary>
        public XmiFile ExportProject(RiaSession session)
        {
            return XmiFile.Write(stream => new EntitiesExportImport().ExportProjectAsXmi(session, Project.Id, Organization.Id, stream, false, 0));
        }

        /// <summary>
        /// The sample's organization exported whole.
        /// </summary>
        public XmiFile ExportOrganization(RiaSession session)
        {
            return XmiFile.Write(stream => new EntitiesExportImport().ExportOrganizationAsXmi(session, Organization.Id, Organization.Id, stream, false, 0));
        }

        /// <summary>
        /// Gives the first class a new stereotype without an owner, which an export writes at top level, before the organization.
        /// </summary>
        public IStereoType GiveTheFirstClassAStereoTypeWithoutOwner(RiaSession session)
        {
            IStereoType stereoType = new IStereoType { Name = "Loose", Uuid = Guid.NewGuid() };
            ISession nhSession = session.GetNHibernateSession();
            using (ITransaction transaction = nhSession.BeginTransaction())
            {
                nhSession.Save(stereoType);
                nhSession.Get<IClass>(Classes[0].Id).StereoType = stereoType;
                transaction.Commit();
            }

            return stereoType;
        }

        private void Build(ISession session)
        {
            Organization = Element<Organization>(session, "Organization", null);
            Organization.ShortName = "ORG";
            StereoType = new IStereoType { Name = "Element", Uuid = Guid.NewGuid(), ParentAsOrganization = Organization, Visible = true };
            session.Save(StereoType);
            Organization.StereoType = StereoType;

            SubOrganization = Element<Organization>(session, "Sub-organization", Organization);
            SubOrganization.ShortName = "SUB";
            User = Element<User>(session, "User", Organization);
            User.DatabaseUser = Element<DatabaseUser>(session, "Database user", Organization);

            Project = Element<Project>(session, "Project", Organization);
            Project.ShortName = "PRJ";
            Project.CurrencyUnit = "EUR";
            ProjectUser = Element<ProjectUser>(session, "Project user", Project);
            ProjectUser.Project = Project;
            ProjectUser.User = User;
            CostCategory = new CostCategory { Name = "Material", Description = "Bought parts", Project = Project, Uuid = Guid.NewGuid() };
            session.Save(CostCategory);

            for (int i = 1; i <= 3; i++)
            {
                Activity activity = Element<Activity>(session, "Activity " + i, Project);
                activity.Project = Project;
                activity.Identifier = "A" + i;
                activity.Duration = 8 * i;
                activity.StartDate = new DateTime(2024, 3, i, 8, 0, 0, DateTimeKind.Utc);
                activity.EndDate = activity.StartDate.AddDays(i);
                Activities.Add(activity);

                ActivityCost cost = new ActivityCost { Activity = activity, CostCategory = CostCategory, Name = "Cost " + i, PlannedCosts = 100 * i, ActualCosts = 90 * i, Uuid = Guid.NewGuid() };
                ActivityWorkingTime workingTime = new ActivityWorkingTime { Activity = activity, ProjectUser = ProjectUser, ActualWorkingTime = 60 * i, InternalCosts = 50 * i, Uuid = Guid.NewGuid() };
                session.Save(cost);
                session.Save(workingTime);
                ActivityCosts.Add(cost);
                ActivityWorkingTimes.Add(workingTime);
            }

            for (int i = 1; i <= 2; i++)
            {
                IPackage package = Element<IPackage>(session, "Package " + i, Project);
                package.TechnicalName = "package" + i;
                Packages.Add(package);
                for (int j = 1; j <= 2; j++)
                {
                    IClass element = Element<IClass>(session, "Class " + i + "." + j, package);
                    element.ClassKey = "C" + i + j;
                    Classes.Add(element);
                }
            }

            Document = Element<Document>(session, "Document", Project);
            Document.DataFormat = "txt";
            Document.Content = DocumentContent.ToArray();
            Activities[0].DescribingDocument = Document;
        }

        private T Element<T>(ISession session, string name, IElement owner) where T : IElement, new()
        {
            T element = new T { Name = name, Owner = owner, StereoType = StereoType, Uuid = Guid.NewGuid(), Ouid = Guid.NewGuid(), Cuid = Guid.NewGuid() };
            session.Save(element);
            return element;
        }
    }
}
