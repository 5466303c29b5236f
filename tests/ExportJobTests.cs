/*
 * Runs the four XMI export entry points of EntitiesExportImport against SampleData, which the
 * constructor builds in a fresh session for each test. XmiFile.Write captures each export so it
 * can be read back as XML. Each test checks the header, the context info elements and the complete
 * set of written entities. The entities are compared as tuples of xmi id, parent id, group name
 * and stub flag, and the stub flag marks an entity written only as an owner or a dependency. Whole
 * exports take their project part from WholeProject. AssertProjectValuesAndReferences and
 * AssertDocumentContent then check selected attribute values, references and the document's file
 * stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using EntitiesExportImportTests.Support;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using Xunit;
using static EntitiesExportImportTests.Support.XmiFile;

namespace EntitiesExportImportTests
{
    /// <summary>
    /// The export jobs through EntitiesExportImport, on the sample: each file holds exactly the expected entities,
    /// nested under their group names, with their values, references, header and file streams.
    /// </summary>
    public class ExportJobTests : IDisposable
    {
        private readonly RiaSession session = new TestDatabase().OpenSession();
        private readonly SampleData sample;

        public ExportJobTests()
        {
            // The sample is created in the test's session, which Dispose closes after the test.
            sample = SampleData.Create(session);
        }

        public void Dispose()
        {
            session.Dispose();
        }

        [Fact]
        public void ExportOrganizationAsXmi_WritesTheOrganizationWithItsSubOrganizationProjectAndElements()
        {
            // The organization's id is passed both as the entity to export and as the context
            // organization.
            XmiFile file = XmiFile.Write(stream => new EntitiesExportImport().ExportOrganizationAsXmi(session, sample.Organization.Id, sample.Organization.Id, stream, false, 0));

            AssertHeader(file, "Organization");
            // In an organization export, the project is listed with IsExportContext false, and no
            // OrganizationExportInfo element is written.
            AssertContextInfo(file, "ProjectExportInfo", sample.Project, sample.Project.ShortName, false, false);
            Assert.Empty(file.ExportInfo.Elements("OrganizationExportInfo"));
            string organization = Id(sample.Organization);
            List<(string, string, string, bool)> expected = WholeProject();
            // The organization is the root, with no parent and group "Organization", and is
            // written in full, as are its sub-organization, user and database user. The stereotype
            // id is built with its type prefix, not with the Id helper.
            expected.Add((organization, null, "Organization", false));
            expected.Add((Id(sample.SubOrganization), organization, "OwnedElements", false));
            expected.Add((Id(sample.User), organization, "OwnedElements", false));
            expected.Add((Id(sample.User.DatabaseUser), organization, "OwnedElements", false));
            expected.Add(("IStereoType_" + sample.StereoType.Id, organization, "ContextStereoTypes", false));
            AssertEntities(file, expected);
            Assert.Equal("SUB", (string)file.Entity(Id(sample.SubOrganization)).Attribute("ShortName"));
            // A reference is written as an attribute that holds the target's xmi id.
            Assert.Equal(Id(sample.User.DatabaseUser), (string)file.Entity(Id(sample.User)).Attribute("DatabaseUser"));
            AssertProjectValuesAndReferences(file);
            AssertDocumentContent(file);
        }

        [Fact]
        public void ExportProjectAsXmi_WritesTheProjectWithItsElementsAndItsDependenciesAsStubs()
        {
            XmiFile file = XmiFile.Write(stream => new EntitiesExportImport().ExportProjectAsXmi(session, sample.Project.Id, sample.Organization.Id, stream, false, 0));

            AssertHeader(file, "Project");
            // In a project export, the project is the export context. The organization, its user,
            // database user and stereotype are written as stubs, and the sub-organization does not
            // appear at all.
            AssertContextInfo(file, "ProjectExportInfo", sample.Project, sample.Project.ShortName, true, false);
            string organization = Id(sample.Organization);
            List<(string, string, string, bool)> expected = WholeProject();
            expected.Add((organization, null, "Organization", true));
            expected.Add((Id(sample.User), organization, "OwnedElements", true));
            expected.Add((Id(sample.User.DatabaseUser), organization, "OwnedElements", true));
            expected.Add(("IStereoType_" + sample.StereoType.Id, organization, "ContextStereoTypes", true));
            AssertEntities(file, expected);
            AssertProjectValuesAndReferences(file);
            AssertDocumentContent(file);
        }

        [Fact]
        public void ExportPartialProjectAsXmi_WritesTheSelectionFullyInsideStubsOfItsOwnersAndDependencies()
        {
            Activity activity = sample.Activities[0];
            IClass selectedClass = sample.Classes[2];
            // The selection maps each selected id to its entity type: the first activity and the
            // third class.
            XmiExportInfo info = new XmiExportInfo(sample.Project.Id, sample.Organization.Id, ExportContextKind.Project, new Dictionary<object, Type>
            {
                { activity.Id, typeof(Activity) },
                { selectedClass.Id, typeof(IClass) }
            });

            XmiFile file = XmiFile.Write(stream => new EntitiesExportImport().ExportPartialProjectAsXmi(session, info, stream, false, 0));

            AssertHeader(file, "Project");
            AssertContextInfo(file, "ProjectExportInfo", sample.Project, sample.Project.ShortName, true, false);
            string organization = Id(sample.Organization);
            string project = Id(sample.Project);
            // The selected activity is written in full with its cost and working time, and the
            // selected class in full inside a stub of its package. The document, project user and
            // cost category appear as stubs because the activity, working time and cost refer to
            // them. No other activity, package or class is written.
            AssertEntities(file, new List<(string, string, string, bool)>
            {
                (organization, null, "Organization", true),
                (project, organization, "OwnedElements", true),
                (Id(activity), project, "OwnedElements", false),
                ("ActivityCost_" + sample.ActivityCosts[0].Id, Id(activity), "ActivityCosts", false),
                ("ActivityWorkingTime_" + sample.ActivityWorkingTimes[0].Id, Id(activity), "ActivityWorkingTimes", false),
                (Id(sample.Packages[1]), project, "OwnedElements", true),
                (Id(selectedClass), Id(sample.Packages[1]), "OwnedElements", false),
                (Id(sample.Document), project, "OwnedElements", true),
                (Id(sample.ProjectUser), project, "OwnedElements", true),
                ("CostCategory_" + sample.CostCategory.Id, project, "CostCategories", true),
                (Id(sample.User), organization, "OwnedElements", true),
                (Id(sample.User.DatabaseUser), organization, "OwnedElements", true),
                ("IStereoType_" + sample.StereoType.Id, organization, "ContextStereoTypes", true)
            });
            AssertProjectValuesAndReferences(file);
        }

        [Fact]
        public void ExportPartialOrganizationAsXmi_ListsTheOrganizationsAndMarksTheExternalOnes()
        {
            XmiExportInfo info = new XmiExportInfo(sample.Organization.Id, sample.Organization.Id, ExportContextKind.SingleOrganization, new Dictionary<object, Type>
            {
                { sample.SubOrganization.Id, typeof(Organization) }
            });

            XmiFile file = XmiFile.Write(stream => new EntitiesExportImport().ExportPartialOrganizationAsXmi(session, info, stream, false, 0, new List<long> { sample.SubOrganization.Id }, ExportType.FileExport));

            // For a single organization export, no project info is written. The main organization
            // is the context and is not external, while the selected sub-organization is not the
            // context and is marked external.
            AssertHeader(file, "SingleOrganization");
            Assert.Empty(file.ExportInfo.Elements("ProjectExportInfo"));
            AssertContextInfo(file, "OrganizationExportInfo", sample.Organization, sample.Organization.ShortName, true, false);
            AssertContextInfo(file, "OrganizationExportInfo", sample.SubOrganization, sample.SubOrganization.ShortName, false, true);
            string organization = Id(sample.Organization);
            // Only the sub-organization is written in full. The stereotype appears as a stub
            // because the sub-organization refers to it.
            AssertEntities(file, new List<(string, string, string, bool)>
            {
                (organization, null, "Organization", true),
                (Id(sample.SubOrganization), organization, "OwnedElements", false),
                ("IStereoType_" + sample.StereoType.Id, organization, "ContextStereoTypes", true)
            });
            XElement subOrganization = file.Entity(Id(sample.SubOrganization));
            Assert.Equal("Sub-organization", (string)subOrganization.Attribute("Name"));
            Assert.Equal("IStereoType_" + sample.StereoType.Id, (string)subOrganization.Attribute("StereoType"));
            // No file streams are written, because the selection holds no document.
            Assert.Empty(file.FileStreams());
        }

        [Fact]
        public void PartialExports_RefuseAnEmptySelection()
        {
            // An empty selection makes both partial exports throw ArgumentException with the same
            // message. The organization export throws it even when its list of organizations is
            // null.
            XmiExportInfo info = new XmiExportInfo(sample.Project.Id, sample.Organization.Id, ExportContextKind.Project, new Dictionary<object, Type>());
            string message = "_MESSAGE_|EntitiesExportImport_Exceptions_NoEntitiesSelectedForExport";

            Assert.Equal(message, Assert.Throws<ArgumentException>(() => XmiFile.Write(stream => new EntitiesExportImport().ExportPartialProjectAsXmi(session, info, stream, false, 0))).Message);
            Assert.Equal(message, Assert.Throws<ArgumentException>(() => XmiFile.Write(stream => new EntitiesExportImport().ExportPartialOrganizationAsXmi(session, info, stream, false, 0, null))).Message);
        }

        /// <summary>
        /// The project of the sample with everything in it, as it is written when the project is exported whole.
        /// </summary>
        private List<(string, string, string, bool)> WholeProject()
        {
            string project = Id(sample.Project);
            // The project's own entries: the project under the organization, plus its project
            // user, cost category and document.
            List<(string, string, string, bool)> expected = new List<(string, string, string, bool)>
            {
                (project, Id(sample.Organization), "OwnedElements", false),
                (Id(sample.ProjectUser), project, "OwnedElements", false),
                ("CostCategory_" + sample.CostCategory.Id, project, "CostCategories", false),
                (Id(sample.Document), project, "OwnedElements", false)
            };
            // Activities, costs and working times are paired by index, so ActivityCosts and
            // ActivityWorkingTimes must hold at least as many items as Activities.
            for (int i = 0; i < sample.Activities.Count; i++)
            {
                string activity = Id(sample.Activities[i]);
                expected.Add((activity, project, "OwnedElements", false));
                expected.Add(("ActivityCost_" + sample.ActivityCosts[i].Id, activity, "ActivityCosts", false));
                expected.Add(("ActivityWorkingTime_" + sample.ActivityWorkingTimes[i].Id, activity, "ActivityWorkingTimes", false));
            }

            expected.AddRange(sample.Packages.Select(package => (Id(package), project, "OwnedElements", false)));
            // Each class sits under its own owner, which is one of the packages.
            expected.AddRange(sample.Classes.Select(element => (Id(element), Id(element.Owner), "OwnedElements", false)));
            return expected;
        }

        private static void AssertEntities(XmiFile file, List<(string Id, string Parent, string Group, bool Stub)> expected)
        {
            // Each tuple is rendered as a line such as "id in parent as group (stub)". The lines
            // are sorted ordinally and joined, so the file's order is not checked, duplicates
            // still count, and a mismatch shows as a text difference.
            Func<(string Id, string Parent, string Group, bool Stub), string> line = entity => entity.Id + " in " + entity.Parent + " as " + entity.Group + (entity.Stub ? " (stub)" : "");
            Assert.Equal(string.Join("\n", expected.Select(line).OrderBy(text => text, StringComparer.Ordinal)), string.Join("\n", file.Entities().Select(line).OrderBy(text => text, StringComparer.Ordinal)));
        }

        private void AssertHeader(XmiFile file, string exportContext)
        {
            // The root must be the XMI element in XmiFile's namespace, at version 2.1, with schema
            // version 224 and the product name and version taken from ProductExtensions.
            Assert.Equal(XmiFile.Xmi + "XMI", file.Document.Root.Name);
            Assert.Equal("2.1", (string)file.Document.Root.Attribute(XmiFile.Xmi + "version"));
            Assert.Equal("224", (string)file.ExportInfo.Attribute("SchemaVersion"));
            Assert.Equal(ProductExtensions.GetProductName(), (string)file.ExportInfo.Attribute("Product"));
            Assert.Equal(ProductExtensions.GetProductVersion(), (string)file.ExportInfo.Attribute("ProductVersion"));
            Assert.Equal(exportContext, (string)file.ExportInfo.Attribute("ExportContext"));
        }

        private static void AssertContextInfo(XmiFile file, string elementName, IElement element, string shortName, bool isExportContext, bool isExternal)
        {
            // Single requires exactly one info element with the element's xmi id, and throws if it
            // is missing or repeated.
            XElement info = file.ExportInfo.Elements(elementName).Single(e => (string)e.Attribute("XmiId") == Id(element));
            Assert.Equal(element.Name, (string)info.Attribute("Name"));
            Assert.Equal(shortName, (string)info.Attribute("ShortName"));
            Assert.Equal(element.Uuid.ToString(), (string)info.Attribute("Uuid"));
            Assert.Equal(element.Ouid.ToString(), (string)info.Attribute("Ouid"));
            // Flags are written as lowercase "true" or "false".
            Assert.Equal(isExportContext ? "true" : "false", (string)info.Attribute("IsExportContext"));
            Assert.Equal(isExternal ? "true" : "false", (string)info.Attribute("IsExternal"));
        }

        /// <summary>
        /// Values and references of the project's elements that are in the file (the first activity always is).
        /// </summary>
        private void AssertProjectValuesAndReferences(XmiFile file)
        {
            // Every export checked here contains the first activity, so the Entity lookups below
            // find their elements.
            Activity activity = sample.Activities[0];
            XElement activityElement = file.Entity(Id(activity));
            Assert.Equal(activity.Uuid.ToString(), (string)activityElement.Attribute(XmiFile.Xmi + "uuid"));
            Assert.Equal("Activity", (string)activityElement.Attribute(XmiFile.Xmi + "type"));
            Assert.Equal("Activity 1", (string)activityElement.Attribute("Name"));
            Assert.Equal("A1", (string)activityElement.Attribute("Identifier"));
            // StartDate is written as UTC ISO 8601 text ending in Z.
            Assert.Equal("2024-03-01T08:00:00Z", (string)activityElement.Attribute("StartDate"));
            Assert.Equal(Id(sample.Project), (string)activityElement.Attribute("Project"));
            Assert.Equal(Id(sample.Document), (string)activityElement.Attribute("DescribingDocument"));
            Assert.Equal("IStereoType_" + sample.StereoType.Id, (string)activityElement.Attribute("StereoType"));

            XElement cost = file.Entity("ActivityCost_" + sample.ActivityCosts[0].Id);
            // The planned cost is written as plain integer text.
            Assert.Equal("100", (string)cost.Attribute("PlannedCosts"));
            Assert.Equal("CostCategory_" + sample.CostCategory.Id, (string)cost.Attribute("CostCategory"));
            XElement workingTime = file.Entity("ActivityWorkingTime_" + sample.ActivityWorkingTimes[0].Id);
            Assert.Equal("60", (string)workingTime.Attribute("ActualWorkingTime"));
            Assert.Equal(Id(sample.ProjectUser), (string)workingTime.Attribute("ProjectUser"));
            Assert.Equal(Id(sample.User), (string)file.Entity(Id(sample.ProjectUser)).Attribute("User"));
            Assert.Equal("Material", (string)file.Entity("CostCategory_" + sample.CostCategory.Id).Attribute("Name"));
            Assert.Equal("C21", (string)file.Entity(Id(sample.Classes[2])).Attribute("ClassKey"));
        }

        /// <summary>
        /// The document's Content element names the one FileStream that holds its content.
        /// </summary>
        private void AssertDocumentContent(XmiFile file)
        {
            // The document's Content child names its stream by Id. Comparing dictionaries requires
            // that the file holds exactly this one stream and that its base64 text matches the
            // sample content.
            string streamId = (string)file.Entity(Id(sample.Document)).Elements().Single(element => element.Name.LocalName == "Content").Attribute("Id");
            Assert.Equal(new Dictionary<string, string> { { streamId, Convert.ToBase64String(SampleData.DocumentContent) } }, file.FileStreams());
        }
    }
}
