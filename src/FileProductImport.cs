using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;

using NHibernate;
using NHibernate.Criterion;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class to import File entities 
    /// </summary>
    public class FileProductImport : EntityImportBase<FileProduct, EntityComponent.EntitiesExportImport.ImportContext>
    {
        #region OVERRIDDEN METHODS

        /// <summary>
        /// Updates all required references for the given entity.
        /// </summary>
        /// <param name="entity">The entity to update the required references for.</param>
        /// <param name="entityId">The Id of the entity</param>
        /// <param name="oldId">The current old Id of the entity.</param>
        /// <param name="parentEntity">Parent entity of this element (can be <b>null</b>).</param>
        /// <param name="parentChildPropertyName">Name of XMI child tag (can be <b>null</b>).</param>
        /// <param name="references">The references to work on.</param>
        /// <param name="xmlReader">The xml reader to get attributes from. (can be <b>null</b>)</param>
        /// <param name="elementImportMode">The current element handling mode.</param>
        /// <param name="context">The import context.</param>
        public override RequiredReferencesState UpdateRequiredReferences(FileProduct entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // call IElement implementation
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context)
                        == RequiredReferencesState.NoRequiredReferences)
            {
                // no need to go on
                // (since we are not inheriting from EntityBase)
                return RequiredReferencesState.NoRequiredReferences;
            }

            // This point is reached only when the IElement part reports required references. This
            // class adds none of its own, so the result is whatever IElement reports.
            return RequiredReferencesState.ContainsRequiredReferences;
        }

        /// <summary>
        /// Updates the attributes of the given entity.
        /// </summary>
        /// <param name="entity">The entity to update the attributes for.</param>
        /// <param name="attributes">The attributes to work on.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateAttributes(FileProduct entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // call IElement implementation
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // get attributes to ignore
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

            // check for attribute "FileCreationDate" being present, its value is a DateTime and be volatile
            if (this.ExecuteAttributeMerge("FileCreationDate", attributesToIgnore))
                if (attributes.ContainsKey("FileCreationDate"))
                    entity.FileCreationDate = System.Xml.XmlConvert.ToDateTime(attributes["FileCreationDate"], System.Xml.XmlDateTimeSerializationMode.Utc);

            // check for attribute "FileModificationDate" being present, its value is a DateTime and be volatile
            if (this.ExecuteAttributeMerge("FileModificationDate", attributesToIgnore))
                if (attributes.ContainsKey("FileModificationDate"))
                    entity.FileModificationDate = System.Xml.XmlConvert.ToDateTime(attributes["FileModificationDate"], System.Xml.XmlDateTimeSerializationMode.Utc);

            // check for attribute "FileAccessDate" being present, its value is a DateTime and be volatile
            if (this.ExecuteAttributeMerge("FileAccessDate", attributesToIgnore))
                if (attributes.ContainsKey("FileAccessDate"))
                    entity.FileAccessDate = System.Xml.XmlConvert.ToDateTime(attributes["FileAccessDate"], System.Xml.XmlDateTimeSerializationMode.Utc);

            // check for attribute "FileSizeInBytes" being present, its value is a Int64 and be volatile
            if (this.ExecuteAttributeMerge("FileSizeInBytes", attributesToIgnore))
            {
                // If FileSizeInBytes is missing it is reset to 0 rather than left as it was.
                // GetAttributes fills in the same "0" default, and CheckEqualityOnAttributes
                // compares a missing value against 0, so all three must keep the same default. A
                // missing date, by contrast, leaves the stored date unchanged.
                if (attributes.ContainsKey("FileSizeInBytes"))
                {
                    // XmlConvert.ToInt64 throws a FormatException for text that is not an integer
                    // and an OverflowException for text outside the Int64 range. Neither is caught
                    // here, so bad input ends the attribute update.
                    entity.FileSizeInBytes = System.Xml.XmlConvert.ToInt64(attributes["FileSizeInBytes"]);
                }
                else
                {
                    // new Int64() is 0, the same default that GetAttributes writes as "0".
                    entity.FileSizeInBytes = new Int64();
                }
            }

            // check for attribute "FileAttributes" being present, its value is a Int64 and be volatile
            if (this.ExecuteAttributeMerge("FileAttributes", attributesToIgnore))
            {
                // As with FileSizeInBytes, a missing FileAttributes value resets the field to 0
                // and does not keep the stored value. The equality check relies on that same
                // default.
                if (attributes.ContainsKey("FileAttributes"))
                {
                    // Throws on text that is not an integer or is out of range, just as
                    // FileSizeInBytes does.
                    entity.FileAttributes = System.Xml.XmlConvert.ToInt64(attributes["FileAttributes"]);
                }
                else
                {
                    entity.FileAttributes = new Int64();
                }
            }

            // check for attribute "Checksum" being present, its value is a String and be volatile
            if (this.ExecuteAttributeMerge("Checksum", attributesToIgnore))
            {
                // A missing Checksum becomes String.Empty, never null. CheckEqualityOnAttributes
                // compares against String.Empty and GetAttributes adds String.Empty, so changing
                // this default means changing all three.
                if (attributes.ContainsKey("Checksum"))
                {
                    entity.Checksum = attributes["Checksum"];
                }
                else
                {
                    // An empty string, not null, is the stored form of "no checksum".
                    entity.Checksum = String.Empty;
                }
            }

            // check for attribute "FileDescription" being present, its value is a String and be volatile
            if (this.ExecuteAttributeMerge("FileDescription", attributesToIgnore))
            {
                // FileDescription is the only string here whose missing value is null.
                // GetAttributes adds no default for it, so the key stays absent and this branch
                // clears the field.
                if (attributes.ContainsKey("FileDescription"))
                {
                    entity.FileDescription = attributes["FileDescription"];
                }
                else
                {
                    // Null, not String.Empty, matches the "!= null" test in
                    // CheckEqualityOnAttributes.
                    entity.FileDescription = null;
                }
            }
        }

        /// <summary>
        /// Update fileStream reference on entitiy instance
        /// </summary>
        /// <param name="entity">The file product instance.</param>
        /// <param name="reader">Xml reader of current read position.</param>
        /// <param name="context">The import context.</param>
        public override void ReadFileStreamReference(FileProduct entity, XmlReader reader, ImportContext context)
        {
            // call IElement implementation
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);

            // check for valid empty tag ("Content")
            bool isNilElement = ((System.Xml.XmlReader)(reader)).IsNilAttributeSet();

            // This method is called for any file stream element, but only "Content" is handled
            // here. Other names are left to the IElement call above.
            if (reader.LocalName == "Content")
            {
                // A nil Content element means the file has no content. Outside the Recalculation,
                // Existing and RepositoryCompare modes, the stored content is deleted. In those
                // three modes the stored content is never touched.
                if (isNilElement)
                {
                    // delete file if import does not support fileStreams
                    if (context.Configuration.ImportMode != ImportMode.Recalculation
                        && context.Configuration.ImportMode != ImportMode.Existing
                        && context.Configuration.ImportMode != ImportMode.RepositoryCompare)
                        entity.DeleteContentFileStream();
                }
                else
                {
                    // inform fileStream helper to write this property when entity is inserted
                    if (context.Configuration.ImportMode != ImportMode.Recalculation
                        && context.Configuration.ImportMode != ImportMode.Existing
                        && context.Configuration.ImportMode != ImportMode.RepositoryCompare)
                        context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "Content");
                    else
                        reader.ReadBase64();
                }
            }
        }

        /// <summary>
        /// Updating the FileStream by reading the xml
        /// </summary>
        /// <param name="entity">The file product instance to update the FileStream for.</param>
        /// <param name="fileStreamColumnName">Name of the FileStream column.</param>
        /// <param name="reader">Xml reader of current read position.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateFileStream(FileProduct entity, string /*Can be null*/ fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // call IElement implementation
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);

            // fileStreamColumnName may be null, and then nothing is written here. In
            // Recalculation, Existing and RepositoryCompare the incoming data is not written, so
            // the stored content stays as it was.
            if (fileStreamColumnName == "Content")
            {
                // Updating fileStream if fileStrem is supported
                if (context.Configuration.ImportMode != ImportMode.Recalculation
                    && context.Configuration.ImportMode != ImportMode.Existing
                    && context.Configuration.ImportMode != ImportMode.RepositoryCompare)
                {
                    // The using block disposes the write stream even if ReadBase64ToStream throws
                    // partway through. Data already written before the failure is not rolled back
                    // here.
                    using (System.IO.Stream fileStream = entity.GetFileStream("Content", false, System.IO.FileAccess.Write))
                    {
                        reader.ReadBase64ToStream(fileStream);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the references of the storage to new references
        /// </summary>
        /// <param name="entity">The entity to update the references for.</param>
        /// <param name="oldId">The Id the entity had, before the import created a new instance.</param>
        /// <param name="references">The references to work on.</param>
        /// <param name="removeReferences">if set to <c>true</c> [remove references].</param>
        /// <param name="context">The import context.</param>
        public override void UpdateReferences(FileProduct entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // call IElement implementation
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            // Extension reference cannot be null, no test needed
            if (references.ContainsKey("Extension"))
            {
                // Get the reference
                string refId = references["Extension"];

                // The key may be present with a null value. In that case the current Extension is
                // kept, not cleared, and no missing reference is reported.
                if (refId != null)
                {
                    // Get referenced entity using imported information.
                    Extension localEntity = context.ExtensionImportInstance.QueryNewEntityForOldId(refId, context);

                    // if entity has been found, set update the reference information
                    if (localEntity != null)
                    {
                        // Add reference to entity
                        entity.Extension = localEntity;
                    }
                    else
                    {
                        // Report unsatisfied reference
                        context.AddMissingReferenceAttribute(refId, entity, oldId, "Extension");
                    }
                }
            }
            else if (removeReferences)
            {
                // The link is cleared only when the key is absent and removeReferences is true.
                // When the key is absent and removeReferences is false, the existing Extension is
                // kept.
                entity.Extension = null;
            }
        }

        /// <summary>
        /// Merges a child element in a xmi file with the existing data model.
        /// </summary>
        /// <param name="xmlReader">The xml reader with its position at the child element.</param>
        /// <param name="entityIdentifier">the parent entity</param>
        /// <param name="xmiId">The xmi id of the child element.</param>
        /// <param name="uuid">The uuid of the child element. (can be <b>null</b>)</param>
        /// <param name="ouid">The ouid of the child element. (can be <b>null</b>)</param>
        /// <param name="cuid">The cuid of the child element. (can be <b>null</b>)</param>
        /// <param name="context">The import context.</param>
        /// <param name="parentImportMode">The import mode of the parent element.</param>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // if there are child elements defined, which are defined in IElement
            // call IElement implementation
            var element_merge_state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            // Unknown and Completed from IElement are final and are returned unchanged. Any other
            // state falls through to this class's own namespace and type checks.
            switch (element_merge_state)
            {
                case ChildMergeState.Unknown:
                case ChildMergeState.Completed:
                    return element_merge_state;
            }

            // test for namespace differences
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // no match, so probably element is a child element not directly defined by this ObjClass
                return ChildMergeState.BypassOnly;
            }

            // check whether given child element tag type is correct ...
            string xmiType = GetEntityTypeName(xmlReader);

            // The element must carry a type name even though this class then bypasses it. An
            // element in the entities namespace with no type is treated as malformed input.
            if (xmiType == null)
            {
                // This aborts the merge of the child element, not just skips it.
                throw new ImportException("Child entity must provide a type name.");
            }

            // Return a value indicating that this ObjClass doesn't know this xml tag.
            return ChildMergeState.BypassOnly;
        }

        /// <summary>
        /// Merges the parent of the element.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentChildPropertyName">The name of the XMI tag that connected this entity and the parent.</param>
        /// <param name="context">The import context.</param>
        public override void SetParent(FileProduct entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // call IElement implementation
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Returns a value indicating whether the entity supports Uuids.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // call IElement implementation
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the Uuid of the entity. This only has to be supported by Elements.
        /// </summary>
        /// <param name="entity">The entity to set the Uuid for.</param>
        /// <param name="uuid">The Uuid.</param>
        /// <param name="context">The import context.</param>
        public override void SetUuid(FileProduct entity, string uuid, ImportContext context)
        {
            // call IElement implementation
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the Uuid of the entity. This only has to be supported by Elements.
        /// </summary>
        /// <param name="entity">The entity to get the Uuid from.</param>
        /// <param name="context">The import context.</param>
        /// <returns>Value of the Uuid property (can be <b>null</b>).</returns>
        public override string GetUuid(FileProduct entity, ImportContext context)
        {
            // call IElement implementation
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the Ouid of the entity. This only has to be supported by Elements.
        /// </summary>
        /// <param name="entity">The entity to set the Ouid for.</param>
        /// <param name="ouid">The Ouid.</param>
        /// <param name="context">The import context.</param>
        public override void SetOuid(FileProduct entity, string ouid, ImportContext context)
        {
            // call IElement implementation
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the Ouid of the entity. This only has to be supported by Elements.
        /// </summary>
        /// <param name="entity">The entity to get the Ouid from.</param>
        /// <param name="context">The import context.</param>
        /// <returns>Value of the Ouid property (can be <b>null</b>).</returns>
        public override string GetOuid(FileProduct entity, ImportContext context)
        {
            // call IElement implementation
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the Cuid of the entity. This only has to be supported by Elements.
        /// </summary>
        /// <param name="entity">The entity to set the Cuid for.</param>
        /// <param name="cuid">The Cuid.</param>
        /// <param name="context">The import context.</param>
        public override void SetCuid(FileProduct entity, string cuid, ImportContext context)
        {
            // call IElement implementation
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the Cuid of the entity. This only has to be supported by Elements.
        /// </summary>
        /// <param name="entity">The entity to get the Cuid from.</param>
        /// <param name="context">The import context.</param>
        /// <returns>Value of the Cuid property (can be <b>null</b>).</returns>
        public override string GetCuid(FileProduct entity, ImportContext context)
        {
            // call IElement implementation
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the IsStub of the entity. This only has to be supported by Elements.
        /// </summary>
        /// <param name="entity">The entity to set the IsStub for.</param>
        /// <param name="value">True if is stub.</param>
        /// <param name="context">The import context.</param>
        public override void SetIsStub(FileProduct entity, bool value, ImportContext context)
        {
            // call IElement implementation
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }


        /// <summary>
        /// Determines whether xmlElement is a reference or a child of the ObjClass.
        /// </summary>
        /// <param name="localName">Name of the current xml tag.</param>
        /// <param name="context">The import context.</param>
        /// <returns>
        /// A value indicating whether the xmlElement is a child of the ObjClass.
        /// </returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // call IElement implementation
            if (context.IElementImportInstance.IsXmiChildElement(localName,context))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks for modifications on target.
        /// </summary>
        /// <param name="entity">The entity to test for modifications.</param>
        /// <param name="context">The import context.</param>
        /// <param name="mergeReplicationPoint">Revision point of the last exported version used to perform a merge</param>
        public override bool CheckForModificationsOnTarget(FileProduct entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // get entity revision of the merge replication point
            FileProductRevision entityRevision = FileProductRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);

            // test wether the version of the revision is smaller then that of the target
            if (entityRevision != null && entityRevision.EntityVersion < entity.Version)
            {
                // The target counts as modified when its current version is higher than the
                // version recorded at the merge replication point. For example, version 5 at the
                // point and version 7 now returns true. When there is no revision at that point,
                // the result is false.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the given attributes with the entity in the model.
        /// </summary>
        /// <param name="entity">The entity to read the values from and compare to.</param>
        /// <param name="attributes">The attributes to work on.</param>
        /// <param name="context">The import context.</param>
        public override bool CheckEqualityOnAttributes(FileProduct entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // get attributes to ignore
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

            // check for attribute "FileCreationDate" being present, its value is a DateTime and be volatile
            if (this.ExecuteAttributeMerge("FileCreationDate", attributesToIgnore))
                if (attributes.ContainsKey("FileCreationDate"))
                    if (entity.FileCreationDate != System.Xml.XmlConvert.ToDateTime(attributes["FileCreationDate"], System.Xml.XmlDateTimeSerializationMode.Utc))
                        return false;

            // check for attribute "FileModificationDate" being present, its value is a DateTime and be volatile
            if (this.ExecuteAttributeMerge("FileModificationDate", attributesToIgnore))
                if (attributes.ContainsKey("FileModificationDate"))
                    if (entity.FileModificationDate != System.Xml.XmlConvert.ToDateTime(attributes["FileModificationDate"], System.Xml.XmlDateTimeSerializationMode.Utc))
                        return false;

            // check for attribute "FileAccessDate" being present, its value is a DateTime and be volatile
            if (this.ExecuteAttributeMerge("FileAccessDate", attributesToIgnore))
                if (attributes.ContainsKey("FileAccessDate"))
                    if (entity.FileAccessDate != System.Xml.XmlConvert.ToDateTime(attributes["FileAccessDate"], System.Xml.XmlDateTimeSerializationMode.Utc))
                        return false;

            // check for attribute "FileSizeInBytes" being present, its value is a Int64 and be volatile
            if (this.ExecuteAttributeMerge("FileSizeInBytes", attributesToIgnore))
            {
                // This uses the same default rule as UpdateAttributes. A missing value counts as
                // equal only if the stored size is 0.
                if (attributes.ContainsKey("FileSizeInBytes"))
                {
                    if (entity.FileSizeInBytes != System.Xml.XmlConvert.ToInt64(attributes["FileSizeInBytes"]))
                        return false;
                }
                else if (entity.FileSizeInBytes != new Int64())
                {
                    return false;
                }

            }

            // check for attribute "FileAttributes" being present, its value is a Int64 and be volatile
            if (this.ExecuteAttributeMerge("FileAttributes", attributesToIgnore))
            {
                // A missing FileAttributes value is equal only to a stored 0.
                if (attributes.ContainsKey("FileAttributes"))
                {
                    if (entity.FileAttributes != System.Xml.XmlConvert.ToInt64(attributes["FileAttributes"]))
                        return false;
                }
                else if (entity.FileAttributes != new Int64())
                {
                    return false;
                }

            }

            // check for attribute "Checksum" being present, its value is a String and be volatile
            if (this.ExecuteAttributeMerge("Checksum", attributesToIgnore))
            {
                // A missing Checksum is equal only to a stored empty string. A stored null
                // checksum would count as a difference.
                if (attributes.ContainsKey("Checksum"))
                {
                    // This is an ordinal string comparison, so a checksum that differs only in
                    // letter case is reported as a change.
                    if (entity.Checksum != attributes["Checksum"])
                        return false;
                }
                else if (entity.Checksum != String.Empty)
                {
                    return false;
                }

            }

            // check for attribute "FileDescription" being present, its value is a String and be volatile
            if (this.ExecuteAttributeMerge("FileDescription", attributesToIgnore))
            {
                // A missing FileDescription is equal only to a stored null. An empty stored
                // description counts as a difference.
                if (attributes.ContainsKey("FileDescription"))
                {
                    if (entity.FileDescription != attributes["FileDescription"])
                        return false;
                }
                else if (entity.FileDescription != null)
                {
                    return false;
                }

            }

            // call IElement implementation
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                // The IElement attributes are checked only after all of this class's own
                // attributes have matched.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares given references with the entity data from the model.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="references">The references to check on.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The result of comparison as <see cref="ComparisionState"/>.</returns>
        public override ComparisionState CheckEqualityOnReferences(FileProduct entity, Dictionary<string, string> references, ImportContext context)
        {
            // check 1:1 entities:references (null) or reference ids
            if (references.ContainsKey("Extension"))
            {
                // If the key is present but the entity has no Extension, the result is a mismatch,
                // even when the incoming id is null.
                if (entity.Extension == null)
                {
                    return ComparisionState.EntitiesDoNotMatch;
                }

                string refId = references["Extension"];

                // When a null id is paired with an existing Extension, the comparison is not
                // decided here and falls through to the IElement check.
                if (refId != null)
                {
                    // Get referenced entity using imported information.
                    Extension localEntity = context.ExtensionImportInstance.QueryNewEntityForOldId(refId, context);

                    // if entity has been not been found.
                    if (localEntity == null)
                    {
                        // The Extension id from the document has no imported counterpart yet, so
                        // equality cannot be decided. This is reported before any id comparison.
                        return ComparisionState.UnresolvedReferences;
                    }

                    // Compare Ids
                    if (entity.Extension.Id != localEntity.Id)
                    {
                        return ComparisionState.EntitiesDoNotMatch;
                    }
                }

            }
            else if (entity.Extension != null)
            {
                // The document names no Extension, but the stored entity has one.
                return ComparisionState.EntitiesDoNotMatch;
            }
            
            // check reference states of inherited ObjClass
            var elementReferenceState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            // This class's own reference results take precedence. The IElement state is returned
            // only when nothing here decided otherwise.
            if (elementReferenceState != ComparisionState.ContentEqual)
                return elementReferenceState;

            return ComparisionState.ContentEqual;
        }

        /// <summary>
        /// Performs the preliminary file stream check.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The xml reader.</param>
        /// <param name="context">The context.</param>
        /// <returns>The comparison state result.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(FileProduct entity, XmlReader reader, ImportContext context)
        {
            // check for valid empty tag ("Content")
            bool isNilElement = ((System.Xml.XmlReader)(reader)).IsNilAttributeSet();

            // A nil Content element with no stored stream counts as equal, and the check falls
            // through to IElement.
            if (reader.LocalName == "Content")
                if (isNilElement)
                {
                    if (entity.ExistContentFileStream())
                        return ComparisionState.EntitiesDoNotMatch;
                }
                else
                {
                    // The content is registered so it can be compared later through
                    // CheckEqualityOnFileStreams. This return skips the IElement preliminary check
                    // for this element.
                    context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "Content");
                    // This means the outcome cannot be known until the stream itself has been
                    // read.
                    return ComparisionState.PreliminaryComparisonNeeded;
                }

            // call IElement implementation
            var elementfileStreamCheck = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (elementfileStreamCheck != ComparisionState.ContentEqual)
                return elementfileStreamCheck;

            return ComparisionState.ContentEqual;
        }

        /// <summary>
        /// Checks if added file stream is equal on given entity
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">The xml reader.</param>
        /// <param name="context">The import context.</param>
        /// <returns>true if file streams are considered equal</returns>
        public override bool CheckEqualityOnFileStreams(FileProduct entity, string /*Can be null*/ fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // Ckeck 'Content' file stream
            if (fileStreamColumnName == "Content")
            {
                // Compare file content
                using (var stream = entity.GetContentFileStream(System.IO.FileAccess.Read))
                {
                    // If there is no stored content but the document carries content, the result is
                    // not equal.
                    if (stream == null || !CompareValueElements(reader, stream))
                    {
                        return false;
                    }
                }
            };

            // call IElement implementation
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;

            return true;
        }

        /// <summary>
        /// Returns all attributes of this entity.
        /// </summary>
        /// <param name="xmlAttributes">The xml attributes for the current xml tag.</param>
        /// <param name="context">The import context.</param>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The IElement attributes are added first. If IElement returns a name that is also
            // added below, Dictionary.Add throws an ArgumentException.
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> pair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(pair.Key, pair.Value);
            }

            if (xmlAttributes.ContainsKey("FileCreationDate"))
                attributes.Add("FileCreationDate", xmlAttributes["FileCreationDate"]);
            if (xmlAttributes.ContainsKey("FileModificationDate"))
                attributes.Add("FileModificationDate", xmlAttributes["FileModificationDate"]);
            if (xmlAttributes.ContainsKey("FileAccessDate"))
                attributes.Add("FileAccessDate", xmlAttributes["FileAccessDate"]);
            // Defaults are filled in here so that the update and equality methods see 0 instead of
            // a missing key. GetAttributes and those methods must agree on this value.
            if (xmlAttributes.ContainsKey("FileSizeInBytes"))
                attributes.Add("FileSizeInBytes", xmlAttributes["FileSizeInBytes"]);
            else
                attributes.Add("FileSizeInBytes", System.Xml.XmlConvert.ToString(0));
            if (xmlAttributes.ContainsKey("FileAttributes"))
                attributes.Add("FileAttributes", xmlAttributes["FileAttributes"]);
            else
                attributes.Add("FileAttributes", System.Xml.XmlConvert.ToString(0));
            // A missing Checksum defaults to String.Empty, which matches the update and equality
            // rules.
            if (xmlAttributes.ContainsKey("Checksum"))
                attributes.Add("Checksum", xmlAttributes["Checksum"]);
            else
                attributes.Add("Checksum", String.Empty);
            // FileDescription gets no default, so its absence reaches UpdateAttributes as a
            // missing key, and that clears it to null.
            if (xmlAttributes.ContainsKey("FileDescription"))
                attributes.Add("FileDescription", xmlAttributes["FileDescription"]);
            return attributes;
        }

        /// <summary>
        /// Returns all references of this entity which could be resolved.
        /// </summary>
        /// <param name="xmlReferences">The xml attributes for the current xml tag.</param>
        /// <param name="context">The import context.</param>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // IElement references come first. A duplicate "Extension" key from IElement would make
            // Add throw.
            Dictionary<string, string> references = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> pair in context.IElementImportInstance.GetReferences(xmlReferences, context)) 
            {
                references.Add(pair.Key, pair.Value);
            }

            // The key is copied even when its value is null. That keeps the difference between
            // "present with null" and "absent" that UpdateReferences relies on.
            if(xmlReferences.ContainsKey("Extension"))
                references.Add("Extension", xmlReferences["Extension"]);
            return references;
        }

        /// <summary>
        /// Reads the child entities within the Xmi structure, starting from the given entity id.
        /// </summary>
        /// <param name="entityIdentifier">The entity id to start reading the child entities from.</param>
        /// <param name="context">The import context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // call IElement implementation
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Removes all child entities handled by this instance based on the string representation of the parent's Id
        /// </summary>
        /// <param name="entityIdentifier">The id the child entities have been set up.</param>
        /// <param name="context">The import context.</param>
        /// <param name="replicationPoint">Replication point</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // call IElement implementation
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Tries to retrieve a conflict relevant value from a given attributeName
        /// </summary>
        /// <param name="attributeName">The name of the attribute</param>
        /// <param name="attributeValue">The string rep. of the attribute</param>
        /// <param name="context">The import context.</param>
        /// <param name="value">The resulting value</param>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out value must be assigned before any return. For a name not handled here,
            // IElement overwrites it.
            value = null;

            // check for attribute "FileCreationDate" being present and its value is a DateTime and volatile
            if (attributeName == "FileCreationDate")
            {
                // The date is parsed with XmlDateTimeSerializationMode.Utc, so the value comes
                // back as UTC, matching how UpdateAttributes stores it. Text that cannot be parsed
                // throws.
                value = System.Xml.XmlConvert.ToDateTime(attributeValue, System.Xml.XmlDateTimeSerializationMode.Utc);
                return true;
            }

            // check for attribute "FileModificationDate" being present and its value is a DateTime and volatile
            if (attributeName == "FileModificationDate")
            {
                value = System.Xml.XmlConvert.ToDateTime(attributeValue, System.Xml.XmlDateTimeSerializationMode.Utc);
                return true;
            }

            // check for attribute "FileAccessDate" being present and its value is a DateTime and volatile
            if (attributeName == "FileAccessDate")
            {
                value = System.Xml.XmlConvert.ToDateTime(attributeValue, System.Xml.XmlDateTimeSerializationMode.Utc);
                return true;
            }

            // check for attribute "FileSizeInBytes" being present and its value is a Int64 and volatile
            if (attributeName == "FileSizeInBytes")
            {
                // Text that is not an integer or is out of range throws, as it does in
                // UpdateAttributes.
                value = System.Xml.XmlConvert.ToInt64(attributeValue);
                return true;
            }

            // check for attribute "FileAttributes" being present and its value is a Int64 and volatile
            if (attributeName == "FileAttributes")
            {
                value = System.Xml.XmlConvert.ToInt64(attributeValue);
                return true;
            }

            // check for attribute "Checksum" being present and its value is a String and volatile
            if (attributeName == "Checksum")
            {
                // A null attribute value gives a null result here, and true is still returned.
                value = attributeValue;
                return true;
            }

            // check for attribute "FileDescription" being present and its value is a String and volatile
            if (attributeName == "FileDescription")
            {
                value = attributeValue;
                return true;
            }

            // call IElement implementation
            if (context.IElementImportInstance.TryGetValue(attributeName,attributeValue, context, out value))
                return true;

            // This is reached only when neither this class nor IElement knows the attribute name.
            return false;
        }

        /// <summary>
        /// Gets the last revision name of given entity from the database
        /// </summary>
        /// <param name="entity">The entity to get the revision name from.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The last revision name</returns>
        public override long GetLastRevisionId(FileProduct entity, ImportContext context)
        {
            // The id of the last file revision takes precedence. The base implementation is used
            // only when the file has no revision at all.
            FileProductRevision fileRevisionEntity = FileProductRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (fileRevisionEntity != null)
                return fileRevisionEntity.FileProductRevisionPointId;

            return base.GetLastRevisionId(entity, context);
        }


        /// <summary>
        /// Initialises the file product import and check version
        /// </summary>
        /// <param name="context">The import context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Check deletions for target project
            if (context.Configuration.ImportMode != ImportMode.FullOverride && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.KeepUpdates)
            {
                // Deleted revisions are collected only when conflicts keep updates and the import
                // is not a full override. This lets later steps recognise entities already deleted
                // in the target project.
                IList<FileProductRevision> deletedRevisions = FileProductRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (FileProductRevision deletedFileRevision in deletedRevisions)
                {
                    // The identifier carries only the file id and the revision point id. Empty
                    // strings stand for the unique ids that a deleted stub does not have.
                    EntityRevisionImportIdentifier deletedStubIdentifier = new EntityRevisionImportIdentifier(typeof(FileProduct), deletedFileRevision.FileProductId, String.Empty, String.Empty, String.Empty, deletedFileRevision.FileProductRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedStubIdentifier);
                }
            }
        }

        #endregion

        #region IMPLEMENTED INTERFACES

        /// <summary>
        /// See <see cref="IEntityConflictsAccess"/>.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // all references of IElement
            foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return item;
            }
            // The IElement reference names come first, then Extension. Callers that match names
            // rather than positions are unaffected by this order.
            yield return "Extension";
        }

        /// <summary>
        /// See <see cref="IEntityConflictsAccess"/>.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // This class's own attribute names are listed before the IElement names. They are the
            // same seven names that TryGetValue and the equality check handle.
            yield return "FileCreationDate";
            yield return "FileModificationDate";
            yield return "FileAccessDate";
            yield return "FileSizeInBytes";
            yield return "FileAttributes";
            yield return "Checksum";
            yield return "FileDescription";

            // all attributes of IElement
            foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return item;
            }
        }

        /// <summary>
        /// See <see cref="IEntityConflictsAccess"/>.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return item;
            }
        }

        #endregion

        #region PROTECTED METHODS

        /// <summary>
        /// Resets the required references for the given entity.
        /// </summary>
        /// <param name="entity">The entity to reset the references for.</param>
        /// <param name="context">The import context.</param>
        public override void ResetRequiredReferences(EntityComponent.Entities.FileProduct entity, ImportContext context)
        {
            // call IElement implementation
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Ensures that mandatory attributes are set, i.e. sets values to default values if necessary.
        /// </summary>
        /// <param name="attributes">Attributes of this entity</param>
        /// <param name="context">The import context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        #endregion
    }
}
