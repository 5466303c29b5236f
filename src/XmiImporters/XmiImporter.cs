/*
 * Runs an XMI import over a seekable stream in two passes. The first pass handles entities: each
 * top-level element is matched to a known entity type and then either merged into an existing
 * entity or created. The stream is then rewound and the FileStreams section is processed. The same
 * pipeline serves a conflict-finding phase and a merge phase, told apart by the isMergePhase field
 * that each public entry point sets first. Only the finding phase re-evaluates flagged entries and
 * delete conflicts. Subclasses supply export-info reading, external-reference and delete-conflict
 * evaluation, and a final hook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.IO;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.XmiImporters
{
    internal abstract class XmiImporter
    {
        /// <summary>
        /// Each public entry point sets this before processing, and the file-stream hooks read it.
        /// One instance therefore cannot run both phases at the same time.
        /// </summary>
        private bool isMergePhase;

        /// <summary>
        /// Conflict-finding phase. It returns importContext.EntitiesToMerge itself, the same list
        /// the context holds, after entries resolved during evaluation have been removed from it.
        /// </summary>
        public virtual IEnumerable<ConflictInformation> FindDifferencesFromXmiToContext(Stream inputStream, object topmostEntityId, ImportContext importContext)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream));
            }

            if (topmostEntityId == null)
            {
                throw new ArgumentNullException(nameof(topmostEntityId));
            }

            if (importContext == null)
            {
                throw new ArgumentNullException(nameof(importContext));
            }

            isMergePhase = false;

            // Default settings, shared by both reader passes over the same stream.
            var xmlReaderSettings = new XmlReaderSettings();

            try
            {
                ProcessSxmiEntities(inputStream, xmlReaderSettings, topmostEntityId, importContext);
                // ToList takes a snapshot of the filtered entries, so removing items from
                // EntitiesToMerge inside the loop does not break the enumeration.
                foreach (var ci in importContext.EntitiesToMerge.Where(e => e.ReEvaluateReferences).ToList())
                {
                    var importer = importContext.GetImporterInstance(ci.EntityType);
                    // After a clean re-evaluation, an entry with a file stream conflict stays in
                    // the list but is reclassified. MergeFileStream can remove it later when the
                    // file stream turns out equal. Every other entry leaves the list.
                    if (importer.EvaluateReferencesAndMerge(ci, importContext))
                    {
                        if (ci.HasFileStreamConflict)
                        {
                            // file stream reference evaluation is made after entity evaluation, so in most cases there will be no conflict
                            ci.ConflictKind = XmiImportConflictKind.ChangeFileStreamDeleteInContext;
                        }
                        else
                        {
                            importContext.EntitiesToMerge.Remove(ci);
                        }
                    }
                }

                // Must run after entity processing. It rewinds the stream and relies on the ids
                // and entities registered during the first pass.
                ProcessSxmiFileStreams(inputStream, xmlReaderSettings, importContext);
                // Subclass hooks run in a fixed order: external references, then delete conflicts,
                // then AfterImportDone.
                EvaluateExternalReferences(importContext);
                EvaluateDeleteConflicts(importContext);

                AfterImportDone(importContext);

                return importContext.EntitiesToMerge;
            }
            catch (XmlException xmlException)
            {
                // Only the line and position from the XmlException reach the caller. The original
                // exception is not attached.
                throw new ImportException($"Fehler beim Einlesen des XML in Zeile {xmlException.LineNumber}, Spalte {xmlException.LinePosition}");
            }
            catch (ArgumentNullException)
            {
                // Any ArgumentNullException raised during processing, including one from a
                // subclass hook, is replaced by this generic ImportException.
                throw new ImportException("Fehler beim Importieren der XMI-Datei.");
            }
        }

        /// <summary>
        /// Merge phase. It follows the same pipeline as the finding phase but skips reference
        /// re-evaluation and delete-conflict evaluation.
        /// </summary>
        public virtual IEnumerable<ConflictInformation> MergeSystemFromXmi(Stream inputStream, object topmostEntityId, ImportContext importContext)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream));
            }

            if (topmostEntityId == null)
            {
                throw new ArgumentNullException(nameof(topmostEntityId));
            }

            if (importContext == null)
            {
                throw new ArgumentNullException(nameof(importContext));
            }

            isMergePhase = true;

            var xmlReaderSettings = new XmlReaderSettings();

            try
            {
                ProcessSxmiEntities(inputStream, xmlReaderSettings, topmostEntityId, importContext);
                ProcessSxmiFileStreams(inputStream, xmlReaderSettings, importContext);
                EvaluateExternalReferences(importContext);

                AfterImportDone(importContext);

                return importContext.EntitiesToMerge;
            }
            catch (XmlException xmlException)
            {
                throw new ImportException($"Fehler beim Einlesen des XML in Zeile {xmlException.LineNumber}, Spalte {xmlException.LinePosition}");
            }
            catch (ArgumentNullException)
            {
                throw new ImportException("Fehler beim Importieren der XMI-Datei.");
            }
        }

        /// <summary>
        /// Reads the whole document one element at a time. ExportInfo triggers the schema check and
        /// then the export-info reading. Organization must appear exactly once and is merged
        /// against topmostEntityId. Any other element is matched by local name to a known entity
        /// type; unknown types and ReplicationPoint are skipped.
        /// </summary>
        private void ProcessSxmiEntities(Stream inputStream, XmlReaderSettings xmlReaderSettings, object topmostEntityId, ImportContext importContext)
        {
            bool isTopmostEntityAlreadyFound = false;
            // By default XmlReaderSettings.CloseInput is false, so disposing this reader leaves
            // the stream open for the file-stream pass.
            using (var xmlReader = XmlReader.Create(inputStream, xmlReaderSettings))
            {
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }

                    if (xmlReader.LocalName == "ExportInfo")
                    {
                        AssertSchemaVersion(xmlReader, importContext);
                        ReadExportInfos(xmlReader, importContext);
                    }
                    else if (xmlReader.LocalName == "Organization")
                    {
                        if (isTopmostEntityAlreadyFound)
                        {
                            // A second Organization element aborts the import, even one nested
                            // deeper in the document.
                            throw new ImportException("Topmost entity found more than once.");
                        }

                        isTopmostEntityAlreadyFound = true;

                        // The subtree reader is limited to this element. Disposing it moves the
                        // outer reader to the element's end, so the outer loop continues after the
                        // element.
                        using (var xmlSubReader = xmlReader.ReadSubtree())
                        {
                            // This first Read positions the subtree reader on the element itself,
                            // so its attributes can be read.
                            xmlSubReader.Read();
                            importContext.OrganizationImportInstance.MergeEntityFromElement(topmostEntityId, null, string.Empty, xmlSubReader, importContext);
                        }
                    }
                    else
                    {
                        // A linear search by simple type name, repeated for every element. If two
                        // known types share a name, the first one wins.
                        var entityType = EntityService.GetKnownEntityTypes().FirstOrDefault(et => et.Name == xmlReader.LocalName);
                        if (entityType == null || entityType == typeof(ReplicationPoint))
                        {
                            continue;
                        }

                        // process entities
                        using (var xmlSubReader = xmlReader.ReadSubtree())
                        {
                            xmlSubReader.Read();

                            var entityImport = importContext.GetImporterInstance(entityType);
                            // Whether a matching context entity already exists decides between
                            // merging into it and creating a new one.
                            if (entityImport.TryGetEntity(xmlSubReader, importContext, out var contextEntity))
                            {
                                entityImport.MergeEntityFromElement(EntityManager.GetIdentifier(contextEntity, importContext), null, string.Empty, xmlSubReader, importContext);
                            }
                            else
                            {
                                entityImport.CreateEntityFromElement(null, string.Empty, xmlSubReader, importContext);
                            }
                        }
                    }
                }
            }

            // Checked only after the whole document has been read. If Organization is missing, the
            // import still fails even though the other elements were already processed.
            if (!isTopmostEntityAlreadyFound)
            {
                throw new ImportException("File does not contain valid top most element to merge.");
            }
        }

        private void ProcessSxmiFileStreams(Stream inputStream, XmlReaderSettings xmlReaderSettings, ImportContext importContext)
        {
            // Requires a seekable stream. It works only because the first reader left the stream
            // open.
            inputStream.Seek(0, SeekOrigin.Begin);

            bool hasFileStreamSection;
            using (var xmlReader = XmlReader.Create(inputStream, xmlReaderSettings))
            {
                // move to start
                hasFileStreamSection = false;
                // Walks the top level. Non-elements and the XMI wrapper are read through, which
                // enters XMI's children. FileStreams stops the walk, and any other element is
                // skipped along with its whole subtree.
                while (!xmlReader.EOF && !hasFileStreamSection)
                {
                    if (xmlReader.NodeType != XmlNodeType.Element || xmlReader.LocalName == "XMI")
                    {
                        xmlReader.Read();
                        continue;
                    }
                    else if (xmlReader.LocalName == "FileStreams")
                    {
                        hasFileStreamSection = true;
                        break;
                    }
                    else
                    {
                        xmlReader.Skip();
                    }
                }

                if (!hasFileStreamSection)
                {
                    // Without a FileStreams section nothing happens, and
                    // AfterFileStreamSectionFound is not called.
                    return;
                }

                AfterFileStreamSectionFound(importContext);

                using (var xmlSubReader = xmlReader.ReadSubtree())
                {
                    while (xmlSubReader.Read())
                    {
                        // Only elements named FileStreamInformation.ElementTagName are handled.
                        // Everything else inside the section is passed over.
                        if (xmlReader.NodeType != XmlNodeType.Element || xmlReader.LocalName != FileStreamInformation.ElementTagName)
                        {
                            continue;
                        }

                        var fileStreamId = xmlSubReader.GetAttribute(FileStreamInformation.IdAttribute);
                        // File stream ids not registered in the import context are ignored.
                        if (!importContext.FileStreamInformation.TryGetFileStreamContent(fileStreamId, out var fileStreamContent))
                        {
                            continue;
                        }

                        var entityImport = importContext.GetImporterInstance(fileStreamContent.EntityIdentifier.Type);
                        // Convert.ToInt64 throws if the stored EntityId cannot be converted to a
                        // long.
                        var entityId = Convert.ToInt64(fileStreamContent.EntityIdentifier.EntityId);

                        // When a pattern is applied, file streams that belong to entities from the
                        // pattern context are skipped.
                        if (IsProcessingPatternContextEntityFileStream(importContext, entityId))
                        {
                            continue;
                        }

                        var entity = EntityManager.Get(fileStreamContent.EntityIdentifier.Type, entityId, importContext);
                        MergeFileStream(xmlSubReader, entityImport, entity, fileStreamContent, importContext);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only in this case: the import applies a pattern, both collections are
        /// non-empty, the entity id maps to source info with an XmiId, and that XmiId is in
        /// PatternContextXmiIds. Any missing piece returns false, so the stream gets processed.
        /// </summary>
        private bool IsProcessingPatternContextEntityFileStream(ImportContext importContext, long entityId)
        {
            if (importContext.Configuration.ImportType != ImportType.ApplyPattern || importContext.PatternContextXmiIds == null || importContext.PatternContextXmiIds.Count == 0 ||
                importContext.EntityIdToSourceEntityInfoMapping == null || importContext.EntityIdToSourceEntityInfoMapping.Count == 0)
            {
                return false; // fallback: process all file streams
            }

            if (!importContext.EntityIdToSourceEntityInfoMapping.TryGetValue(entityId.ToString(), out var xmiEntityInfo))
            {
                return false; // fallback: process all file streams
            }

            if (xmiEntityInfo.XmiId == null)
            {
                return false; // fallback: process all file streams
            }

            return importContext.PatternContextXmiIds.Contains(xmiEntityInfo.XmiId);
        }

        protected abstract void ReadExportInfos(XmlReader xmlReader, ImportContext importContext);
        protected abstract void EvaluateExternalReferences(ImportContext importContext);
        protected abstract void EvaluateDeleteConflicts(ImportContext importContext);
        protected abstract void AfterImportDone(ImportContext importContext);

        protected void AssertSchemaVersion(XmlReader xmlReader, ImportContext importContext)
        {
            XmiImport.AssertSchemaVersion(xmlReader, importContext);
        }

        /// <summary>
        /// Only the merge phase flushes the session before file streams are handled. The finding
        /// phase returns without flushing.
        /// </summary>
        protected virtual void AfterFileStreamSectionFound(ImportContext context)
        {
            if (!isMergePhase)
            {
                return;
            }

            // flush session so that updates from normal entity merges are available on file stream processing
            // this is necessary if the file stream is evaluated in the os and not by the savefilestream interception
            EntityManager.FlushSession(context);
        }

        /// <summary>
        /// In the merge phase the stored stream is updated. In the finding phase an unequal stream
        /// changes nothing. An equal stream removes the entity's reclassified
        /// ChangeFileStreamDeleteInContext conflict set during re-evaluation.
        /// </summary>
        protected virtual void MergeFileStream(XmlReader subTree, IEntityImport entityImport, object entity, FileStreamInformation.FileStreamContent fileStreamContent, ImportContext importContext)
        {
            if (isMergePhase)
            {
                entityImport.UpdateFileStream(entity, fileStreamContent.ColumnId, subTree, importContext);
            }
            else
            {
                if (!entityImport.CheckEqualityOnFileStreams(entity, fileStreamContent.ColumnId, subTree, importContext))
                {
                    return;
                }

                // "remove" conflicts from mergelist if there is a conflict wit a file stream or file stream conflict or other "soft" conflicts
                var conflict = ConflictInformationHelper.GetConflictByEntityId(importContext, fileStreamContent.EntityIdentifier.EntityId);
                // Only conflicts of kind ChangeFileStreamDeleteInContext are removed. Conflicts of
                // any other kind stay in the list.
                if (conflict != null && conflict.ConflictKind == XmiImportConflictKind.ChangeFileStreamDeleteInContext)
                {
                    importContext.EntitiesToMerge.Remove(conflict);
                }
            }
        }
    }
}
