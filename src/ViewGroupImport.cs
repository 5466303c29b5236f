using NHibernate;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;





namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Imports ViewGroup entities. Shared element data is handled by the base element import, while
    /// this class adds the six attributes, the UserOrganization reference and the
    /// ViewGroupProjectGroups children.
    /// </summary>
    public class ViewGroupImport
        : EntityImportBase<ViewGroup, ImportContext>
    {
        /// <summary>
        /// Updates the required references of a given entity.
        /// </summary>
        /// <param name="entity">Entity that requires updates of required references</param>
        /// <param name="entityId">Identifier of the entity</param>
        /// <param name="oldId">The previously used identifier of the entity</param>
        /// <param name="references">Reference dictionary
        /// Key: Name of the reference
        /// Value: The unique identifier of the referenced entity </param>
        /// <param name="xmlReader">xml reader with the element's xml content</param>
        /// <param name="elementImportMode">import operation mode</param>
        /// <param name="context">the import context to use</param>
        public override RequiredReferencesState UpdateRequiredReferences(
              ViewGroup entity
            , object entityId
            , string oldId
            , EntityIdentifier parentEntity
            , string parentChildPropertyName
            , Dictionary<string, string> references
            , XmlReader xmlReader
            , ElementImportMode elementImportMode
            , ImportContext context)
        {
            // The base element import is asked first so the shared element references are resolved
            // before this type is considered. Any state other than Fail from it is reported as
            // Success, so this type adds no required references of its own and no further state
            // passes through.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity
                                                 , entityId
                                                 , oldId
                                                 , parentEntity
                                                 , parentChildPropertyName
                                                 , references
                                                 , xmlReader
                                                 , elementImportMode
                                                 , context) == RequiredReferencesState.Fail) return RequiredReferencesState.Fail;
            else return RequiredReferencesState.Success;
        }

        /// <summary>
        /// Call this method to update the specified entity with the given attributes
        /// </summary>
        /// <param name="entity">Entity instance that should be updated.</param>
        /// <param name="attributes">Dictionary key/value-pair structure that contains the entity's attributes</param>
        /// <param name="context">the import context to use</param>
        public override void UpdateAttributes(
                   ViewGroup entity
                 , Dictionary<string, string> attributes
                 , ImportContext context)
        {
            // Base element attributes are applied before the view-group attributes, so a key
            // handled by both ends up with the value set below.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // Names in this list are skipped below, so those properties keep their local value
            // instead of being overwritten by the incoming file.
            IList<string> checkedPropertyNames = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge("BackColor", checkedPropertyNames))
            {
                if (attributes.ContainsKey("BackColor"))
                {
                    // XmlConvert.ToInt64 throws a FormatException for text that is not an integer,
                    // such as "12.5" or "red", and an OverflowException above 9223372036854775807.
                    // A bad value aborts the update instead of being skipped.
                    entity.BackColor = XmlConvert.ToInt64(attributes["BackColor"]);
                }
                else
                {
                    // A missing attribute resets the property to 0 rather than leaving the local
                    // value in place. This matches the default that GetAttributes inserts and the
                    // value that CheckEqualityOnAttributes expects, so all three must change
                    // together.
                    entity.BackColor = 0;
                }
            }
            if (this.ExecuteAttributeMerge("ForeColor", checkedPropertyNames))
            {
                if (attributes.ContainsKey("ForeColor"))
                {
                    entity.ForeColor = XmlConvert.ToInt64(attributes["ForeColor"]);
                }
                else
                {
                    entity.ForeColor = 0;
                }
            }
            if (this.ExecuteAttributeMerge("Position", checkedPropertyNames))
            {
                if (attributes.ContainsKey("Position"))
                {
                    entity.Position = XmlConvert.ToInt64(attributes["Position"]);
                }
                else
                {
                    entity.Position = 0;
                }
            }
            if (this.ExecuteAttributeMerge("IconSize", checkedPropertyNames))
            {
                if (attributes.ContainsKey("IconSize"))
                {
                    entity.IconSize = XmlConvert.ToInt64(attributes["IconSize"]);
                }
                else
                {
                    entity.IconSize = 0;
                }
            }
            if (this.ExecuteAttributeMerge("IsTemplate", checkedPropertyNames))
            {
                if (attributes.ContainsKey("IsTemplate"))
                {
                    // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", with
                    // surrounding whitespace allowed. Case matters, so "True" throws a
                    // FormatException.
                    entity.IsTemplate = XmlConvert.ToBoolean(attributes["IsTemplate"]);
                }
                else
                {
                    // An absent flag always means false, never "keep local".
                    entity.IsTemplate = false;
                }
            }
            if (this.ExecuteAttributeMerge("CreateForNewProjectUsers", checkedPropertyNames))
            {
                if (attributes.ContainsKey("CreateForNewProjectUsers"))
                {
                    entity.CreateForNewProjectUsers = XmlConvert.ToInt64(attributes["CreateForNewProjectUsers"]);
                }
                else
                {
                    entity.CreateForNewProjectUsers = 0;
                }
            }
        }

        /// <summary>
        /// Reads the xml reader position and add the given file stream entry to the file stream reference collection
        /// </summary>
        /// <param name="entity">Entity to which the file stream reference should be added</param>
        /// <param name="reader">xml reader instance</param>
        /// <param name="context">the import context to use</param>
        public override void ReadFileStreamReference(
                    ViewGroup entity
                  , XmlReader reader
                  , ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity
                                         , reader
                                         , context);
        }

        /// <summary>
        /// Updates the file stream information of a single file stream property within the given entity
        /// </summary>
        /// <param name="entity">Entity that should updated with the file stream information</param>
        /// <param name="fileStreamColumnName">Name of the file stream</param>
        /// <param name="reader">xml reader with the element's xml content</param>
        /// <param name="context">the import context to use</param>
        /// <exception cref="ImportException">
        /// Thrown when n error occurs while reading the file stream
        /// </exception>
        public override void UpdateFileStream(
              ViewGroup entity
            , string fileStreamColumnName
            , XmlReader reader
            , ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity
                                      , fileStreamColumnName
                                      , reader
                                      , context);
        }

        /// <summary>
        /// Updates all existing references of the given entity
        /// </summary>
        /// <param name="entity">The entity instance to update</param>
        /// <param name="oldId">The previously used identifier of the entity</param>
        /// <param name="references">Dictionary of old/new references</param>
        /// <param name="removeReferences">Flag indicating if references should be removed</param>
        /// <param name="context">the import context to use</param>
        public override void UpdateReferences(
                    ViewGroup entity
                  , string oldId
                  , Dictionary<string, string> references
                  , bool removeReferences
                  , ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity
                                      , oldId
                                      , references
                                      , removeReferences
                                      , context);
            // A present key whose value is null leaves UserOrganization unchanged. Only an absent
            // key can clear the reference, and only when removeReferences is true.
            if (references.ContainsKey("UserOrganization"))
            {
                var NewUserOrganizationId = references["UserOrganization"];
                if (NewUserOrganizationId != null)
                {
                    // The file carries the organization's old identifier, so it is mapped to the
                    // entity already imported in this run.
                    var referencedEntity = context.OrganizationImportInstance.QueryNewEntityForOldId(NewUserOrganizationId, context);
                    if (referencedEntity != null)
                    {
                        entity.UserOrganization = referencedEntity;
                    }
                    else
                    {
                        // If the organization has not been imported yet, the reference is queued
                        // under this entity's old id for later resolution and the current value
                        // stays as it is.
                        context.AddMissingReferenceAttribute(NewUserOrganizationId, entity, oldId, "UserOrganization");
                    }
                }
            }
            else
            {
                if (removeReferences == true)
                {
                    entity.UserOrganization = null;
                }
            }
        }

        /// <summary>
        /// Merges a child entity identified by its XML serialized form
        /// located at the current reader position.
        /// </summary>
        /// <param name="xmlReader">XmlReader</param>
        /// <param name="entityIdentifier">The parent entity identifier</param>
        /// <param name="xmiId">xmiId of the xml element (can be null)</param>
        /// <param name="uuid">uuid of the xml element (can be null)</param>
        /// <param name="ouid">ouid of the xml element (can be null)</param>
        /// <param name="cuid">cuid of the xml element (can be null)</param>
        /// <param name="context">the import context to use</param>
        /// <param name="parentImportMode">Import mode of the parent element</param>
        public override ChildMergeState MergeChildElement(
                 XmlReader xmlReader
               , EntityIdentifier entityIdentifier
               , string xmiId
               , string uuid
               , string ouid
               , string cuid
               , ImportContext context
               , ElementImportMode parentImportMode)
        {
            var iElementChildMergeStateResult = context.IElementImportInstance.MergeChildElement(xmlReader,
                entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // If the base element import has merged the child or found it already present, the
            // view-group collection is not tried.
            switch (iElementChildMergeStateResult)
            {
                case ChildMergeState.Success:
                case ChildMergeState.ChildEntityAlreadyExists:
                    {
                        return iElementChildMergeStateResult;
                    }
                default: break;
            }
            // Only elements in the configured entities namespace can be view-group children.
            // Elements from any other namespace are reported as unsupported rather than raising an
            // error.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.ChildElementNotSupported;
            }
            var entityTypeName = this.GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                // A child element without a type name cannot be created, so the import stops here
                // instead of skipping the element.
                throw new ImportException("Child entity must provide a type name.");
            }
            EntityImportIdentifier childEntityImportIdentifier = null;
            if (xmlReader.LocalName == "ViewGroupProjectGroups")
            {
                // Outside plain Import mode the child reference is checked for conflicts first,
                // which produces a child identifier. In Import mode the identifier stays null and
                // the entity is always merged or created.
                if (context.Configuration.ImportMode != ImportMode.Import)
                {
                    //Conflict resolution on child entity reference only, create child import identifier
                    MergeChildCollection(xmlReader, entityIdentifier, "ViewGroupProjectGroups", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityImportIdentifier);
                }
                return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ViewGroupProjectGroups", childEntityImportIdentifier, context, parentImportMode);
            }
            // Any other child element name is unsupported. This list must match the names
            // IsXmiChildElement accepts.
            return ChildMergeState.ChildElementNotSupported;
        }
        /// <summary>
        /// Called by the import/export engine to optionally assign the specified parent
        /// entity to the given entity.
        /// </summary>
        /// <param name="entity">Entity instance to update</param>
        /// <param name="parent">Parent entity instance</param>
        /// <param name="parentChildPropertyName">The parent property</param>
        /// <param name="context">the import context to use</param>
        public override void SetParent(
            ViewGroup entity
          , object parent
          , string parentChildPropertyName
          , ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Returns true if the specified entity type supports unique identifiers.
        /// This method is optional - return false if the entity type does not
        /// implement <see cref="IElement"/>.
        /// </summary>
        /// <param name="context">the import context to use</param>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the uuid of the given entity. This method is optional.
        /// </summary>
        /// <param name="entity">Entity instance</param>
        /// <param name="uuid">The uuid of the entity</param>
        /// <param name="context">the import context to use</param>
        public override void SetUuid(ViewGroup entity, string uuid, ImportContext context)
        {
            // Unlike the other id setters, the uuid is written directly to the entity.
            // XmlConvert.ToGuid throws a FormatException on a malformed GUID string.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the uuid of the given entity. This method is optional.
        /// </summary>
        /// <param name="entity">Entity instance</param>
        /// <param name="context">the import context to use</param>
        public override string GetUuid(ViewGroup entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the ouid of the given entity. This method is optional.
        /// </summary>
        /// <param name="entity">Entity instance</param>
        /// <param name="ouid">The ouid of the entity</param>
        /// <param name="context">the import context to use</param>
        public override void SetOuid(ViewGroup entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the ouid of the given entity. This method is optional.
        /// </summary>
        /// <param name="entity">Entity instance</param>
        /// <param name="context">the import context to use</param>
        public override string GetOuid(ViewGroup entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the cuid of the given entity. This method is optional.
        /// </summary>
        /// <param name="entity">Entity instance</param>
        /// <param name="cuid">The cuid of the entity</param>
        /// <param name="context">the import context to use</param>
        public override void SetCuid(ViewGroup entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the cuid of the given entity. This method is optional.
        /// </summary>
        /// <param name="entity">Entity instance</param>
        /// <param name="context">the import context to use</param>
        public override string GetCuid(ViewGroup entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Updates the information if an XMI file is a stub for an entity.
        /// </summary>
        /// <param name="entity">Entity instance</param>
        /// <param name="value">boolean flag</param>
        /// <param name="context">the import context to use</param>
        public override void SetIsStub(ViewGroup entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Returns true if the specified element name is considered to be a child entity instance.
        /// </summary>
        /// <param name="localName">local name of the xml element</param>
        /// <param name="context">the import context to use</param>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            bool isChild = false;
            if (localName == "ViewGroupProjectGroups")
            {
                isChild = true;
            }
            return isChild;
        }

        /// <summary>
        /// Called by the import/export engine in order to trigger an external merge check
        /// <returns> True if a merge is needed, false if not</returns>
        /// </summary>
        /// <param name="entity">The entity which could be updated</param>
        /// <param name="context">Context</param>
        /// <param name="mergeReplicationPoint">The replication point used in merge replication</param>
        public override bool CheckForModificationsOnTarget(ViewGroup entity,
                                                   ImportContext context,
                                                   ReplicationPointInformation mergeReplicationPoint)
        {
            // This is the revision recorded at the merge replication point. If the current version
            // is newer, the local copy has changed since that replication and a merge is needed.
            // For example, a stored EntityVersion of 3 against a current Version of 5 returns
            // true.
            var mergeReplicationPointEntity = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            // If no revision exists at that point, the result is false, so the entity is treated
            // as unchanged on the target.
            if (mergeReplicationPointEntity != null && mergeReplicationPointEntity.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Call this method to check if all attributes of the given entity are
        /// equal with the given attributes
        /// </summary>
        /// <param name="entity">Entity instance that should be updated.</param>
        /// <param name="attributes">Dictionary key/value-pair structure that contains the entity's attributes</param>
        /// <param name="context">the import context to use</param>
        public override bool CheckEqualityOnAttributes(
                     ViewGroup entity
                   , Dictionary<string, string> attributes
                   , ImportContext context)
        {
            IList<string> checkedPropertyNames = this.GetAttributesToIgnoreByUpdate(entity, context);

            // The view-group attributes are compared before the base element attributes, and the
            // first difference ends the check. An absent attribute counts as equal only when the
            // local value is the same default that UpdateAttributes would write.
            if (this.ExecuteAttributeMerge("BackColor", checkedPropertyNames))
            {
                if (attributes.ContainsKey("BackColor"))
                {
                    // A malformed incoming number throws here instead of counting as a difference.
                    if (entity.BackColor != XmlConvert.ToInt64(attributes["BackColor"])) return false;
                }
                else
                {
                    if (entity.BackColor != 0) return false;
                }
            }
            if (this.ExecuteAttributeMerge("ForeColor", checkedPropertyNames))
            {
                if (attributes.ContainsKey("ForeColor"))
                {
                    if (entity.ForeColor != XmlConvert.ToInt64(attributes["ForeColor"])) return false;
                }
                else
                {
                    if (entity.ForeColor != 0) return false;
                }
            }
            if (this.ExecuteAttributeMerge("Position", checkedPropertyNames))
            {
                if (attributes.ContainsKey("Position"))
                {
                    if (entity.Position != XmlConvert.ToInt64(attributes["Position"])) return false;
                }
                else
                {
                    if (entity.Position != 0) return false;
                }
            }
            if (this.ExecuteAttributeMerge("IconSize", checkedPropertyNames))
            {
                if (attributes.ContainsKey("IconSize"))
                {
                    if (entity.IconSize != XmlConvert.ToInt64(attributes["IconSize"])) return false;
                }
                else
                {
                    if (entity.IconSize != 0) return false;
                }
            }
            if (this.ExecuteAttributeMerge("IsTemplate", checkedPropertyNames))
            {
                if (attributes.ContainsKey("IsTemplate"))
                {
                    if (entity.IsTemplate != XmlConvert.ToBoolean(attributes["IsTemplate"])) return false;
                }
                else
                {
                    if (entity.IsTemplate != false) return false;
                }
            }
            if (this.ExecuteAttributeMerge("CreateForNewProjectUsers", checkedPropertyNames))
            {
                if (attributes.ContainsKey("CreateForNewProjectUsers"))
                {
                    if (entity.CreateForNewProjectUsers != XmlConvert.ToInt64(attributes["CreateForNewProjectUsers"])) return false;
                }
                else
                {
                    if (entity.CreateForNewProjectUsers != 0) return false;
                }
            }

            // The base element attributes must also match for the result to be true.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Call this method to check if all references of the given entity are
        /// equal.
        /// </summary>
        /// <param name="entity">Entity instance that should be updated.</param>
        /// <param name="references">Dictionary key/value-pair structure that contains the entity's references</param>
        /// <param name="context">the import context to use</param>
        public override ComparisionState CheckEqualityOnReferences(
                     ViewGroup entity
                   , Dictionary<string, string> references
                   , ImportContext context)
        {
            // A present key with a null value passes this check as long as the local reference is
            // set. A null local reference against a present key is always NotEqual.
            if (references.ContainsKey("UserOrganization"))
            {
                if (entity.UserOrganization == null)
                {
                    //case conflict local value null and replicationvalue not null
                    return ComparisionState.NotEqual;
                }
                var NewUserOrganizationId = references["UserOrganization"];
                if (NewUserOrganizationId != null)
                {
                    // The references are compared by the identifier of the entity imported in this
                    // run, not by the old identifier from the file.
                    var referencedEntity = context.OrganizationImportInstance.QueryNewEntityForOldId(NewUserOrganizationId, context);
                    if (referencedEntity == null)
                    {
                        // An organization that has not been imported yet gives ReferenceNotFound,
                        // which is kept apart from NotEqual.
                        return ComparisionState.ReferenceNotFound;
                    }
                    if (entity.UserOrganization.Id != referencedEntity.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                // If the file has no organization but the local copy does, they are in conflict.
                if (entity.UserOrganization != null)
                {
                    return ComparisionState.NotEqual;
                }
            }
            // The base element references are checked only after this type's own reference has
            // matched.
            var iElementCompareReferencesState = context.IElementImportInstance.CheckEqualityOnReferences(
                entity, references, context);
            if (iElementCompareReferencesState != ComparisionState.Equal)
            {
                return iElementCompareReferencesState;
            }
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Call this method to check equality on the given filestreams of a preliminary check,
        /// e.g. check dates for conflicts resolution
        /// </summary>
        /// <param name="entity">Entity instance that should be updated.</param>
        /// <param name="reader">xml reader with the element's xml content</param>
        /// <param name="context">the import context to use</param>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ViewGroup entity, XmlReader reader, ImportContext context)
        {
            // The view group has no file streams of its own, so only the base element result
            // matters.
            var iElementCompareReferencesState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(
                entity, reader, context);
            if (iElementCompareReferencesState != ComparisionState.Equal)
            {
                return iElementCompareReferencesState;
            }
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Call this method to check equality on the given filestreams
        /// </summary>
        /// <param name="entity">Entity instance that should be updated.</param>
        /// <param name="fileStreamColumnName">Name of the filestream</param>
        /// <param name="reader">xml reader with the element's xml content</param>
        /// <param name="context">the import context to use</param>
        public override bool CheckEqualityOnFileStreams(ViewGroup entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(
                entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a dictionary of relevant xml attributes names
        /// </summary>
        /// <param name="xmlAttributes">All xml attributes</param>
        /// <param name="context">the import context to use</param>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Dictionary.Add throws an ArgumentException if the base element already returned one
            // of the keys added below, so no name may be handled by both.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (var item in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(item.Key, item.Value);
            }
            if (xmlAttributes.ContainsKey("BackColor"))
            {
                attributes.Add("BackColor", xmlAttributes["BackColor"]);
            }
            else
            {
                // A missing attribute is filled with its default text. For example, a file without
                // BackColor yields "0" and a file without IsTemplate yields "false", so later
                // steps always find every key.
                attributes.Add("BackColor", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("ForeColor"))
            {
                attributes.Add("ForeColor", xmlAttributes["ForeColor"]);
            }
            else
            {
                attributes.Add("ForeColor", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("Position"))
            {
                attributes.Add("Position", xmlAttributes["Position"]);
            }
            else
            {
                attributes.Add("Position", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("IconSize"))
            {
                attributes.Add("IconSize", xmlAttributes["IconSize"]);
            }
            else
            {
                attributes.Add("IconSize", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("IsTemplate"))
            {
                attributes.Add("IsTemplate", xmlAttributes["IsTemplate"]);
            }
            else
            {
                attributes.Add("IsTemplate", XmlConvert.ToString(false));
            }

            if (xmlAttributes.ContainsKey("CreateForNewProjectUsers"))
            {
                attributes.Add("CreateForNewProjectUsers", xmlAttributes["CreateForNewProjectUsers"]);
            }
            else
            {
                attributes.Add("CreateForNewProjectUsers", XmlConvert.ToString(0));
            }

            return attributes;
        }

        /// <summary>
        /// Returns a dictionary of relevant xml reference names
        /// </summary>
        /// <param name="xmlReferences">All xml references</param>
        /// <param name="context">the import context to use</param>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            foreach (var item in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(item.Key, item.Value);
            }
            // The reference gets no default. An absent key is what UpdateReferences and
            // CheckEqualityOnReferences read as "no organization".
            if (xmlReferences.ContainsKey("UserOrganization"))
            {
                references.Add("UserOrganization", xmlReferences["UserOrganization"]);
            }

            return references;
        }
        /// <summary>
        /// Reads all child entities and add them to the import information list
        /// <param name="entityIdentifier">The entity identifier of the parent entity</param>
        /// <param name="context">the import context to use</param>
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // The base element children are registered before the view-group project groups.
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
            ReadViewGroupProjectGroupsChild(entityIdentifier, context);
        }

        /// <summary>
        /// Removes all child entities
        /// <param name="entityIdentifier">The entity identifier of the parent entity</param>
        /// <param name="context">the import context to use</param>
        /// <param name="replicationPoint">Replication Point</param>
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // The project groups are removed before the base element children, in the reverse of
            // the order ReadChildEntities uses.
            RemoveChildrenFromCollection("ViewGroupProjectGroups", entityIdentifier, context, replicationPoint);
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Try to get the attribute value in its native type (e.g. string is in base64 format and shall be transformed to XML first, integer shall be int or convertible to real, etc,...)
        /// </summary>
        /// <param name="attributeName">Name of the attribute to query</param>
        /// <param name="attributeValue">Value of the attribute to query</param>
        /// <param name="context">the import context to use</param>
        /// <param name="value">Value of the attribute in its native type</param>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // value is null whenever false is returned. A known name with malformed text throws
            // from XmlConvert instead of returning false.
            value = null;
            if (attributeName == "BackColor")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "ForeColor")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "Position")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "IconSize")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "IsTemplate")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "CreateForNewProjectUsers")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            // Names this type does not own are passed to the base element, and false is returned
            // only when neither recognizes them.
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }

        public override long GetLastRevisionId(ViewGroup entity, ImportContext context)
        {
            // The revision point of the latest ViewGroupRevision is used. Without any revision,
            // the base class supplies the id.
            ViewGroupRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
            if (entityRevision != null)
            {
                return entityRevision.ViewGroupRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted local view groups are registered only when merging and keeping local
            // changes. They are recorded by id and revision point, with empty uuid, ouid and cuid.
            if (context.Configuration.ImportMode != ImportMode.Import && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.KeepLocal)
            {
                foreach (var entity in ViewGroupRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    var identifier = new EntityRevisionImportIdentifier(typeof(ViewGroup), entity.ViewGroupId, "", "", "", entity.ViewGroupRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }
        /// <summary>
        /// The base reference names come first, followed by UserOrganization.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return item;
            }
            yield return "UserOrganization";
        }
        /// <summary>
        /// The view-group attribute names come before the base names, in the same order used by
        /// UpdateAttributes.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "BackColor";
            yield return "ForeColor";
            yield return "Position";
            yield return "IconSize";
            yield return "IsTemplate";
            yield return "CreateForNewProjectUsers";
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
        public override void ResetRequiredReferences(ViewGroup entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Every existing project-group child of the loaded view group is registered under
        /// "ViewGroupProjectGroups", with its identifiers taken from the project-group import.
        /// </summary>
        private void ReadViewGroupProjectGroupsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var instance = EntityManager.Load<ViewGroup>(entityIdentifier.Id, context);
            foreach (var childEntityInstance in instance.ViewGroupProjectGroups.Where(childEntityInstance => true))
            {
                context.ImportInformation.AddChildEntity(
                    entityIdentifier
                    ,
                    "ViewGroupProjectGroups"
                    , new EntityImportIdentifier(
                        childEntityInstance.GetType()
                        , EntityManager.GetIdentifier(childEntityInstance, context)
                        , context.ViewGroupProjectGroupImportInstance.GetUuid(childEntityInstance, context)
                        , context.ViewGroupProjectGroupImportInstance.GetOuid(childEntityInstance, context)
                        , context.ViewGroupProjectGroupImportInstance.GetCuid(childEntityInstance, context)
                        , context.ViewGroupProjectGroupImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }
    }
}
