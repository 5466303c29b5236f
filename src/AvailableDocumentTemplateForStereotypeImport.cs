using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;



namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class AvailableDocumentTemplateForStereotypeImport : EntityImportBase<AvailableDocumentTemplateForStereotype, ImportContext>
    {
        #region updateRequiredReferences

        public override RequiredReferencesState UpdateRequiredReferences(
            AvailableDocumentTemplateForStereotype entity,
            object entityId,
            string oldId,
            EntityIdentifier parentEntity,
            string parentChildPropertyName,
            Dictionary<string, string> references,
            XmlReader xmlReader,
            ElementImportMode elementImportMode,
            ImportContext context)
        {
            DocumentTemplate documentTemplate = null;
            if (references.ContainsKey("DocumentTemplate"))
            {
                string documentTemplateId = references["DocumentTemplate"];

                // An invalid document template reference ends the method with Successful before
                // anything is assigned, so the entity keeps whatever references it had.
                if (!CheckReferenceIsValid(entity, entityId, oldId, documentTemplateId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Successful;
                }

                // The old id from the file must be mapped to the entity created for it in this
                // import; null means that template has not been saved yet.
                documentTemplate = context.DocumentTemplateImportInstance.QueryNewEntityForOldId(documentTemplateId, context);
                if (documentTemplate == null)
                {
                    // The entity is parked as a dependent of the missing template and
                    // UpdateCompleted is returned, so neither reference is assigned on this pass;
                    // the stereotype is not looked at until the template can be resolved.
                    context.AddDependentUnsavedEntity(documentTemplateId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.UpdateCompleted;
                }
                else
                {
                    // Once the template resolves, any earlier parking of this entity on it is
                    // cleared so it is not processed again.
                    context.RemoveDependentUnsavedEntityIfExists(documentTemplateId, oldId, parentEntity, xmlReader);
                }
            }
            IStereoType stereoType = null;
            if (references.ContainsKey("StereoType"))
            {
                string stereoTypeId = references["StereoType"];

                // Same rule as for the document template: an invalid stereotype reference returns
                // Successful without assigning either reference.
                if (!CheckReferenceIsValid(entity, entityId, oldId, stereoTypeId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Successful;
                }

                stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeId, context);
                if (stereoType == null)
                {
                    // Parked on the missing stereotype; the already resolved template is not
                    // assigned yet either, because the assignments below are only reached when
                    // both references resolve.
                    context.AddDependentUnsavedEntity(stereoTypeId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.UpdateCompleted;
                }
                else
                {
                    context.RemoveDependentUnsavedEntityIfExists(stereoTypeId, oldId, parentEntity, xmlReader);
                }
            }
            // Both references are assigned together at the end. A reference absent from the
            // dictionary leaves its local at null, so it is cleared on the entity.
            entity.DocumentTemplate = documentTemplate;
            entity.StereoType = stereoType;
            return RequiredReferencesState.Successful;
        }

     

        #endregion updateRequiredReferences

        #region updateAttributes
        
        public override void UpdateAttributes(
            AvailableDocumentTemplateForStereotype entity,
            Dictionary<string, string> attributes,
            ImportContext context)
        {
            // Attributes listed as ignored for update are skipped entirely and keep their current
            // value on the entity.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("CommandContextMenuGroupName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("CommandContextMenuGroupName"))
                {
                    entity.CommandContextMenuGroupName = attributes["CommandContextMenuGroupName"];
                }
                else
                {
                    // A missing group name becomes an empty string, not null;
                    // CheckEqualityOnAttributes and GetAttributes use the same default, so the
                    // three must stay in step.
                    entity.CommandContextMenuGroupName = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("CommandContextMenuWeight", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("CommandContextMenuWeight"))
                {
                    // XmlConvert throws on a value that is not a valid 64-bit integer, which
                    // aborts the update of this entity.
                    entity.CommandContextMenuWeight = XmlConvert.ToInt64(attributes["CommandContextMenuWeight"]);
                }
                else
                {
                    // A missing weight means 0, matching the default written by GetAttributes.
                    entity.CommandContextMenuWeight = 0;
                }
            }
            if (ExecuteAttributeMerge("CommandLocalizations", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("CommandLocalizations"))
                {
                    entity.CommandLocalizations = attributes["CommandLocalizations"];
                }
                else
                {
                    // Unlike the group name, missing localizations become null.
                    entity.CommandLocalizations = null;
                }
            }
            if (ExecuteAttributeMerge("CommandIcon", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("CommandIcon"))
                {
                    // The icon is carried as base64 text; malformed input makes
                    // Convert.FromBase64String throw.
                    entity.CommandIcon = Convert.FromBase64String(attributes["CommandIcon"]);
                }
                else
                {
                    entity.CommandIcon = null;
                }
            }
            if (ExecuteAttributeMerge("ExportFormat", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ExportFormat"))
                {
                    entity.ExportFormat = context.XmlEnumConvert.ToEnum<FileExtensionKind>(attributes["ExportFormat"]);
                }
                else
                {
                    // A missing export format means Undefined, the same default GetAttributes
                    // writes.
                    entity.ExportFormat = FileExtensionKind.Undefined;
                }
            }
        }

     
        #endregion updateAttributes
        
        #region updateFileStreams
        
        public override void ReadFileStreamReference(
            AvailableDocumentTemplateForStereotype entity,
            XmlReader reader,
            ImportContext context)
        {
           // empty
        }
        
        public override void UpdateFileStream(
            AvailableDocumentTemplateForStereotype entity,
            string fileStreamColumnName,
            XmlReader reader,
            ImportContext context)
        {
          // empty
        }

        #endregion updateFileStreams

        #region updateReferences

        public override void UpdateReferences(
            AvailableDocumentTemplateForStereotype entity,
            string oldId,
            Dictionary<string, string> references,
            bool removeReferences,
            ImportContext context)
        {

            // target directory product 
            if (references.ContainsKey("TargetDirectoryProduct"))
            {
                string directoryProductId = references["TargetDirectoryProduct"];

                // An explicit null id leaves the current product unchanged and does not record a
                // missing reference.
                if (directoryProductId != null)
                {
                    DirectoryProduct directoryProduct = context.DirectoryProductImportInstance.QueryNewEntityForOldId(directoryProductId, context);

                    if (directoryProduct != null)
                    {
                        entity.TargetDirectoryProduct = directoryProduct;
                        // Returning here skips recording a missing reference once the product is
                        // resolved.
                        return;
                    }

                    // The product is not imported yet, so the reference is noted on the entity
                    // under its old id to be filled in later; the current product is kept for now.
                    context.AddMissingReferenceAttribute(directoryProductId, entity, oldId, "TargetDirectoryProduct");
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Only when references are being removed does a missing entry clear the product;
                // otherwise the existing product stays.
                if (removeReferences) { entity.TargetDirectoryProduct = null; }
            }
        }


        #endregion updateReferences

        #region mergeChildElements

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // handle non-entity children immediately
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Successful;
            }

            // get entity type
            string entityType = GetEntityTypeName(xmlReader);
            // An entity child without a type name cannot be dispatched, so the import stops here.
            if (entityType == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            // merge child element
            switch (xmlReader.LocalName)
            {
                // This entity declares no child entity elements, so any entity child is accepted
                // without being merged.
                default:
                    return ChildMergeState.Successful;
            }
        }

        #endregion mergeChildElements

        #region SetParentAndGuids

        /// <summary>
        /// Sets the parent of an entity
        /// </summary>
        /// <param name="entity">Entity to set parent</param>
        /// <param name="parent">Parent to set</param>
        /// <param name="parentChildPropertyName">Name of the parent's child property</param>
        public override void SetParent(
            AvailableDocumentTemplateForStereotype entity,
            object parent,
            string parentChildPropertyName,
            ImportContext context)
        {
            // The parent is only set when it comes through the
            // AvailableDocumentTemplatesForStereotypes property of a ContextElementConfiguration;
            // any other parent is ignored.
            if (parent is ContextElementConfiguration && parentChildPropertyName == "AvailableDocumentTemplatesForStereotypes")
            {
                entity.ContextElementConfiguration = (ContextElementConfiguration)parent;
            }
        }




        #region Set/GetUuid

        /// <summary>
        /// Returns if the implemeneted entity supports the uuid attribute
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }


       /// <summary>
       /// Sets the Uuid
       /// </summary>
       /// <param name="entity">The entity</param>
       /// <param name="uuid">The uuid for the entity</param>
       /// <param name="context">The import context</param>
        public override void SetUuid(AvailableDocumentTemplateForStereotype entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws on a string that is not a valid GUID.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }



       /// <summary>
       /// Gets the Uuid.
       /// </summary>
       /// <param name="entity">The entity</param>
       /// <param name="context">The import context</param>
       /// <returns>The uuid of the entity</returns>
        public override string GetUuid(AvailableDocumentTemplateForStereotype entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }


        #endregion Set/GetUuid

        #region Set/GetOuid

        /// <summary>
        /// Sets the merge-relevant attributes for the entity that are a part of the natural identifier.
        /// Only available in project exchange contexts.
        /// </summary>
        /// <param name="entity">The AvailableDocumentTemplateForStereotype entity.</param>
        /// <param name="ouid">The ouid of the project to set.</param>
        /// <param name="context">The import context.</param>
        public override void SetOuid(AvailableDocumentTemplateForStereotype entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the merge-relevant attributes for the entity that are a part of the natural identifier.
        /// Only available in project exchange contexts.
        /// </summary>
        /// <param name="entity">The AvailableDocumentTemplateForStereotype entity.</param>
        /// <param name="context">The import context.</param>
        public override string GetOuid(AvailableDocumentTemplateForStereotype entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        #endregion Set/GetOuid

        #region Set/GetCuid

        /// <summary>
        /// Sets the merge-relevant attributes for the entity that are a part of the natural identifier.
        /// Only available in project exchange contexts.
        /// </summary>
        /// <param name="entity">The AvailableDocumentTemplateForStereotype entity.</param>
        /// <param name="cuid">The cuid of the project to set.</param>
        /// <param name="context">The import context.</param>
        public override void SetCuid(AvailableDocumentTemplateForStereotype entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the merge-relevant attributes for the entity that are a part of the natural identifier.
        /// Only available in project exchange contexts.
        /// </summary>
        /// <param name="entity">The AvailableDocumentTemplateForStereotype entity.</param>
        /// <param name="context">The import context.</param>
        public override string GetCuid(AvailableDocumentTemplateForStereotype entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        #endregion Set/GetCuid

        #region Set/GetIsStub

        /// <summary>
        /// Sets the IsStub-flag for the AvailableDocumentTemplateForStereotype entity.
        /// </summary>
        /// <param name="entity">The entity the flag should be set on.</param>
        /// <param name="value">The new value of the flag.</param>
        /// <param name="context">The import context.</param>
        public override void SetIsStub(AvailableDocumentTemplateForStereotype entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        #endregion Set/Get IsStub

        #endregion SetParentAndGuids

        #region substitutionGroup

        /// <summary>
        /// Returns whether the given xml child element is implementing an entity declaration that uses the substitution
        /// group
        /// functionality.
        /// </summary>
        /// <param name="localName">The local name of the xml element to check</param>
        /// <returns>Whether the given xml child element is implementing an entity declaration that uses the substitution
        /// group
        /// functionality.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        #endregion substitutionGroup

        #region checkEqualityAndConflicts
        
        /// <summary>
        /// Checks if the entity has been changed on the target project since the given replication point.
        /// </summary>
        /// <param name="entity">The entity to be checked</param>
        /// <param name="mergeReplicationPoint">The replication point.</param>
        /// <returns>Whether the entity has been changed on the target project after the last merge.</returns>
        public override bool CheckForModificationsOnTarget(
            AvailableDocumentTemplateForStereotype entity,
            ImportContext context,
            ReplicationPointInformation mergeReplicationPoint)
        {
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // A change on the target is detected only when a revision exists for the merge
            // replication point and its recorded version is lower than the current one, e.g.
            // revision version 3 and entity version 5 means the target was edited after the last
            // merge. With no revision, or no version in it, the entity counts as unchanged.
            if (revision != null && revision.EntityVersion != null && ((long)revision.EntityVersion) < entity.Version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the entity is equal to the one from the exchanged xml-file
        /// </summary>
        /// <param name="entity">The entity to be checked</param>
        /// <param name="attributes">The dictionary of attributes</param>
        /// <returns>Whether the entity is equal to the one represented by the dictionary of attributes</returns>
        public override bool CheckEqualityOnAttributes(
            AvailableDocumentTemplateForStereotype entity,
            Dictionary<string, string> attributes,
            ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            // The checks below mirror UpdateAttributes: the same ignored attributes are skipped
            // and the same defaults are used for a missing attribute, so an entity that was just
            // updated compares equal.
            if (ExecuteAttributeMerge("CommandContextMenuGroupName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("CommandContextMenuGroupName"))
                {
                    if (entity.CommandContextMenuGroupName != attributes["CommandContextMenuGroupName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CommandContextMenuGroupName != string.Empty)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("CommandContextMenuWeight", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("CommandContextMenuWeight"))
                {
                    if (entity.CommandContextMenuWeight != XmlConvert.ToInt64(attributes["CommandContextMenuWeight"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CommandContextMenuWeight != 0)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("CommandLocalizations", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("CommandLocalizations"))
                {
                    if (entity.CommandLocalizations != attributes["CommandLocalizations"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CommandLocalizations != null)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("CommandIcon", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("CommandIcon"))
                {
                    // The icon is compared byte by byte; a null icon on the entity never equals an
                    // icon present in the file.
                    if (entity.CommandIcon == null || !entity.CommandIcon.SequenceEqual(Convert.FromBase64String(attributes["CommandIcon"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CommandIcon != null)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("ExportFormat", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ExportFormat"))
                {
                    if (entity.ExportFormat != context.XmlEnumConvert.ToEnum<FileExtensionKind>(attributes["ExportFormat"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ExportFormat != FileExtensionKind.Undefined)
                    {
                        return false;
                    }
                }
            }
            return true;
        }



        /// <summary>
        /// Checks if the entity is equal to the one from the exchanged xml-file
        /// </summary>
        /// <param name="entity">The entity to be checked</param>
        /// <param name="references">The dictionary of references</param>
        /// <returns>Whether the entity is equal to the one represented by the dictionary of references</returns>
        public override ComparisionState CheckEqualityOnReferences(
            AvailableDocumentTemplateForStereotype entity,
            Dictionary<string, string> references,
            ImportContext context)
        {
            // document template
            if (references.ContainsKey("DocumentTemplate"))
            {
                // The reference is present in the file but not on the entity, so they differ
                // before any lookup is needed.
                if (entity.DocumentTemplate == null)
                {
                    return ComparisionState.Unequal;
                }
                string documentTemplateId = references["DocumentTemplate"];

                // A null id in the dictionary counts as equal as long as the entity has a
                // template.
                if (documentTemplateId != null)
                {
                    DocumentTemplate documentTemplate = context.DocumentTemplateImportInstance.QueryNewEntityForOldId(documentTemplateId, context);
                    if (documentTemplate == null)
                    {
                        // The file's template has no counterpart in this import yet, so equality
                        // cannot be decided until it is created.
                        return ComparisionState.NewEntitiesRequired;
                    }

                    // Entities are compared by database id, not by reference, since the resolved
                    // entity may be a different instance.
                    if (entity.DocumentTemplate.Id != documentTemplate.Id)
                    {
                        return ComparisionState.Unequal;
                    }
                }
            }
            else
            {
                if (entity.DocumentTemplate != null)
                {
                    return ComparisionState.Unequal;
                }
            }

            // stereo type
            if (references.ContainsKey("StereoType"))
            {
                if (entity.StereoType == null)
                {
                    return ComparisionState.Unequal;
                }
                string stereoTypeId = references["StereoType"];

                if (stereoTypeId != null)
                {
                    IStereoType stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeId, context);
                    if (stereoType == null)
                    {
                        return ComparisionState.NewEntitiesRequired;
                    }

                    if (entity.StereoType.Id != stereoType.Id)
                    {
                        return ComparisionState.Unequal;
                    }
                }
            }
            else
            {
                if (entity.StereoType != null)
                {
                    return ComparisionState.Unequal;
                }
            }

            // target directory product 
            if (references.ContainsKey("TargetDirectoryProduct"))
            {
                if (entity.TargetDirectoryProduct == null)
                {
                    return ComparisionState.Unequal;
                }
                string directoryProductId = references["TargetDirectoryProduct"];

                if (directoryProductId != null)
                {
                    DirectoryProduct directoryProduct = context.DirectoryProductImportInstance.QueryNewEntityForOldId(directoryProductId, context);
                    if (directoryProduct == null)
                    {
                        return ComparisionState.NewEntitiesRequired;
                    }

                    if (entity.TargetDirectoryProduct.Id != directoryProduct.Id)
                    {
                        return ComparisionState.Unequal;
                    }
                }
            }
            else
            {
                if (entity.TargetDirectoryProduct != null)
                {
                    return ComparisionState.Unequal;
                }
            }

            return ComparisionState.Equal;
        }



        public override ComparisionState PerformPreliminaryFileStreamCheck(AvailableDocumentTemplateForStereotype entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }



        /// <summary>
        /// Checks if the entity is equal to the one from the exchanged xml-file
        /// </summary>
        /// <param name="entity">The entity to be checked</param>
        /// <param name="fileStreamColumnName">The column name of the checked stream.</param>
        /// <param name="reader">The xmlreader, which can be used to look up the referenced file stream.</param>
        /// <returns>Whether the file stream of an entity is equal to the fiile stream contained in a xml-file</returns>
        public override bool CheckEqualityOnFileStreams(AvailableDocumentTemplateForStereotype entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        #endregion checkEqualityAndConflicts

        #region Serialization

        /// <summary>
        /// Gets the attributes of the given AvailableDocumentTemplateForStereotype entity.
        /// </summary>
        /// <param name="xmlAttributes">The known exported xml attributes.</param>
        /// <param name="context">The import context.</param>
        /// <returns>Dictionary of attribute's name as key and attribute's value as value.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("CommandContextMenuGroupName"))
            {
                attributes.Add("CommandContextMenuGroupName", xmlAttributes["CommandContextMenuGroupName"]);
            }
            else
            {
                // Missing attributes get the same defaults used by UpdateAttributes, so compared
                // dictionaries always hold these keys.
                attributes.Add("CommandContextMenuGroupName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("CommandContextMenuWeight"))
            {
                attributes.Add("CommandContextMenuWeight", xmlAttributes["CommandContextMenuWeight"]);
            }
            else
            {
                attributes.Add("CommandContextMenuWeight", XmlConvert.ToString(0));
            }
            // Localizations and icon get no default entry here; their absence stands for null.
            if (xmlAttributes.ContainsKey("CommandLocalizations"))
            {
                attributes.Add("CommandLocalizations", xmlAttributes["CommandLocalizations"]);
            }
            if (xmlAttributes.ContainsKey("CommandIcon"))
            {
                attributes.Add("CommandIcon", xmlAttributes["CommandIcon"]);
            }
            if (xmlAttributes.ContainsKey("ExportFormat"))
            {
                attributes.Add("ExportFormat", xmlAttributes["ExportFormat"]);
            }
            else
            {
                attributes.Add("ExportFormat", context.XmlEnumConvert.ToString(FileExtensionKind.Undefined));
            }
            return attributes;
        }

        /// <summary>
        /// Gets all references of the given AvailableDocumentTemplateForStereotype entity.
        /// </summary>
        /// <param name="xmlReferences">The known exported xml references.</param>
        /// <param name="context">The import context.</param>
        /// <returns>Dictionary of references's name as key and references's value as value.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("DocumentTemplate"))
            {
                references.Add("DocumentTemplate", xmlReferences["DocumentTemplate"]);
            }
            if (xmlReferences.ContainsKey("StereoType"))
            {
                references.Add("StereoType", xmlReferences["StereoType"]);
            }
            if (xmlReferences.ContainsKey("TargetDirectoryProduct"))
            {
                references.Add("TargetDirectoryProduct", xmlReferences["TargetDirectoryProduct"]);
            }
            return references;
        }

        #endregion serialization

        #region Read Collection Entities

        /// <summary>
        /// Reads all child collection entities of the given AvailableDocumentTemplateForStereotype entity.
        /// </summary>
        /// <param name="entityIdentifier">The identifier of the AvailableDocumentTemplateForStereotype entity.</param>
        /// <param name="context">The import context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        #endregion Read Collection Entities

        #region Removal

        /// <summary>
        /// Removes the child entities of the given AvailableDocumentTemplateForStereotype entity.
        /// </summary>
        /// <param name="entityIdentifier">The identifier of the AvailableDocumentTemplateForStereotype entity.</param>
        /// <param name="replicationPoint">The replication point</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Tries to get the attribute value for the given child element definition.
        /// </summary>
        /// <param name="attributeName">The name of the value to get the attribute value for.</param>
        /// <param name="attributeValue">The string representation for the value to get.</param>
        /// <param name="value">
        /// The attribute value as a plain object, if a attribute value for the given attribute
        /// name could be found. Otherwise null.
        /// </param>
        /// <returns>True if the attribute is handled, false otherwise.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            // Known attribute names are converted to their typed value; unknown names return false
            // and leave the value null.
            if (attributeName == "CommandContextMenuGroupName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "CommandContextMenuWeight")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "CommandLocalizations")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "CommandIcon")
            {
                value = Convert.FromBase64String(attributeValue);
                return true;
            }
            if (attributeName == "ExportFormat")
            {
                value = context.XmlEnumConvert.ToEnum<FileExtensionKind>(attributeValue);
                return true;
            }
            return false;
        }

        #endregion Removal
        
        #region methods to determine if a TIC is inflicted during update

        

        /// <summary>
        /// Returns the latest revision id of entity. Is required to determine if the entity has been deleted.
        /// </summary>
        public override long GetLastRevisionId(AvailableDocumentTemplateForStereotype entity, ImportContext context)
        {
            var latestRev = entity.GetLastRevision(context.NHibernateSession);
            if (latestRev != null)
            {
                // The revision point id of the latest revision; without any revision the base
                // class decides.
                return latestRev.AvailableDocumentTemplateForStereotypeRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }


        #endregion

        #region Generic Methods

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entries are only collected for merges, not for an initial import, and only
            // when conflicts are resolved per semantic entity; otherwise the import information
            // gets no deleted entities from this class.
            if (context.Configuration.ImportMode != ImportMode.InitialImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.SemanticEntityLevel)
            {
                // Collected once at initialization for the target project, so the later merge can
                // tell entries deleted on the target from new ones.
                foreach (var rev in AvailableDocumentTemplateForStereotypeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // One identifier per deleted entry, carrying its revision point id so later
                    // steps can tell which deletion it came from; the three string parts are left
                    // empty because only the type, id and revision point are known from the
                    // revision.
                    var entityIdentifier = new EntityRevisionImportIdentifier(typeof(AvailableDocumentTemplateForStereotype),
                        rev.AvailableDocumentTemplateForStereotypeId, string.Empty, string.Empty, string.Empty, rev.AvailableDocumentTemplateForStereotypeRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "DocumentTemplate";
            yield return "StereoType";
            yield return "TargetDirectoryProduct";
        }
        
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {            
            yield return "CommandContextMenuGroupName";
            yield return "CommandContextMenuWeight";
            yield return "CommandLocalizations";
            yield return "CommandIcon";
            yield return "ExportFormat";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }
        
        
        /// <summary>
        /// Resets the required references to null.
        /// </summary>
        /// <param name="entity">The AvailableDocumentTemplateForStereotype entity.</param>
        public override void ResetRequiredReferences(AvailableDocumentTemplateForStereotype entity, ImportContext context)
        {
            entity.DocumentTemplate = null;
            entity.StereoType = null;
        }

        /// <summary>
        /// Ensures that all attributes exists and sets the default values.
        /// </summary>
        /// <param name="attributes">The attribute dictionary.</param>
        /// <param name="context">The import context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
        #endregion
    }
}
