namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic; // Dictionary
    using System.Xml; // XmlReader
    using Ixtevo.Objectif.Components.EntityComponent.Entities; // Component's entity, I....
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport; // EntityImportBase<I....
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Import handler for IEventType elements. Name is its only attribute, and it has no
    /// references, child collections or file streams, so the hooks for those do nothing or return
    /// fixed values.
    /// </summary>
    public class IEventTypeImport : EntityImportBase<IEventType, ImportContext>
    {
        /// <summary>
        /// Attempts to update all required references of the specified entity 
        /// that has just been imported.
        /// Typically this method is called when the current entity did not
        /// have all required references at import time 
        /// (it was an out-of-order element).
        /// The xml reader automatically moves to the end of the current element.
        /// It is also assumed that the specified xml reader is never null 
        /// and that it is on the right element.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IEventType entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Handled;
        }

        /// <summary>
        /// Update all values from parameter in entity. An eventual exception that is thrown,
        /// will be handled higher in the ImportExport-architecture.
        /// </summary>
        public override void UpdateAttributes(IEventType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            
            // A missing Name is written as string.Empty, not null. CheckEqualityOnAttributes and
            // GetAttributes use the same default, so an element without Name still counts as equal
            // to an entity whose Name is empty.
            if (ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    entity.Name = string.Empty;
                }
            }
        }

        /// <summary>
        /// Will be executed BEFORE the upload of the file stream in order to allow 
        /// to generate a new file path.
        /// The xml reader automatically moves to the end of the current element.
        /// </summary>
        public override void ReadFileStreamReference(IEventType entity, XmlReader reader, ImportContext context)
        {

        }

        /// <summary>
        /// Will be executed AFTER the upload of the file stream in order 
        /// to allow to take any further action.
        /// The xml reader automatically moves to the end of the current element.
        /// It is also assumed that the specified xml reader is never null and that it is on the right element.
        /// </summary>
        public override void UpdateFileStream(IEventType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {

        }

        /// <summary>
        /// Override full replace for references - they are already updated
        /// </summary>
        public override void UpdateReferences(IEventType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {

        }

        /// <summary>
        /// Merges the single child element with the specified name. 
        /// This method reads the child element name from the xml reader which will
        /// contain this representation of this child.
        /// The xml reader automatically moves to the end of the current element.
        /// </summary>
        /// <param name="xmlReader">
        /// The xml reader containing the child.
        /// The reader automatically moves to the end of the current element.
        /// It is also assumed that the specified xml reader is never null and that it is on the
        /// element containing the child element.</param>
        /// <param name="entityIdentifier">
        /// The identifier of the parent entity containing this child.
        /// It encapsulates information regarding the parent entity being imported. 
        /// This parameter is never null.</param>
        /// <param name="context">Additional context information for the import operation.</param>
        /// <returns>how the merge was performed</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements from any other namespace are skipped and reported as merged, and nothing is
            // read from them.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // Self-referencing elements
                return ChildMergeState.Success;
            }
            string childName = GetEntityTypeName(xmlReader);
            // A child in the entities namespace must carry a type name; without one the whole
            // import fails here.
            if (childName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            // The local name is read but not used, and every typed child is reported as merged
            // without creating anything.
            return ChildMergeState.Success;
        }

        /// <summary>
        /// Sets the parent of the specified entity to the value of the parent.
        /// </summary>
        public override void SetParent(IEventType entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // An event type can hang under one of two parents, and both the parent's type and the
            // collection name must match. Any other pair leaves the entity unlinked and raises no
            // error.
            if (parent is IStateMachine && parentChildPropertyName == "Events")
            {
                entity.StateMachine = (IStateMachine)parent;
                return;
            }
            if (parent is IStereoType && parentChildPropertyName == "StaticEvents")
            {
                entity.StereoType = (IStereoType)parent;
                return;
            }
        }

        /// <summary>
        /// Returns whether the specified context supports unique identifers.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Set the Uuid (string representation of a guid) of the specified entity to the specified value in the specified context.
        /// </summary>
        public override void SetUuid(IEventType entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException on a string that is not a valid GUID and
            // ArgumentNullException on null, so a bad uuid stops the import of this element.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the Uuid of the specified entity as a string.
        /// </summary>
        public override string GetUuid(IEventType entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the Ouid of the specified entity to the specified value in the specified context.
        /// </summary>
        public override void SetOuid(IEventType entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the Ouid from the specified entity.
        /// </summary>
        public override string GetOuid(IEventType entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the Cuid of the specified entity to the specified value in the specified context.
        /// </summary>
        public override void SetCuid(IEventType entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the Cuid from the specified entity.
        /// </summary>
        public override string GetCuid(IEventType entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets the IsStub property of the entity, according to the value of the 'value' parameter.
        /// </summary>
        public override void SetIsStub(IEventType entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// Returns whether the specified element is a child element of this xmi element.
        /// Child element and references are mutually exclusive.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Checks if there are any leading merge modifications to this entity that will cause a merge.
        /// </summary>
        /// <param name="entity">The specified entity being merged.</param>
        /// <param name="context">The specified import context.</param>
        /// <param name="mergeReplicationPoint">The merge replication point.</param>
        /// <returns>Whether or not the specified entity has any modification</returns>
        public override bool CheckForModificationsOnTarget(IEventType entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // The target counts as modified only when it has a revision for this replication point
            // and its current Version is newer. For example, revision EntityVersion 3 with Version
            // 5 gives true, and 5 with 5 gives false. With no revision for the point, the result
            // is always false.
            IEventTypeRevision lastRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (lastRevision != null && lastRevision.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check for equality on the specified attributes.
        /// </summary>
        /// <param name="entity">The specified entity.</param>
        /// <param name="attributes">The specified attribute.</param>
        /// <returns>Whether the specified entity's attributes are equal to the specified attributes.</returns>
        public override bool CheckEqualityOnAttributes(IEventType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // This applies the same ignore list and defaults as UpdateAttributes. If the two ever
            // differ, an update could be followed by a report that the entity still does not
            // match.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            
            if (ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                if (attributes.ContainsKey("Name"))
                {
                    // Comparison is ordinal and case-sensitive, so "Start" and "start" count as
                    // different.
                    if (entity.Name != attributes["Name"]) return false;
                }
                else
                {
                    if (entity.Name != string.Empty) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check for equality on the specified references.
        /// </summary>
        /// <param name="entity">The specified entity.</param>
        /// <param name="references">The specified references.</param>
        /// <returns>
        /// Retrieves the result of the comparision where:
        /// 	<list type="table">
        /// 		<listheader>
        /// 			<term>Comparison states</term>
        /// 			<description>Explanations</description>
        /// 		</listheader>
        /// 		<item>
        /// 			<term>EqualityNotChecked</term>
        /// 			<description>For element type where there are no references or the equality check cannot be performed</description>
        /// 		</item>
        /// 		<item>
        /// 			<term>MissingFileStreamLink</term>
        /// 			<description>For element type where there is a missing fileStream Link and it was not used before.</description>
        /// 		</item>
        /// 		<item>
        /// 			<term>NotEqual</term>
        /// 			<description>The references are all present but not the same.</description>
        /// 		</item>
        /// 		<item>
        /// 			<term>Equal</term>
        /// 			<description>The references are all present and the same.</description>
        /// 		</item>
        ///         <item>
        ///             <term>RequiredReferencesMissing</term>
        ///             <description>Some required references are missing</description>
        ///         </item>
        /// 	</list>
        /// </returns>
        public override ComparisionState CheckEqualityOnReferences(IEventType entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.EqualityNotChecked;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(IEventType entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.EqualityNotChecked;
        }

        public override bool CheckEqualityOnFileStreams(IEventType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> att = new Dictionary<string, string>();
            // Name is always present in the result, defaulted to string.Empty, so later steps
            // never see it missing. Other xml attributes are dropped.
            if (xmlAttributes.ContainsKey("Name"))
            {
                att.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                att.Add("Name", string.Empty);
            }
            return att;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            return new Dictionary<string, string>();
        }
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        
        }

        /// <summary>
        /// Remove all children which match the replication point definition.
        /// </summary>
        /// <param name="entityIdentifier">
        /// Optional parent entity from which all children which match the specified replication point information will be removed
        /// </param>
        /// <param name="context">Additional import context information</param>
        /// <param name="replicationPoint">Replication point information used for searching eligibile children that need to be removed.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {            
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            // Name is taken as a raw string with no conversion. Any other attribute name returns
            // false and sets value to null.
            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }
            return false;
        }

        public override long GetLastRevisionId(IEventType entity, ImportContext context)
        {
            // This prefers the revision point of the newest stored revision. The base result is
            // used only when the entity has no revision yet.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.IEventTypeRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes the import context class
        /// </summary>
        /// <param name="context">Context to be initialized</param>
        public override void Initialize(ImportContextBase context)
        {
            // For delete propagation, we must load all entities that were deleted since the last import on this replication point
            if (context.Configuration.ImportMode != ImportMode.WithoutHistory && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Dialog)
            {
                // Containment query for deleted IEventType entitites
                IList<IEventTypeRevision> deletedEntities = IEventTypeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                // Each deleted revision is registered by entity id and revision point, with empty
                // xmi id, uuid and ouid, so the deletion can be matched later in the import. This
                // only runs when history is imported and conflicts are resolved by dialog.
                foreach(IEventTypeRevision deletedEntity in deletedEntities)
                {
                    EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(IEventType), deletedEntity.IEventTypeId, string.Empty, string.Empty, string.Empty, deletedEntity.IEventTypeRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>();
        }
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            
            // This must list the same attributes that GetAttributes and TryGetValue handle.
            yield return "Name";
        }
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Resets all required references of the specified entity in the specified context.
        /// </summary>
        /// <remarks>
        /// This method is called when the current entity being imported cannot set all required references for itself.
        /// </remarks>
        public override void ResetRequiredReferences(IEventType entity, ImportContext context)
        {

        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
