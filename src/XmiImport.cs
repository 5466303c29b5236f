/*
 * Imports an XMI document into the entity store, and scans XMI files for header data about a
 * project or an organization. The import entry points make a first streaming pass that checks the
 * schema version, loads the export infos into the ImportContext and hands each recognised entity
 * element to its importer. They then rewind the stream for a second pass that fills file-stream
 * columns, and finally collect external references that could not be resolved. The static field
 * _topmostEntity is the state they share: each entry point clears it, an EntityImported handler
 * stores the first qualifying id, and the entry point returns that id.
 * EvaluateDeleteInContextConflicts separately sorts delete conflicts for entities that may be
 * deleted during a merge, and uses chunked SQL to find the element accesses involved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Converters;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Extensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Models;
using NHibernate;
using NHibernate.Transform;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServices;
using System.Text;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Every member is static. The only mutable field is _topmostEntity, which each import entry
    /// point resets at its start and reads back at its end, so one import has to finish before the
    /// next begins.
    /// </summary>
    public static class XmiImport
    {
        /// <summary>
        /// Used only by EvaluateContextExternalReferences, which writes a warning for each external
        /// reference that could not be satisfied.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(XmiImport));

        /// <summary>
        /// Turns attribute text into OrganizationKind, ProjectKind and ExportContextKind values for
        /// the scan and verify helpers below.
        /// </summary>
        private static readonly XmlEnumConvertBase xmlEnumConverter = new XmiImportEnumConverter();

        /// <summary>
        /// Contains the topmost entity in the imported XMI file
        /// </summary>
        private static object _topmostEntity = null;

        /// <summary>
        /// Fills in the delete-related flags and the Description key of every merge entry marked
        /// CheckCanDeleteInContext. An entry becomes invalid when an external conflict, or an
        /// internal conflict that chains back to an external one, blocks its deletion. Internal
        /// conflicts that can be resolved are listed on the entry. Conflicts raised by element
        /// accesses are excluded from those lists and handed to the context instead.
        /// </summary>
        internal static void EvaluateDeleteInContextConflicts(ImportContext context)
        {
            // ToList takes a snapshot, so the loop below updates exactly these entries, even if
            // the flags it sets change the filter's result later.
            var deleteInContextConflicts = context.EntitiesToMerge.Where(e => e.CheckCanDeleteInContext).ToList();

            // With no candidates there is nothing to query, so the database round trips below are
            // skipped.
            if (deleteInContextConflicts.Count <= 0)
            {
                return;
            }

            IDictionary<long, Type> entitiesToEvaluateCanDelete;
            HashSet<long> additionalElementAccessEntityIdsForDeleteEvaluate;

            // Produces an id-to-type map of the entities to test, plus the ids of the element
            // accesses that reference any deleted IElement. Those accesses are also added to the
            // map, so they get evaluated as well.
            CollectEntitiesForDeleteEvaluation(context.NHibernateSession, deleteInContextConflicts, out entitiesToEvaluateCanDelete, out additionalElementAccessEntityIdsForDeleteEvaluate);
            // allConflictInfos has to stay a mutable list, because
            // CacheElementAccessInImportContext later removes entries from it by index.
            var allConflictInfos = context.NHibernateSession.GetTopMostEntityDeleteConflicts(entitiesToEvaluateCanDelete);
            var externalConflictInfos = allConflictInfos.Where(ci => ci.IsExternalConflict).ToList();
            // Except keeps only the internal conflicts. The call on the next line then removes the
            // unresolvable ones from this list in place, so from then on
            // onlyInternalConflictsInfos holds only resolvable internal conflicts.
            var onlyInternalConflictsInfos = allConflictInfos.Except(externalConflictInfos).ToList();
            // This call mutates onlyInternalConflictsInfos, so it has to run before
            // GetResolvableInternalConflictsWithoutElementAccess reads that list inside the loop.
            var notResolvableInternalConflictsInfos = GetNotResolvableInternalConflicts(externalConflictInfos, onlyInternalConflictsInfos);
            foreach (var conflictInformation in deleteInContextConflicts)
            {
                var deleteEntityId = (long)conflictInformation.EntityId;
                // Matches on TopMostDeletedEntityId: an external conflict counts against this
                // entry only when this entry is the topmost entity being deleted in that conflict.
                conflictInformation.HasExternalDeleteConflicts = externalConflictInfos.Any(ci => ci.TopMostDeletedEntityId == deleteEntityId);
                conflictInformation.HasNotResolvableInternalDeleteConflicts = notResolvableInternalConflictsInfos.Any(ci => ci.TopMostDeletedEntityId == deleteEntityId);

                // Either a variant (ElementAccess) is referencing the entity or the referencing entity is variant related!
                var resolvableInternalConflictsWithouElementAccess = GetResolvableInternalConflictsWithoutElementAccess(conflictInformation, onlyInternalConflictsInfos, additionalElementAccessEntityIdsForDeleteEvaluate);
                // A referencing element access is not counted here. It is cached in the context
                // after the loop instead.
                conflictInformation.HasResolvableInternalDeleteConflicts = resolvableInternalConflictsWithouElementAccess.Count > 0;
                // Resolvable internal conflicts alone do not make the entry invalid. Only external
                // or unresolvable internal conflicts do.
                conflictInformation.IsInvalid = conflictInformation.HasExternalDeleteConflicts || conflictInformation.HasNotResolvableInternalDeleteConflicts;

                // The branches are ordered by severity, so the combined external-and-unresolvable
                // key wins over either key alone. The resolvable list is attached only when
                // neither blocking kind is present.
                if (conflictInformation.HasExternalDeleteConflicts && conflictInformation.HasNotResolvableInternalDeleteConflicts)
                {
                    conflictInformation.Description = "ConflictDialog_DeleteConflict_HasExternalAndNotResolvableInternalDeleteConflicts";
                }
                else if (conflictInformation.HasExternalDeleteConflicts)
                {
                    conflictInformation.Description = "ConflictDialog_DeleteConflict_HasExternalDeleteConflicts";
                }
                else if (conflictInformation.HasNotResolvableInternalDeleteConflicts)
                {
                    conflictInformation.Description = "ConflictDialog_DeleteConflict_HasNotResolvableInternalDeleteConflicts";
                }
                else if (conflictInformation.HasResolvableInternalDeleteConflicts)
                {
                    // The id list is stored only in this branch. An entry that is already invalid
                    // keeps whatever ResolvableInternalConflicts it held before.
                    conflictInformation.ResolvableInternalConflicts = resolvableInternalConflictsWithouElementAccess;
                    conflictInformation.Description = "ConflictDialog_DeleteConflict_HasResolvableInternalDeleteConflicts";
                }
                else
                {
                    // An empty Description marks an entry with no delete conflict of any kind.
                    conflictInformation.Description = string.Empty;
                }
            }

            // Save elements which are referenced by element accesses in import context for later processing
            CacheElementAccessInImportContext(context, allConflictInfos, additionalElementAccessEntityIdsForDeleteEvaluate);
        }

        /// <summary>
        /// Returns the internal conflicts whose referencing entity is itself the deleted entity of
        /// an external conflict, plus every conflict that chains to them. Example: external
        /// conflict deletes 10; internal A deletes 20 and is referenced by 10; B deletes 30 and is
        /// referenced by 20; C deletes 40 and is referenced by 99. The first pass picks A, the
        /// recursion adds B, and C stays in onlyInternalConflictsInfos as resolvable.
        /// </summary>
        public static List<ConflictInfo> GetNotResolvableInternalConflicts(List<ConflictInfo> externalConflictsInfos, List<ConflictInfo> onlyInternalConflictsInfos)
        {
            var first = onlyInternalConflictsInfos.FindAll(
                ici => externalConflictsInfos.Exists(eci => eci.TopMostDeletedEntityId == ici.TopMostReferencingEntityId));
            if (first.Count == 0)
            {
                // Returns the empty list at once, leaving onlyInternalConflictsInfos unchanged.
                return first;
            }

            // Changes the caller's list: the matched conflicts are taken out of the internal list,
            // so the caller is left with only the resolvable ones.
            onlyInternalConflictsInfos.RemoveAll(first.Contains);
            GetNotResolvableRecursiveInternalConflicts(first, onlyInternalConflictsInfos);

            return first;
        }

        /// <summary>
        /// Adds, one level per call, the internal conflicts whose referencing entity is deleted by
        /// a conflict that is already unresolvable. It stops when a level finds nothing. Because
        /// every match is removed from onlyInternalConflictsInfos, a conflict is added at most
        /// once, and the list shrinks on each level that continues.
        /// </summary>
        public static void GetNotResolvableRecursiveInternalConflicts(
            List<ConflictInfo> notResolvableInternalConflictsInfos,
            List<ConflictInfo> onlyInternalConflictsInfos)
        {
            var conflictInfoList = onlyInternalConflictsInfos.FindAll(
                ici =>
                    notResolvableInternalConflictsInfos.Exists(
                        eci =>
                            eci.TopMostDeletedEntityId == ici.TopMostReferencingEntityId));
            if (conflictInfoList.Count == 0)
            {
                return;
            }

            // The caller's result list grows in place, so the next level also matches against the
            // conflicts added in this step.
            notResolvableInternalConflictsInfos.AddRange(conflictInfoList);
            onlyInternalConflictsInfos.RemoveAll(conflictInfoList.Contains);
            GetNotResolvableRecursiveInternalConflicts(notResolvableInternalConflictsInfos, onlyInternalConflictsInfos);
        }

        internal static void AfterSystemImportDone(ImportContext context)
        {
        }

        /// <summary>
        /// Creates a new project within specified import context
        /// </summary>
        /// <param name="inputStream">Stream of the file to import</param>
        /// <param name="context">Import options and state</param>
        /// <returns>Id of the imported topmost entity</returns>
        public static object CreateSystemFromXMI(Stream inputStream, ImportContext context)
        {
            // These checks sit outside the try block, so a null argument reaches the caller as
            // ArgumentNullException and is not rewrapped as ImportException.
            if (inputStream == null)
                throw new ArgumentNullException("inputStream");
            if (context == null)
                throw new ArgumentNullException("context");

            // Saved before parsing because the import mode can change while elements are read. It
            // is restored just before the topmost Project or Organization element is handed to its
            // importer.
            var previousImportMode = context.Configuration.ImportMode;
            var xmlReaderSettings = new XmlReaderSettings();
            // Clears the id left by an earlier import, so the value returned at the end comes only
            // from EntityImported events raised during this call.
            _topmostEntity = null;

            // Counts Project and Organization elements together, so a file may hold exactly one of
            // them. A second one of either kind aborts the import.
            bool wasTopmostEntityCreated = false;

            try
            {
                // The handler stores the id from the first EntityImported event of the project
                // importer. That id is what the method returns.
                context.ProjectImportInstance.EntityImported += ProjectImportInstance_EntityImported;

                using (var xmlReader = XmlReader.Create(inputStream, xmlReaderSettings))
                {
                    // parsing...
                    while (xmlReader.Read())
                    {
                        // Elements with no handler below are not skipped. Read() then steps into
                        // their children, so entity elements nested inside wrapper elements are
                        // still found.
                        if (xmlReader.IsElementNode())
                        {
                            // Entity or ExportInfo
                            if (xmlReader.IsExportInfoElement())
                            {
                                // Throws before any entity is created if the file's schema version
                                // is neither equal to nor compatible with the database schema.
                                AssertSchemaVersion(xmlReader, context);
                                ReadContextExportInfos(xmlReader, context);
                                continue;
                            }
                        
                            // Read topmost entity
                            if (xmlReader.LocalName == "Project")
                            {
                                // A second topmost element raises ImportException. That exception
                                // is not caught by the handlers below, so it reaches the caller
                                // unchanged.
                                if (wasTopmostEntityCreated)
                                {
                                    throw new ImportException("Topmost entity found more than once.");
                                }
                                wasTopmostEntityCreated = true;

                                context.Configuration.ImportMode = previousImportMode; // restore import mode (may have been overwritten by organization variant import)

                                // When the subtree reader is disposed, the outer reader is left on
                                // the element's end node. The outer loop therefore does not visit
                                // the children the importer has already consumed.
                                using (var subReader = xmlReader.ReadSubtree())
                                {
                                    // A new subtree reader starts before its first node, and the
                                    // importer expects to be positioned on the element itself.
                                    subReader.Read();
                                    context.ProjectImportInstance.CreateEntityFromElement(null, string.Empty, subReader, context);
                                }

                                continue;
                            }

                            if (xmlReader.LocalName == "Organization")
                            {
                                // Topmost entity, i. e. an organization
                                if (wasTopmostEntityCreated)
                                {
                                    throw new ImportException("Topmost entity found more than once.");
                                }

                                wasTopmostEntityCreated = true;

                                context.Configuration.ImportMode = previousImportMode; // restore import mode (may have been overwritten by organization variant import)

                                using (var subReader = xmlReader.ReadSubtree())
                                {
                                    subReader.Read();
                                    context.OrganizationImportInstance.CreateEntityFromElement(null, string.Empty, subReader, context);
                                }

                                continue;
                            }

                            // Replication points are not element types like project or organizations and therefore read differently.
                            var elementType = EntityService.GetKnownEntityTypes().FirstOrDefault(et => et.Name == xmlReader.LocalName);
                            // The element type is found by matching the local name against the
                            // known entity type names. Names that match no type are passed over.
                            // ReplicationPoint elements are excluded from this generic path.
                            if (elementType != null && elementType != typeof(ReplicationPoint))
                            {
                                using (var subReader = xmlReader.ReadSubtree())
                                {
                                    subReader.Read();

                                    // Merges when the importer can find a matching existing entity
                                    // for the element and creates a new one otherwise. The lookup
                                    // uses the element as read through subReader.
                                    var importer = context.GetImporterInstance(elementType);

                                    object existingEntity;
                                    if (importer.TryGetEntity(subReader, context, out existingEntity))
                                    {
                                        importer.MergeEntityFromElement(
                                            existingEntity.GetIdentifier(context), null, string.Empty, subReader, context);
                                    }
                                    else
                                    {
                                        importer.CreateEntityFromElement(null, string.Empty, subReader, context);
                                    }
                                }
                            }
                        }
                    }
                }

                // Reaching the end of the document without a Project or Organization element is an
                // error, even if other entities were already created.
                if (!wasTopmostEntityCreated)
                {
                    throw new ImportException("Topmost entity not found.");
                }

                // Reset InputStream
                inputStream.Seek(0, SeekOrigin.Begin);
                // The first reader does not close the stream, because XmlReaderSettings.CloseInput
                // defaults to false. That is why the stream can be rewound and read a second time.
                using (var xmlReader = XmlReader.Create(inputStream, xmlReaderSettings))
                {
                    var isFileStreamsFound = false;
                    // Walks only the top levels. Non-element nodes are stepped over, Read() steps
                    // into the XMI root, and every other element is skipped as a whole. The loop
                    // stops on the FileStreams element, or at the end of the document when there
                    // is none.
                    while (!xmlReader.EOF)
                    {
                        if (!xmlReader.IsElementNode())
                        {
                            xmlReader.Read();
                        }
                        else
                        {
                            if (xmlReader.LocalName == "XMI")
                            {
                                xmlReader.Read();
                                continue;
                            }

                            if (xmlReader.IsFileStreamsElement())
                            {
                                isFileStreamsFound = true;
                                break;
                            }

                            // Skip() moves past the whole subtree, so entity content is not parsed
                            // a second time.
                            xmlReader.Skip();
                        }
                    }

                    if (isFileStreamsFound)
                    {
                        // Runs once, before any file-stream owner is loaded with
                        // EntityManager.Get, so the entities created in the first pass are written
                        // to the session first.
                        EntityManager.FlushSession(context);

                        using (var fileStreamsSubTreeReader = xmlReader.ReadSubtree())
                        {
                            while (fileStreamsSubTreeReader.Read())
                            {
                                if (!xmlReader.IsElementNode())
                                {
                                    continue;
                                }

                                if (!xmlReader.IsFileStreamElement())
                                {
                                    continue;
                                }

                                // The Id attribute is the key into context.FileStreamInformation.
                                // A stream whose Id has no entry there is ignored.
                                string id = fileStreamsSubTreeReader.GetAttribute("Id");
                                FileStreamInformation.FileStreamContent fileContent;

                                if (context.FileStreamInformation.TryGetFileStreamContent(id, out fileContent) == false)
                                {
                                    continue;
                                }

                                var fileStreamImporter = context.GetImporterInstance(fileContent.EntityIdentifier.Type);

                                // The owner is loaded by its identifier type and an id converted
                                // to long, and its importer then reads the content from the
                                // current subtree position into column ColumnId.
                                var fileStreamOwner = EntityManager.Get(fileContent.EntityIdentifier.Type, Convert.ToInt64(fileContent.EntityIdentifier.EntityId), context);
                                fileStreamImporter.UpdateFileStream(fileStreamOwner, fileContent.ColumnId, fileStreamsSubTreeReader, context);
                            }
                        }
                    }
                }

                // Runs only after both passes have finished, so every reference created during the
                // import is known before the leftovers are collected.
                EvaluateContextExternalReferences(context);
                AfterSystemImportDone(context);
            }
            catch (XmlException e)
            {
                // Wraps XML syntax errors with the line and column reported by XmlException. Any
                // other exception type thrown inside the try block passes through unchanged.
                throw new ImportException($"Fehler beim Einlesen des XML in Zeile {e.LineNumber}, Spalte {e.LinePosition}");
            }
            catch (ArgumentNullException)
            {
                throw new ImportException("Fehler beim Importieren der XMI-Datei.");
            }

            // This value stays null if the project importer raised no EntityImported event during
            // this call.
            return _topmostEntity;
        }

        /// <summary>
        /// Only the first event counts. Later events for nested or later entities leave the stored
        /// id unchanged.
        /// </summary>
        private static void ProjectImportInstance_EntityImported(object sender, EntityImportedEventArgs e)
        {
            if (_topmostEntity == null)
            {
                _topmostEntity = e.EntityId;
            }
        }

        #region Linq to XML Implementation

        /// <summary>
        /// Reads forward to the first element whose entity type name is Project and returns its XMI
        /// id. The reader is left on that element. context is only checked for null.
        /// </summary>
        public static string ScanXmiForProjectXmiId(XmlReader xmlReader, ImportContext context)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            try
            {
                while (xmlReader.Read())
                {
                    if (xmlReader.IsElementNode())
                    {
                        if (xmlReader.GetEntityTypeName() == "Project")
                        {
                            return xmlReader.GetXmiId();
                        }
                    }
                }
            }
            catch (XmlException e)
            {
                throw new ImportException(
                    $"Fehler beim Einlesen des XML in Zeile {e.LineNumber}, Spalte {e.LinePosition}");
            }
            catch (ArgumentNullException)
            {
                throw new ImportException("Fehler beim Importieren der XMI-Datei.");
            }

            // Reached when the document ends without a Project element, so callers get an empty
            // string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Fills a new XmiFileProjectInfo with export header data, the owning organization and the
        /// first project, then stops reading at that project. If there is no project, the info
        /// holds only what was found before the document ended.
        /// </summary>
        public static void ScanXmiForProject(XmlReader xmlReader, out XmiFileProjectInfo xmiFileProjectInfo)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            xmiFileProjectInfo = new XmiFileProjectInfo();

            try
            {
                while (xmlReader.Read())
                {
                    if (xmlReader.IsElementNode())
                    {
                        // The flag makes sure only the first ExportInfo element is processed,
                        // including the check that the export kind is Project.
                        if (!xmiFileProjectInfo.HasProcessedExportInfo && xmlReader.IsExportInfoElement())
                        {
                            ProcessFoundExportInfo(xmlReader, xmiFileProjectInfo, ExportContextKind.Project);
                        }

                        if (xmlReader.GetEntityTypeName() == "Organization")
                        {
                            // An organization found before the project is recorded as the
                            // project's owner. If there are several, the last one read before the
                            // project wins.
                            ProcessFoundOrganizationInfo(xmlReader, xmiFileProjectInfo);
                        }

                        if (xmlReader.GetEntityTypeName() == "Project")
                        {
                            ProcessFoundProjectInfo(xmlReader, xmiFileProjectInfo);
                            // Stops at the first project so the reader can be reused from that
                            // point, and so that later elements cannot overwrite the data just
                            // read.
                            break;
                        }
                    }
                }
            }
            catch (XmlException e)
            {
                throw new ImportException(string.Format("_MESSAGE_|XmiImport_Exceptions_ErrorReadingXmlFile|{0}|{1}", e.LineNumber, e.LinePosition));
            }
            catch (ArgumentNullException)
            {
                throw new ImportException("_MESSAGE_|XmiImport_Exceptions_ErrorImportXmiFile");
            }
        }

        /// <summary>
        /// Works like ScanXmiForProject, but accepts only a full project inside a stub owner
        /// organization. Either a full organization or a stub project raises ImportException. That
        /// exception escapes the catch blocks below unchanged.
        /// </summary>
        public static void ScanXmiForFullProject(XmlReader xmlReader, out XmiFileProjectInfo xmiFileProjectInfo)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            xmiFileProjectInfo = new XmiFileProjectInfo();

            try
            {
                while (xmlReader.Read())
                {
                    if (xmlReader.IsElementNode())
                    {
                        if (!xmiFileProjectInfo.HasProcessedExportInfo && xmlReader.IsExportInfoElement())
                        {
                            ProcessFoundExportInfo(xmlReader, xmiFileProjectInfo, ExportContextKind.Project);
                        }

                        if (xmlReader.GetEntityTypeName() == "Organization")
                        {
                            if (xmlReader.GetMtIsStub() == false)
                            {
                                throw new ImportException(string.Format($"_MESSAGE_|XmiImport_Exceptions_ErrorFullOrganizationNotSupported"));
                            }

                            ProcessFoundOrganizationInfo(xmlReader, xmiFileProjectInfo);
                        }

                        if (xmlReader.GetEntityTypeName() == "Project")
                        {
                            if (xmlReader.GetMtIsStub() == true)
                            {
                                throw new ImportException(string.Format("_MESSAGE_|XmiImport_Exceptions_ErrorOnlyFullProjectsSupported"));
                            }

                            ProcessFoundProjectInfo(xmlReader, xmiFileProjectInfo);
                            break;
                        }
                    }
                }
            }
            catch (XmlException e)
            {
                throw new ImportException(string.Format("_MESSAGE_|XmiImport_Exceptions_ErrorReadingXmlFile|{0}|{1}", e.LineNumber, e.LinePosition));
            }
            catch (ArgumentNullException)
            {
                throw new ImportException("_MESSAGE_|XmiImport_Exceptions_ErrorImportXmiFile");
            }
        }

        /// <summary>
        /// Copies the product name, version and schema version from the ExportInfo element. It then
        /// optionally checks the export kind and gathers the project and organization entries it
        /// lists into the info's dictionaries.
        /// </summary>
        private static void ProcessFoundExportInfo(
            XmlReader xmlReader, 
            XmiFileInfoBase xmiFileProjectInfo, 
            ExportContextKind expectedExportContextKind, 
            bool verifyExportKind = true)
        {
            // The message key depends on the kind the caller expects, so a mismatch reports either
            // the project-only or the organization-only error.
            string unexpectedExportContextException = expectedExportContextKind == ExportContextKind.Project
                ? "_MESSAGE_|XmiImport_Exceptions_ErrorOnlyFullProjectsSupported"
                : "_MESSAGE_|XmiImport_Exceptions_ErrorOnlyOrganizationsSupported";

            xmiFileProjectInfo.ExportProductName = xmlReader.GetExportInfoProductName();
            xmiFileProjectInfo.ExportProductVersion = xmlReader.GetExportInfoProductVersion();
            xmiFileProjectInfo.ExportProductSchemaVersion = xmlReader.GetExportInfoProductSchemaVersion();
            // The kind is checked while the reader is still on the ExportInfo element: collecting the
            // export infos reads past it. Only the kind check can be turned off.
            if (verifyExportKind)
            {
                VerifyXmiExportKind(xmlReader, expectedExportContextKind, unexpectedExportContextException);
            }

            xmlReader.CollectProjectOrOrganizationExportInfos(xmiFileProjectInfo.XmiFileProjects, xmiFileProjectInfo.XmiFileOrganizations);
            // Set only after the collection has finished. If the kind check throws, the flag stays
            // false.
            xmiFileProjectInfo.HasProcessedExportInfo = true;
        }

        /// <summary>
        /// Reads only the uuid and name of the current Organization element. Callers call it again
        /// for each organization they pass, so the last one read wins.
        /// </summary>
        private static void ProcessFoundOrganizationInfo(XmlReader xmlReader, XmiFileProjectInfo xmiFileProjectInfo)
        {
            xmiFileProjectInfo.OwnerUuid = xmlReader.GetXmiUuid();
            xmiFileProjectInfo.OwnerName = xmlReader.GetName();
        }

        /// <summary>
        /// Reads the project's identity, its stub flag, its optional ProjectKind and its optional
        /// migration data from the current Project element's attributes.
        /// </summary>
        private static void ProcessFoundProjectInfo(XmlReader xmlReader, XmiFileProjectInfo xmiFileProjectInfo)
        {
            xmiFileProjectInfo.Uuid = xmlReader.GetXmiUuid();
            xmiFileProjectInfo.Name = xmlReader.GetName();
            xmiFileProjectInfo.ShortName = xmlReader.GetShortName();
            xmiFileProjectInfo.IsStub = xmlReader.GetMtIsStub();
            xmlReader.ProcessProjectKind(xmiFileProjectInfo);
            xmlReader.ProcessMigrationInfo(xmiFileProjectInfo);
        }

        /// <summary>
        /// Fills a new XmiFileOrganizationInfo. Stub organizations are recorded as the owner, and
        /// the first full organization supplies the info's own data and ends the scan.
        /// verifyExportKind lets the caller skip the check that the export kind is Organization.
        /// </summary>
        public static void ScanXmiForOrganization(
            XmlReader xmlReader, 
            bool verifyExportKind, 
            out XmiFileOrganizationInfo xmiOrganizationExportInfo)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            xmiOrganizationExportInfo = new XmiFileOrganizationInfo();

            try
            {
                while (xmlReader.Read())
                {
                    if (xmlReader.IsElementNode())
                    {
                        if (!xmiOrganizationExportInfo.HasProcessedExportInfo && xmlReader.IsExportInfoElement())
                        {
                            ProcessFoundExportInfo(xmlReader, xmiOrganizationExportInfo, ExportContextKind.Organization, verifyExportKind);
                        }

                        // Each stub Organization before the full one overwrites the owner fields,
                        // so the last stub read wins.
                        if (xmlReader.GetEntityTypeName() == "Organization" && xmlReader.GetMtIsStub() == true)
                        {
                            xmiOrganizationExportInfo.OwnerUuid = xmlReader.GetXmiUuid();
                            xmiOrganizationExportInfo.OwnerName = xmlReader.GetName();
                        }

                        if (xmlReader.GetEntityTypeName() == "Organization" && xmlReader.GetMtIsStub() == false)
                        {
                            xmiOrganizationExportInfo.Uuid = xmlReader.GetXmiUuid();
                            xmiOrganizationExportInfo.Name = xmlReader.GetName();
                            xmiOrganizationExportInfo.ShortName = xmlReader.GetShortName();
                            xmlReader.ProcessOrganizationKind(xmiOrganizationExportInfo);
                            xmlReader.ProcessMigrationInfo(xmiOrganizationExportInfo);
                            // Stops at the first full organization, so any later organizations in
                            // the file are not read.
                            break;
                        }
                    }
                }
            }
            catch (XmlException e)
            {
                throw new ImportException(string.Format("_MESSAGE_|XmiImport_Exceptions_ErrorReadingXmlFile|{0}|{1}", e.LineNumber, e.LinePosition));
            }
            catch (ArgumentNullException)
            {
                throw new ImportException("_MESSAGE_|XmiImport_Exceptions_ErrorImportXmiFile");
            }
        }

        /// <summary>
        /// Sets the migration fields only when both the flag and the migration guid are present. If
        /// either one cannot be read, the info is left untouched and HasMigratedFromOtherSystemInfo
        /// keeps its prior value.
        /// </summary>
        private static void ProcessMigrationInfo(this XmlReader xmlReader, XmiFileInfoBase xmiFileInfoBase)
        {
            bool isMigratedFromOtherSystem;
            if (!xmlReader.TryGetIsMigratedFromOtherSystem(out isMigratedFromOtherSystem))
            {
                return;
            }

            // Initialised before the call because it is passed by ref.
            Guid migrationGuid = Guid.Empty;
            if (!xmlReader.TryGetMigrationGuid(ref migrationGuid))
            {
                return;
            }
            xmiFileInfoBase.HasMigratedFromOtherSystemInfo = true;
            xmiFileInfoBase.IsMigratedFromOtherSystem = isMigratedFromOtherSystem;
            xmiFileInfoBase.MigrationGuid = migrationGuid;
        }

        /// <summary>
        /// An absent or empty OrganizationKind attribute leaves HasOrganizationKind and
        /// OrganizationKind unchanged.
        /// </summary>
        private static void ProcessOrganizationKind(this XmlReader xmlReader, XmiFileOrganizationInfo xmiFileOrganizationInfo)
        {
            var organizationKindStr = xmlReader.GetAttribute("OrganizationKind");
            if (string.IsNullOrEmpty(organizationKindStr))
            {
                return;
            }

            xmiFileOrganizationInfo.HasOrganizationKind = true;
            xmiFileOrganizationInfo.OrganizationKind = xmlEnumConverter.ToEnum<OrganizationKind>(organizationKindStr);
        }

        /// <summary>
        /// Same rule as for organizations: the ProjectKind attribute is converted only when it has
        /// text, and only then is HasProjectKind set.
        /// </summary>
        private static void ProcessProjectKind(this XmlReader xmlReader, XmiFileProjectInfo xmiFileProjectInfo)
        {
            var projectKindStr = xmlReader.GetAttribute("ProjectKind");
            if (string.IsNullOrEmpty(projectKindStr))
            {
                return;
            }

            xmiFileProjectInfo.HasProjectKind = true;
            xmiFileProjectInfo.ProjectKind = xmlEnumConverter.ToEnum<ProjectKind>(projectKindStr);
        }

        /// <summary>
        /// Creates a flat ReplicationPoint from the current element. It then reads that element's
        /// subtree and creates one flat child entity owned by the new point for each node whose
        /// local name is ReplicationPointEntities.
        /// </summary>
        private static ReplicationPoint ReadReplicationPointFromXmi(XmlReader xmlReader, ImportContext context)
        {
            var replPoint = context.ReplicationPointImportInstance.CreateFlatEntityFromXmi(xmlReader, null, string.Empty, context);

            using (var subReader = xmlReader.ReadSubtree())
            {
                while (subReader.Read())
                {
                    if (subReader.LocalName == "ReplicationPointEntities")
                    {
                        context.ReplicationPointEntityImportInstance.CreateFlatEntityFromXmi(subReader, replPoint, string.Empty, context);
                    }
                }
            }

            return replPoint;
        }

        /// <summary>
        /// Registers the organization handler, which ignores stub organizations, so the returned id
        /// belongs to the first full organization imported.
        /// </summary>
        public static object MergeOrganizationAndCreateOrganizationFromXmi(Stream inputStream, object topmostEntityId, ImportContext context)
        {
            context.OrganizationImportInstance.EntityImported += OrganizationImportInstance_EntityImported;
            return MergeOrganizationAndCreateInstanceFromXmi(inputStream, topmostEntityId, context);

        }

        /// <summary>
        /// Registers the project handler instead, so the returned id belongs to the first entity
        /// reported by the project importer.
        /// </summary>
        public static object MergeOrganizationAndCreateProjectFromXmi(Stream inputStream, object topmostEntityId, ImportContext context)
        {
            context.ProjectImportInstance.EntityImported += ProjectImportInstance_EntityImported;
            return MergeOrganizationAndCreateInstanceFromXmi(inputStream, topmostEntityId, context);

        }

        /// <summary>
        /// Merges project or variant within specified import context
        /// </summary>
        /// <param name="inputStream">Stream of the file to import</param>
        /// <param name="context">Import options and state</param>
        /// <returns>Id of the imported topmost entity</returns>
        private static object MergeOrganizationAndCreateInstanceFromXmi(Stream inputStream, object topmostEntityId, ImportContext context)
        {
            // As in CreateSystemFromXMI, these checks run before the try block and are not
            // rewrapped.
            if (inputStream == null)
                throw new ArgumentNullException("inputStream");
            if (context == null)
                throw new ArgumentNullException("context");

            var xmlReaderSettings = new XmlReaderSettings();

            // Clears the id left by an earlier import. The handler that the calling entry point
            // registered fills it during this call.
            _topmostEntity = null;

            bool wasTopmostEntityCreated = false;

            try
            {
                using (var xmlReader = XmlReader.Create(inputStream, xmlReaderSettings))
                {
                    // parsing...
                    while (xmlReader.Read())
                    {
                        if (xmlReader.IsElementNode())
                        {
                            // Entity or ExportInfo
                            if (xmlReader.IsExportInfoElement())
                            {
                                AssertSchemaVersion(xmlReader, context);
                                ReadContextExportInfos(xmlReader, context);
                                continue;
                            }

                            if (xmlReader.LocalName == "Organization")
                            {
                                // Topmost entity, i. e. an organization
                                if (wasTopmostEntityCreated)
                                {
                                    throw new ImportException("Topmost entity found more than once.");
                                }
                                wasTopmostEntityCreated = true;

                                using (var subReader = xmlReader.ReadSubtree())
                                {
                                    subReader.Read();

                                    // With no variant original parent, or only an empty guid as
                                    // the first entry, the organization is created as a new child
                                    // of the owner organization. Otherwise it is merged into the
                                    // existing entity identified by topmostEntityId.
                                    if (context.VariantOriginalParentEntities.Count == 0 ||
                                        context.VariantOriginalParentEntities.FirstOrDefault() == Guid.Empty)
                                    {
                                        // If an organization variant is imported and no variant original reference is set so set orignal owner organization references
                                        var organization =
                                            context.OriginalVariantEntityToOwnerMapping.Values.FirstOrDefault() as
                                                Ixtevo.Objectif.Components.EntityComponent.Entities.
                                                Organization;
                                        // If the first mapped owner is not an Organization,
                                        // nothing is created for this element, yet it still counts
                                        // as the topmost element.
                                        if (organization != null)
                                        {
                                            var organizationEntityIdentifier =
                                                EntityIdentifier.CreateFromEntity(organization, context);
                                            context.OrganizationImportInstance.CreateEntityFromElement(
                                                organizationEntityIdentifier,
                                                "OwnedElements",
                                                subReader, context);
                                        }
                                    }
                                    else
                                    {
                                        // The import mode is not restored here before the merge,
                                        // unlike in CreateSystemFromXMI.
                                        context.OrganizationImportInstance.MergeEntityFromElement(
                                            topmostEntityId, null, string.Empty, subReader, context);
                                    }
                                }

                                continue;
                            }

                            // Replication points are not element types like project or organizations and therefore read differently.
                            var elementType = EntityService.GetKnownEntityTypes().FirstOrDefault(et => et.Name == xmlReader.LocalName);
                            if (elementType != null && elementType != typeof(ReplicationPoint))
                            {
                                using (var subReader = xmlReader.ReadSubtree())
                                {
                                    subReader.Read();

                                    var importer = context.GetImporterInstance(elementType);

                                    object existingEntity;
                                    if (importer.TryGetEntity(subReader, context, out existingEntity))
                                    {
                                        importer.MergeEntityFromElement(
                                            existingEntity.GetIdentifier(context), null, string.Empty, subReader, context);
                                    }
                                    else
                                    {
                                        importer.CreateEntityFromElement(null, string.Empty, subReader, context);
                                    }
                                }
                            }
                        }
                    }
                }

                // Here only an Organization element satisfies the topmost check. A file with a
                // Project element but no Organization element is rejected.
                if (!wasTopmostEntityCreated)
                {
                    throw new ImportException("Organization element not found.");
                }

                // The second pass over the same stream. Like the first pass it relies on the
                // reader leaving the stream open and on the stream being seekable.
                ReadFileStreams(inputStream, context, xmlReaderSettings);

                EvaluateContextExternalReferences(context);
                AfterSystemImportDone(context);
                // Returned inside the try block, after the external references have been
                // evaluated.
                return _topmostEntity;
            }
            catch (XmlException e)
            {
                throw new ImportException($"Fehler beim Einlesen des XML in Zeile {e.LineNumber}, Spalte {e.LinePosition}");
            }
            catch (ArgumentNullException)
            {
                throw new ImportException("Fehler beim Importieren der XMI-Datei.");
            }
        }

        /// <summary>
        /// Stub organizations, which only stand in as owners in the file, never become the returned
        /// id. The first full organization reported does.
        /// </summary>
        private static void OrganizationImportInstance_EntityImported(object sender, EntityImportedEventArgs e)
        {
            if (_topmostEntity == null)
            {
                if (!e.IsStub)
                {
                    _topmostEntity = e.EntityId;
                }
            }
        }

        /// <summary>
        /// Rewinds the stream and reads only the top-level FileStreams element. Each FileStream
        /// entry that the context knows about is written into its owning entity's column. This is
        /// the same second pass that CreateSystemFromXMI performs inline.
        /// </summary>
        private static void ReadFileStreams(Stream inputStream, ImportContext context, XmlReaderSettings xmlReaderSettings)
        {
            
            // Reset Inputstream
            inputStream.Seek(0, SeekOrigin.Begin);
            using (var xmlReader = XmlReader.Create(inputStream, xmlReaderSettings))
            {
                var isFileStreamsFound = false;
                // The XMI root is entered with Read(), and every other top-level element is
                // skipped as a whole, so only the root's direct children are inspected.
                while (!xmlReader.EOF)
                {
                    if (!xmlReader.IsElementNode())
                    {
                        xmlReader.Read();
                    }
                    else
                    {
                        if (xmlReader.LocalName == "XMI")
                        {
                            xmlReader.Read();
                            continue;
                        }

                        if (xmlReader.IsFileStreamsElement())
                        {
                            isFileStreamsFound = true;
                            break;
                        }
                        else
                        {
                            xmlReader.Skip();
                        }
                    }
                }

                if (isFileStreamsFound)
                {
                    // Runs before any owner is loaded, so that entities created while the document
                    // was being parsed can be found by id.
                    EntityManager.FlushSession(context);

                    using (var fileStreamsSubTreeReader = xmlReader.ReadSubtree())
                    {
                        while (fileStreamsSubTreeReader.Read())
                        {
                            if (!xmlReader.IsElementNode())
                            {
                                continue;
                            }

                            if (!xmlReader.IsFileStreamElement())
                            {
                                continue;
                            }

                            string id = fileStreamsSubTreeReader.GetAttribute("Id");
                            FileStreamInformation.FileStreamContent fileContent;

                            // A FileStream entry whose Id was not registered in the context has no
                            // known owner, so it is skipped.
                            if (context.FileStreamInformation.TryGetFileStreamContent(id, out fileContent) == false)
                            {
                                continue;
                            }

                            var fileStreamImporter = context.GetImporterInstance(fileContent.EntityIdentifier.Type);

                            var fileStreamOwner = EntityManager.Get(fileContent.EntityIdentifier.Type, Convert.ToInt64(fileContent.EntityIdentifier.EntityId), context);
                            fileStreamImporter.UpdateFileStream(fileStreamOwner, fileContent.ColumnId, fileStreamsSubTreeReader, context);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws the given message only when the ExportContext attribute names a kind other than
        /// the expected one. A missing or blank attribute, or text the converter cannot turn into a
        /// kind, is accepted.
        /// </summary>
        public static void VerifyXmiExportKind(XmlReader xmlReader, ExportContextKind expectedExportContextKind, string exception)
        {
            string exportContextString = xmlReader.GetAttribute("ExportContext");
            if (string.IsNullOrWhiteSpace(exportContextString))
            {
                return;
            }

            ExportContextKind exportContextKind;

            try
            {
                exportContextKind = xmlEnumConverter.ToEnum<ExportContextKind>(exportContextString);
            }
            catch
            {
                // Any conversion exception is swallowed, so unknown export kinds do not block the
                // import.
                return;
            }

            if (exportContextKind == expectedExportContextKind)
            {
                return;
            }

            throw new ImportException(exception);
        }

        #endregion Linq to XML Implementation

        /// <summary>
        /// Processes project and organization export infos, that may exist in xmi files.
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <param name="context"></param>
        internal static void ReadContextExportInfos(XmlReader xmlReader, ImportContext context)
        {
            // Export infos are read only once per context, even when a file holds several
            // ExportInfo elements.
            if (context.XmiFileContextsInitialized)
            {
                return;
            }

            var initializeProjects = false;
            var initializeOrganizations = false;
            // The two flags report whether project or organization entries were collected. The
            // database lookups below run only for kinds that were found.
            xmlReader.CollectProjectOrOrganizationExportInfos(
                context.XmiFileProjects,
                context.XmiFileOrganizations,
                ref initializeProjects,
                ref initializeOrganizations);
            // Set before the reference lookups run, so a later ExportInfo element is ignored even
            // if a lookup throws.
            context.XmiFileContextsInitialized = true;
            if (initializeProjects)
            {
                ProcessContextReferences<Project, ProjectExportInfo>(context, context.XmiFileProjects, context.ExternalProjectReferences);
            }

            if (initializeOrganizations)
            {
                ProcessContextReferences<Organization, OrganizationExportInfo>(context, context.XmiFileOrganizations, context.ExternalOrganizationReferences);
            }
        }

        /// <summary>
        /// Maps the XMI id of each external context entry to the database id of the entity with the
        /// same Uuid, or to null when no such entity exists. Entries that are not external, and XMI
        /// ids that are already mapped, are left alone.
        /// </summary>
        private static void ProcessContextReferences<TEntityType, TContextType>(ImportContext context, IDictionary<string, TContextType> contextCollection, IDictionary<string, object> xmiIdToExternalContextIdMap)
            where TEntityType : IElement
            where TContextType : IContextExportInfo, new()
        {
            // Guid.Parse throws FormatException for an entry whose Uuid is not a valid guid, which
            // aborts the whole lookup.
            var uuids = contextCollection.Values.Select(pi => Guid.Parse(pi.Uuid)).ToList();
            if (uuids.Count == 0)
            {
                return;
            }

            // One query loads every matching entity. Distinct roots are kept, and the results are
            // keyed by the guid's string form for the lookup below.
            var projectsInDb = context.NHibernateSession.CreateCriteria<TEntityType>()
                .Add(Restrictions.In("Uuid", uuids.ToArray()))
                .SetResultTransformer(new DistinctRootEntityResultTransformer())
                .List<TEntityType>()
                .ToDictionary(p => p.Uuid.ToString(), p => p);

            foreach (var projectInfo in contextCollection.Values)
            {
                // The ContainsKey check keeps Add from throwing when an XMI id is already mapped.
                if (!projectInfo.IsExternal || xmiIdToExternalContextIdMap.ContainsKey(projectInfo.XmiId))
                {
                    continue;
                }

                TEntityType projectInDb;
                if (projectsInDb.TryGetValue(projectInfo.Uuid, out projectInDb))
                {
                    // Yes, is valid reference
                    projectInfo.IsValidReference = true;
                    // A match marks the reference as valid and stores the entity's database id for
                    // the XMI id.
                    xmiIdToExternalContextIdMap.Add(projectInfo.XmiId, projectInDb.Id);
                }
                else
                {
                    // A missing entity is still recorded, with a null id, so the XMI id shows up
                    // as mapped but unresolved.
                    xmiIdToExternalContextIdMap.Add(projectInfo.XmiId, null);
                }
            }
        }

        /// <summary>
        /// Checks, if there are external contexts (referneces to entities in other contexts) with xmiId, that were not created.
        /// This may be the case in datalib subset import, where only a subset of a datalib project and additional required other contexts are imported.
        /// For example, if a project with a security context that is not imported. </summary>
        /// <param name="context"></param>
        internal static void EvaluateContextExternalReferences(ImportContext context)
        {
            // Collects one human-readable line per entity or reference attribute that is left out
            // because of a missing external reference.
            IList<string> missingExternalReferenceInfos = new List<string>();

            //
            // Remove leftover references
            // Dependent entity for a leftover reference will not be created.
            // Dependent entity for a leftover reference attribute will not be updated.
            RemoveLeftoverReferencesForExternalEntities(context, context.ExternalContextEntities.GetMissingExternalReferences(), missingExternalReferenceInfos);

            // Nothing is logged when every external reference could be resolved.
            if (missingExternalReferenceInfos.Count == 0)
            {
                return;
            }

            Log.WarnFormat($"Entities for following xmi elements could not be created or updated:");
            foreach (var missingExternalReferenceInfo in missingExternalReferenceInfos)
            {
                Log.WarnFormat($"{missingExternalReferenceInfo}");
            }
        }

        /// <summary>
        /// Removes unsaved entities or attributes that reference a list of externalReferences.
        /// Adds detail info about the removed references to externalReferenceInfos. 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="externalReferences"></param>
        /// <param name="externalReferenceInfos"></param>
        /// <returns></returns>
        internal static void RemoveLeftoverReferencesForExternalEntities(ImportContext context, IList<string> externalReferences, IList<string> externalReferenceInfos)
        {
            // This empty check ends the recursion: each level passes on only the dependents found
            // at that level.
            if (externalReferences.Count == 0)
            {
                return;
            }

            // Dependents found at this level become the references examined at the next level, so
            // chains of entities that depend on a missing entity are followed to their end.
            // Example: A depends on missing X and B depends on A. The first call records A, the
            // second records B, and the third finds nothing and returns.
            var nextLevelExternalReferences = new List<string>();

            foreach (var externalReference in externalReferences)
            {
                //
                // Look for leftover entities
                var dependentUnsavedEntities = context.GetDependentUnsavedEntities(externalReference);

                foreach (var dependentUnsavedEntity in dependentUnsavedEntities)
                {
                    // One dependent can hang on several missing references. The check lists it
                    // once per level, both in the messages and in the next level.
                    if (nextLevelExternalReferences.Contains(dependentUnsavedEntity.DependentEntityXmiId))
                    {
                        // Do not add next level dependent unsaved entities or attributes, because they will be removed in recursion later, also
                        continue;
                    }

                    externalReferenceInfos.Add($"External reference: entity with xmiId '{dependentUnsavedEntity.DependentEntityXmiId}' could not be created due to missing reference (ref xmiId: '{externalReference}')");
                    nextLevelExternalReferences.Add(dependentUnsavedEntity.DependentEntityXmiId);

                    // In check mode the dependent's XMI id is also recorded as an external
                    // conflict, once only, for the context to report.
                    if (context.IsImportInCheckMode() && !context.ExternalEntityXmiConflicts.Contains(dependentUnsavedEntity.DependentEntityXmiId))
                    {
                        context.ExternalEntityXmiConflicts.Add(dependentUnsavedEntity.DependentEntityXmiId);                            
                    }
                }

                //
                // Look for leftover attributes
                var missingAttributeReferences = context.GetMissingReferenceAttributes(externalReference);
                foreach (var missingAttributeReference in missingAttributeReferences)
                {
                    if (nextLevelExternalReferences.Contains(missingAttributeReference.DependentEntityXmiId))
                    {
                        continue;
                    }

                    // For a reference attribute the message names both the attribute and its
                    // entity. The entity itself is still passed to the next level, so anything
                    // that depends on it is reported too.
                    externalReferenceInfos.Add($"External reference: ref property '{missingAttributeReference.DependentEntityAttributeName}' of entity with xmiId '{missingAttributeReference.DependentEntityXmiId}' could not be created due to missing reference (ref xmiId: '{externalReference}')");
                    nextLevelExternalReferences.Add(missingAttributeReference.DependentEntityXmiId);
                    if (context.IsImportInCheckMode() && !context.ExternalEntityXmiConflicts.Contains(missingAttributeReference.DependentEntityXmiId))
                    {
                        context.ExternalEntityXmiConflicts.Add(missingAttributeReference.DependentEntityXmiId);
                    }
                }
            }

            // Recurses breadth-first on the dependents gathered here. The descent ends at the
            // level that finds no new dependents.
            RemoveLeftoverReferencesForExternalEntities(context, nextLevelExternalReferences, externalReferenceInfos);
        }

        /// <summary>
        /// Reads the product name, product version and schema version from the current ExportInfo
        /// element, and throws if the database cannot accept that schema.
        /// </summary>
        public static void AssertSchemaVersion(XmlReader xmlReader, ImportContext context) 
        {
            var product = xmlReader.GetExportInfoProductName();
            var productVersion = xmlReader.GetExportInfoProductVersion();
            var fileSchemaVersion = xmlReader.GetExportInfoProductSchemaVersion();
            context.NHibernateSession.AssertSchemaVersion(product, productVersion, fileSchemaVersion);
        }

        /// <summary>
        /// Accepts a file schema that equals the database schema version or that IsSchemaCompatible
        /// accepts. Otherwise it throws a plain Exception, so the import entry points, which rewrap
        /// only XmlException and ArgumentNullException, pass it on unchanged.
        /// </summary>
        public static void AssertSchemaVersion(this ISession nhSession, string product, string productVersion, string fileSchemaVersion)
        {
            string currentSchemaVersion = nhSession.GetCurrentDatabaseSchemaVersion();

            if (fileSchemaVersion == currentSchemaVersion)
            {
                return;
            }

            if (fileSchemaVersion.IsSchemaCompatible())
            {
                return;
            }

            // The message key is followed by pipe-separated arguments. The variant with product
            // name and version is used only when both are non-blank.
            throw new Exception(
                string.IsNullOrWhiteSpace(product) || string.IsNullOrWhiteSpace(productVersion)
                    ? $"_MESSAGE_|ExportImport_DifferentSchema_Exception|{fileSchemaVersion}|{currentSchemaVersion}"
                    : $"_MESSAGE_|ExportImport_DifferentSchema_Exception_FileInfo|{fileSchemaVersion}|{currentSchemaVersion}|{product}|{productVersion}");
        }
        
        /// <summary>
        /// Collects entities to evaluate and the element acess ids referencing them.
        /// </summary>
        /// <param name="session">An NHibernate session to use.</param>
        /// <param name="entitiesToDelete">The entities which should be deleted.</param>
        /// <param name="entitiesToEvaluate">Out: Dictionary with all entities that need to be evaluated and their entity types.</param>
        /// <param name="collectedElementAccessEntityIds">Out: HashSet with the IDs of the collected element accesses</param>
        private static void CollectEntitiesForDeleteEvaluation(ISession session, List<ConflictInformation> entitiesToDelete, out IDictionary<long, Type> entitiesToEvaluate, out HashSet<long> collectedElementAccessEntityIds)
        {
            // Add all entities which are to be deleted to the list of entities to evaluate
            entitiesToEvaluate = new Dictionary<long, Type>();
            // Assigned first only because an out parameter needs a value. It is replaced by the
            // set built from the SQL results at the end.
            collectedElementAccessEntityIds = new HashSet<long>();
            var elementsToCheckForElementAccess = new List<long>();
            foreach (var conflictInformation in entitiesToDelete)
            {
                long entityId = (long)conflictInformation.EntityId;
                // A duplicate entity id keeps the type from its first entry.
                if (!entitiesToEvaluate.ContainsKey(entityId))
                {
                    entitiesToEvaluate.Add(entityId, conflictInformation.EntityType);
                }

                // If the item being deleted is an element, we need to search for referencing element accesses
                if (typeof(IElement).IsAssignableFrom(conflictInformation.EntityType))
                {
                    elementsToCheckForElementAccess.Add(entityId);
                }
            }

            // Element accesses are looked up only for IElement entities. With none, the returned
            // set is empty and the map holds only the deleted entities.
            collectedElementAccessEntityIds = AddElementAccessToEntitiesForDeleteEvaluation(session, elementsToCheckForElementAccess, entitiesToEvaluate);
        }

        /// <summary>
        /// Adds element access items which reference certain elements to the list of entities which need to be checked for deletion.
        /// </summary>
        /// <param name="session">The session to use for finding element accesses in SQL.</param>
        /// <param name="elementsToCheckForElementAccess">The list of element IDs for which to look for element accesses. Can be set to empty list if no elements are to be checked.</param>
        /// <param name="entitiesToEvaluate">The list of entities to evaluate. Element access entities will be added to this list.</param>
        /// <returns>Returns the IDs of the added element accesses.</returns>
        private static HashSet<long> AddElementAccessToEntitiesForDeleteEvaluation(ISession session, List<long> elementsToCheckForElementAccess, IDictionary<long, Type> entitiesToEvaluate)
        {
            // This set both deduplicates ids across chunks and becomes the result. With no
            // elements to check, no query is run and it is returned empty.
            var dependentUnsavedEntitiesIds = new HashSet<long>();
            if (elementsToCheckForElementAccess.Count == 0)
            {
                return dependentUnsavedEntitiesIds;
            }

            // Example: 4500 element ids give three queries, with 2000, 2000 and 500 ids in their
            // IN lists.
            const int chunkSize = 2000; // This is needed, because there may be too many elements to process in one sql execution
            var elementAccessType = typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementAccess);

            var qry = GetElementAccessSql();

            foreach (var chunk in SplitList(elementsToCheckForElementAccess, chunkSize))
            {
                // The chunk's ids are joined with commas and substituted into the IN list of the
                // query text.
                var query = session.CreateSQLQuery(string.Format(qry, string.Join(",", chunk)));
                var selectedIds = query.List<long>();
                foreach (var id in selectedIds)
                {
                    // HashSet.Add returns false for an id already seen, so an access returned by
                    // several chunks is added to the evaluation map only once.
                    if (dependentUnsavedEntitiesIds.Add(id))
                    {
                        entitiesToEvaluate.Add(id, elementAccessType);
                    }
                }
            }

            return dependentUnsavedEntitiesIds;
        }


        /// <summary>
        /// Gets possible errors that are caused by internal element accesses.
        /// </summary>
        /// <param name="conflictInformation">The conflicts information for the entity we are processing.</param>
        /// <param name="resolvableInternalConflicts">All resolvable internal conflicts.</param>
        /// <param name="elementAccessIds">The list of element access IDs that reference the current entity.</param>
        /// <returns>Returnst the element access errors.</returns>
        private static IList<long?> GetResolvableInternalConflictsWithoutElementAccess(ConflictInformation conflictInformation, List<ConflictInfo> resolvableInternalConflicts, HashSet<long> elementAccessIds)
        {
            var deleteEntityId = (long)conflictInformation.EntityId;
            // The null-conditional makes a null set count as having no element accesses, so every
            // matching referencing id is kept.
            var haveElementAccess = elementAccessIds?.Count > 0;
            var resolvableInternalConflictsList = new List<long?>();

            foreach (var ici in resolvableInternalConflicts)
            {
                if (ici.TopMostDeletedEntityId != deleteEntityId)
                {
                    continue;
                }

                if (ici.TopMostReferencingEntityId.HasValue)
                {
                    var internalConflict = ici.TopMostReferencingEntityId.Value;
                    // A referencing entity that is one of the collected element accesses is left
                    // out, because such conflicts are cached in the context instead of being
                    // reported here.
                    if (!haveElementAccess || !elementAccessIds.Contains(internalConflict))
                    {
                        resolvableInternalConflictsList.Add(internalConflict);
                    }
                }
            }

            return resolvableInternalConflictsList;
        }

        /// <summary>
        /// Caches element accesses referencing potentially deleted elements in the import context.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <param name="conflictInfos">The possible conflicts.</param>
        /// <param name="additionalElementAccessEntityIdsForDeleteEvaluate">Element access IDs which were collected in a separate step.</param>
        private static void CacheElementAccessInImportContext(ImportContext context, IList<ConflictInfo> conflictInfos, HashSet<long> additionalElementAccessEntityIdsForDeleteEvaluate)
        {
            // Iterates backwards so that RemoveAt does not shift entries that have not been
            // visited yet.
            for (var i = conflictInfos.Count - 1; i >= 0; i--)
            {
                if (!conflictInfos[i].TopMostReferencingEntityId.HasValue)
                {
                    continue;
                }

                // Conflicts raised by collected element accesses are registered in the context
                // under the deleted element and removed from the shared list. The per-entry flags
                // were already set before this step runs.
                if (additionalElementAccessEntityIdsForDeleteEvaluate.Contains(conflictInfos[i].TopMostReferencingEntityId.Value))
                {
                    context.AddReferencingElementAccessIdForElement(conflictInfos[i].TopMostDeletedEntityId, conflictInfos[i].TopMostReferencingEntityId.Value);
                    conflictInfos.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Splits the list to the given chunkSize.
        /// </summary>
        /// <typeparam name="TItemType">The items of the list.</typeparam>
        /// <param name="sourceCollection">The original list.</param>
        /// <param name="chunkSize">The desired chunk size.</param>
        /// <returns>Returns a list of chunked lists.</returns>
        private static IList<IList<TItemType>> SplitList<TItemType>(List<TItemType> sourceCollection, int chunkSize)
        {
            IList<IList<TItemType>> chunkedList = new List<IList<TItemType>>();

            // An empty source returns before chunkSize is checked, so an invalid size is only
            // rejected when there is data to split.
            if (sourceCollection.Count == 0)
            {
                return chunkedList;
            }

            if (chunkSize <= 0)
            {
                throw new ArgumentException("Length of the list must be > 0.", "chunkSize");
            }

            // GetRange copies each slice. Example: 4500 items with chunkSize 2000 give ranges
            // starting at 0, 2000 and 4000, the last holding Math.Min(2000, 500) = 500 items.
            for (var i = 0; i < sourceCollection.Count; i += chunkSize)
            {
                chunkedList.Add(sourceCollection.GetRange(i, Math.Min(chunkSize, sourceCollection.Count - i)));
            }

            return chunkedList;
        }

        /// <summary>
        /// Gets the SQL string for getting element accesses that reference certain IElements.
        /// </summary>
        /// <returns>Returns the element access SQL string.</returns>
        private static string GetElementAccessSql()
        {
            var qry = new StringBuilder();
            // The prefix match on HierarchicalOwnerId selects the accesses of each listed element
            // and of every element whose HierarchicalOwnerId begins with that element's value. {0}
            // is filled with the comma-separated ids by the caller.
            qry.AppendLine("SELECT ea.ElementAccessID FROM ElementAccess ea")
                .AppendLine("JOIN IElement e ON e.IElementID = ea.ElementID")
                .AppendLine("JOIN IElement ctx ON e.HierarchicalOwnerId LIKE ctx.HierarchicalOwnerId + '%'")
                .AppendLine("WHERE ctx.IElementID IN ({0})");
            return qry.ToString();
        }
    }
}
