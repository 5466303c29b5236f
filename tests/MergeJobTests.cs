/*
 * Runs EntitiesExportImport's difference, update and restore jobs against sample data that the
 * constructor builds once per test instance. Each test exports the project as an XmiFile,
 * sometimes after recording a replication point with revision rows. It then edits the XML, or
 * changes the database with revision rows at a new revision point, or both. Next it runs a
 * difference pass, sets OverrideTarget on the conflicts it accepts, and runs the matching update
 * job on the same job object. Results are checked through ordinally sorted "kind id" keys and
 * through entities reread after clearing the NHibernate session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using EntitiesExportImportTests.Support;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Xunit;
using static EntitiesExportImportTests.Support.XmiFile;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// The jobs that bring a file into an existing project or organization through EntitiesExportImport: the
    /// difference pass, the update after it (only the accepted conflicts are written), the restore, and the conflict
    /// rules they rest on. The project is exported at a replication point of it; revisions (input rows) tell what
    /// the database changed after that point.
    /// </summary>
    public class MergeJobTests : IDisposable
    {
        /// <summary>
        /// Every difference call in this class receives this empty Guid list. It is static, so all
        /// instances share it, and nothing adds to it.
        /// </summary>
        private static readonly List<Guid> NoOwners = new List<Guid>();

        /// <summary>
        /// Each instance opens a session on a new TestDatabase, and Dispose closes it. The jobs
        /// receive this RiaSession, while the test's own reads and writes go through nhSession.
        /// </summary>
        private readonly RiaSession session = new TestDatabase().OpenSession();
        /// <summary>
        /// This is the NHibernate session under the RiaSession, used to seed changes and to reread
        /// results after Clear.
        /// </summary>
        private readonly ISession nhSession;
        private readonly SampleData sample;
        /// <summary>
        /// The same job instance runs both the difference pass and the update in a test, so the
        /// update sees the conflicts, and their OverrideTarget flags, produced by the earlier pass.
        /// </summary>
        private readonly EntitiesExportImport job = new EntitiesExportImport();

        public MergeJobTests()
        {
            // The tests index into the created sample: Activities[0..2], Classes[0..2] (Classes[1]
            // is class 1.2, Classes[2] is class 2.1), Packages[0..1], Document and
            // SubOrganization.
            sample = SampleData.Create(session);
            nhSession = session.GetNHibernateSession();
        }

        public void Dispose()
        {
            session.Dispose();
        }

        [Fact]
        public void FindDifferenceFromXmiToProject_ReportsWhatTheFileChangedAndWritesNothing()
        {
            // The file and the database both differ from the replication point here, so each
            // conflict kind in ExpectedConflicts can arise.
            XmiFile file = ChangeBothSides();

            List<ConflictInformation> conflicts = FindDifferenceToProject(file);

            // There are five conflicts: one for each file-side change, plus class 1.2, which only
            // the database deleted.
            Assert.Equal(ExpectedConflicts(), Keys(conflicts));
            // Activity 1 was renamed on both sides to different names, so its conflict is flagged
            // as modified on the target too.
            Assert.True(conflicts.Single(c => c.XmiId == Id(sample.Activities[0])).IsModifiedOnTarget);
            // Clear is needed so the following Get loads from the database rather than returning
            // instances cached in the session.
            nhSession.Clear();
            // The file renamed activity 2 but its stored name is unchanged, which shows that the
            // difference pass wrote nothing.
            Assert.Equal("Activity 2", nhSession.Get<Activity>(sample.Activities[1].Id).Name);
            Assert.NotNull(nhSession.Get<IClass>(sample.Classes[2].Id));
        }

        [Fact]
        public void UpdateSystemFromXmiStream_WritesTheAcceptedConflictsOnly()
        {
            XmiFile file = ChangeBothSides();
            List<ConflictInformation> conflicts = FindDifferenceToProject(file);
            // Every conflict except activity 1's (changed on both sides) is accepted, so the
            // database's rename of activity 1 must survive the update.
            conflicts.Where(c => c.ConflictKind != XmiImportConflictKind.ChangedInChildAndContext).ToList().ForEach(c => c.OverrideTarget = true);

            // The update takes no conflict list. It rereads the file and reports the same five
            // conflicts, writing only those marked OverrideTarget.
            List<ConflictInformation> result = job.UpdateSystemFromXmiStream(file.ToStream(), sample.Organization.Id, sample.Project.Id, session, ImportType.UpdateVariant).ToList();

            Assert.Equal(ExpectedConflicts(), Keys(result));
            nhSession.Clear();
            // Activity 1's conflict was not accepted, so its database name is kept rather than
            // "Activity 1 file".
            Assert.Equal("Activity 1 database", nhSession.Get<Activity>(sample.Activities[0].Id).Name);
            Assert.Equal("Activity 2 file", nhSession.Get<Activity>(sample.Activities[1].Id).Name);
            // The accepted removal of class 2.1 deletes it from the database.
            Assert.Null(nhSession.Get<IClass>(sample.Classes[2].Id));
            // Activity 4 was added only in the database and does not appear in the file, yet
            // exactly one copy of it remains.
            Assert.Equal(new[] { "Activity 4" }, Names<Activity>(a => a.Name == "Activity 4"));
            // Package 1 regains class 1.2 (an accepted NewInChild) and the new class cloned from
            // class 1.1.
            Assert.Equal(new[] { "Class 1.1", "Class 1.2", "Class new" }, Names<IClass>(c => c.Owner.Id == sample.Packages[0].Id));
            // The recreated class 1.2 takes the uuid it had in the file, not a new one.
            Assert.Equal(sample.Classes[1].Uuid, nhSession.Query<IClass>().Single(c => c.Name == "Class 1.2").Uuid);
        }

        [Fact]
        public void RestoreSystemOrOrganizationFromXmiStream_PutsTheProjectBackToTheFilesState()
        {
            // No replication point is recorded here, so the restore does not depend on revisions
            // at such a point.
            XmiFile file = ExportProject();
            ChangeInDatabase();

            List<ConflictInformation> result = job.RestoreSystemOrOrganizationFromXmiStream(file.ToStream(), sample.Organization.Id, sample.Project.Id, session).ToList();

            // The restore reports a single conflict, and it is of the removal kind. Activity 4,
            // added after the export, is the element that disappears below.
            Assert.Equal(new[] { XmiImportConflictKind.ElementRemovedInChildAndDeepCopied }, result.Select(c => c.ConflictKind));
            nhSession.Clear();
            // The database rename of activity 1 is undone, back to its exported name.
            Assert.Equal("Activity 1", nhSession.Get<Activity>(sample.Activities[0].Id).Name);
            Assert.Empty(Names<Activity>(a => a.Name == "Activity 4"));
            // Class 1.2, deleted in the database, returns to package 1 with its exported uuid.
            Assert.Equal(sample.Classes[1].Uuid, nhSession.Query<IClass>().Single(c => c.Name == "Class 1.2" && c.Owner.Id == sample.Packages[0].Id).Uuid);
        }

        [Fact]
        public void RestoreSystemOrOrganizationFromXmiStream_ReadsTheFileStreamsOfAFileWrittenWithoutWhitespace()
        {
            // The stereotype stands at top level between the export info and the organization.
            sample.GiveTheFirstClassAStereoTypeWithoutOwner(session);
            // The stereotype is added before the export, so the file holds it at top level.
            XmiFile file = ExportProject();
            // Only the document's content bytes change, and a revision row records that change.
            ChangeInDatabase(() =>
            {
                Document document = nhSession.Get<Document>(sample.Document.Id);
                document.Content = Encoding.UTF8.GetBytes("Changed content");
                return new IElement[] { document };
            });
            // DisableFormatting writes the XML without indentation or whitespace nodes between
            // elements, and the restore must still read the embedded file content.
            job.RestoreSystemOrOrganizationFromXmiStream(file.ToStream(SaveOptions.DisableFormatting), sample.Organization.Id, sample.Project.Id, session).ToList();

            nhSession.Clear();
            // The stored bytes equal the sample's original content again, which shows the file's
            // content was read and written back.
            Assert.Equal(SampleData.DocumentContent, nhSession.Get<Document>(sample.Document.Id).Content);
        }

        [Fact]
        public void FindDifferenceFromXmiToVariantAndUpdateVariantFromXmiStream_MergeTheOriginalsChangesIntoItsVariant()
        {
            // The variant lives in a second project, and its Ouid is activity 2's uuid.
            Activity variant = CreateProjectWithVariantOf(sample.Activities[1]);
            XmiFile file = ExportProject();
            // Only the original's export changes: activity 2's Duration becomes 99 in the file.
            file.Entity(Id(sample.Activities[1])).SetAttributeValue("Duration", "99");

            // This overload takes the variant's Project and no ImportType. The organization
            // overload below takes an extra bool and an ImportType.
            List<ConflictInformation> conflicts = job.FindDifferenceFromXmiToVariant(file.ToStream(), sample.Organization.Id, nhSession.Get<Project>(variant.Owner.Id), session,
                NoOwners, new Dictionary<string, KeyValuePair<object, object>>(), false, false).ToList();
            // The conflict carries the variant's entity id, not activity 2's. The original's
            // change is matched onto its variant.
            ConflictInformation conflict = conflicts.Single(c => Equals(c.EntityId, variant.Id));
            Assert.Equal(XmiImportConflictKind.ChangedInChild, conflict.ConflictKind);
            conflict.OverrideTarget = true;
            // The update runs on the same job after the pass, so the flag set on the line above
            // takes effect.
            job.UpdateVariantFromXmiStream(file.ToStream(), sample.Organization.Id, variant.Owner.Id, session);

            nhSession.Clear();
            Assert.Equal(99, nhSession.Get<Activity>(variant.Id).Duration);
            // The original activity keeps its sample duration, because the file was only merged
            // into the variant.
            Assert.Equal(16, nhSession.Get<Activity>(sample.Activities[1].Id).Duration);
            // The variant project still holds only the variant, so none of the original project's
            // other elements were copied in.
            Assert.Equal(new[] { variant.Name }, Names<IElement>(e => e.Owner.Id == variant.Owner.Id));
        }

        [Fact]
        public void FindDifferenceFromXmiToOriginalAndUpdateOriginalFromXmiStream_MergeTheVariantsChangesIntoItsOriginal()
        {
            Activity variant = CreateProjectWithVariantOf(sample.Activities[1]);
            // This time the variant project is exported, and its variant's Duration is edited.
            XmiFile file = ExportProject(variant.Owner.Id);
            file.Entity(Id(variant)).SetAttributeValue("Duration", "99");
            Project original = nhSession.Get<Project>(sample.Project.Id);

            List<ConflictInformation> conflicts = job.FindDifferenceFromXmiToOriginal(file.ToStream(), sample.Organization.Id, original, false, session,
                NoOwners, new Dictionary<string, KeyValuePair<object, object>>(), false, false).ToList();
            // Merging toward the original, the conflict lands on activity 2, the element the
            // variant's Ouid points to.
            ConflictInformation conflict = conflicts.Single(c => Equals(c.EntityId, sample.Activities[1].Id));
            Assert.Equal(XmiImportConflictKind.ChangedInChild, conflict.ConflictKind);
            conflict.OverrideTarget = true;
            job.UpdateOriginalFromXmiStream(file.ToStream(), sample.Organization.Id, sample.Project.Id, session);

            nhSession.Clear();
            Assert.Equal(99, nhSession.Get<Activity>(sample.Activities[1].Id).Duration);
            // The original project still owns exactly its three sample activities, so the variant
            // was not added as a new activity.
            Assert.Equal(3, Names<Activity>(a => a.Owner.Id == sample.Project.Id).Count);
        }

        [Fact]
        public void FindDifferenceFromXmiToVariantAndUpdateVariantOrganizationFromXmiStream_MergeIntoTheOrganization()
        {
            // The organization id is passed as both the exported organization and the context
            // organization.
            XmiFile file = XmiFile.Write(stream => job.ExportOrganizationAsXmi(session, sample.Organization.Id, sample.Organization.Id, stream, false, 0));
            file.Entity(Id(sample.SubOrganization)).SetAttributeValue("ShortName", "SUB2");
            Organization organization = nhSession.Get<Organization>(sample.Organization.Id);

            // Here the target is the Organization itself, with the bool argument true and
            // ImportType.UpdateVariant.
            List<ConflictInformation> conflicts = job.FindDifferenceFromXmiToVariant(file.ToStream(), sample.Organization.Id, organization, true, session, ImportType.UpdateVariant,
                NoOwners, new Dictionary<string, KeyValuePair<object, object>>(), false, false).ToList();
            // Only the sub-organization's ShortName changed in the file, so exactly one
            // ChangedInChild conflict is expected.
            Assert.Equal(new[] { "ChangedInChild " + Id(sample.SubOrganization) }, Keys(conflicts));
            conflicts[0].OverrideTarget = true;
            job.UpdateVariantOrganizationFromXmiStream(file.ToStream(), sample.Organization.Id, sample.Organization.Id, session);

            nhSession.Clear();
            Assert.Equal("SUB2", nhSession.Get<Organization>(sample.SubOrganization.Id).ShortName);
        }

        [Fact]
        public void TheSameChangeOnBothSides_IsNoConflict()
        {
            // The replication point gives the revisions a baseline, so both sides' changes count
            // as made after the export.
            XmiFile file = ExportAtReplicationPoint();
            file.Entity(Id(sample.Activities[0])).SetAttributeValue("Name", "Activity 1 renamed");
            // The database gets the identical rename, recorded as a revision at a later point.
            ChangeInDatabase(() =>
            {
                Activity activity = nhSession.Get<Activity>(sample.Activities[0].Id);
                activity.Name = "Activity 1 renamed";
                return new IElement[] { activity };
            });

            // Both sides now hold the same value, so the difference pass reports nothing at all.
            Assert.Empty(FindDifferenceToProject(file));
        }

        [Fact]
        public void ChangeAgainstDelete_KeepsWhatTheDatabaseChangedAndOffersBackWhatItDeleted()
        {
            XmiFile file = ExportAtReplicationPoint();
            // The file removes class 2.1, which the database then renames.
            file.Entity(Id(sample.Classes[2])).Remove();
            // The file renames class 1.2, which the database then deletes.
            file.Entity(Id(sample.Classes[1])).SetAttributeValue("Name", "Class 1.2 file");
            ChangeInDatabase(() =>
            {
                IClass changed = nhSession.Get<IClass>(sample.Classes[2].Id);
                changed.Name = "Class 2.1 database";
                // Only the renamed class is returned for revision; the deleted class gets no
                // revision row.
                nhSession.DeleteEntities(new Dictionary<long, Type> { { sample.Classes[1].Id, typeof(IClass) } });
                return new IElement[] { changed };
            });

            List<ConflictInformation> conflicts = FindDifferenceToProject(file);
            // The only conflict offers back class 1.2, which the database deleted. The file's
            // removal of class 2.1, which the database changed, is not offered.
            Assert.Equal(new[] { "NewInChild " + Id(sample.Classes[1]) }, Keys(conflicts));
            conflicts[0].OverrideTarget = true;
            job.UpdateSystemFromXmiStream(file.ToStream(), sample.Organization.Id, sample.Project.Id, session, ImportType.UpdateVariant);

            nhSession.Clear();
            // Class 2.1 survives with the database's name, because no conflict could remove it.
            Assert.Equal("Class 2.1 database", nhSession.Get<IClass>(sample.Classes[2].Id).Name);
            // The recreated class 1.2 carries the file's new name and its original uuid.
            Assert.Equal(sample.Classes[1].Uuid, nhSession.Query<IClass>().Single(c => c.Name == "Class 1.2 file").Uuid);
        }

        [Fact]
        public void AMissingReference_IsImportedAsStubWhenTheFileHoldsItAndFailsTheUpdateWhenNothingDoes()
        {
            XmiFile file = ExportProject();
            // The document element is cloned, and its child nodes are removed so only attributes
            // remain. A new xmi id and uuid then make it a new element in the file.
            XElement document = new XElement(file.Entity(Id(sample.Document)));
            document.RemoveNodes();
            document.SetAttributeValue(XmiFile.Xmi + "id", "IElement_new");
            document.SetAttributeValue(XmiFile.Xmi + "uuid", Guid.NewGuid().ToString());
            document.SetAttributeValue("Name", "New document");
            file.Entity(Id(sample.Document)).Parent.Add(document);
            // Activity 2 now refers to the new document by its xmi id.
            file.Entity(Id(sample.Activities[1])).SetAttributeValue("DescribingDocument", "IElement_new");
            List<ConflictInformation> conflicts = FindDifferenceToProject(file);
            // Only activity 2's conflict is accepted, not the new document's own, and the document
            // is still written as a stub.
            conflicts.Single(c => c.XmiId == Id(sample.Activities[1])).OverrideTarget = true;

            job.UpdateSystemFromXmiStream(file.ToStream(), sample.Organization.Id, sample.Project.Id, session, ImportType.UpdateVariant);

            nhSession.Clear();
            Document stub = nhSession.Get<Activity>(sample.Activities[1].Id).DescribingDocument;
            Assert.Equal("New document", stub.Name);
            // The referenced element is created with its Stub flag set, as a placeholder rather
            // than a full import.
            Assert.True(stub.Stub);

            // This id exists neither in the file nor in the database.
            file.Entity(Id(sample.Activities[2])).SetAttributeValue("DescribingDocument", "IElement_nowhere");
            FindDifferenceToProject(file).ForEach(c => c.OverrideTarget = true);
            // Even with every conflict accepted, the update fails with an ImportException that
            // names the unresolved id.
            ImportException exception = Assert.Throws<ImportException>(() => job.UpdateSystemFromXmiStream(file.ToStream(), sample.Organization.Id, sample.Project.Id, session, ImportType.UpdateVariant));
            Assert.Contains("IElement_nowhere", exception.Message);
        }

        [Fact]
        public void AReferenceToAnElementLaterInTheFile_IsADifferenceOnlyWhenItChanged()
        {
            IUseCase useCase = null;
            // The use case sits in package 1 but refers to package 2, which the test name places
            // later in the file than its referrer.
            InTransaction(() =>
            {
                IPackage package = nhSession.Get<IPackage>(sample.Packages[0].Id);
                useCase = new IUseCase { Name = "Use case", Owner = package, StereoType = package.StereoType, Uuid = Guid.NewGuid(), ArchitectureComponent = nhSession.Get<IPackage>(sample.Packages[1].Id) };
                nhSession.Save(useCase);
            });
            XmiFile file = ExportProject();

            // An unchanged forward reference resolves to the same element and yields no
            // difference.
            Assert.Empty(FindDifferenceToProject(file));

            // Repointing the reference to package 1 is reported as one change of the use case.
            file.Entity(Id(useCase)).SetAttributeValue("ArchitectureComponent", Id(sample.Packages[0]));
            Assert.Equal(new[] { "ChangedInChild " + Id(useCase) }, Keys(FindDifferenceToProject(file)));
        }

        /// <summary>
        /// The project exported at a replication point, then changed on both sides. The database, after the point:
        /// activity 1 renamed, activity 4 added, class 1.2 deleted. The file: activity 1 and 2 renamed, class 2.1
        /// removed, a new class in package 1.
        /// </summary>
        private XmiFile ChangeBothSides()
        {
            // Recording the replication point first means the database changes made at the end
            // count as after the export.
            XmiFile file = ExportAtReplicationPoint();
            file.Entity(Id(sample.Activities[0])).SetAttributeValue("Name", "Activity 1 file");
            file.Entity(Id(sample.Activities[1])).SetAttributeValue("Name", "Activity 2 file");
            file.Entity(Id(sample.Classes[2])).Remove();
            // The new class is cloned from class 1.1 so it carries all of that class's attributes
            // and children. Its xmi id and uuid are then replaced so it is new.
            XElement newClass = new XElement(file.Entity(Id(sample.Classes[0])));
            newClass.SetAttributeValue(XmiFile.Xmi + "id", "IElement_new");
            newClass.SetAttributeValue(XmiFile.Xmi + "uuid", Guid.NewGuid().ToString());
            newClass.SetAttributeValue("Name", "Class new");
            // The clone is added to class 1.1's parent, package 1.
            file.Entity(Id(sample.Classes[0])).Parent.Add(newClass);
            // The database changes come after the export, so the file still holds the pre-change
            // state.
            ChangeInDatabase();
            return file;
        }

        /// <summary>
        /// The keys are listed in the ordinal order that Keys produces, so this list can be
        /// compared with Assert.Equal directly.
        /// </summary>
        private List<string> ExpectedConflicts()
        {
            return new List<string>
            {
                "ChangedInChild " + Id(sample.Activities[1]),
                "ChangedInChildAndContext " + Id(sample.Activities[0]),
                "ElementRemovedInChildAndDeepCopied " + Id(sample.Classes[2]),
                "NewInChild " + Id(sample.Classes[1]),
                "NewInChild IElement_new"
            };
        }

        /// <summary>
        /// Activity 1 renamed, activity 4 added, class 1.2 deleted (revisions of the first two at a new point).
        /// </summary>
        private void ChangeInDatabase()
        {
            // Class 1.2 is deleted but not returned, so only the rename and the addition get
            // revision rows.
            ChangeInDatabase(() =>
            {
                Activity renamed = nhSession.Get<Activity>(sample.Activities[0].Id);
                renamed.Name = "Activity 1 database";
                // Activity 4 copies owner, project and stereotype from activity 1, so it lands in
                // the same project.
                Activity added = new Activity { Name = "Activity 4", Owner = renamed.Owner, Project = renamed.Project, StereoType = renamed.StereoType, Uuid = Guid.NewGuid() };
                nhSession.Save(added);
                nhSession.DeleteEntities(new Dictionary<long, Type> { { sample.Classes[1].Id, typeof(IClass) } });
                return new IElement[] { renamed, added };
            });
        }

        /// <summary>
        /// Saves the changes and a revision of each changed element at a new revision point.
        /// </summary>
        private void ChangeInDatabase(Func<IEnumerable<IElement>> change)
        {
            InTransaction(() =>
            {
                // The point's SystemUuid is the project's uuid, which ties its revisions to the
                // exported project.
                RevisionPoint point = new RevisionPoint { Uuid = Guid.NewGuid(), SystemUuid = sample.Project.Uuid, Time = DateTime.UtcNow };
                nhSession.Save(point);
                List<IElement> changed = change().ToList();
                // The flush comes before Revise so that the revisions record the ids and versions
                // the changes produced.
                nhSession.Flush();
                changed.ForEach(element => Revise(element, point.Id));
            });
        }

        /// <summary>
        /// Exports the project at a new replication point of it, with a revision of each activity and class there.
        /// </summary>
        private XmiFile ExportAtReplicationPoint()
        {
            // The point and its revisions are committed before the export, and InTransaction then
            // clears the session.
            InTransaction(() =>
            {
                ReplicationPoint point = new ReplicationPoint { Uuid = Guid.NewGuid(), SystemUuid = sample.Project.Uuid, Time = DateTime.UtcNow };
                nhSession.Save(point);
                // Only activities and classes get a revision at the replication point; packages
                // and the document get none.
                foreach (IElement element in sample.Activities.Cast<IElement>().Concat(sample.Classes))
                {
                    Revise(nhSession.Get<IElement>(element.Id), point.Id);
                }
            });
            return ExportProject();
        }

        private void Revise(IElement element, long revisionPointId)
        {
            // The revision type is found by name. For an Activity this is ActivityRevision in
            // IElementRevision's namespace. An element type without such a class leaves
            // revisionType null, and CreateInstance then throws.
            Type revisionType = typeof(IElementRevision).Assembly.GetType(typeof(IElementRevision).Namespace + "." + element.GetType().Name + "Revision");
            IElementRevision revision = (IElementRevision)Activator.CreateInstance(revisionType);
            revision.IElementId = element.Id;
            revision.IElementRevisionPointId = revisionPointId;
            // The revision records the element's version, uuid and owner path as of this point.
            revision.EntityVersion = element.Version;
            revision.Uuid = element.Uuid;
            revision.HierarchicalOwnerId = element.HierarchicalOwnerId;
            nhSession.Save(revision);
        }

        /// <summary>
        /// A second project of the organization holding a variant of the activity (its ouid is the activity's uuid).
        /// </summary>
        private Activity CreateProjectWithVariantOf(Activity original)
        {
            Activity variant = null;
            InTransaction(() =>
            {
                Activity activity = nhSession.Get<Activity>(original.Id);
                // The new project is owned by the same organization as the original activity's
                // project.
                Project project = new Project { Name = "Variant project", ShortName = "VAR", Owner = activity.Project.Owner, StereoType = activity.StereoType, Uuid = Guid.NewGuid() };
                nhSession.Save(project);
                // Name and Duration are copied, and a fresh Uuid is set with the original's Uuid
                // as Ouid.
                variant = new Activity { Name = activity.Name, Owner = project, Project = project, StereoType = activity.StereoType, Duration = activity.Duration, Uuid = Guid.NewGuid(), Ouid = activity.Uuid };
                nhSession.Save(variant);
            });
            return variant;
        }

        private List<ConflictInformation> FindDifferenceToProject(XmiFile file)
        {
            // Every call in this class uses ImportType.UpdateVariant, the bool argument true, and
            // a fresh empty dictionary.
            return job.FindDifferenceFromXmiToProject(file.ToStream(), sample.Organization.Id, nhSession.Get<Project>(sample.Project.Id), ImportType.UpdateVariant, true, session,
                NoOwners, new Dictionary<string, KeyValuePair<object, object>>(), false, false).ToList();
        }

        private XmiFile ExportProject(long? projectId = null)
        {
            // Without a project id, the sample project is exported. XmiFile.Write receives the
            // stream that the export writes.
            return XmiFile.Write(stream => job.ExportProjectAsXmi(session, projectId ?? sample.Project.Id, sample.Organization.Id, stream, false, 0));
        }

        private void InTransaction(Action action)
        {
            // If action throws, Commit is never reached, and disposing the uncommitted transaction
            // rolls it back.
            using (ITransaction transaction = nhSession.BeginTransaction())
            {
                action();
                transaction.Commit();
            }

            // Clearing after the commit keeps later Gets from returning the instances changed
            // inside the action.
            nhSession.Clear();
        }

        private List<string> Names<T>(System.Linq.Expressions.Expression<Func<T, bool>> filter) where T : IElement
        {
            // The names are materialized before ordering, so they sort ordinally in memory rather
            // than by database collation.
            return nhSession.Query<T>().Where(filter).Select(e => e.Name).ToList().OrderBy(name => name, StringComparer.Ordinal).ToList();
        }

        private static List<string> Keys(IEnumerable<ConflictInformation> conflicts)
        {
            // A conflict without an xmi id falls back to the entity id. For example,
            // ChangedInChild with EntityId 7 gives "ChangedInChild IElement_7". Sorting makes the
            // result independent of the order in which the job reports conflicts.
            return conflicts.Select(c => c.ConflictKind + " " + (c.XmiId ?? "IElement_" + c.EntityId)).OrderBy(key => key, StringComparer.Ordinal).ToList();
        }
    }
}
