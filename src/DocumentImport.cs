/*
 * Imports Document entities from an XML entity export by adding Document-specific handling on top
 * of the generic element importer reached through context.IElementImportInstance. The
 * Document-specific parts are three attributes (DataFormat, DocumentTemplateUid, Checksum), two
 * references (ContextElement, ContextStereoType) and the "Content" file stream. Update paths call
 * the element importer first and then apply Document fields, while the comparison paths check
 * Document fields first and consult the element importer last. Content bytes are written only when
 * the import mode is not CleanEntities, Merge or UpdateReferences. Reference values are ids from
 * the export that are resolved to already imported entities through QueryNewEntityForOldId.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Keeps no fields of its own; all state it reads or changes lives in the ImportContext and the
    /// entity passed in.
    /// </summary>
    public class DocumentImport : EntityImportBase<Document, ImportContext>
    {
        /// <summary>
        /// A Document has no required references beyond those of the element importer, and any
        /// result other than Completed is reported as MissingRequiredReference.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(Document entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName,
                references, xmlReader, elementImportMode, context) != RequiredReferencesState.Completed)
                return RequiredReferencesState.MissingRequiredReference;

            return RequiredReferencesState.Completed;
        }

        public override void UpdateAttributes(Document entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // ExecuteAttributeMerge skips names in this ignore set, so those properties keep their
            // current value on the entity.
            var attributesToIgnoreOnUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("DataFormat", attributesToIgnoreOnUpdate))
            {
                // An absent DataFormat clears the property to an empty string rather than keeping
                // the old value; GetAttributes fills in the same default.
                if (attributes.ContainsKey("DataFormat"))
                {
                    entity.DataFormat = attributes["DataFormat"];
                }
                else
                {
                    entity.DataFormat = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("DocumentTemplateUid", attributesToIgnoreOnUpdate))
            {
                if (attributes.ContainsKey("DocumentTemplateUid"))
                {
                    // XmlConvert.ToGuid throws a FormatException on a malformed value, after
                    // DataFormat has already been assigned.
                    entity.DocumentTemplateUid = XmlConvert.ToGuid(attributes["DocumentTemplateUid"]);
                }
                else
                {
                    // GetAttributes drops DocumentTemplateUid when it is absent, so its absence
                    // here means the document has no template.
                    entity.DocumentTemplateUid = null;
                }
            }
            if (ExecuteAttributeMerge("Checksum", attributesToIgnoreOnUpdate))
            {
                if (attributes.ContainsKey("Checksum"))
                {
                    entity.Checksum = attributes["Checksum"];
                }
                else
                {
                    entity.Checksum = string.Empty;
                }
            }

        }

        public override void ReadFileStreamReference(Document entity, System.Xml.XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
            // Elements other than Content fall through this method untouched and are left to the
            // element importer call above.
            var isNilAttributeSet = reader.IsNilAttributeSet();
            if (reader.LocalName == "Content")
            {
                if (isNilAttributeSet)
                {
                    // A nil Content element deletes the stored stream only in modes that write
                    // content; CleanEntities, Merge and UpdateReferences keep it.
                    if (context.Configuration.ImportMode != ImportMode.CleanEntities &&
                        context.Configuration.ImportMode != ImportMode.Merge &&
                        context.Configuration.ImportMode != ImportMode.UpdateReferences)
                    {
                        entity.DeleteContentFileStream();
                    }

                    // Returning here keeps a nil element from being registered as a stream to
                    // load.
                    return;
                }

                if (context.Configuration.ImportMode != ImportMode.CleanEntities &&
                    context.Configuration.ImportMode != ImportMode.Merge &&
                    context.Configuration.ImportMode != ImportMode.UpdateReferences)
                {
                    // Non-nil content is not read here; its Id is registered together with the
                    // entity identifier and the "Content" column name, the same name
                    // UpdateFileStream checks for.
                    context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "Content");
                }
                else
                {
                    // In the non-writing modes the base64 payload is still consumed so the reader
                    // moves past it.
                    reader.ReadBase64();
                }
            }
        }

        public override void UpdateFileStream(Document entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
            // Uses the same three excluded modes as ReadFileStreamReference, so changing one list
            // means changing both.
            if (fileStreamColumnName == "Content"
                && context.Configuration.ImportMode != ImportMode.CleanEntities &&
                context.Configuration.ImportMode != ImportMode.Merge &&
                context.Configuration.ImportMode != ImportMode.UpdateReferences)
            {
                // The using block disposes the write stream even if base64 decoding throws
                // partway.
                using (var stream = entity.GetFileStream("Content", false, FileAccess.Write))
                {
                    reader.ReadBase64ToStream(stream);
                }
            }
        }

        public override void UpdateReferences(Document entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
            // A key present with a null value leaves the current reference unchanged, whereas an
            // absent key clears it only when removeReferences is true.
            if (references.ContainsKey("ContextElement"))
            {
                string contextElementId = references["ContextElement"];
                if (contextElementId!=null)
                {
                    // ContextElement ids are resolved through the element importer, while
                    // ContextStereoType ids below go through the stereotype importer.
                    var contextElement = context.IElementImportInstance.QueryNewEntityForOldId(contextElementId, context);
                    if (contextElement!=null)
                        entity.ContextElement = contextElement;
                    else
                        context.AddMissingReferenceAttribute(contextElementId, entity, oldId, "ContextElement");
                }
            }
            else if (removeReferences) entity.ContextElement = null;
            if (references.ContainsKey("ContextStereoType"))
            {
                string contextStereoTypeId = references["ContextStereoType"];
                if (contextStereoTypeId!=null)
                {
                    var contextStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(contextStereoTypeId, context);
                    if (contextStereoType!=null)
                        entity.ContextStereoType = contextStereoType;
                    else
                        context.AddMissingReferenceAttribute(contextStereoTypeId, entity, oldId, "ContextStereoType");
                }
            }
            else if (removeReferences) entity.ContextStereoType = null;
        }

        /// <summary>
        /// Documents define no child elements of their own; anything the element importer does not
        /// merge is rejected or stops child reading.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var mergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (mergeState == ChildMergeState.Merged || mergeState == ChildMergeState.MergedRecursive)
                return mergeState;

            // Children from a namespace other than the configured entities namespace end child
            // reading instead of raising an error.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NotMergedStopReadingChildren;

            // A child in the entities namespace without a type name is an ImportException; one
            // with a type name is still not merged.
            if (GetEntityTypeName(xmlReader) == null)
                throw new ImportException("Child entity must provide a type name.");

            return ChildMergeState.NotMergedStopReadingChildren;
        }

        /// <summary>
        /// SetParent and the identifier, stub and uniqueness members below forward unchanged to the
        /// element importer; Document adds nothing to them.
        /// </summary>
        public override void SetParent(Document entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(Document entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(Document entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(Document entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(Document entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(Document entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(Document entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(Document entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Document adds no XMI child element names of its own beyond those of the element
        /// importer.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
                return true;

            return false;
        }

        public override bool CheckForModificationsOnTarget(Document entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision this Document had at the merge replication point.
            var sourceRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // The target counts as modified when that revision's EntityVersion is below the
            // current Version, e.g. 3 against 5 gives true; no revision at that point gives false.
            if (sourceRevision != null && sourceRevision.EntityVersion < entity.Version)
                return true;
            
            return false;
        }

        public override bool CheckEqualityOnAttributes(Document entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same ignore set and the same defaults as UpdateAttributes, so both agree on
            // what a missing attribute means.
            var attributesToIgnoreOnUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("DataFormat", attributesToIgnoreOnUpdate))
            {
                if (attributes.ContainsKey("DataFormat"))
                {
                    if (entity.DataFormat != attributes["DataFormat"])
                        return false;
                }
                else if (entity.DataFormat != string.Empty)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("DocumentTemplateUid", attributesToIgnoreOnUpdate))
            {
                if (attributes.ContainsKey("DocumentTemplateUid"))
                {
                    // Compares a nullable Guid with a parsed Guid, so an entity without a template
                    // differs from any present value.
                    if (entity.DocumentTemplateUid != XmlConvert.ToGuid(attributes["DocumentTemplateUid"]))
                        return false;
                }
                else
                {
                    if (entity.DocumentTemplateUid != null)
                        return false;
                }
            }
            if (ExecuteAttributeMerge("Checksum", attributesToIgnoreOnUpdate))
            {
                if (attributes.ContainsKey("Checksum"))
                {
                    if (entity.Checksum != attributes["Checksum"])
                        return false;
                }
                else if (entity.Checksum != string.Empty)
                {
                    return false;
                }
            }

            // Element attributes are compared only after all Document attributes matched; the
            // first difference returns false.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;

            return true;
        }

        /// <summary>
        /// Returns Unknown instead of NotEqual when a referenced id cannot yet be resolved to an
        /// imported entity.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(Document entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ContextElement"))
            {
                // A present key against an unset reference is NotEqual before the id itself is
                // examined.
                if (entity.ContextElement == null)
                    return ComparisionState.NotEqual;

                string contextElementId = references["ContextElement"];
                // A null id with a reference already set is treated as matching, in line with
                // UpdateReferences leaving the reference unchanged.
                if (contextElementId != null)
                {
                    var contextElement = context.IElementImportInstance.QueryNewEntityForOldId(contextElementId, context);
                    if (contextElement == null)
                        return ComparisionState.Unknown;

                    if (entity.ContextElement.Id != contextElement.Id)
                        return ComparisionState.NotEqual;
                }

            }
            else if (entity.ContextElement != null)
            {
                // An absent key with a reference set is NotEqual, matching UpdateReferences
                // clearing it when removeReferences is true.
                return ComparisionState.NotEqual;
            }
            if (references.ContainsKey("ContextStereoType"))
            {
                if (entity.ContextStereoType == null)
                    return ComparisionState.NotEqual;

                string contextStereoTypeId = references["ContextStereoType"];
                if (contextStereoTypeId != null)
                {
                    var contextStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(contextStereoTypeId, context);
                    if (contextStereoType == null)
                        return ComparisionState.Unknown;

                    if (entity.ContextStereoType.Id != contextStereoType.Id)
                        return ComparisionState.NotEqual;
                }

            }
            else if (entity.ContextStereoType != null)
            {
                return ComparisionState.NotEqual;
            }

            // Element references are compared last, and any state other than Equal is passed
            // through as it is.
            var comparisionState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (comparisionState != ComparisionState.Equal)
                return comparisionState;

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Decides what can be known from the file stream's start element alone, before any bytes
        /// are compared.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(Document entity, XmlReader reader, ImportContext context)
        {
            var isNilAttributeSet = reader.IsNilAttributeSet();
            if (reader.LocalName == "Content")
            {
                if (isNilAttributeSet)
                {
                    // A nil Content matches a document without a stream; an existing stream makes
                    // it NotEqual, and no stream falls through to the element importer.
                    if (entity.ExistContentFileStream())
                        return ComparisionState.NotEqual;
                }
                else
                {
                    // Non-nil content cannot be judged from the start tag, so it is registered for
                    // a later byte comparison and Unknown is returned without consulting the
                    // element importer.
                    context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "Content");
                    return ComparisionState.Unknown;
                }
            }
               
            var comparisionState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (comparisionState != ComparisionState.Equal)
                return comparisionState;

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(Document entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            if (fileStreamColumnName == "Content")
            {
                using (var fileStream = entity.GetContentFileStream(FileAccess.Read))
                {
                    // Exported content against a document with no stored stream is a difference.
                    if (fileStream==null)
                        return false;
                    // CompareValueElements compares the element content from the reader against
                    // the stored bytes.
                    if (!CompareValueElements(reader, fileStream))
                        return false;
                }
            }
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;
            
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Builds a normalized attribute set with the element importer's keys first;
            // Dictionary.Add throws ArgumentException if those already include one of the Document
            // keys.
            Dictionary<string, string> localDictionary = new Dictionary<string, string>();
            foreach (var item in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                localDictionary.Add(item.Key, item.Value);
            }
            // Missing DataFormat and Checksum are filled with empty strings, while
            // DocumentTemplateUid is added only when present, which is how the null default
            // reaches UpdateAttributes.
            if (xmlAttributes.ContainsKey("DataFormat"))
                localDictionary.Add("DataFormat", xmlAttributes["DataFormat"]);
            else
                localDictionary.Add("DataFormat", string.Empty);
            if (xmlAttributes.ContainsKey("DocumentTemplateUid"))
                localDictionary.Add("DocumentTemplateUid", xmlAttributes["DocumentTemplateUid"]);
            if (xmlAttributes.ContainsKey("Checksum"))
                localDictionary.Add("Checksum", xmlAttributes["Checksum"]);
            else
                localDictionary.Add("Checksum", string.Empty);
            return localDictionary;
        }

        /// <summary>
        /// References are copied only when present, so an absent key reaches UpdateReferences and
        /// CheckEqualityOnReferences as "no reference".
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> localDictionary = new Dictionary<string, string>();
            foreach (var item in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                localDictionary.Add(item.Key, item.Value);
            }
            if (xmlReferences.ContainsKey("ContextElement"))
                localDictionary.Add("ContextElement", xmlReferences["ContextElement"]);
            if (xmlReferences.ContainsKey("ContextStereoType"))
                localDictionary.Add("ContextStereoType", xmlReferences["ContextStereoType"]);
            return localDictionary;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Turns a raw attribute string into a typed value, checking Document names before the
        /// element importer's names.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if (attributeName == "DataFormat")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "DocumentTemplateUid")
            {
                // Only DocumentTemplateUid is parsed, into a Guid; DataFormat and Checksum stay
                // strings.
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            if (attributeName == "Checksum")
            {
                value = attributeValue;
                return true;
            }
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;
            
            return false;
        }

        public override long GetLastRevisionId(Document entity, ImportContext context)
        {
            // The revision id comes from the Document's own last revision point; the base
            // implementation is used only when the document has no revision.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.DocumentRevisionPointId;

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted documents are collected only when the import may change existing entities
            // and conflicts are resolved manually.
            if (context.Configuration.ImportMode != ImportMode.CreateEntities)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Manual)
                {
                    // The null argument cast to Document selects the Document overload of the
                    // extension method; deleted revisions are looked up for the target project.
                    var conflictingDeletedDocumentsRevision = DocumentRevisionExtension.GetDeletedEntities((Document)null, context.NHibernateSession, context.TargetProjectUuid);
                    foreach (var item in conflictingDeletedDocumentsRevision)
                    {
                        // Each deleted document is registered by its DocumentId and revision point
                        // id, with the three string identifiers left empty.
                        var importIdentifier = new EntityRevisionImportIdentifier(typeof(Document), item.DocumentId, string.Empty,
                            string.Empty, string.Empty, item.DocumentRevisionPointId);
                        context.ImportInformation.AddDeletedEntity(importIdentifier);
                    }
                }
            }
        }

        /// <summary>
        /// Reference names list the element importer's names first, while GetAttributeNames below
        /// lists the Document names first.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return item;
            }

            yield return "ContextElement";
            yield return "ContextStereoType";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "DataFormat";
            yield return "DocumentTemplateUid";
            yield return "Checksum";
            foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return item;
            }
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return item;
            }
        }

        public override void ResetRequiredReferences(Document entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Calls the base class rather than the element importer, unlike the other forwarding
        /// members.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        public override string GetDevianceEntityIdentifier(Document entity, ImportContext context)
        {
            // Expects Owner to be set; the document is singled out only when its owner's
            // DescribingDocument is this same instance, otherwise an empty string is returned.
            if (entity.Owner.DescribingDocument == entity)
                return "DescribingDocument";

            return string.Empty;
        }
    }
}
