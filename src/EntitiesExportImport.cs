/*
 * Moves organizations, projects and selected entities between the database and XMI streams through
 * NHibernate sessions. Each export builds an ExportContext, marks the root entities and their
 * children through per-type exporters, then writes everything marked to an indented XmlWriter
 * through XmiExport. Each import builds an ImportContext and an ImportConfiguration for its kind
 * of operation: creation, migration, restore or merge, difference check, pattern application or
 * variant creation. It then runs an XmiImport helper or a ProjectMerger/OrganizationMerger, checks
 * that no references are left unresolved, validates the result and runs the post-import services.
 * The public ImportContext field carries state from one call to the next: the Update* entry points
 * reuse it and do not build a new one, so a call that builds it must come first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Converters;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Resources;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.SpecialImportProcessing;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.XmiImporters;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Helpers;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Pattern;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Only two pieces of state live on an instance: the ImportContext of the most recent import
    /// call and the flag for optional post-import services. Several operations run in turn on one
    /// instance therefore share whatever context the last context-building call left behind.
    /// </summary>
    public class EntitiesExportImport
    {
        /// <summary>
        /// One static logger for all instances. It records each step's start and finish and the
        /// progress percentages passed to the two progress handlers at the end of the class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(EntitiesExportImport));

        /// <summary>
        /// Every import entry point except the Update* methods replaces this with a new context.
        /// MergeSystemFromXmiStream and the delete helpers read and change whatever is stored here
        /// at the time, including its Configuration, so a context must be present before those
        /// methods run.
        /// </summary>
        public ImportContext ImportContext;

        /// <summary>
        /// Passed unchanged to every PostImportServiceFactory call in this class. It decides
        /// whether the optional post-import services run after creation, merge, pattern or variant
        /// imports.
        /// </summary>
        public bool ExecuteOptionalPostImportServices { get; set; }

        /// <summary>
        /// With the parameterless constructor the optional post-import services are enabled.
        /// </summary>
        public EntitiesExportImport()
        {
            ExecuteOptionalPostImportServices = true;
        }

        /// <summary>
        /// Lets a caller switch off the optional post-import services for every import run through
        /// this instance.
        /// </summary>
        public EntitiesExportImport(bool executeOptionalPostImportServices)
        {
            ExecuteOptionalPostImportServices = executeOptionalPostImportServices;
        }

        #region Export

        /// <summary>
        /// Exports a whole organization to an *.xmi file.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="organizationId">The id of the organization that should be exported.</param>
        /// <param name="topmostOrganizationId"> The id of the most top-level organization that is above the selected one.</param>
        /// <param name="outputStream">The stream that should be used for exporting.</param>
        /// <param name="revisionsEnabled">if set to <c>true</c> revisions will be exported.</param>
        /// <param name="replicationPointId">The replication point id.</param>
        /// <remarks>
        /// Variants are handled like normal organizations.
        /// <para/>
        /// A valid schema (schema next to XmiExport.cs) is automatically validated against by the XML writer.
        /// </remarks>
        public void ExportOrganizationAsXmi(
            RiaSession session,
            object organizationId,
            object topmostOrganizationId,
            Stream outputStream,
            bool revisionsEnabled,
            long replicationPointId)
        {
            // 1. export XmiExport object instance to file using xmlWriter
            ISession nhSession = session.GetNHibernateSession();

            // A full-system export of one organization. ExportType is not set here, so the context
            // keeps whatever default ExportContext gives it; the partial exports set it
            // explicitly.
            ExportContext exportContext = new ExportContext
            {
                XmlEnumConvert = new XmlEnumConvertBase(),
                IsFullSystemExport = true,
                AreRevisionsEnabled = revisionsEnabled,
                ReplicationPointId = replicationPointId,
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                RiaSession = session,
                NHibernateSession = nhSession,
                ExportContextKind = ExportContextKind.Organization
            };

            // Each progress event from the export is logged as a rounded percentage by
            // LogExportProgress.
            exportContext.ExportProgressChanged += LogExportProgress;

            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Indent = true };
            // XmlWriterSettings leaves CloseOutput false by default, so closing this writer at the
            // end flushes it but leaves outputStream open. The caller still owns the stream and
            // must dispose it.
            XmlWriter xmlWriter = XmlWriter.Create(outputStream, xmlWriterSettings);

            // The identifier pairs the entity type with the raw id as passed in. The same
            // organizationId is loaded as the entity on the next line.
            EntityIdentifier organizationIdentifier = new EntityIdentifier(typeof(Organization), organizationId);

            Organization organization = session.Get<Organization>(organizationId);

            // Every organization and project id in the organization's subtree is registered as
            // export context. The project export registers only its own id.
            exportContext.AddContextProjectOrOrganizations(organization.GetOrganizationAndProjectIds());

            Log.Info("Export organization: marking entities for export.");

            // Marking must finish before writing. WriteOrganizationAsXmi receives this same
            // exportContext, which holds the marks made here.
            exportContext.OrganizationExportInstance.MarkForExportWithChildren(organizationIdentifier, exportContext);

            Log.Info("Export organization: marking entities for export... finished.");

            Log.Info("Export organization: writing to file.");

            // topmostOrganizationId is handed to the writer unchanged, together with the loaded
            // organization as the subject of the export.
            XmiExport.WriteOrganizationAsXmi(topmostOrganizationId, organization, xmlWriter, exportContext);

            Log.Info("Export organization: writing to file... finished.");

            // Close flushes the indented output that is still buffered into outputStream. If it
            // were left out, the end of the document could be missing from the stream.
            xmlWriter.Close();
        }

        /// <summary>
        /// Exports a whole project to an *.xmi file.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="projectId">The id of the project that should be exported.</param>
        /// <param name="topmostOrganizationId"> The root organization id.</param>
        /// <param name="outputStream">The stream that should be used for exporting.</param>
        /// <param name="revisionsEnabled">if set to <c>true</c> revisions will be exported.</param>
        /// <param name="replicationPointId">The replication point id.</param>
        /// <param name="checkVariantsInProject">Should variants in project be detected</param>
        /// <remarks>
        /// A valid schema (schema next to XmiExport.cs) is automatically validated against by the XML writer.
        /// </remarks>
        public void ExportProjectAsXmi(
            RiaSession session,
            object projectId,
            object topmostOrganizationId,
            Stream outputStream,
            bool revisionsEnabled,
            long replicationPointId,
            bool checkVariantsInProject = false)
        {
            // 1. export XmiExport object instance to file using xmlWriter
            ISession nhSession = session.GetNHibernateSession();

            // Set up like the organization export, but with the Project kind. The marking further
            // down starts at the project's own exporter instead of the organization exporter.
            ExportContext exportContext = new ExportContext
            {
                XmlEnumConvert = new XmlEnumConvertBase(),
                IsFullSystemExport = true,
                AreRevisionsEnabled = revisionsEnabled,
                ReplicationPointId = replicationPointId,
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                NHibernateSession = nhSession,
                RiaSession = session,
                ExportContextKind = ExportContextKind.Project
            };

            exportContext.ExportProgressChanged += LogExportProgress;

            // Variant detection is optional. When it runs, every variant/original uuid pair under
            // the project is stored in exportContext before any entity is marked.
            if (checkVariantsInProject)
            {
                CollectVariantsInHierarchy(session, projectId, exportContext);
            }

            // The unboxing cast only works when projectId holds a long. An int or a string in the
            // object throws InvalidCastException here.
            long id = (long)projectId;

            Log.Info("Export project: collecting child info.");

            // Child-type information for the whole hierarchy is queried once, before marking. The
            // exporters can then read it from the context instead of querying per entity.
            exportContext.ChildEntityTypeNamesToOwnerId = EntityExportQueryService.GetOwnerIdToChildEntityTypesInHierarchy(nhSession, id);

            // Five lookups, each keyed by a property path and built from one hierarchy-wide query.
            // The third argument names the child set and the fourth the column that links it to
            // its element. For example, "IElement.AllProperties" comes from "IProperty" linked by
            // "ParentID", while the other four use "ElementID".
            exportContext.AddEntityPropertyHasItemsLookup("IElement.ElementPosition", EntityExportQueryService.GetElementChildInfoInHierarchy(nhSession, id, "ElementPosition", "ElementID"));
            exportContext.AddEntityPropertyHasItemsLookup("IElement.ElementRank", EntityExportQueryService.GetElementChildInfoInHierarchy(nhSession, id, "ElementRank", "ElementID"));
            exportContext.AddEntityPropertyHasItemsLookup("IElement.Code", EntityExportQueryService.GetElementChildInfoInHierarchy(nhSession, id, "ICode", "ElementID"));
            exportContext.AddEntityPropertyHasItemsLookup("IElement.AllProperties", EntityExportQueryService.GetElementChildInfoInHierarchy(nhSession, id, "IProperty", "ParentID"));
            exportContext.AddEntityPropertyHasItemsLookup("IElement.ElementHierarchyAccess", EntityExportQueryService.GetElementChildInfoInHierarchy(nhSession, id, "ElementHierarchyAccess", "ElementID"));

            Log.Info("Export project: collecting child info... finished.");

            Project project = session.Get<Project>(id);

            // Only the project itself is registered as context here. The organization export
            // registers every id in its subtree.
            exportContext.AddContextProjectOrOrganization(project.Id);

            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Indent = true };
            XmlWriter xmlWriter = XmlWriter.Create(outputStream, xmlWriterSettings);

            Log.Info("Export project: marking entities for export.");

            EntityIdentifier projectIdentifier = new EntityIdentifier(typeof(Project), projectId);
            // Marking starts at the project and goes on to its children. It runs after all the
            // lookups above have been filled.
            exportContext.ProjectExportInstance.MarkForExportWithChildren(projectIdentifier, exportContext);

            Log.Info("Export project: marking entities for export... finished.");

            Log.Info("Export project: writing to file.");

            // The same writer method as the organization export, with the project passed as the
            // subject.
            XmiExport.WriteOrganizationAsXmi(topmostOrganizationId, project, xmlWriter, exportContext);

            Log.Info("Export project: writing to file... finished.");

            xmlWriter.Close();
        }

        /// <summary>
        /// Exports a subsystem of a project.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="xmiExportInfo">Specifies the project id and contents that should be exported.</param>
        /// <param name="outputStream">The stream that should be used for exporting.</param>
        /// <param name="revisionsEnabled">if set to <c>true</c> revisions will be exported.</param>
        /// <param name="replicationPointId">The replication point id</param>
        /// <param name="exportType">Variant export type.</param>
        /// <param name="checkVariantsInProject">Should variants in project be detected</param>
        /// <param name="entityDuplicationExportInfo">Export info for entity duplication means all relevant entities within project hierarchy must achieve new uuid.</param>
        /// <remarks>
        /// A valid schema (schema next to XmiExport.cs) is automatically validated against by the XML writer.
        /// </remarks>
        public void ExportPartialProjectAsXmi(
            RiaSession session,
            XmiExportInfo xmiExportInfo,
            Stream outputStream,
            bool revisionsEnabled,
            long replicationPointId,
            ExportType exportType = ExportType.Dependency,
            bool checkVariantsInProject = false,
            EntityDuplicationExportInfo entityDuplicationExportInfo = null)
        {
            // A partial export needs at least one selected entity. A null or empty selection is
            // rejected before any session work is done.
            if (xmiExportInfo.EntitiesToExportFully == null || xmiExportInfo.EntitiesToExportFully.Count == 0)
            {
                // The exception message is the literal "_MESSAGE_|" followed by the resource key
                // name that nameof produces, not by the localized text.
                throw new ArgumentException("_MESSAGE_|" + nameof(Strings.EntitiesExportImport_Exceptions_NoEntitiesSelectedForExport));
            }

            ISession nhSession = session.GetNHibernateSession();

            // A partial export: IsFullSystemExport is false, and ExportType, ExportContextKind and
            // the optional duplication info all come from the caller.
            ExportContext exportContext = new ExportContext
            {
                XmlEnumConvert = new XmlEnumConvertBase(),
                IsFullSystemExport = false,
                AreRevisionsEnabled = revisionsEnabled,
                ReplicationPointId = replicationPointId,
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                NHibernateSession = nhSession,
                RiaSession = session,
                ExportType = exportType,
                ExportContextKind = xmiExportInfo.ExportContextKind,
                EntityDuplicationExportInfo = entityDuplicationExportInfo
            };

            exportContext.ExportProgressChanged += LogExportProgress;

            if (checkVariantsInProject)
            {
                CollectVariantsInHierarchy(session, xmiExportInfo.ContextId, exportContext);
            }

            // The project named by ContextId becomes the subject handed to the writer and the
            // single registered context.
            Project project = session.Get<Project>(xmiExportInfo.ContextId);

            exportContext.AddContextProjectOrOrganization(xmiExportInfo.ContextId);

            Log.Info("Export partial project: marking entities for export.");

            // Each dictionary entry maps an entity id (the key) to its type (the value). Every
            // entry is marked with its children through the exporter that matches its type.
            foreach (var entityKvp in xmiExportInfo.EntitiesToExportFully)
            {
                Type entityType = entityKvp.Value;
                object entityId = entityKvp.Key;

                // ensure underlying entity type is retrieved, in case of wrapper entities
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(entityType))
                {
                    var wrapperEntityAttribute = DomainEntityWrapperAttribute.GetFromType(entityType);
                    if (wrapperEntityAttribute == null)
                    {
                        // A wrapper type without the attribute stops the whole export here.
                        // Entities marked earlier in the loop are not written.
                        throw new ArgumentNullException("DomainEntityWrapperAttribute on EntityType '" + entityType.FullName + "' not found.");
                    }

                    entityType = wrapperEntityAttribute.EntityType;
                }


                EntityIdentifier entityIdentifier = new EntityIdentifier(entityType, entityId);
                
                // The exporter comes from the context per resolved type. Marks from all entries
                // build up in the one shared exportContext.
                IEntityExporter exporter = exportContext.GetExporterInstance(entityType);
                exporter.MarkForExportWithChildren(entityIdentifier, exportContext);
            }

            Log.Info("Export partial project: marking entities for export... finished.");

            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Indent = true };
            XmlWriter xmlWriter = XmlWriter.Create(outputStream, xmlWriterSettings);

            Log.Info("Export partial project: writing to file.");

            XmiExport.WriteOrganizationAsXmi(xmiExportInfo.TopMostOrganizationId, project, xmlWriter, exportContext);

            Log.Info("Export partial project: writing to file... finished.");

            xmlWriter.Close();
        }

        /// <summary>
        /// Exports a subsystem of an organization.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="xmiExportInfo">Specifies the organization id and contents that should be exported.</param>
        /// <param name="outputStream">The stream that should be used for exporting.</param>
        /// <param name="revisionsEnabled">if set to <c>true</c> revisions will be exported.</param>
        /// <param name="replicationPointId">The replication point id.</param>
        /// <param name="organizationIdsToMarkAsExternal">List of organization ids the contain entities that will be replicated without their parent entities.</param>
        /// <param name="exportType">Variant export type.</param>
        /// <param name="entityDuplicationExportInfo">Export info for entity duplication means all relevant entities within project hierarchy must achieve new uuid.</param>
        /// <remarks>
        /// A valid schema (schema next to XmiExport.cs) is automatically validated against by the XML writer.
        /// </remarks>
        public void ExportPartialOrganizationAsXmi(
            RiaSession session,
            XmiExportInfo xmiExportInfo,
            Stream outputStream,
            bool revisionsEnabled,
            long replicationPointId,
            IList<long> organizationIdsToMarkAsExternal,
            ExportType exportType = ExportType.Dependency,
            EntityDuplicationExportInfo entityDuplicationExportInfo = null)
        {
            // Same precondition as the partial project export.
            if (xmiExportInfo.EntitiesToExportFully == null || xmiExportInfo.EntitiesToExportFully.Count == 0)
            {
                throw new ArgumentException("_MESSAGE_|" + nameof(Strings.EntitiesExportImport_Exceptions_NoEntitiesSelectedForExport));
            }

            ISession nhSession = session.GetNHibernateSession();

            ExportContext exportContext = new ExportContext
            {
                XmlEnumConvert = new XmlEnumConvertBase(),
                IsFullSystemExport = false,
                AreRevisionsEnabled = revisionsEnabled,
                ReplicationPointId = replicationPointId,
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                NHibernateSession = nhSession,
                RiaSession = session,
                ExportType = exportType,
                ExportContextKind = xmiExportInfo.ExportContextKind,
                EntityDuplicationExportInfo = entityDuplicationExportInfo,
            };

            exportContext.ExportProgressChanged += LogExportProgress;

            // The organization named by ContextId is the subject and the only registered context.
            // No variant detection is offered for this path.
            Organization organization = session.Get<Organization>(xmiExportInfo.ContextId);

            exportContext.AddContextProjectOrOrganization(xmiExportInfo.ContextId);
            // These organizations go into the context as external, so entities from them can be
            // exported without their parent entities, as the parameter describes.
            exportContext.AddOrganizationIdsToMarkAsExternal(organizationIdsToMarkAsExternal);

            Log.Info("Export partial organization: marking entities for export.");

            foreach (var entityKvp in xmiExportInfo.EntitiesToExportFully)
            {
                Type entityType = entityKvp.Value;
                object entityId = entityKvp.Key;

                // ensure underlying entity type is retrieved, in case of wrapper entities
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(entityType))
                {
                    var wrapperEntityAttribute = DomainEntityWrapperAttribute.GetFromType(entityType);
                    if (wrapperEntityAttribute == null)
                    {
                        throw new ArgumentNullException("DomainEntityWrapperAttribute on EntityType '" + entityType.FullName + "' not found.");
                    }

                    entityType = wrapperEntityAttribute.EntityType;
                }

                EntityIdentifier entityIdentifier = new EntityIdentifier(entityType, entityId);

                IEntityExporter exporter = exportContext.GetExporterInstance(entityType);
                exporter.MarkForExportWithChildren(entityIdentifier, exportContext);
            }

            Log.Info("Export partial organization: marking entities for export... finished.");

            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Indent = true };
            XmlWriter xmlWriter = XmlWriter.Create(outputStream, xmlWriterSettings);

            Log.Info("Export partial organization: writing to file.");

            XmiExport.WriteOrganizationAsXmi(xmiExportInfo.TopMostOrganizationId, organization, xmlWriter, exportContext);

            Log.Info("Export partial organization: writing to file... finished.");

            xmlWriter.Close();
        }

        #endregion

        #region Import

        /// <summary>
        /// Creates an Organization from an xmi stream.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="organizationCreationInfo">The organization creation info.</param>
        /// <param name="updateNameAction">Action to update name.</param>
        public object CreateOrganizationFromXmiStream(
            RiaSession session,
            Stream inputStream,
            OrganizationCreationInfo organizationCreationInfo,
            Action<RiaSession, Organization, CreateOrgOrProjectImportSettings> updateNameAction)
        {
            // The checks run first because they can change organizationCreationInfo: a null short
            // name becomes an empty string before it is applied further down.
            AssertCreateOrganizationFromXmiStream(session, inputStream, organizationCreationInfo);

            // Session checks stay off for the merge. Validation switches sanitize and system-state
            // checks back on afterwards.
            session.Mode = RiaSessionMode.NoSessionChecks;

            // The context starts with an empty target uuid, a single original parent (the parent
            // organization's uuid) and the caller's organization-to-owner mapping.
            ImportContext = new ImportContext
            {
                NHibernateSession = session.GetNHibernateSession(),
                TargetProjectUuid = Guid.Empty,
                VariantOriginalParentEntities = new List<Guid> { organizationCreationInfo.ParentOrganizationUuid },
                OriginalVariantEntityToOwnerMapping = organizationCreationInfo.OrganizationToOwnerOrganizationMapping,
                XmlEnumConvert = new XmiImportEnumConverter()
            };

            // The constructor argument is false here. In FindDifferencesFromXmiToContext the same
            // argument carries generateCuid, and the pattern and variant paths pass true. A
            // migration from another database changes only ImportType; ImportMode stays
            // CreateVariant.
            ImportContext.Configuration = new ImportConfiguration(false)
            {
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                RemoveLeftoverChildren = false,
                ApplyUuid = true,
                ImportMode = ImportMode.CreateVariant,
                ImportType = organizationCreationInfo.IsMigrationFromOtherDatabase ? ImportType.Migration : ImportType.CreateVariant,
                ConflictResolutionMode = ConflictResolutionMode.Update,
                CreateOrgOrProjectImportSettings = organizationCreationInfo.CreateOrganizationSettings
            };

            ImportContext.ImportProgress.ImportProgressChanged += LogImportProgress;
            // The three xmi-id and top-level maps are emptied before the merge, so the new context
            // begins without mappings.
            ClearImportContextDictionaries(ImportContext);

            Log.Info("Create Organization: merging from xmi file.");

            // Returns the id of the organization that the merge created. The same id is used for
            // renaming, migration marking and the return value.
            object createdOrganizationId = XmiImport.MergeOrganizationAndCreateOrganizationFromXmi(inputStream, organizationCreationInfo.TopMostOrganizationId, ImportContext);

            // Any xmi reference the merge could not resolve is checked here, before the created
            // organization is renamed or validated.
            ImportContext.EnsureNoLeftoverReferences();

            Log.Info("Create Organization: merging from xmi file... finished.");

            // Renaming or migration marking happens before validation, so the validator sees the
            // final names and flags.
            AfterCreateOrganizationFromXmiStream(session, createdOrganizationId, organizationCreationInfo, updateNameAction);

            ValidateAfterCreateProjectOrOrganizationFromXmiStream(session, ExportContextKind.Organization);

            Log.Info("Create Organization: executing post import services.");

            // Creation paths run the system-creation post services. Merge, pattern and variant
            // paths use ExecutePostSystemMergeOperations instead.
            PostImportServiceFactory.ExecutePostSystemCreationOperations(session, ImportContext, ExecuteOptionalPostImportServices);

            Log.Info("Create Organization: executing post import services... finished.");

            return createdOrganizationId;
        }

        /// <summary>
        /// Finishes a created organization. A migration marks the organization tree as migrated and
        /// keeps its imported names; otherwise the caller's name and short name are applied and the
        /// optional placeholder callback runs.
        /// </summary>
        private void AfterCreateOrganizationFromXmiStream(RiaSession session,
            object createdOrganizationId,
            OrganizationCreationInfo organizationCreationInfo,
            Action<RiaSession, Organization, CreateOrgOrProjectImportSettings> updateNameAction)
        {
            // Loaded through EntityManager with the import context, so it is the instance tracked
            // by this import.
            Organization riaOrganization = EntityManager.Load<Organization>(createdOrganizationId, ImportContext);

            // Migration
            if (organizationCreationInfo.IsMigrationFromOtherDatabase)
            {
                Log.Info("Create Organization: setting migration context.");

                AfterCreateMigratedOrganizationFromXmiStream(session, riaOrganization, organizationCreationInfo);

                Log.Info("Create Organization: setting migration context... finished.");
                return;
            }

            // not migration
            riaOrganization.Name = organizationCreationInfo.OrganizationName;
            riaOrganization.ShortName = organizationCreationInfo.OrganizationShortName;
            // Update attaches the renamed organization to the import's NHibernate session, so the
            // new names are saved with the rest of the import.
            ImportContext.NHibernateSession.Update(riaOrganization);

            // updateNameAction is optional. When it is present it receives the caller's
            // CreateOrganizationSettings along with the renamed organization.
            if (updateNameAction != null)
            {
                Log.Info("Create Organization: updating placeholder names.");

                updateNameAction(session, riaOrganization, organizationCreationInfo.CreateOrganizationSettings);

                Log.Info("Create Organization: updating placeholder names... finished.");
            }
        }

        /// <summary>
        /// Depth-first over the organization tree. Each organization and each project directly
        /// under any of them gets its own new MigrationGuid through SetMigrationInfo; projects are
        /// not searched for further children.
        /// </summary>
        private void AfterCreateMigratedOrganizationFromXmiStream(RiaSession session,
            Organization migratedOrganization, 
            OrganizationCreationInfo organizationCreationInfo)
        {
            SetMigrationInfo(session, migratedOrganization);

            foreach (var childOrg in migratedOrganization.ChildOrganizations)
            {
                AfterCreateMigratedOrganizationFromXmiStream(session, childOrg, organizationCreationInfo);
            }

            foreach (var childProject in migratedOrganization.Projects)
            {
                SetMigrationInfo(session, childProject);
            }
        }

        /// <summary>
        /// Null checks come first. A migration skips the name rules entirely, so a migrated
        /// organization may arrive with a null name or short name.
        /// </summary>
        private void AssertCreateOrganizationFromXmiStream(RiaSession session, Stream inputStream, OrganizationCreationInfo organizationCreationInfo)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream));
            }

            if (organizationCreationInfo == null)
            {
                throw new ArgumentNullException(nameof(organizationCreationInfo));
            }

            if (organizationCreationInfo.IsMigrationFromOtherDatabase) // no sanitize, e.g. empty short name
            {
                return;
            }

            if (organizationCreationInfo.OrganizationName == null)
            {
                throw new ArgumentNullException(nameof(organizationCreationInfo.OrganizationName), "Name of the new organization must be specified.");
            }

            // The short name is optional: null is replaced by an empty string on the caller's info
            // object, and that value is later assigned to the organization.
            if (organizationCreationInfo.OrganizationShortName == null)
            {
                organizationCreationInfo.OrganizationShortName = string.Empty;
            }
        }

        /// <summary>
        /// Creates a Project from an xmi stream.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="projectCreationInfo">The project creation info.</param>
        /// <param name="updateNameAction">Action to update name.</param>
        public object CreateProjectFromXmiStream(
            RiaSession session,
            Stream inputStream,
            ProjectCreationInfo projectCreationInfo,
            Action<RiaSession, Project, CreateOrgOrProjectImportSettings> updateNameAction)
        {
            // Checks and may change projectCreationInfo, in the same way as the organization path.
            AssertCreateProjectFromXmiStream(session, inputStream, projectCreationInfo);

            session.Mode = RiaSessionMode.NoSessionChecks;

            ISession nhSession = session.GetNHibernateSession();

            // Mirrors the organization creation context. The single original parent is the owning
            // organization's uuid, and the mapping goes from project to owner organization.
            ImportContext = new ImportContext
            {
                NHibernateSession = nhSession, 
                TargetProjectUuid = Guid.Empty,
                VariantOriginalParentEntities = new List<Guid> { projectCreationInfo.OrganizationUuid }, 
                OriginalVariantEntityToOwnerMapping = projectCreationInfo.ProjectToOwnerOrganizationMapping,
                XmlEnumConvert = new XmiImportEnumConverter()
            };

            // Same configuration as organization creation: uuids are applied, leftover children
            // are kept, and migration changes only ImportType.
            ImportContext.Configuration = new ImportConfiguration(false)
            {
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                RemoveLeftoverChildren = false,
                ApplyUuid = true,
                ImportMode = ImportMode.CreateVariant,
                ImportType = projectCreationInfo.IsMigrationFromOtherDatabase ? ImportType.Migration : ImportType.CreateVariant,
                ConflictResolutionMode = ConflictResolutionMode.Update,
                CreateOrgOrProjectImportSettings = projectCreationInfo.CreateProjectSettings
            };

            ImportContext.ImportProgress.ImportProgressChanged += LogImportProgress;
            ClearImportContextDictionaries(ImportContext);

            Log.Info("Create Project: merging from xmi file.");

            // The merge creates the project under the topmost organization named in the info and
            // returns the new project's id.
            object createdProjectId = XmiImport.MergeOrganizationAndCreateProjectFromXmi(inputStream, projectCreationInfo.TopMostOrganizationId, ImportContext);

            ImportContext.EnsureNoLeftoverReferences();

            Log.Info("Create Project: merging from xmi file... finished.");

            // Renaming or migration marking must happen before validation and the post services,
            // which work on the finished project.
            AfterCreateProjectFromXmiStream(session, createdProjectId, projectCreationInfo, updateNameAction);

            ValidateAfterCreateProjectOrOrganizationFromXmiStream(session, ExportContextKind.Project);

            Log.Info("Create Project: executing post import services.");

            PostImportServiceFactory.ExecutePostSystemCreationOperations(session, ImportContext, ExecuteOptionalPostImportServices);

            Log.Info("Create Project: executing post import services... finished.");

            return createdProjectId;
        }

        private void AssertCreateProjectFromXmiStream(RiaSession session, Stream inputStream, ProjectCreationInfo projectCreationInfo)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream));
            }

            if (projectCreationInfo == null)
            {
                throw new ArgumentNullException(nameof(projectCreationInfo));
            }

            if (projectCreationInfo.IsMigrationFromOtherDatabase) // no sanitize, e.g. empty short name
            {
                return;
            }

            if (projectCreationInfo.ProjectName == null)
            {
                throw new ArgumentNullException(nameof(projectCreationInfo.ProjectName), "Name of the new project must be specified.");
            }

            if (projectCreationInfo.ProjectShortName == null)
            {
                projectCreationInfo.ProjectShortName = string.Empty;
            }
        }

        /// <summary>
        /// Same outcome as the organization variant, but the migration case sits at the end. A
        /// migrated project only gets its migration flag; there are no child organizations to walk.
        /// </summary>
        private void AfterCreateProjectFromXmiStream(RiaSession session, 
            object createdProjectId, 
            ProjectCreationInfo projectCreationInfo,
            Action<RiaSession, Project, CreateOrgOrProjectImportSettings> updateNameAction)
        {
            Project riaProject = EntityManager.Load<Project>(createdProjectId, ImportContext);

            if (!projectCreationInfo.IsMigrationFromOtherDatabase)
            {
                riaProject.Name = projectCreationInfo.ProjectName;
                riaProject.ShortName = projectCreationInfo.ProjectShortName;
                ImportContext.NHibernateSession.Update(riaProject);

                if (updateNameAction != null)
                {
                    Log.Info("Create Project: updating placeholder names.");

                    updateNameAction(session, riaProject, projectCreationInfo.CreateProjectSettings);

                    Log.Info("Create Project: updating placeholder names... finished.");
                }

                return;
            }

            SetMigrationInfo(session, riaProject);
        }

        /// <summary>
        /// Shared final check for both creation paths. It throws when the validator reports the
        /// imported model invalid and otherwise returns with the stricter session mode still set.
        /// </summary>
        private void ValidateAfterCreateProjectOrOrganizationFromXmiStream(RiaSession session, ExportContextKind exportContextKind)
        {
            // Sanitize and system-state checks are switched on for validation and stay on after
            // this method returns.
            session.Mode = RiaSessionMode.NoSessionChecks | RiaSessionMode.ElementSanitizeChecks | RiaSessionMode.DoSystemStateCheck;

            string whatAmI = exportContextKind == ExportContextKind.Project ? "Create Project" : "CreateOrganization";

            Log.Info(whatAmI + ": executing validation.");

            bool isValid = EntityValidator.Validate(session, ImportContext);

            Log.Info(whatAmI + ": executing validation... finished.");

            if (isValid)
            {
                return;
            }

            // Only conflicts marked Invalid become inner exceptions, each carrying that conflict's
            // description. The AggregateException constructor enumerates the query straight away.
            IEnumerable<Exception> exceptions = ImportContext.EntitiesToMerge.Where(e => e.ConflictKind == XmiImportConflictKind.Invalid).Select(e => new Exception(e.Description));
            throw new AggregateException("_MESSAGE_|" + nameof(Strings.ExportImport_Exceptions_ImportedModelInvalid), exceptions);
        }

        /// <summary>
        /// Restores base from xmi stream.
        /// </summary>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="topmostEntityId">
        ///   The uuid of the most top parent that should be restored or updated
        ///   (1) for variants: This is the uuid of the *project/org* that contains the variant
        ///   (2) for system: The uuid of the *project/org* that is replicated
        ///   (3) for messagereplication: The uuid of the *target project/org* that on the other side are mapped to the account one
        /// </param>
        /// <param name="systemOrOrganizationId">
        ///   Id of the base (System or Organization) that should be restored.
        ///   (1) For variants: param is ignored.
        ///   (2) For system: Is the underlying organization id.
        ///   (3) For messagereplication: ignored.
        /// </param>
        /// <param name="session">The session.</param>
        /// <returns>Returns a description of conflicts.</returns>
        public IEnumerable<ConflictInformation> RestoreSystemOrOrganizationFromXmiStream(Stream inputStream, object topmostEntityId, long systemOrOrganizationId, RiaSession session)
        {
            // Unlike the Update* entry points, restore builds a fresh ImportContext before
            // merging, so it does not depend on an earlier call.
            ISession nhSession = session.GetNHibernateSession();
            session.Mode = RiaSessionMode.NoSessionChecks;

            ImportContext = new ImportContext 
            { 
                NHibernateSession = nhSession, 
                XmlEnumConvert = new XmiImportEnumConverter() 
            };

            // The system or organization id is registered as import context before the merge. The
            // Update* paths leave context registration to whoever built the stored ImportContext.
            ImportContext.AddContextProjectOrOrganization(systemOrOrganizationId);

            // MergeSystemFromXmiStream overwrites ImportMode, ImportType and
            // ConflictResolutionMode again from its arguments. Only the settings that method does
            // not touch, such as ApplyUuid and EntitiesNamespace, stay as set here.
            ImportContext.Configuration = new ImportConfiguration(false)
            {
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                RemoveLeftoverChildren = false,
                ApplyUuid = true,
                ImportType = ImportType.SystemOrMergeRestore,
            };

            ImportContext.ImportProgress.ImportProgressChanged += LogImportProgress;

            // Insert resolution sends the delete step to DeleteRestoreEntities. Restore is also
            // the only merge whose validation is called with its third argument true.
            return MergeSystemFromXmiStream(inputStream, topmostEntityId, systemOrOrganizationId, session, ConflictResolutionMode.Insert, ImportMode.Update, ImportType.SystemOrMergeRestore);
        }

        /// <summary>
        /// Updates an existing project&#39;s information from an xmi input stream.
        /// </summary>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="topmostEntityId">The id of the topmost entity to search an updated version for.</param>
        /// <param name="systemId">The id of the project to update.</param>
        /// <param name="session">The session.</param>
        /// <param name="importType">The import type.</param>
        /// <returns>Returns a description of conflicts.</returns>
        public IEnumerable<ConflictInformation> UpdateSystemFromXmiStream(Stream inputStream, object topmostEntityId, object systemId, RiaSession session, ImportType importType)
        {
            // Reuses the ImportContext already stored on this instance, typically the one built by
            // a preceding FindDifferences call. Its conflict flags then decide what this merge
            // overrides and deletes.
            return MergeSystemFromXmiStream(inputStream, topmostEntityId, systemId, session, ConflictResolutionMode.Checks, ImportMode.Update, importType);
        }

        /// <summary>
        /// Updates an existing project&#39;s variant information from an xmi input stream.
        /// </summary>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="topmostEntityId">The id of the topmost entity to search an updated version for.</param>
        /// <param name="systemId">The id of the project to update.</param>
        /// <param name="session">The session.</param>
        /// <returns>Returns a description of conflicts.</returns>
        public IEnumerable<ConflictInformation> UpdateVariantFromXmiStream(Stream inputStream, object topmostEntityId, object systemId, RiaSession session)
        {
            // Same as UpdateSystemFromXmiStream with the import type fixed to UpdateVariant.
            return MergeSystemFromXmiStream(inputStream, topmostEntityId, systemId, session, ConflictResolutionMode.Checks, ImportMode.Update, ImportType.UpdateVariant);
        }

        /// <summary>
        /// Updates an existing organization&#39;s variant information from an xmi input stream.
        /// </summary>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="topmostEntityId">The id of the topmost entity to search an updated version for.</param>
        /// <param name="targetOrganizationId">The id of the organization to update.</param>
        /// <param name="session">The session.</param>
        /// <returns>Returns a description of conflicts.</returns>
        public IEnumerable<ConflictInformation> UpdateVariantOrganizationFromXmiStream(Stream inputStream, object topmostEntityId, object targetOrganizationId, RiaSession session)
        {
            // Identical to UpdateVariantFromXmiStream; MergeSystemFromXmiStream finds out from the
            // loaded element whether the target is an organization.
            return MergeSystemFromXmiStream(inputStream, topmostEntityId, targetOrganizationId, session, ConflictResolutionMode.Checks, ImportMode.Update, ImportType.UpdateVariant);
        }

        /// <summary>
        /// Updates an original project from an xmi.
        /// </summary>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="topmostEntityId">The topmost entity id.</param>
        /// <param name="systemId">The target system id.</param>
        /// <param name="session">The RC session.</param>
        public IEnumerable<ConflictInformation> UpdateOriginalFromXmiStream(Stream inputStream, object topmostEntityId, object systemId, RiaSession session)
        {
            // Uses ImportMode.UpdateOriginal, so the merge writes into the original and not into
            // the variant. Like the other Update* methods it relies on the stored ImportContext.
            return MergeSystemFromXmiStream(inputStream, topmostEntityId, systemId, session, ConflictResolutionMode.Checks, ImportMode.UpdateOriginal, ImportType.UpdateVariant);
        }

        /// <summary>
        /// Merges a system from an xmi input stream.
        /// </summary>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="topmostEntityId">The id of the topmost entity to search an updated version for.</param>
        /// <param name="targetContextId">In case of merge the context project ID</param>
        /// <param name="session">The session.</param>
        /// <param name="conflictResolutionMode">The conflict resolution mode.</param>
        /// <param name="importMode">The import mode.</param>
        /// <param name="importType">Type of the import.</param>
        /// <returns>Returns a description of conflicts.</returns>
        private IEnumerable<ConflictInformation> MergeSystemFromXmiStream(
            Stream inputStream,
            object topmostEntityId,
            object targetContextId,
            RiaSession session,
            ConflictResolutionMode conflictResolutionMode,
            ImportMode importMode,
            ImportType importType)
        {
            // topmostEntityId is not checked here, unlike in FindDifferencesFromXmiToContext. Only
            // the stream, the target and the session must be non-null.
            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream));
            }

            if (targetContextId == null)
            {
                throw new ArgumentNullException(nameof(targetContextId));
            }

            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            session.Mode = RiaSessionMode.NoSessionChecks;

            ISession nhSession = session.GetNHibernateSession();

            // The target id must name an IElement. Its concrete type chooses between the project
            // and the organization merger.
            IElement element = LoadElement(nhSession, targetContextId);

            bool isProject = element is Project;
            bool isOrganization = !isProject && element is Organization;

            if (!isProject && !isOrganization)
            {
                throw new Exception("Target context is not a project or organization.");
            }

            string whatAmI = isProject ? "Merge Project" : "Merge Organization";

            // The name is captured before merging because the merge may change the element, and it
            // is written back after the merge.
            string oldName = element.Name;

            // The stored configuration is changed in place. A context reused from a check phase
            // keeps its other settings, such as IsSameContext and the generated cuid option.
            ImportContext.Configuration.ImportMode = importMode;
            ImportContext.Configuration.ImportType = importType;
            ImportContext.Configuration.ConflictResolutionMode = conflictResolutionMode;
            ImportContext.Configuration.MergeContext = isProject ? VariantMergeContext.Project : VariantMergeContext.Organization;

            // Mappings and file streams left from an earlier phase on the same context are
            // cleared, so the merge rebuilds them from the stream.
            ClearImportContextDictionaries(ImportContext);
            ImportContext.FileStreamInformation.GetFileStreams().Clear();
            AddMergeContextInformation(whatAmI, ImportContext.Configuration);

            Log.Info(whatAmI + ": merging entities.");

            // this variable is used to help debugging on who is importing this variant entity, should not merge more than a node
            ImportContext.CurrentImportIteration = 0;
            // This can run several passes over the same stream; see PerformMergeOperation.
            IEnumerable<ConflictInformation> conflicts = PerformMergeOperation(GetContextImporter(isProject), inputStream, topmostEntityId);
            ImportContext.EnsureNoLeftoverReferences();

            Log.Info(whatAmI + ": merging entities... finished");

            // restore the element name
            SetElementName(nhSession, targetContextId, oldName);

            Log.Info(whatAmI + ": removing obsolete entities.");

            // Only Insert (restore) and Checks (the Update* methods) delete anything. Any other
            // resolution mode deletes nothing.
            DeleteEntities(session, conflictResolutionMode);

            Log.Info(whatAmI + ": removing obsolete entities... finished.");

            Log.Info(whatAmI + ": executing flush.");

            // Pending changes go to the database before validation, so the validator sees the
            // merged and deleted state.
            EntityManager.FlushSession(ImportContext);

            Log.Info(whatAmI + ": executing flush... finished.");

            session.Mode = RiaSessionMode.NoSessionChecks | RiaSessionMode.ElementSanitizeChecks | RiaSessionMode.DoSystemStateCheck;

            Log.Info(whatAmI + ": validating entities.");

            // Passes true as the third argument only when the import is a restore.
            bool isValid = EntityValidator.Validate(session, ImportContext, ImportContext.Configuration.ImportType == ImportType.SystemOrMergeRestore);

            Log.Info(whatAmI + ": validating entities finished.");

            if (!isValid)
            {
                // Like the creation paths: every Invalid conflict's description becomes one inner
                // exception of the AggregateException.
                IEnumerable<Exception> exceptions = ImportContext.EntitiesToMerge.Where(e => e.ConflictKind == XmiImportConflictKind.Invalid).Select(e => new Exception(e.Description));
                throw new AggregateException("_MESSAGE_|" + nameof(Strings.ExportImport_Exceptions_ImportedModelInvalid), exceptions);
            }

            Log.Info(whatAmI + ": executing post import services.");

            PostImportServiceFactory.ExecutePostSystemMergeOperations(session, ImportContext, ExecuteOptionalPostImportServices);

            Log.Info(whatAmI + ": executing post import services... finished.");

            return conflicts;
        }

        /// <summary>
        /// Chooses the merger by context. The same choice is made in
        /// FindDifferencesFromXmiToContext, so a check phase and the merge that follows it use the
        /// same kind of merger.
        /// </summary>
        private XmiImporter GetContextImporter(bool isMergeInProjectContext)
        {
            if (isMergeInProjectContext)
            {
                return new ProjectMerger();
            }

            return new OrganizationMerger();
        }

        /// <summary>
        /// Performs the actual merge operation.
        /// </summary>
        /// <param name="contextImporter"></param>
        /// <param name="inputStream"></param>
        /// <param name="topmostEntityId"></param>
        /// <returns>Description of conflicts.</returns>
        private IEnumerable<ConflictInformation> PerformMergeOperation(XmiImporter contextImporter, Stream inputStream, object topmostEntityId)
        {
            // Counts passes over the stream; MergeSystemFromXmiStream starts the count at 0, so
            // the first pass is 1.
            ImportContext.CurrentImportIteration++;

            // possibly seek back to start of stream
            inputStream.Seek(0, SeekOrigin.Begin);

            IEnumerable<ConflictInformation> conflicts = contextImporter.MergeSystemFromXmi(inputStream, topmostEntityId, ImportContext);

            // When references are left unresolved, a retry pass is prepared only if every missing
            // xmi id has a matching conflict entry.
            if (ImportContext.HasLeftoverReferences())
            {
                bool allMissingReferencesFound = true;
                using (IEnumerator<string> missingReferenceEnumerator = ImportContext.GetMissingReferenceXmiIds().GetEnumerator())
                {
                    while (missingReferenceEnumerator.MoveNext())
                    {
                        string missingReferenceXmiId = missingReferenceEnumerator.Current;
                        ConflictInformation conflictEntity = ImportContext.EntitiesToMerge.FirstOrDefault(c => c.XmiId == missingReferenceXmiId);
                        if (conflictEntity == null)
                        {
                            // One missing reference without a conflict entry stops the loop, and
                            // no retry pass runs. The unresolved references stay in the context,
                            // where the caller's EnsureNoLeftoverReferences call finds them.
                            allMissingReferencesFound = false;
                            break;
                        }

                        // if indirect parent, also update import. we only need to mark this for the update and not for all potentially missing references because importing the entity will import them
                        MarkNewParentsForImport(conflictEntity);

                        // import missing entity as the stub and resolve reference
                        conflictEntity.ImportAsStub = true;
                        // The entity is imported as a stub and overrides the target. On the next
                        // pass it exists in the database, so references to it can resolve.
                        conflictEntity.OverrideTarget = true;
                    }
                }

                // found all missing reference, try another merge operation
                if (allMissingReferencesFound)
                {
                    // need to reset the iteration flag of all entities to denote that none of them are import (yet)
                    ImportContext.XmiIdToEntityIdMapping.ClearIterationFlag();

                    // clear new entity dictionary too (because it could contain old references)
                    ImportContext.ClearUnsavedEntitiesDictionary();

                    // another merge operation
                    PerformMergeOperation(contextImporter, inputStream, topmostEntityId);
                }
            }

            return conflicts;
        }

        /// <summary>
        /// Walks up the parent chain. At each step it looks for an Indirect conflict whose
        /// HierarchicalEntityId matches the parent's and sets it to override. It stops at a missing
        /// ParentIdentifier or at the first parent with no such conflict.
        /// </summary>
        private void MarkNewParentsForImport(ConflictInformation conflictInfo)
        {
            if (conflictInfo.ParentIdentifier == null)
            {
                return;
            }

            ConflictInformation parentEntityConflict = ImportContext.EntitiesToMerge.FirstOrDefault(c => c.HierarchicalEntityId == conflictInfo.ParentIdentifier.HierarchicalEntityId && c.ConflictKind == XmiImportConflictKind.Indirect);
            if (parentEntityConflict != null)
            {
                // overwrite target
                parentEntityConflict.OverrideTarget = true;
                MarkNewParentsForImport(parentEntityConflict);
            }
        }

        /// <summary>
        /// Reloads the element and saves the given name. MergeSystemFromXmiStream uses it to put
        /// back the name from before the merge.
        /// </summary>
        private static void SetElementName(ISession nhSession, object elementId, string name)
        {
            IElement element = LoadElement(nhSession, elementId);
            element.Name = name;
            nhSession.SaveOrUpdate(element);
        }

        /// <summary>
        /// The replication point a merge into the project or organization compares against: its newest
        /// replication point (the one of its last export); null when it has none.
        /// </summary>
        private static ReplicationPointInformation GetMergeReplicationPoint(ISession nhSession, IElement context)
        {
            // SetMaxResults(1) with descending Id returns at most one row, so UniqueResult cannot
            // see duplicates even when several replication points share the uuid.
            ReplicationPoint replicationPoint = nhSession.CreateQuery("from ReplicationPoint point where point.SystemUuid = :systemUuid order by point.Id desc")
                .SetParameter("systemUuid", context.Uuid)
                .SetMaxResults(1)
                .UniqueResult<ReplicationPoint>();

            return replicationPoint == null ? null : new ReplicationPointInformation(replicationPoint.Id);
        }

        /// <summary>
        /// Uses ISession.Load, so an id with no row may only fail once the element is first used,
        /// for example when its Name is read.
        /// </summary>
        private static IElement LoadElement(ISession nhSession, object elementId)
        {
            IElement element = nhSession.Load<IElement>(elementId);

            return element;
        }

        [Obsolete("Method is used only in Ixtevo.ObjectifTestFramework.ObjectifUnitTest.TestSystemImporter.CloneToSystem")]
        public object CloneSystemFromXmiStream(Stream inputStream, RiaSession session)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream));
            }

            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            ISession nhSession = session.GetNHibernateSession();

            ImportContext = new ImportContext 
            { 
                NHibernateSession = nhSession, 
                XmlEnumConvert = new XmiImportEnumConverter() 
            };

            // ConflictResolutionMode is the enum's zero value. No session mode is set and no
            // validation runs on this path, only the creation post services.
            ImportContext.Configuration = new ImportConfiguration(false)
            {
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                RemoveLeftoverChildren = false,
                ApplyUuid = true,
                ImportMode = ImportMode.Normal, 
                ConflictResolutionMode = default(ConflictResolutionMode),
            };

            ImportContext.ImportProgress.ImportProgressChanged += LogImportProgress;

            Log.Info("Merging system from XMI stream.");

            // Creates the system directly from the XMI and returns its new id after the
            // leftover-reference check.
            object createdSystemId = XmiImport.CreateSystemFromXMI(inputStream, ImportContext);
            ImportContext.EnsureNoLeftoverReferences();

            Log.Info("Done cloning system from XMI stream.");

            PostImportServiceFactory.ExecutePostSystemCreationOperations(session, ImportContext, ExecuteOptionalPostImportServices);

            return createdSystemId;
        }


        /// <summary>
        /// Finds the difference between an imported organization and a project and returns them.
        /// </summary>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="topmostEntityId">The topmost entity id whose children should be checked.</param>
        /// <param name="context">The project to check against.</param>
        /// <param name="importInSameProject">Is variant import in same project</param>
        /// <param name="importType">Type of the import.</param>
        /// <param name="session">The session.</param>
        /// <param name="originalOwner">The owner of the original</param>
        /// <param name="variantTargets">Targets of the variant</param>
        /// <param name="isVariantInProject">Variant is in project</param>
        /// <param name="generateCuid">All the diff variants will have new cuids</param>
        public IEnumerable<ConflictInformation> FindDifferenceFromXmiToProject(
            Stream inputStream,
            object topmostEntityId,
            IElement context,
            ImportType importType,
            bool importInSameProject,
            RiaSession session,
            IList<Guid> originalOwner,
            IDictionary<string, KeyValuePair<object, object>> variantTargets, 
            bool isVariantInProject,
            bool generateCuid)
        {
            // Only changes the argument order. importInSameProject and importType swap places in
            // the call to the full FindDifferenceFromXmiToVariant overload.
            return FindDifferenceFromXmiToVariant(inputStream, topmostEntityId, context, importInSameProject, session, importType, originalOwner, variantTargets, isVariantInProject, generateCuid);
        }

        /// <summary>
        /// Finds the difference between an imported organization and a project and returns them
        /// variants are never in project
        /// </summary>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="topmostEntityId">The topmost entity id whose children should be checked.</param>
        /// <param name="context">The project to check against.</param>
        /// <param name="session">EntityManager.</param>
        /// <param name="originalOwner">The owner of the original.</param>
        /// <param name="variantTargets">Owner and dependencies of the variant</param>
        /// <param name="isVariantInProject">Is variant in project.</param>
        /// <param name="generateCuid">All the diff variants will have new cuids.</param>
        public IEnumerable<ConflictInformation> FindDifferenceFromXmiToVariant(
            Stream inputStream,
            object topmostEntityId,
            IElement context,
            RiaSession session,
            IList<Guid> originalOwner,
            IDictionary<string, KeyValuePair<object, object>> variantTargets,
            bool isVariantInProject,
            bool generateCuid)
        {
            // Short form: not in the same project, with import type UpdateVariant.
            return FindDifferenceFromXmiToVariant(inputStream, topmostEntityId, context, false, session, ImportType.UpdateVariant, originalOwner, variantTargets, isVariantInProject, generateCuid);
        }

        /// <summary>
        /// Finds the difference between an imported organization and a project and returns them
        /// variants are never in project
        /// </summary>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="topmostEntityId">The topmost entity id whose children should be checked.</param>
        /// <param name="context">The project to check against.</param>
        /// <param name="importInSameProject">Query parent is context project or organization.</param>
        /// <param name="session">EntityManager.</param>
        /// <param name="importType">Type of the import.</param>
        /// <param name="originalOwner">The owner of the original.</param>
        /// <param name="variantTargets">Targets of the variant.</param>
        /// <param name="isVariantInProject">Is variant in project.</param>
        /// <param name="generateCuid">All the diff variants will have new cuids.</param>
        public IEnumerable<ConflictInformation> FindDifferenceFromXmiToVariant(
            Stream inputStream,
            object topmostEntityId,
            IElement context,
            bool importInSameProject,
            RiaSession session,
            ImportType importType,
            IList<Guid> originalOwner,
            IDictionary<string, KeyValuePair<object, object>> variantTargets,
            bool isVariantInProject,
            bool generateCuid)
        {
            // The caller's element pairs are turned into hierarchical path information first. The
            // check then runs with Checks resolution and the Variant import mode.
            IDictionary<string, KeyValuePair<object, object>> vs = InitEntityInformationForVariantMerge(isVariantContext: false, variantTargets);

            return FindDifferencesFromXmiToContext(inputStream, topmostEntityId, context, importInSameProject, session, ConflictResolutionMode.Checks, ImportMode.Variant, importType, originalOwner, vs, isVariantInProject, generateCuid);
        }

        /// <summary>
        /// Finds the difference between an imported organization and a project and returns them
        /// variants are never in project.
        /// </summary>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="topmostEntityId">The topmost entity id whose children should be checked.</param>
        /// <param name="context">The project to check against.</param>
        /// <param name="importInSameProject">Query parent is context project or organization.</param>
        /// <param name="session">EntityManager.</param>
        /// <param name="variantOwner">The owner of the variant.</param>
        /// <param name="ownerTargets">Targets of the owner.</param>
        /// <param name="isVariantInProject">Is variant in project.</param>
        /// <param name="generateCuid">All the diff variants will have new cuids.</param>
        public IEnumerable<ConflictInformation> FindDifferenceFromXmiToOriginal(
            Stream inputStream,
            object topmostEntityId,
            IElement context,
            bool importInSameProject,
            RiaSession session,
            IList<Guid> variantOwner,
            IDictionary<string, KeyValuePair<object, object>> ownerTargets,
            bool isVariantInProject,
            bool generateCuid)
        {
            // Same preparation as the variant check, but with ImportMode.Original and
            // UpdateVariant. variantOwner is passed where the variant check passes the original
            // owner.
            IDictionary<string, KeyValuePair<object, object>> vm = InitEntityInformationForVariantMerge(isVariantContext: false, ownerTargets);

            return FindDifferencesFromXmiToContext(inputStream, topmostEntityId, context, importInSameProject, session, ConflictResolutionMode.Checks, ImportMode.Original, ImportType.UpdateVariant, variantOwner, vm, isVariantInProject, generateCuid);
        }

        /// <summary>
        /// For each entry the pair's Value is expected to be an IElement and its Key another
        /// IElement. The output pair for the same dictionary key holds, first, the Key element
        /// placed one level below the Value element's path and, second, the Value element at its
        /// own path. isVariantContext only changes the wording of the error.
        /// </summary>
        private IDictionary<string, KeyValuePair<object, object>> InitEntityInformationForVariantMerge(bool isVariantContext, IDictionary<string, KeyValuePair<object, object>> contextTargets)
        {
            IDictionary<string, KeyValuePair<object, object>> variantContextTargetCollection = new Dictionary<string, KeyValuePair<object, object>>();

            foreach (var vo in contextTargets)
            {
                IElement variantOriginal = vo.Value.Key as IElement;
                IElement variantTarget = vo.Value.Value as IElement;

                // The as casts give null for anything that is not an IElement, so the first such
                // entry stops the preparation with an exception.
                if (variantTarget == null || variantOriginal == null)
                {
                    string whatAmI = isVariantContext ? "variant" : "original";
                    throw new Exception($"Owner of {whatAmI} or {whatAmI} are not elements.");
                }
 
                // prepare the target and orignal paths
                string targetPath4HierarchicalId =  $"{variantTarget.Id},";
                string target4HierarchicalEntityTypePath = $"{variantTarget.GetType().FullName},";
                string owner4HierarchicalIdPath = string.Empty;
                IElement owner = variantTarget.Owner;
                // Each step puts the owner at the front of the paths, so they read from the root
                // down. The loop stops at the first element whose Owner is null.
                while (owner != null)
                {
                    targetPath4HierarchicalId = string.Format("{0},{1}", owner.Id, targetPath4HierarchicalId);
                    target4HierarchicalEntityTypePath = owner.GetType().FullName + "," + target4HierarchicalEntityTypePath;
                    owner4HierarchicalIdPath = string.Format("{0},{1}", owner.Id, owner4HierarchicalIdPath);
                    owner = owner.Owner;
                }

                // Describes the Value element. In the example it has HierarchicalEntityId "1,3,7,"
                // and HierarchicalOwnerId "1,3,".
                VariantEntityInformation originalInformation = new VariantEntityInformation
                {
                    Entity = variantTarget,
                    HierarchicalEntityId = targetPath4HierarchicalId,
                    HierarchicalEntityTypeId = target4HierarchicalEntityTypePath,
                    HierarchicalOwnerId = owner4HierarchicalIdPath
                };

                // Describes the Key element as if it sat under the Value element. With Key Id 9 in
                // the example, its entity id path is "1,3,7,9," and its owner path is "1,3,7,".
                VariantEntityInformation targetInformation = new VariantEntityInformation
                {
                    Entity = variantOriginal,
                    HierarchicalEntityId = $"{targetPath4HierarchicalId}{variantOriginal.Id},",
                    HierarchicalEntityTypeId = target4HierarchicalEntityTypePath + $"{variantOriginal.GetType().FullName},",
                    HierarchicalOwnerId = targetPath4HierarchicalId,
                };

                // Kept under the same key as in the input, with the Key-element information first;
                // FindDifferencesFromXmiToContext reads that first part as the root variant.
                variantContextTargetCollection.Add(vo.Key, new KeyValuePair<object, object>(targetInformation, originalInformation));
            }

            return variantContextTargetCollection;
        }

        /// <summary>
        /// Finds the difference between an imported organization and a project and returns them.
        /// </summary>
        /// <param name="inputStream">The input stream.</param>
        /// <param name="topmostEntityId">The topmost entity id whose children should be checked.</param>
        /// <param name="context">The project to check against.</param>
        /// <param name="importInSameContext">Query parent is context project or organization.</param>
        /// <param name="session">The session.</param>
        /// <param name="resolutionMode">The conflict resolution mode.</param>
        /// <param name="checkImportMode">The import mode.</param>
        /// <param name="checkImportType">Type of the import.</param>
        /// <param name="variantOwner">The variant owner.</param>
        /// <param name="targetsOrParents">The targets or parents.</param>
        /// <param name="isVariantInProject">Is variant in project.</param>
        /// <param name="generateCuid">If true a new cuid will be generated for all diff variants. (Note! resolution mode must be Insert)</param>
        /// <returns>Returns a description of conflicts.</returns>
        private IEnumerable<ConflictInformation> FindDifferencesFromXmiToContext(
            Stream inputStream, 
            object topmostEntityId, 
            IElement context, 
            bool importInSameContext,
            RiaSession session, 
            ConflictResolutionMode resolutionMode, 
            ImportMode checkImportMode, 
            ImportType checkImportType,
            IList<Guid> variantOwner, 
            IDictionary<string, KeyValuePair<object, object>> targetsOrParents, 
            bool isVariantInProject,
            bool generateCuid)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream));
            }

            // topmostEntityId is required here, unlike in the merge path. targetsOrParents is not
            // null-checked, but its Count is read further down, so null fails there.
            if (topmostEntityId == null)
            {
                throw new ArgumentNullException(nameof(topmostEntityId));
            }
            
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            bool isProject = context is Project;
            bool isOrganization = !isProject && context is Organization;

            if (!isProject && !isOrganization)
            {
                throw new Exception($"Merge can be only performed in context of Project or Organization.");
            }

            ISession nhSession = session.GetNHibernateSession();
            // Every check builds a fresh context and keeps it on the instance. It also sets
            // RiaSession, which the cleanup at the end of this method depends on; a later Update*
            // call merges with this same context.
            ImportContext = new ImportContext
            {
                NHibernateSession = nhSession,
                RiaSession = session,
                MergeContextEntityId = context.Id,
                MergeReplicationPoint = GetMergeReplicationPoint(nhSession, context),
                VariantOriginalParentEntities = variantOwner, 
                VariantSourceToTargetOwnerPair = targetsOrParents, 
                XmlEnumConvert = new XmiImportEnumConverter()
            };

            ImportContext.AddContextProjectOrOrganization(context.Id);

            // generateCuid goes into the ImportConfiguration constructor. Its parameter
            // documentation asks for Insert resolution when it is true, but every caller in this
            // class passes Checks.
            ImportContext.Configuration = new ImportConfiguration(generateCuid)
            {
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                RemoveLeftoverChildren = false,
                ApplyUuid = true,
                ImportMode = checkImportMode,
                ImportType = checkImportType,
                ConflictResolutionMode = resolutionMode,
                IsSameContext = importInSameContext,
                MergeContext = isProject ? VariantMergeContext.Project : VariantMergeContext.Organization,
                IsVariantInProject = isVariantInProject
            };

            ImportContext.ImportProgress.ImportProgressChanged += LogImportProgress;

            if (targetsOrParents.Count > 0)
            {
                // Only the first part of each pair is read. For the pairs built by
                // InitEntityInformationForVariantMerge that is the Key-element path, for example
                // "1,3,7,9,".
                foreach (var entityKvp in from vo in targetsOrParents select vo.Value)
                {
                    if (entityKvp.Key is VariantEntityInformation keyEntity)
                    {
                        this.ImportContext.RootVariantsHierarchicalKeys.Add(keyEntity.HierarchicalEntityId);
                    }
                }
            }

            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();

            if (isProject)
            {
                // Only projects are scanned. The project's xmi id is mapped onto the existing
                // project so that the file's project is merged into it rather than created.
                string projectXmiId = ScanXmiForProjectXmiId(inputStream, xmlReaderSettings, ImportContext);

                // A null or empty result adds no mapping, and the check then goes ahead without
                // it.
                if (!string.IsNullOrEmpty(projectXmiId))
                {
                    // set mapping
                    ImportContext.MergeXmiIdToEntityIdMapping.Add(projectXmiId, context.Id);
                }
            }

            string whatAmI = (isProject ? "Merge Project" : "Merge Organization") + " (check phase)";
            AddMergeContextInformation(whatAmI, ImportContext.Configuration);

            Log.Info(whatAmI + ": merging entities.");
            // The scan has read the stream, so it has to be rewound before the importer reads it
            // again. The XmlReader's disposal leaves the stream open, because CloseInput is false
            // by default.
            inputStream.Seek(0, SeekOrigin.Begin);
            // Runs the check phase only. The differences come back as conflict information and
            // stay in ImportContext.EntitiesToMerge for a later Update* merge.
            IEnumerable<ConflictInformation> conflicts = GetContextImporter(isProject).FindDifferencesFromXmiToContext(inputStream, topmostEntityId, ImportContext);
            ImportContext.EnsureNoLeftoverReferences();

            Log.Info(whatAmI + ": merging entities... finished.");

            Log.Info(whatAmI + ": clearing session.");

            // The NHibernate session is cleared after the check, so entities loaded or changed
            // while comparing do not stay in it.
            EntityManager.ClearSession(ImportContext);

            Log.Info(whatAmI + ": clearing session... finished.");

            // Two extended session data entries are removed by key after the check phase, so they
            // do not carry over into later work on the same RiaSession.
            if (ImportContext.RiaSession != null)
            {
                ImportContext.RiaSession.RemoveExtendedSessionData("SetStatesOnElementsSessionDataKey");
                ImportContext.RiaSession.RemoveExtendedSessionData("parentsOfModifiedHourlyRates");
            }

            return conflicts;
        }

        /// <summary>
        /// Creates a reader over the caller's stream and leaves the stream wherever the scan
        /// stopped. The caller has to rewind it before reading again, as
        /// FindDifferencesFromXmiToContext does.
        /// </summary>
        public static string ScanXmiForProjectXmiId(Stream inputStream, XmlReaderSettings xmlReaderSettings, ImportContext context)
        {
            using (XmlReader xmlReader = XmlReader.Create(inputStream, xmlReaderSettings))
            {
                return XmiImport.ScanXmiForProjectXmiId(xmlReader, context);
            }
        }

        /// <summary>
        /// Scans project information out of the XMI, then rewinds so the same stream can be
        /// imported next. The stream must be seekable.
        /// </summary>
        public static void ScanXmiForProject(
            Stream inputStream,
            out XmiFileProjectInfo xmiFileProjectInfo)
        {
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();

            using (XmlReader xmlReader = XmlReader.Create(inputStream, xmlReaderSettings))
            {
                XmiImport.ScanXmiForProject(xmlReader, out xmiFileProjectInfo);
            }

            inputStream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Like ScanXmiForProject but uses the full-project scan. It also rewinds, and the disposed
        /// reader leaves the stream open.
        /// </summary>
        public static void ScanXmiForFullProject(
            Stream inputStream,
            out XmiFileProjectInfo xmiFileProjectInfo)
        {
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();

            using (XmlReader xmlReader = XmlReader.Create(inputStream, xmlReaderSettings))
            {
                XmiImport.ScanXmiForFullProject(xmlReader, out xmiFileProjectInfo);
            }

            inputStream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// verifyExportKind is passed to the scanner unchanged. The stream is rewound afterwards so
        /// it can be reused.
        /// </summary>
        public static void ScanXmiForOrganization(
            Stream inputStream,
            bool verifyExportKind,
            out XmiFileOrganizationInfo xmiOrganizationExportInfo)
        {
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();

            using (XmlReader xmlReader = XmlReader.Create(inputStream, xmlReaderSettings))
            {
                XmiImport.ScanXmiForOrganization(xmlReader, verifyExportKind, out xmiOrganizationExportInfo);
            }

            inputStream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Attached to ImportProgressChanged in the creation, restore, clone, check and database
        /// paths. The pattern and variant paths do not attach it.
        /// </summary>
        private static void LogImportProgress(object sender, ImportProgressChangedEventArgs args)
        {
            Log.InfoFormat("About {0}% done.", args.PercentageDone);
        }

        /// <summary>
        /// Attached to ExportProgressChanged in each of the four export methods.
        /// </summary>
        private static void LogExportProgress(object sender, ExportProgressChangedEventArgs args)
        {
            Log.InfoFormat("About {0}% done.", args.PercentageDone);
        }

        #endregion

        #region DeleteEntities

        /// <summary>
        /// Insert (restore) uses the restore deletion path and Checks (Update*) the import deletion
        /// path. Update and the other resolution modes delete nothing.
        /// </summary>
        private void DeleteEntities(RiaSession session, ConflictResolutionMode mode)
        {
            switch (mode)
            {
                case ConflictResolutionMode.Insert:
                    DeleteRestoreEntities(session);
                    break;
                case ConflictResolutionMode.Checks:
                    DeleteImportEntities(session);
                    break;
            }
        }

        private void DeleteImportEntities(RiaSession session)
        {
            Log.Info("  Collecting entities to remove.");

            // we need only to mark entities as should be deleted which are the root of a sub-hierarchy, not all the elements within that sub-hierarchy
            // the lifecycle mechanism of these entities will then mark this child elements too as deleted along the hierarchy or will not delete them if they are intended to be kept
            // this is also because the hierarchy is maintained in sxmi import file and not in EntitiesToMerge in the context, there is no reference to any owner in ConflictInformation
            IList<ConflictInformation> entitiesToDelete = ImportContext.EntitiesToMerge.Where(en => en.ConflictKind == XmiImportConflictKind.ElementRemovedInChildAndDeepCopied && en.OverrideTarget).ToList();
            // With nothing selected the method returns before any delete call.
            if (entitiesToDelete.Count == 0)
            {
                return;
            }

            IDictionary<long, Type> entitiesToDeleteFinal = new Dictionary<long, Type>();
            foreach (ConflictInformation entityToDelete in entitiesToDelete)
            {
                // The cast to long needs EntityId to hold a boxed long. Each id is added together
                // with its entity type and its ElementAccess entries.
                InternalAddEntityToDelete((long) entityToDelete.EntityId, entityToDelete.EntityType, entitiesToDeleteFinal);
            }

            Log.Info("  Done collecting entities to remove.");

            Log.Info("  Deleting entities.");
            // All collected entities are removed in one call, as an id-to-type dictionary.
            RiaSessionExtensions.GetNHibernateSession(session).DeleteEntities(entitiesToDeleteFinal);
            Log.Info("  Done deleting entities.");
        }

        private void DeleteRestoreEntities(RiaSession session)
        {
            Log.Info("  Checking entities to remove.");
            // Conflicts are evaluated again in the restore context before the removal conflicts
            // are collected, so the IsInvalid filter below works on the updated results.
            XmiImport.EvaluateDeleteInContextConflicts(ImportContext);
            Log.Info("  Done checking entities to remove.");

            Log.Info("  Collecting entities to remove.");

            // we need only to mark entities as should be deleted which are the root of a sub-hierarchy, not all the elements within that sub-hierarchy
            // the lifecycle mechanism of these entities will then mark this child elements too as deleted along the hierarchy or will not delete them if they are intended to be kept
            // this is also because the hierarchy is maintained in sxmi import file and not in EntitiesToMerge in the context, there is no reference to any owner in ConflictInformation
            IList<ConflictInformation> entitiesToDelete = ImportContext.EntitiesToMerge.Where(en => en.ConflictKind == XmiImportConflictKind.ElementRemovedInChildAndDeepCopied && !en.IsInvalid).ToList();
            if (entitiesToDelete.Count == 0)
            {
                return;
            }

            IDictionary<long, Type> entitiesToDeleteFinal = new Dictionary<long, Type>();
            foreach (ConflictInformation entity in entitiesToDelete)
            {
                // An entity that the merge recorded as moved is kept, even if it also appears as
                // removed.
                if (ImportContext.MovedEntities.Any(movedEntity => movedEntity.EntityId.Equals(entity.EntityId)))
                {
                    continue;
                }

                InternalAddEntityToDelete((long) entity.EntityId, entity.EntityType, entitiesToDeleteFinal);
            }

            Log.Info("  Done collecting entities to remove.");

            Log.Info("  Deleting entities.");
            RiaSessionExtensions.GetNHibernateSession(session).DeleteEntities(entitiesToDeleteFinal);
            Log.Info("  Done deleting entities.");
        }

        /// <summary>
        /// Adds the entity and, when it is an element, every ElementAccess id that the import
        /// context records as referencing it. entityId must not be in the dictionary already,
        /// because Add throws on a duplicate key.
        /// </summary>
        private void InternalAddEntityToDelete(long entityId, Type entityType, IDictionary<long, Type> entitiesToDelete)
        {
            entitiesToDelete.Add(entityId, entityType);

            if (!typeof(IElement).IsAssignableFrom(entityType))
            {
                return;
            }

            // Elements with no recorded access ids add nothing more.
            if (!ImportContext.TryReferencingElementAccessIdForElement(entityId, out HashSet<long> accessIds))
            {
                return;
            }

            foreach (long accessId in accessIds)
            {
                // Access ids that are already present, as an entity or through another element,
                // are skipped, so the indexer never overwrites an existing entry.
                if (!entitiesToDelete.ContainsKey(accessId))
                {
                    entitiesToDelete[accessId] = typeof(ElementAccess);
                }
            }
        }

        #endregion


        #region Creation Pattern

        /// <summary>
        /// Short form: no sub-patterns, no name map, no placeholders, no save callback and not a
        /// copy. systemId is passed as the project or organization id.
        /// </summary>
        public void ApplyCreatingPattern(
            FileStream inputStream,
            long topmostEntityId,
            long systemId,
            RiaSession session,
            Guid patternUuid,
            IDictionary<string, object> patternBoundaryEntities)
        {
            ApplyCreatingPattern(inputStream, topmostEntityId, systemId, session, patternUuid, 
                new List<Guid>(), patternBoundaryEntities, null, new Dictionary<string, PlaceholderTarget>(), 
                null, false);
        }


        public void ApplyCreatingPattern(
            FileStream inputStream,
            long topmostEntityId,
            long projectOrOrganizationId,
            RiaSession session, 
            Guid patternUuid, 
            IList<Guid> subPatternUuids,
            IDictionary<string, object> patternBoundaryEntities,
            IDictionary<string, string> patternBoundaryToName,
            IDictionary<string, PlaceholderTarget> patternPlaceholders,
            Action<object, string> patternBoundaryAction, 
            bool isCopyOperation,
            EntityDuplicationExportInfo entityDuplicationExportInfo = null)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream), "inputStream cannot be null.");
            }

            if (session == null)
            {
                throw new ArgumentNullException(nameof(session), "session cannot be null.");
            }

            // Ids are expected to be positive, so zero or negative is rejected before any query.
            if (projectOrOrganizationId <= 0)
            {
                throw new ArgumentException("Value of projectOrOrganizationId is not correct", nameof(projectOrOrganizationId));
            }

            ISession nhSession = session.GetNHibernateSession();
            // Checks the result of the session conversion before it is used to look up the target.
            if (nhSession == null)
            {
                throw new ArgumentException("session is not ISession", nameof(session));
            }

            // Throws when the id names nothing, a deleted project, a deleted organization or
            // another element type. On success exactly one of targetProject and targetOrganization
            // is set.
            GetTargetProjectOrOrganizationForApplyPattern(nhSession, projectOrOrganizationId, 
                out var targetProject, out var targetOrganization, out var targetUuid);

            Log.Info("Apply CreateFromPattern: initializing import context.");

            // Pattern data (placeholders, boundary owners and names, and the save callback) goes
            // into the context for the merger. The optional duplication info also travels here.
            ImportContext = new ImportContext
            {
                NHibernateSession = nhSession,
                TargetProjectUuid = targetUuid,
                PatternUuid = patternUuid, 
                SubPatternUuids = subPatternUuids,
                PatternPlaceholderToEntityMap = patternPlaceholders,
                PatternBoundaryEntityToOwnerMapping = patternBoundaryEntities,
                PatternBoundaryEntityToNameMapping = patternBoundaryToName,
                PatternEntitySaveAction = patternBoundaryAction,
                XmlEnumConvert = new XmiImportEnumConverter(),
                EntityDuplicationExportInfo = entityDuplicationExportInfo
            };

            Log.Info("Apply CreateFromPattern: initializing import context... finished.");

            Log.Info("Apply CreateFromPattern: initializing import configuration.");

            // ApplyUuid is false here, unlike in the create and merge paths, and the configuration
            // constructor gets true. IsCopyOperation is the only setting that differs from the
            // docking pattern.
            ImportContext.Configuration = new ImportConfiguration(true)
            {
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                RemoveLeftoverChildren = false,
                ApplyUuid = false,
                ImportMode = ImportMode.ApplyPattern,
                ImportType = ImportType.CreateFromPattern, 
                ConflictResolutionMode = ConflictResolutionMode.Update,
                IsCopyOperation = isCopyOperation,
                MergeContext = targetProject != null ? VariantMergeContext.Project : VariantMergeContext.Organization
            };

            // The context is registered after the configuration is set; the docking pattern does
            // it before.
            ImportContext.AddContextProjectOrOrganization(projectOrOrganizationId);

            Log.Info("Apply CreateFromPattern: initializing import configuration... finished.");

            InternalApplyPattern(session, inputStream, topmostEntityId, targetProject, targetOrganization, "CreateFromPattern");
        }

        /// <summary>
        /// Docks a pattern onto an existing element. It is checked and set up like the creating
        /// pattern, plus pattern context uuids and identifiers for the element being extended and
        /// its owner.
        /// </summary>
        public void ApplyDockingPattern(
            FileStream inputStream,
            long topmostEntityId,
            long projectOrOrganizationId,
            RiaSession session, 
            Guid patternUuid,
            IList<Guid> patternContextUuids,
            IList<Guid> subPatternUuids,
            IElement entityToExtend,
            IDictionary<string, object> patternBoundaryEntities,
            IDictionary<string, string> patternBoundaryToName,
            IDictionary<string, PlaceholderTarget> patternPlaceholders,
            Action<object, string> patternBoundaryAction)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream), "inputStream cannot be null.");
            }

            if (session == null)
            {
                throw new ArgumentNullException(nameof(session), "session cannot be null.");
            }

            if (projectOrOrganizationId <= 0)
            {
                throw new ArgumentException("Value is not correct", nameof(projectOrOrganizationId));
            }

            ISession nhSession = session.GetNHibernateSession();
            if (nhSession == null)
            {
                throw new ArgumentException("session is not ISession", nameof(session));
            }

            GetTargetProjectOrOrganizationForApplyPattern(nhSession, projectOrOrganizationId,
                out var targetProject, out var targetOrganization, out var targetUuid);

            Log.Info("Apply ExtendByPattern: initializing import context.");

            ImportContext = new ImportContext
            {
                NHibernateSession = nhSession,
                TargetProjectUuid = targetUuid,
                PatternUuid = patternUuid, 
                SubPatternUuids = subPatternUuids,
                PatternContextUuids = patternContextUuids,
                PatternPlaceholderToEntityMap = patternPlaceholders,
                PatternBoundaryEntityToOwnerMapping = patternBoundaryEntities,
                PatternBoundaryEntityToNameMapping = patternBoundaryToName,
                PatternEntitySaveAction = patternBoundaryAction,
                XmlEnumConvert = new XmiImportEnumConverter()
            };

            ImportContext.AddContextProjectOrOrganization(projectOrOrganizationId);

            // identify the element to dock to
            ImportContext.EntityToExtendIdentifier = EntityIdentifier.CreateFromEntity(entityToExtend, ImportContext);

            // An element with no owner gets a null owner identifier, not an exception.
            ImportContext.EntityToExtendOwnerIdentifier = entityToExtend.Owner == null ? null : EntityIdentifier.CreateFromEntity(entityToExtend.Owner, ImportContext);

            Log.Info("Apply ExtendByPattern: initializing import context... finished.");

            Log.Info("Apply ExtendByPattern: initializing import configuration.");

            // No IsCopyOperation here, so it keeps the configuration's default.
            ImportContext.Configuration = new ImportConfiguration(true)
            {
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                RemoveLeftoverChildren = false,
                ApplyUuid = false,
                ImportMode = ImportMode.ExtendByPattern,
                ImportType = ImportType.ExtendFromPattern, 
                ConflictResolutionMode = ConflictResolutionMode.Update,
                MergeContext = targetProject != null ? VariantMergeContext.Project : VariantMergeContext.Organization
            };

            Log.Info("Apply ExtendByPattern: initializing import configuration... finished.");

            InternalApplyPattern(session, inputStream, topmostEntityId, targetProject, targetOrganization, "ExtendByPattern");
        }

        /// <summary>
        /// Shared merge step for both pattern kinds. It clears the context maps, merges with
        /// sanitize checks off, runs the merge post services, restores the caller's session mode
        /// and then validates.
        /// </summary>
        private void InternalApplyPattern(
            RiaSession session, 
            FileStream inputStream, 
            long topmostEntityId, 
            Project targetProject, 
            Organization targetOrganization, 
            string applyPatternType)
        {
            ClearImportContextDictionaries(ImportContext);

            // Only the ElementSanitizeChecks bit is cleared. All other mode bits the caller had
            // set stay on during the merge.
            var sessionMode = session.Mode;
            // do not activate session checks here
            session.Mode &= ~RiaSessionMode.ElementSanitizeChecks;

            try
            {
                Log.Info("Apply " + applyPatternType + ": merging entities.");

                // GetTargetProjectOrOrganizationForApplyPattern sets exactly one target, so one of
                // these two branches runs.
                if (targetProject != null)
                {
                    var importer = new ProjectMerger();
                    importer.MergeSystemFromXmi(inputStream, topmostEntityId, ImportContext);
                }
                else if (targetOrganization != null)
                {
                    var importer = new OrganizationMerger();
                    importer.MergeSystemFromXmi(inputStream, topmostEntityId, ImportContext);
                }

                // Unresolved references are checked before the post services run. Unlike
                // MergeSystemFromXmiStream, this path makes no retry passes.
                ImportContext.EnsureNoLeftoverReferences();

                Log.Info("Apply " + applyPatternType + ": merging entities... finished.");

                Log.Info("Apply " + applyPatternType + ": executing post import services.");

                PostImportServiceFactory.ExecutePostSystemMergeOperations(session, ImportContext, ExecuteOptionalPostImportServices);

                Log.Info("Apply " + applyPatternType + ": executing post import services... finished.");
            }
            finally
            {
                // The finally block puts the caller's session mode back even when the merge or the
                // post services throw.
                session.Mode = sessionMode;
            }

            Log.Info("Apply " + applyPatternType + ": validating entities.");

            // Validation runs after the mode has been restored, with its third argument true, like
            // a restore.
            EntityValidator.Validate(session, ImportContext, true);

            Log.Info("Apply " + applyPatternType + ": validating entities... finished.");
        }
        
        #endregion

        #region Create Variant Methods

        public void ApplyCreateVariant(
            FileStream inputStream, 
            long topmostEntityId, 
            long systemId, 
            RiaSession session, 
            Guid variantOriginalParentEntityUuid, 
            Guid originalEntityUuid, 
            object parent)
        {
            IDictionary<string, object> originalVariantEntityToOwnerMapping = new Dictionary<string, object>();
            // The mapping has a single entry, keyed by the original's uuid in Guid.ToString()'s
            // default hyphenated form and pointing to the parent object. Name map and pre-save
            // callback are null.
            originalVariantEntityToOwnerMapping.Add(new KeyValuePair<string, object>(originalEntityUuid.ToString(), parent));

            ApplyCreateVariant(inputStream, topmostEntityId, systemId, session, new List<Guid> { variantOriginalParentEntityUuid }, originalVariantEntityToOwnerMapping, null, null);
        }

        /// <summary>
        /// Creates a variant inside an existing project. Only the project merger is used, and the
        /// result is flushed, validated and followed by the merge post services.
        /// </summary>
        public void ApplyCreateVariant(
            Stream inputStream,
            long topmostEntityId,
            long systemId,
            RiaSession session,
            IList<Guid> variantOriginalParentEntitiesUuids,
            IDictionary<string, object> originalVariantEntityToOwnerMapping,
            IDictionary<string, string> variantToNameMap,
            Action<object, string> variantEntityPreSaveAction)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream), "inputStream cannot be null.");
            }

            if (session == null)
            {
                throw new ArgumentNullException(nameof(session), "session cannot be null.");
            }

            if (systemId <= 0)
            {
                throw new ArgumentException("Value of systemId is not correct", nameof(systemId));
            }
            
            // Session checks are off while merging and are switched on again just before
            // validation.
            session.Mode = RiaSessionMode.NoSessionChecks;

            ISession nhSession = session.GetNHibernateSession();
            if (nhSession == null)
            {
                throw new ArgumentException("session is not ISession", nameof(session));
            }

            // A criteria query by id returns null when no project has that id. That case, and a
            // project marked deleted in either flag, is rejected.
            Project project = nhSession.CreateCriteria<Project>().Add(Restrictions.IdEq(systemId)).UniqueResult<Project>();
            if (project == null || project.IsEntityDeleted || project.IsDeleted)
            {
                throw new ArgumentException("Project is null or doesn't exist anymore.", nameof(systemId));
            }

            Log.Info("Create Variant: initializing import context.");

            // TargetProjectUuid is the project's own uuid, unlike the creation paths, which leave
            // it empty.
            ImportContext = new ImportContext
            {
                NHibernateSession = nhSession,
                TargetProjectUuid = project.Uuid,
                VariantOriginalParentEntities = variantOriginalParentEntitiesUuids, 
                OriginalVariantEntityToOwnerMapping = originalVariantEntityToOwnerMapping, 
                VariantOriginalEntityToNameMapping = variantToNameMap, 
                VariantEntitySaveAction = variantEntityPreSaveAction, 
                XmlEnumConvert = new XmiImportEnumConverter()
            };

            ImportContext.AddContextProjectOrOrganization(systemId);

            // The first count is the number of original parent uuids; the second line logs the
            // number of entries in the entity-to-owner mapping under the same text.
            Log.Info($"Original variant parent entity count :{variantOriginalParentEntitiesUuids.Count}");
            Log.Info($"Original variant parent entity count :{originalVariantEntityToOwnerMapping.Count}");

            Log.Info("Create Variant: initializing import context... finished.");

            Log.Info("Create Variant: initializing import configuration.");

            // IsVariantInProject is true because the variant is created in the project it came
            // from; the configuration constructor gets true as in the pattern paths.
            ImportContext.Configuration = new ImportConfiguration(true)
            {
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                RemoveLeftoverChildren = false,
                ApplyUuid = true,
                ImportMode = ImportMode.CreateVariant,
                ImportType = ImportType.CreateVariant,
                ConflictResolutionMode = ConflictResolutionMode.Update,

                IsVariantInProject = true
            };

            Log.Info("Create Variant: initializing import configuration... finished.");

            // Clears the xmi-id and top-level maps of the new context before the merge.
            ClearImportContextDictionaries(ImportContext);

            Log.Info("Create Variant: merging entities.");

            // A single merge pass over the stream, then a check for unresolved references.
            new ProjectMerger().MergeSystemFromXmi(inputStream, topmostEntityId, ImportContext);
            ImportContext.EnsureNoLeftoverReferences();

            Log.Info("Create Variant: merging entities... finished.");

            Log.Info("Create Variant: flushing.");

            // Flushed before validation so the validator sees the created variant in the database.
            EntityManager.FlushSession(ImportContext);

            Log.Info("Create Variant: flushing... finished.");

            session.Mode = RiaSessionMode.NoSessionChecks | RiaSessionMode.ElementSanitizeChecks | RiaSessionMode.DoSystemStateCheck;

            Log.Info("Create Variant: validating entities.");
            
            bool isValid = EntityValidator.Validate(session, ImportContext);

            Log.Info("Create Variant: validating entities... finished.");

            if (!isValid)
            {
                // An invalid model fails with the same aggregated exception as the merge and
                // creation paths, and the post services do not run.
                IEnumerable<Exception> exceptions = ImportContext.EntitiesToMerge.Where(e => e.ConflictKind == XmiImportConflictKind.Invalid).Select(e => new Exception(e.Description));
                throw new AggregateException("_MESSAGE_|" + nameof(Strings.ExportImport_Exceptions_ImportedModelInvalid), exceptions);
            }

            Log.Info("Create Variant: executing post import services.");

            // Runs only after validation has passed.
            PostImportServiceFactory.ExecutePostSystemMergeOperations(session, ImportContext, ExecuteOptionalPostImportServices);

            Log.Info("Create Variant: executing post import services... finished.");
        }
        #endregion

        #region Migration

        /// <summary>
        /// Imports a complete system into the current database. Uuids are not applied and the
        /// import type is Normal. Validation must pass before the creation post services run.
        /// </summary>
        public void CreateDatabaseFromXmiStream(Stream inputStream, RiaSession session)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream));
            }

            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            session.Mode = RiaSessionMode.NoSessionChecks;

            ISession nhSession = session.GetNHibernateSession();

            ImportContext = new ImportContext 
            { 
                NHibernateSession = nhSession, 
                XmlEnumConvert = new XmiImportEnumConverter() 
            };

            // ApplyUuid is false here, while CloneSystemFromXmiStream, the other path that calls
            // CreateSystemFromXMI, sets it to true.
            ImportContext.Configuration = new ImportConfiguration(false)
            {
                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                RemoveLeftoverChildren = false,
                ApplyUuid = false,
                ImportMode = ImportMode.CreateVariant,
                ImportType = ImportType.Normal, 
                ConflictResolutionMode = ConflictResolutionMode.Update,
            };

            ImportContext.ImportProgress.ImportProgressChanged += LogImportProgress;

            Log.Info("Create Database: importing from sxmi file.");

            // The id this call returns is discarded; this path returns nothing.
            XmiImport.CreateSystemFromXMI(inputStream, ImportContext);
            ImportContext.EnsureNoLeftoverReferences();

            Log.Info("Create Database: importing from sxmi file... finished.");
            session.Mode = RiaSessionMode.NoSessionChecks | RiaSessionMode.ElementSanitizeChecks | RiaSessionMode.DoSystemStateCheck;

            Log.Info("Create Database: validating entities.");

            bool isValid = EntityValidator.Validate(session, ImportContext);

            Log.Info("Create Database: validating entities... finished.");

            if (!isValid)
            {
                IEnumerable<Exception> exceptions = ImportContext.EntitiesToMerge.Where(e => e.ConflictKind == XmiImportConflictKind.Invalid).Select(e => new Exception(e.Description));
                throw new AggregateException("_MESSAGE_|" + nameof(Strings.ExportImport_Exceptions_ImportedModelInvalid), exceptions);
            }

            Log.Info("Create Database: executing post import services.");

            PostImportServiceFactory.ExecutePostSystemCreationOperations(session, ImportContext, ExecuteOptionalPostImportServices);

            Log.Info("Create Database: executing post import services... finished.");
        }

        #endregion

        /// <summary>
        /// Adds to the export context every variant/original uuid pair whose variant and original
        /// both sit below the project, counting live elements and revisions of RevisionKind -1. It
        /// adds nothing when the project or the NHibernate session cannot be found.
        /// </summary>
        private void CollectVariantsInHierarchy(RiaSession session, object projectId, ExportContext context)
        {
            Project project = session.Get<Project>(projectId);
            if (project == null)
            {
                return;
            }

            var nhSession = session.GetNHibernateSession();
            if (nhSession == null)
            {
                return;
            }

            
            var rawSqlWriter = new StringBuilder();

            // The common table expression collects each distinct (Uuid, Ouid) pair from IElement
            // and IElementRevision under the project. UNION merges them and removes rows that
            // appear in both.
            rawSqlWriter.AppendLine("WITH ContextElements (Uuid, Ouid) AS (");
            rawSqlWriter.AppendLine("SELECT DISTINCT e.[Uuid], e.[Ouid] FROM IElement e WHERE e.[HierarchicalOwnerId] LIKE :ownerIdPattern");
            rawSqlWriter.AppendLine("UNION");
            rawSqlWriter.AppendLine("SELECT DISTINCT e.[Uuid], e.[Ouid] FROM IElementRevision e WHERE e.[HierarchicalOwnerId] LIKE :ownerIdPattern AND e.[RevisionKind] = -1");
            rawSqlWriter.AppendLine(")");
            rawSqlWriter.AppendLine("SELECT v.[Uuid], v.[Ouid] FROM ContextElements v");
            // The self-join keeps a row v only when some element o in the same set has v's Ouid as
            // its Uuid, so both the variant and its original lie inside the project.
            rawSqlWriter.AppendLine("JOIN ContextElements o ON o.[Uuid] = v.[Ouid]");

            string rawSql = rawSqlWriter.ToString();

            // In SQL LIKE, "_" matches exactly one character and "%" any run. The pattern
            // therefore matches owner ids that start with the project's HierarchicalOwnerId and go
            // on by at least one more character.
            var list = nhSession.CreateSQLQuery(rawSql).SetParameter("ownerIdPattern", project.HierarchicalOwnerId + "_%").List();

            // Each row is an object array with Uuid first and Ouid second; rows of any other shape
            // are skipped by OfType.
            foreach (var entryObject in list.OfType<object[]>())
            {
                string variantUuid = entryObject[0].ToString();
                string originalUuid = entryObject[1].ToString();

                context.AddVariant(variantUuid, originalUuid);
            }
        }

        /// <summary>
        /// Resolves the pattern target. Both out parameters start as null and the uuid as empty, so
        /// the branch that is not taken leaves its target null.
        /// </summary>
        private void GetTargetProjectOrOrganizationForApplyPattern(ISession nHSession, long projectOrOrganizationId, out Project targetProject, out Organization targetOrganization, out Guid targetUuid)
        {
            targetProject = null;
            targetOrganization = null;
            targetUuid = Guid.Empty;

            // Looked up as IElement, so either subtype is found. No match returns null and throws
            // right below.
            var targetProjectOrOrganization = nHSession.CreateCriteria<IElement>().Add(Restrictions.IdEq(projectOrOrganizationId)).UniqueResult<IElement>();
            if (targetProjectOrOrganization == null)
            {
                throw new Exception("Project or organization is null or doesn't exist anymore.");
            }

            if (targetProjectOrOrganization is Project project)
            {
                // A project counts as gone when either deletion flag is set; an organization is
                // checked only on IsEntityDeleted.
                if (project.IsEntityDeleted || project.IsDeleted)
                {
                    throw new Exception("Project doesn't exist anymore.");
                }

                targetUuid = project.Uuid;
                targetProject = project;
            }
            else if (targetProjectOrOrganization is Organization organization)
            {
                if (organization.IsEntityDeleted)
                {
                    throw new Exception("Organization doesn't exist anymore.");
                }

                targetUuid = organization.Uuid;
                targetOrganization = organization;
            }
            else
            {
                throw new Exception("Context must be project or organization.");
            }
        }

        /// <summary>
        /// Logs the configuration values that steer a merge, one per line, under the given step
        /// label.
        /// </summary>
        private static void AddMergeContextInformation(string executionContext, ImportConfiguration importConfiguration)
        {
            Log.Info($"{executionContext}, merge context:");
            Log.Info($" -> {nameof(ImportConfiguration.ImportType)}: {importConfiguration.ImportType}");
            Log.Info($" -> {nameof(ImportConfiguration.ImportMode)}: {importConfiguration.ImportMode}");
            Log.Info($" -> {nameof(ImportConfiguration.MergeContext)}: {importConfiguration.MergeContext}");
            Log.Info($" -> {nameof(ImportConfiguration.IsVariantInProject)}: {importConfiguration.IsVariantInProject}");
            Log.Info($" -> {nameof(ImportConfiguration.IsCopyOperation)}: {importConfiguration.IsCopyOperation}");
            Log.Info($" -> {nameof(ImportConfiguration.IsSameContext)}: {importConfiguration.IsSameContext}");
        }

        /// <summary>
        /// Empties the two xmi-id maps and the list of imported top-level entities. Each import
        /// runs this before merging, so a reused context does not carry mappings from an earlier
        /// run.
        /// </summary>
        private static void ClearImportContextDictionaries(ImportContext importContext)
        {
            importContext.XmiIdToEntityIdMapping.Clear();
            importContext.XmiIdToNewEntityMapping.Clear();
            importContext.ImportedTopLevelEntities.Clear();
        }

        /// <summary>
        /// Each call gives the project a new random MigrationGuid and the migrated flag, and
        /// attaches it through the import's NHibernate session.
        /// </summary>
        private void SetMigrationInfo(RiaSession session, Project migratedProject)
        {
            migratedProject.MigrationGuid = Guid.NewGuid();
            migratedProject.IsMigratedFromOtherSystem = true;
            this.ImportContext.NHibernateSession.Update(migratedProject);
        }

        /// <summary>
        /// The organization counterpart. AfterCreateMigratedOrganizationFromXmiStream calls it for
        /// every organization in the created tree.
        /// </summary>
        private void SetMigrationInfo(RiaSession session, Organization migratedOrganization)
        {
            migratedOrganization.MigrationGuid = Guid.NewGuid();
            migratedOrganization.IsMigratedFromOtherSystem = true;
            this.ImportContext.NHibernateSession.Update(migratedOrganization);
        }
    }
}
