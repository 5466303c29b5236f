namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic; // Dictionary
    using System.Xml; // XmlReader
    using Ixtevo.Objectif.Components.EntityComponent.Entities; // Component's entity, I....
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport; // EntityImportBase<I....
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Import handler for IStateMachineGuard elements. It has three string attributes, no
    /// references and no children, and it is linked only to a transition type parent.
    /// </summary>
    public class IStateMachineGuardImport : EntityImportBase<IStateMachineGuard, ImportContext>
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
        public override RequiredReferencesState UpdateRequiredReferences(IStateMachineGuard entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Handled;
        }

        /// <summary>
        /// Update all values from parameter in entity. An eventual exception that is thrown,
        /// will be handled higher in the ImportExport-architecture.
        /// </summary>
        public override void UpdateAttributes(IStateMachineGuard entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            // The missing-attribute defaults are not uniform. ErrorDescription becomes null, while
            // XmlConfiguration and FullTypeName become string.Empty. CheckEqualityOnAttributes
            // relies on these exact defaults.
            if (ExecuteAttributeMerge("ErrorDescription", attributesToIgnore))
            {
                if (attributes.ContainsKey("ErrorDescription"))
                {
                    entity.ErrorDescription = attributes["ErrorDescription"];
                }
                else
                {
                    entity.ErrorDescription = null;
                }
            }
            if (ExecuteAttributeMerge("XmlConfiguration", attributesToIgnore))
            {
                if (attributes.ContainsKey("XmlConfiguration"))
                {
                    entity.XmlConfiguration = attributes["XmlConfiguration"];
                }
                else
                {
                    entity.XmlConfiguration = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("FullTypeName", attributesToIgnore))
            {
                if (attributes.ContainsKey("FullTypeName"))
                {
                    entity.FullTypeName = attributes["FullTypeName"];
                }
                else
                {
                    entity.FullTypeName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Will be executed BEFORE the upload of the file stream in order to allow 
        /// to generate a new file path.
        /// The xml reader automatically moves to the end of the current element.
        /// </summary>
        public override void ReadFileStreamReference(IStateMachineGuard entity, XmlReader reader, ImportContext context)
        {

        }

        /// <summary>
        /// Will be executed AFTER the upload of the file stream in order 
        /// to allow to take any further action.
        /// The xml reader automatically moves to the end of the current element.
        /// It is also assumed that the specified xml reader is never null and that it is on the right element.
        /// </summary>
        public override void UpdateFileStream(IStateMachineGuard entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {

        }

        /// <summary>
        /// Override full replace for references - they are already updated
        /// </summary>
        public override void UpdateReferences(IStateMachineGuard entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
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
            return ChildMergeState.Success;
        }

        /// <summary>
        /// Sets the parent of the specified entity to the value of the parent.
        /// </summary>
        public override void SetParent(IStateMachineGuard entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The link is made only for a transition type parent through "Guards". Any other
            // parent is ignored without an error.
            if (parent is ITransitionType && parentChildPropertyName == "Guards")
            {
                entity.TransitionType = (ITransitionType)parent;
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
        public override void SetUuid(IStateMachineGuard entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws on a string that is null or not a valid GUID.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the Uuid of the specified entity as a string.
        /// </summary>
        public override string GetUuid(IStateMachineGuard entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the Ouid of the specified entity to the specified value in the specified context.
        /// </summary>
        public override void SetOuid(IStateMachineGuard entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the Ouid from the specified entity.
        /// </summary>
        public override string GetOuid(IStateMachineGuard entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the Cuid of the specified entity to the specified value in the specified context.
        /// </summary>
        public override void SetCuid(IStateMachineGuard entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the Cuid from the specified entity.
        /// </summary>
        public override string GetCuid(IStateMachineGuard entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets the IsStub property of the entity, according to the value of the 'value' parameter.
        /// </summary>
        public override void SetIsStub(IStateMachineGuard entity, bool value, ImportContext context)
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
        public override bool CheckForModificationsOnTarget(IStateMachineGuard entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // For example, revision EntityVersion 2 with Version 4 means local changes since this
            // replication point, so the result is true. With no revision for the point, the result
            // is always false.
            IStateMachineGuardRevision lastRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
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
        public override bool CheckEqualityOnAttributes(IStateMachineGuard entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("ErrorDescription", attributesToIgnore))
            {
                if (attributes.ContainsKey("ErrorDescription"))
                {
                    if (entity.ErrorDescription != attributes["ErrorDescription"]) return false;
                }
                else
                {
                    // An absent ErrorDescription only matches a null value. An entity holding
                    // string.Empty counts as not equal.
                    if (entity.ErrorDescription != null) return false;
                }
            }
            if (ExecuteAttributeMerge("XmlConfiguration", attributesToIgnore))
            {
                if (attributes.ContainsKey("XmlConfiguration"))
                {
                    if (entity.XmlConfiguration != attributes["XmlConfiguration"]) return false;
                }
                else
                {
                    // An absent XmlConfiguration matches string.Empty, not null, so an entity
                    // holding null would be reported as different.
                    if (entity.XmlConfiguration != string.Empty) return false;
                }
            }
            if (ExecuteAttributeMerge("FullTypeName", attributesToIgnore))
            {
                if (attributes.ContainsKey("FullTypeName"))
                {
                    if (entity.FullTypeName != attributes["FullTypeName"]) return false;
                }
                else
                {
                    if (entity.FullTypeName != string.Empty) return false;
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
        public override ComparisionState CheckEqualityOnReferences(IStateMachineGuard entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.EqualityNotChecked;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(IStateMachineGuard entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.EqualityNotChecked;
        }

        public override bool CheckEqualityOnFileStreams(IStateMachineGuard entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> att = new Dictionary<string, string>();
            // ErrorDescription gets no default and is left out when absent. That keeps
            // UpdateAttributes taking the null branch, while the other two attributes always get
            // an entry.
            if (xmlAttributes.ContainsKey("ErrorDescription"))
            {
                att.Add("ErrorDescription", xmlAttributes["ErrorDescription"]);
            }
            if (xmlAttributes.ContainsKey("XmlConfiguration"))
            {
                att.Add("XmlConfiguration", xmlAttributes["XmlConfiguration"]);
            }
            else
            {
                att.Add("XmlConfiguration", string.Empty);
            }
            if (xmlAttributes.ContainsKey("FullTypeName"))
            {
                att.Add("FullTypeName", xmlAttributes["FullTypeName"]);
            }
            else
            {
                att.Add("FullTypeName", string.Empty);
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
            // All three attributes are plain strings taken without conversion. Any other name
            // returns false with value set to null.
            if(attributeName == "ErrorDescription")
            {
                value = attributeValue;
                return true;
            }
            if(attributeName == "XmlConfiguration")
            {
                value = attributeValue;
                return true;
            }
            if(attributeName == "FullTypeName")
            {
                value = attributeValue;
                return true;
            }
            return false;
        }

        public override long GetLastRevisionId(IStateMachineGuard entity, ImportContext context)
        {
            // This prefers the revision point of the newest stored revision, and falls back to the
            // base result when there is none.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.IStateMachineGuardRevisionPointId;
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
                // Containment query for deleted IStateMachineGuard entitites
                IList<IStateMachineGuardRevision> deletedEntities = IStateMachineGuardRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                // Each deleted revision is registered by id and revision point, with empty string
                // ids. This only runs when history is imported and conflicts are resolved by
                // dialog.
                foreach(IStateMachineGuardRevision deletedEntity in deletedEntities)
                {
                    EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(IStateMachineGuard), deletedEntity.IStateMachineGuardId, string.Empty, string.Empty, string.Empty, deletedEntity.IStateMachineGuardRevisionPointId);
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
            
            // Keep this list in step with GetAttributes, UpdateAttributes and TryGetValue.
            yield return "ErrorDescription";
            
            yield return "XmlConfiguration";
            
            yield return "FullTypeName";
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
        public override void ResetRequiredReferences(IStateMachineGuard entity, ImportContext context)
        {

        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
