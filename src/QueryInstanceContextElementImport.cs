using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class with automatically generated methods used for
    /// reading and merging model elements from XMI data.
    /// </summary>
    public class QueryInstanceContextElementImport : EntityImportBase<QueryInstanceContextElement, ImportContext>
    {
        #region IEntityImport Methods

        /// <summary>
        /// Updates the required references of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to be updated.</param>
        /// <param name="entityId">The id of the entity.</param>
        /// <param name="oldId">The old id of the entity.</param>
        /// <param name="parentEntity">The parent identifier.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="references">The references to be set.</param>
        /// <param name="xmlReader">The xml reader.</param>
        /// <param name="elementImportMode">The element import mode.</param>
        /// <param name="context">The import context.</param>
        /// <returns></returns>
        public override RequiredReferencesState UpdateRequiredReferences(QueryInstanceContextElement entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {            
            // Nothing is checked here, so an entity of this type never blocks on missing required
            // references; the Element reference is handled in UpdateReferences instead.
            return RequiredReferencesState.Success;
        }

        /// <summary>
        /// Updates the attributes of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to be updated.</param>
        /// <param name="attributes">The attributes to be set.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateAttributes(QueryInstanceContextElement entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        /// <summary>
        /// Reads the file stream reference attribute info of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to be updated.</param>
        /// <param name="reader">The reader being used to read up all the data of the entity</param>
        /// <param name="context">The import context.</param>
        public override void ReadFileStreamReference(QueryInstanceContextElement entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the file stream of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to be updated.</param>
        /// <param name="fileStreamColumnName">The file stream column name.</param>
        /// <param name="reader">Reader from which attributes should be read</param>
        /// <param name="context">The import context.</param>
        public override void UpdateFileStream(QueryInstanceContextElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the references of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to be updated.</param>
        /// <param name="oldId">The old entity id.</param>
        /// <param name="references">The references to be set.</param>
        /// <param name="removeReferences">If referenced entities not specified should be removed.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateReferences(QueryInstanceContextElement entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // Element
            if (references.ContainsKey("Element"))
            {
                // The key can be present with a null value, and that case falls through without
                // touching the current Element, unlike an absent key with removeReferences set.
                string oldElementStringId = references["Element"];
                if (oldElementStringId != null)
                {
                    // The XMI carries the source-side id, so it has to be mapped to the entity
                    // already created on the target before it can be assigned.
                    IElement element = context.IElementImportInstance.QueryNewEntityForOldId(oldElementStringId, context);
                    if (element != null)
                    {
                        // Assigned only when the old id resolves, so an unresolved reference never
                        // clears an existing Element.
                        entity.Element = element;
                    }
					else
					{
						// The target element has not been imported yet, so the reference is
						// recorded against this entity and property to be resolved later instead
						// of being dropped.
						context.AddMissingReferenceAttribute(oldElementStringId, entity, oldId, "Element");
					}
                }
            }
            else if (removeReferences)
            {
                // No new value exists; the reference should be updated to null
                entity.Element = null;
            }
        }

        /// <summary>
        /// Attempts to merge a child element that was found as the next element in the xml reader.
        /// <para/>
        /// Normally, entity importers handle child element merging by default - this method is only used for handling child elements of unconventional
        /// type and in an unconventional way. As such, implementing this method will not affect the implementation of <see cref="VerifyChildEntities"/>
        /// or <see cref="ReadChildEntityCollection"/>, but will override how these child entities are merged.
        /// </summary>
        /// <param name="xmlReader">The xml reader.</param>
        /// <param name="entityIdentifier">The entity identifier</param>
        /// <param name="xmiId">The XMI identifier of the child.</param>
        /// <param name="uuid">The uuid of the child.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The import context.</param>
        /// <param name="parentImportMode">The parent import mode.</param>
        /// <returns>
        /// Indicates if the next element in the xml reader is a child, and if its merge operation has finished.
        /// Notice that it's the responsibility of the importer to move to the next element in the xml reader.
        /// </returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Only elements in the configured entities namespace can be child entities; anything
            // else is left to the base importer.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // Not inside a child element, so there is nothing to do here
                return ChildMergeState.NotHandled;
            }

            string entityTypeName = GetEntityTypeName(xmlReader);

            if (entityTypeName == null)
            {
                // An element in the entities namespace without a type name cannot be matched to
                // any importer, so the whole import is stopped rather than skipping it silently.
                throw new ImportException("Child entity must provide a type name.");
            }

            // Even a well-formed child is not merged here, because this type has no child
            // collections; the caller must still advance the reader.
            return ChildMergeState.NotHandled;
        }

        /// <summary>
        /// Sets the parent entity parent.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentChildPropertyName">The name of the parent child list.</param>
        /// <param name="context">The import context.</param>
        public override void SetParent(QueryInstanceContextElement entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is set only when this entity arrives under a QueryInstance's
            // ContextElements list; any other parent or property name leaves QueryInstance
            // unchanged.
            if (parent is QueryInstance && parentChildPropertyName == "ContextElements")
            {
                entity.QueryInstance = (QueryInstance)parent;
            }
        }

        /// <summary>
        /// Gets a value indicating whether uniqueIdentifiers attribute values are supported.
        /// </summary>
        /// <value>
        ///   <c>true</c> if uniqueIdentifiers attribute values are supported; otherwise, <c>false</c>.
        /// </value>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Returning true makes the importer read and write the uuid, ouid and cuid through the
            // setters and getters below.
            return true;
        }

        /// <summary>
        /// Sets the uniqueIdentifier attribute value.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The uuid attribute value.</param>
        /// <param name="context">The import context.</param>
        public override void SetUuid(QueryInstanceContextElement entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException on a malformed value, so a bad uuid in
            // the XMI aborts the read of this entity.
            entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the uniqueIdentifier attribute value.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The import context.</param>
        /// <returns>
        /// The uniqueIdentifier attribute value.
        /// </returns>
        public override string GetUuid(QueryInstanceContextElement entity, ImportContext context)
        {
            // XmlConvert gives the lowercase hyphenated form, which SetUuid accepts back
            // unchanged.
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the ouid attribute value.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The ouid attribute value.</param>
        /// <param name="context">The import context.</param>
        public override void SetOuid(QueryInstanceContextElement entity, string ouid, ImportContext context)
        {
            // Same parsing rule as the uuid: a malformed ouid throws instead of being ignored.
            entity.Ouid = System.Xml.XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the ouid attribute value.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The import context.</param>
        /// <returns>
        /// The ouid attribute value.
        /// </returns>
        public override string GetOuid(QueryInstanceContextElement entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the cuid attribute value.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The cuid attribute value.</param>
        /// <param name="context">The import context.</param>
        public override void SetCuid(QueryInstanceContextElement entity, string cuid, ImportContext context)
        {
            // Same parsing rule as the uuid: a malformed cuid throws instead of being ignored.
            entity.Cuid = System.Xml.XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the cuid attribute value.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The import context.</param>
        /// <returns>
        /// The cuid attribute value.
        /// </returns>
        public override string GetCuid(QueryInstanceContextElement entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets if an entity is a stub.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">if set to <c>true</c> the entity is a stub.</param>
        /// <param name="context">The import context.</param>
        public override void SetIsStub(QueryInstanceContextElement entity, bool value, ImportContext context)
        {
            // Stub marks an entity created only as a reference placeholder, not from its full XMI
            // data.
            entity.Stub = value;
        }

        /// <summary>
        /// Determine if an xml element is defined as an xmi object element in its parent.
        /// </summary>
        /// <param name="localName">Local name of xml element.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True if the xml element is defined as an xmi object within its parent.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // This type writes no nested XMI object elements, so no local name counts as one.
            return false;
        }        

        /// <summary>
        /// Checks if an entity has been modified on the target model.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The import context.</param>
        /// <param name="mergeReplicationPoint">The merge replication point.</param>
        /// <returns>True if the entity has been modified on the target model.</returns>
        public override bool CheckForModificationsOnTarget(QueryInstanceContextElement entity, ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ReplicationPointInformation mergeReplicationPoint)
        {
            // Get the entitys revision
            QueryInstanceContextElementRevision revisionAtMergeReplicationPoint = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            // If the revisionAtMergeReplicationPoint is not present it means that the entity has not been modified since export / import
            // If the revisionAtMergeReplicationPoint is present and have a lower version that the entity, it means that the entity has been modified since export / import
            if (revisionAtMergeReplicationPoint != null && revisionAtMergeReplicationPoint.EntityVersion < entity.Version)
            {
                // Example: a revision with EntityVersion 3 at the replication point and a current
                // Version of 5 means two changes were made on the target after that point. No
                // revision at that point, or an equal version, counts as unmodified.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the equality of the entity attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True if the entity attributes are equal</returns>
        public override bool CheckEqualityOnAttributes(QueryInstanceContextElement entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The entity has no mergeable attributes, so attribute comparison can never find a
            // difference.
            return true;
        }

        /// <summary>
        /// Checks the equality of the entity references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="references">The references.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A enumeration value indicating the result</returns>
        public override ComparisionState CheckEqualityOnReferences(QueryInstanceContextElement entity, Dictionary<string, string> references, ImportContext context)
        {
            // Element
            if (references.ContainsKey("Element"))
            {
                if (entity.Element == null)
                {
                    // The incoming data names an Element, but the target has none.
                    return ComparisionState.Different;
                }
                
                // A null value under the key is compared as equal here, though the target has an
                // Element.
                string oldElementStringId = references["Element"];
                if (oldElementStringId != null)
                {
                    IElement element = context.IElementImportInstance.QueryNewEntityForOldId(oldElementStringId, context);
                    if (element == null)
                    {
                        // Without the mapped target element the two ids cannot be compared, so the
                        // result is neither Equal nor Different.
                        return ComparisionState.NotVerifiable;
                    }

                    // The comparison is by the target-side Id, after mapping the old id, because
                    // the XMI id and the database id differ.
                    if (entity.Element.Id != element.Id)
                    {
                        return ComparisionState.Different;
                    }
                }
            }
            else if (entity.Element != null)
            {
                // The incoming data has no Element, but the target still has one.
                return ComparisionState.Different;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Avoids the equality of the entity FileStreams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A enumeration value indicating the result</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(QueryInstanceContextElement entity, XmlReader reader, ImportContext context)
        {
            // There are no file streams, so the preliminary check always reports equality and the
            // full check is never needed.
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks the equality of the entity FileStreams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">The file stream column name.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True if the file streams are equal</returns>
        public override bool CheckEqualityOnFileStreams(QueryInstanceContextElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets the attributes used for merge.
        /// </summary>
        /// <param name="xmlAttributes">The xml attributes.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The attributes given the xml attributes.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Always empty, in line with GetAttributeNames, so incoming XMI attributes are never
            // merged for this type.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            return attributes;
        }

        /// <summary>
        /// Gets the references used for merge.
        /// </summary>
        /// <param name="xmlReferences">The xml references.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The references given the xml references.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Only the Element reference is kept; any other reference in the XMI is dropped, which
            // matches GetReferenceNames.
            Dictionary<string, string> references = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("Element"))
            {
                references.Add("Element", xmlReferences["Element"]);
            }
            return references;
        }

        /// <summary>
        /// Reads the child entities.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The import context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        /// <summary>
        /// Removes the children.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The import context.</param>
        /// <param name="replicationPoint">The replication point.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Tries to get a value for the specified attribute on the entity.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <param name="context">The import context.</param>
        /// <param name="value">The resulting value.</param>
        /// <returns>
        /// True if it was possible to create the requested value.
        /// </returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Get last revision id for the entity
        /// </summary>
        /// <param name="entity">The entity to get last revision for</param>
        /// <param name="context">The import context.</param>
        /// <returns>The last revision id</returns>
        public override long GetLastRevisionId(QueryInstanceContextElement entity, ImportContext context)
        {
            QueryInstanceContextElementRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);

            if (lastRevision != null)
            {
                // The revision point id is returned, not the revision's own id, because
                // replication points are keyed on it.
                return lastRevision.QueryInstanceContextElementRevisionPointId;
            }

            // Falls back to the base default when the entity has no revision yet, for example when
            // it was never saved under revisioning.
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only for imports other than ModelUpdate and only when
            // no conflict resolution mode is set.
            if (context.Configuration.ImportMode != ImportMode.ModelUpdate && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                // The first argument is null because GetDeletedEntities is called as a plain
                // static method over the whole target project, not on a single revision.
                IList<QueryInstanceContextElementRevision> deletedRevisions = QueryInstanceContextElementRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (QueryInstanceContextElementRevision deletedRevision in deletedRevisions)
                {
                    // Deleted entities have no uuid, ouid or cuid at hand, so empty strings are
                    // passed; the entity id and revision point id identify them.
                    EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(QueryInstanceContextElement), deletedRevision.QueryInstanceContextElementId, string.Empty, string.Empty, string.Empty, deletedRevision.QueryInstanceContextElementRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        /// <summary>
        /// Gets the reference names.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A enumeration of all the names of reference properties that can be merged, when merging an entity of this type</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Must list the same reference keys that GetReferences copies and UpdateReferences
            // reads.
            yield return "Element";
        }

        /// <summary>
        /// Gets the attribute names.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A enumeration of all the names of attributes that can be merged, when merging an entity of this type</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Gets the names of all child element collections.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A collection with property names.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // No child collections for this entity
            return new List<string>();
        }

        /// <summary>
        /// Resets the references of the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The import context.</param>
        public override void ResetRequiredReferences(QueryInstanceContextElement entity, ImportContext context)
        {
        }

        /// <summary>
        /// Called after the streams have been loaded. Will set default values to all attributes that were missing
        /// </summary>
        /// <param name="attributes">The attributes to check.</param>
        /// <param name="context">The import context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Gets the unique devianceEntityIdentifier of the entity
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The import context</param>
        /// <returns>A string that is used to uniquely identify the entity.</returns>
        public override string GetDevianceEntityIdentifier(QueryInstanceContextElement entity, ImportContext context)
        {
            // Without an Element there is nothing to build the identifier from, so an empty string
            // is returned.
            if (entity.Element == null)
            {
                return string.Empty;
            }

            // The identifier comes from the referenced Element's uuid, so two context elements
            // that point at the same Element share the same identifier.
            return entity.Element.Uuid.ToString();
        }

        #endregion

        /// <summary>
        /// Verifies the reference(s) need for the devianceEntityIdentifier. If the references are not resolvable,
        /// then the entity is considered dependent and added to the context as an unsaved entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityId">The entity id.</param>
        /// <param name="oldId">The old id of the entity.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="parentChildPropertyName">Name of the parent child Property.</param>
        /// <param name="references">The references.</param>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="elementImportMode">The import mode.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A boolean indicating whether or not the references could be verified.</returns>
        protected override bool VerifyDevianceEntityIdentifierReferences(QueryInstanceContextElement entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The devianceEntityIdentifier is generated from the reference Element
            // Thus no devianceEntityIdentifier can be generated if this reference is not supplied.
            // If the entity parent as ContextElements then this is used as reference for the devianceEntityIdentifier

            if (parentChildPropertyName != "ContextElements")
            {
                // Only entities under ContextElements derive their identifier from Element; any
                // other placement needs no check.
                return true;
            }

            // Verify that the reference to element is given
            string elementOldId = null;
            if (!references.TryGetValue("Element", out elementOldId))
            {
                // With no Element key there is nothing to wait for, so the entity is not held
                // back.
                return true;
            }

            string oldElementId = elementOldId;
            if (!CheckReferenceIsValid(entity, entityId, oldId, oldElementId, parentEntity, references, context))
            {
                // An invalid reference is left for CheckReferenceIsValid to report, and the entity
                // is still not held back.
                return true;
            }

            IElement element = context.IElementImportInstance.QueryNewEntityForOldId(oldElementId, context);
            if (element == null)
            {
                // The Element has not been imported yet, so the entity is parked with its reader
                // position and import mode and retried once the Element exists.
                context.AddDependentUnsavedEntity(oldElementId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                return false;
            }

            // A second pass can now resolve the Element, so any earlier parked entry for this
            // entity is cleared to keep it from being imported twice.
            context.RemoveDependentUnsavedEntityIfExists(oldElementId, oldId, parentEntity, xmlReader);
            return true;
        }
    }
}
