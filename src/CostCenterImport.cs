namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;

	/// <summary>
	/// The import for the 'CostCenter' entity.
	/// </summary>
	public class CostCenterImport : EntityImportBase<CostCenter, ImportContext>
	{
		/// <summary>
		/// Updates required references.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="entityId">The generated id.</param>
		/// <param name="oldId">The old id.</param>
		/// <param name="parentEntity">The parent entity <see cref="EntityIdentifier"/>.</param>
		/// <param name="parentChildPropertyName">The name of the collection/property in the children of the parent object. We need this to set the correct child order when no element sorter is active.</param>
		/// <param name="references">The xml references.</param>
		/// <param name="xmlReader">The xml reader.</param>
		/// <param name="elementImportMode">The import mode of the element. Can be either SizedReferenceImport, ForwardReferenceImport or RegularImport.</param>
		/// <param name="context">The context.</param>
		/// <returns>The state of the required references for the RequiredReferences-List.</returns>
		public override RequiredReferencesState UpdateRequiredReferences(CostCenter entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
		    // Any state from the shared element import other than AllReferencesImported is
		    // collapsed to ReferencesMissing. A caller never sees any other state from this
		    // override.
		    RequiredReferencesState resultOfIElementUpdateRequiredReferences = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);

		    if (resultOfIElementUpdateRequiredReferences == RequiredReferencesState.AllReferencesImported)
		    {
		        return RequiredReferencesState.AllReferencesImported;
		    }
		    else
		    {
		        return RequiredReferencesState.ReferencesMissing;
		    }
		}

		/// <summary>
		/// Updates the attributes.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="attributes">The xml attributes.</param>
		/// <param name="context">The context.</param>
		public override void UpdateAttributes(CostCenter entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The shared element attributes are merged first. The entity's own three attributes
			// follow and may overwrite any same-named value.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

			// Attributes in this list are left untouched on update, so a value stored on the
			// target survives the merge.
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

			// A missing attribute resets the property to its default (false, false, null) instead
			// of keeping the stored value. The export leaves out default values, so absence means
			// default.
			if (ExecuteAttributeMerge("AssignUsersAutomatically", attributesToIgnore))
			{
				if (attributes.ContainsKey("AssignUsersAutomatically"))
				{
					entity.AssignUsersAutomatically = XmlConvert.ToBoolean(attributes["AssignUsersAutomatically"]);
				}
				else
				{
					entity.AssignUsersAutomatically = false;
				}
			}
			if (ExecuteAttributeMerge("IsDisabled", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsDisabled"))
				{
					entity.IsDisabled = XmlConvert.ToBoolean(attributes["IsDisabled"]);
				}
				else
				{
					entity.IsDisabled = false;
				}
			}
			if (ExecuteAttributeMerge("ShortName", attributesToIgnore))
			{
				if (attributes.ContainsKey("ShortName"))
				{
					entity.ShortName = attributes["ShortName"];
				}
				else
				{
					entity.ShortName = null;
				}
			}

		}

		/// <summary>
		/// Reads the file stream references.
		/// </summary>
		/// <param name="entity">the entity to import.</param>
		/// <param name="reader">The xml reader.</param>
		/// <param name="context">The context.</param>
		public override void ReadFileStreamReference(CostCenter entity, XmlReader reader, ImportContext context)
		{
			 context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);

		}

		/// <summary>
		/// Updates the file stream.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="fileStreamColumnName">The column name of the file stream property.</param>
		/// <param name="reader">The reader.</param>
		/// <param name="context">The context.</param>
		public override void UpdateFileStream(CostCenter entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);

		}

		/// <summary>
		/// Updates the references.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="oldId">The old entity id. Required for self references</param>
		/// <param name="references">The dictionary containing the XMI references.</param>
		/// <param name="removeReferences">Flag indicating whether unaccounted-for references should be removed.</param>
		/// <param name="context">The context.</param>
		public override void UpdateReferences(CostCenter entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
				context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

		}

		/// <summary>
		/// Merges an xml child element into the given entity instance.
		/// </summary>
		/// <param name="xmlReader">The xml reader.</param>
		/// <param name="entityIdentifier">The entity identifier of the parent instance.</param>
		/// <param name="xmiId">The xmi Id of the entity to import.</param>
		/// <param name="uuid">The uuid of the entity to import.</param>
		/// <param name="ouid">The ouid of the entity to import.</param>
		/// <param name="cuid">The cuid of the entity to be imported.</param>
		/// <param name="context">The context.</param>
		/// <param name="parentImportMode">Determins which import mode was used for the parent element.</param>
		/// <returns>Returns the state of the child merge.</returns>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
		    // The shared element import decides first. A child it reports as already existing or
		    // forward-referenced is not processed again here.
		    ChildMergeState resultChildMerge = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
		    if (resultChildMerge == ChildMergeState.EntityNotNewImported || resultChildMerge == ChildMergeState.ForwardReferenced)
		    {
		        return resultChildMerge;
		    }

		    // Child elements from foreign namespaces are not entity collections. They are reported
		    // as new without being merged.
		    if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
		    {
		        return ChildMergeState.EntityWasNew;
		    }

		    var entityTypeName = GetEntityTypeName(xmlReader);
		    if (entityTypeName == null)
		    {
		        throw new ImportException("Child entity must provide a type name.");
		    }

		    switch (xmlReader.LocalName)
		    {
		        case "CostCenterResources":
		        {
		            EntityImportIdentifier collectionCountEntityIdentifier = null;
		            // In Snag mode the collection-level merge is skipped, and
		            // collectionCountEntityIdentifier stays null when passed on to
		            // MergeOrCreateEntity.
		            if (context.Configuration.ImportMode != ImportMode.Snag)
		            {
		                MergeChildCollection(xmlReader, entityIdentifier, "CostCenterResources", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref collectionCountEntityIdentifier);
		            }

		            return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "CostCenterResources", collectionCountEntityIdentifier, context, parentImportMode);
		        }
		        case "CostCenterWorkingTimes":
		        {
		            EntityImportIdentifier collectionCountEntityIdentifier = null;
		            if (context.Configuration.ImportMode != ImportMode.Snag)
		            {
		                MergeChildCollection(xmlReader, entityIdentifier, "CostCenterWorkingTimes", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref collectionCountEntityIdentifier);
		            }

		            return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "CostCenterWorkingTimes", collectionCountEntityIdentifier, context, parentImportMode);
		        }
		    }

		    return ChildMergeState.EntityWasNew;
		}

		/// <summary>
		/// Sets the parent.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="parentChildPropertyName">The name of the collection/property in the children of the parent object. We need this to set the correct child order when no element sorter is active.</param>
		/// <param name="context">The context.</param>
		public override void SetParent(CostCenter entity, object parent, string parentChildPropertyName, ImportContext context)
		{
				context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);

		}

		/// <summary>
		/// Indicates whether the given entity type supports unique identifiers, as well as whether the current import context can use them.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>A flag indicating whether unique identifiers are supported.</returns>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		/// <param name="entity">The entity to import.</param>
		/// <param name="uuid">The UUID (universal unique ID).</param>
		/// <param name="context">The context.</param>
		public override void SetUuid(CostCenter entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		/// <summary>
		/// Gets the unique identifier of the entity.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="context">The context.</param>
		/// <returns>Returns the uniqie identifier.</returns>
		public override string GetUuid(CostCenter entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		/// <param name="entity">The entity to import.</param>
		/// <param name="ouid">The Object Unique IDentifier.</param>
		/// <param name="context">The context.</param>
		public override void SetOuid(CostCenter entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		/// <summary>
		/// Gets the object-unique identifier of the entity.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="context">The context.</param>
		/// <returns>Returns the object-unique identifier.</returns>
		public override string GetOuid(CostCenter entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Sets the content-unique identifier of the specified entity instance.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="cuid">The content-unique identifier.</param>
		/// <param name="context">The context.</param>
		public override void SetCuid(CostCenter entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		/// <summary>
		/// Gets the content-unique identifier of the specified entity instance.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="context">The context.</param>
		/// <returns>The content-unique identifier.</returns>
		public override string GetCuid(CostCenter entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		/// <param name="entity">The entity to import.</param>
		/// <param name="value">The IsStub value.</param>
		/// <param name="context">The context.</param>
		public override void SetIsStub(CostCenter entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		/// <summary>
		/// Indicates whether the localName is a XMI child element. This method is used to determine whether the child element is a child of the current entity even if the child collection doesn't exist (or not yet exists)
		/// on the parent.
		/// </summary>
		/// <param name="localName">The local name of the element.</param>
		/// <param name="context">The context.</param>
		/// <returns>The state whether the local name is a child element.</returns>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// The shared element children take priority. Only names it does not claim are checked
			// against this entity's two collections.
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
			     return true;
			}

			var isChild = false;

			switch (localName)
			{
				case "CostCenterResources":
				isChild = true;
				break;
				case "CostCenterWorkingTimes":
				isChild = true;
				break;
			}

			return isChild;
		}

		/// <summary>
		/// Checks whether the current entity instance was modified on target.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="context">The context.</param>
		/// <param name="mergeReplicationPoint">The revision replication point of the last merge.</param>
		/// <returns>True if the entity was modified on target; false otherwise.</returns>
		public override bool CheckForModificationsOnTarget(CostCenter entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
		    // A revision recorded at the last merge's replication point with a lower version than
		    // the current entity means the target changed since that merge. When no revision
		    // exists at that point, the entity is not treated as modified.
		    CostCenterRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession,mergeReplicationPoint.Id);
		    if (revision != null && revision.EntityVersion < entity.Version)
		    {
		        return true;
		    }

			return false;
		}

		/// <summary>
		/// Checks whether the entity instance's attributes equal the xml attributes.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="attributes">The xml attributes.</param>
		/// <param name="context">The context.</param>
		/// <returns>A flag indicating whether the attributes are equal.</returns>
		public override bool CheckEqualityOnAttributes(CostCenter entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// This must mirror UpdateAttributes, including its defaults. A missing attribute
			// counts as equal only when the stored value is false or null. For example, no
			// ShortName attribute with ShortName "A" stored yields false.
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("AssignUsersAutomatically", attributesToIgnore))
			{
				if (attributes.ContainsKey("AssignUsersAutomatically"))
				{
					if (entity.AssignUsersAutomatically != XmlConvert.ToBoolean(attributes["AssignUsersAutomatically"]))
					{
						return false;
					}
				}
				else if (entity.AssignUsersAutomatically == true)
				{
					return false;
				}
			}

			if (ExecuteAttributeMerge("IsDisabled", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsDisabled"))
				{
					if (entity.IsDisabled != XmlConvert.ToBoolean(attributes["IsDisabled"]))
					{
						return false;
					}
				}
				else if (entity.IsDisabled == true)
				{
					return false;
				}
			}

			if (ExecuteAttributeMerge("ShortName", attributesToIgnore))
			{
				if (attributes.ContainsKey("ShortName"))
				{
					if (entity.ShortName != attributes["ShortName"])
					{
						return false;
					}
				}
				else if (entity.ShortName != null)
				{
					return false;
				}
			}

		    // The shared element attributes are compared after this entity's own attributes, so a
		    // mismatch in this entity's attributes returns without calling the shared element
		    // import.
		    if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
		    {
		        return false;
		    }
			return true;
		}

		/// <summary>
		/// Checks whether the entity instance's references equal the xml references.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="references">The xml references.</param>
		/// <param name="context">The context.</param>
		/// <returns>The state whether the entity equals.</returns>
		public override ComparisionState CheckEqualityOnReferences(CostCenter entity, Dictionary<string, string> references, ImportContext context)
		{
		    ComparisionState resultOfIelementCheckEqualityReferences = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);

		    if (resultOfIelementCheckEqualityReferences != ComparisionState.Equal)
		    {
		        return resultOfIelementCheckEqualityReferences;
		    }
		        return ComparisionState.Equal;

		}

		/// <summary>
		/// Performs a preliminary file stream check.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="reader">The xml reader.</param>
		/// <param name="context">The context.</param>
		/// <returns>The state of the preliminary file stream check.</returns>
		public override ComparisionState PerformPreliminaryFileStreamCheck(CostCenter entity, XmlReader reader, ImportContext context)
		{
			ComparisionState resultOfPerformPreliminaryFileStreamCheck = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);

			if (resultOfPerformPreliminaryFileStreamCheck != ComparisionState.Equal)
			{
				return resultOfPerformPreliminaryFileStreamCheck;
			}
			return ComparisionState.Equal;
		}

		/// <summary>
		/// Checks whether the entity instance's file streams equal the xml stream stream ids.
		/// </summary>
		/// <param name="entity">The entity to import.</param>
		/// <param name="fileStreamColumnName">The column name of the file stream to check equality for.</param>
		/// <param name="reader">The xml reader.</param>
		/// <param name="context">The context.</param>
		/// <returns>A flag indicating whether the entity's file streams equal the xml file stream ids.</returns>
		public override bool CheckEqualityOnFileStreams(CostCenter entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		    if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
		    {
		        return false;
		    }

		    return true;
		}

		/// <summary>
		/// Gets the attributes.
		/// </summary>
		/// <param name="xmlAttributes">The xml attributes.</param>
		/// <param name="context">The context.</param>
		/// <returns>A dictionary with the attribute names as key and the attribute value as value.</returns>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// Default values are filled in for absent boolean attributes so that comparisons see
			// explicit values. ShortName gets no default because its default is null. Add throws
			// if the shared element import already returned one of these keys.
			Dictionary<string, string> result = new Dictionary<string, string>();

			foreach (KeyValuePair<string, string> kvp in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				result.Add(kvp.Key, kvp.Value);
			}

			if (xmlAttributes.ContainsKey("AssignUsersAutomatically"))
			{
				result.Add("AssignUsersAutomatically", xmlAttributes["AssignUsersAutomatically"]);
			}
			else
			{
				result.Add("AssignUsersAutomatically", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("IsDisabled"))
			{
				result.Add("IsDisabled", xmlAttributes["IsDisabled"]);
			}
			else
			{
				result.Add("IsDisabled", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("ShortName"))
			{
				result.Add("ShortName", xmlAttributes["ShortName"]);
			}
			return result;
		}

		/// <summary>
		/// Gets the references.
		/// </summary>
		/// <param name="xmlReferences">The xml references.</param>
		/// <param name="context">The context.</param>
		/// <returns>A dictionary with the entity property names as keys and the entity property XMI identifiers as values.</returns>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();

			foreach (KeyValuePair<string, string> kvp in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				result.Add(kvp.Key, kvp.Value);
			}

			return result;
		}

		/// <summary>
		/// Reads the child entities and adds them to the import information.
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier of the parent instance.</param>
		/// <param name="context">The context.</param>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
				context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);

			ReadCostCenterResourcesChild(entityIdentifier, context);
			ReadCostCenterWorkingTimesChild(entityIdentifier, context);
		}

		/// <summary>
		/// Removes all children of the specified entity from the database.
		/// </summary>
		/// <param name="entityIdentifier">The identifier of the entity whose children should be deleted.</param>
		/// <param name="context">The context.</param>
		/// <param name="replicationPoint">The replication point of the merge.</param>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			 // Both own collections are cleared with the replication point before the shared
			 // element children are removed.
			 RemoveChildrenFromCollection("CostCenterResources", entityIdentifier, context, replicationPoint);
			 RemoveChildrenFromCollection("CostCenterWorkingTimes", entityIdentifier, context, replicationPoint);

			 context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Tries to get a native value from an attribute value.
		/// </summary>
		/// <param name="attributeName">The attribute name.</param>
		/// <param name="attributeValue">The attribute value.</param>
		/// <param name="context">The context.</param>
		/// <param name="value">Contains the native value.</param>
		/// <returns>The state whether it was possible to convert the attribute.</returns>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// Only this entity's three attributes are converted here; any other name goes to the
			// shared element import. XmlConvert.ToBoolean throws a FormatException on text other
			// than true/false/1/0.
			value = null;

		    if (attributeName == "AssignUsersAutomatically")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
		    if (attributeName == "IsDisabled")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
		    if (attributeName == "ShortName")
			{
				value = attributeValue;
				return true;
			}

		    if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
		    {
		        return true;
		    }
		    
		    return false;
		}


		/// <summary>
	    /// Gets the last revision point id of the specified Entity.
	    /// </summary>
	    /// <param name="entity">the entity to get the revision id for.</param>
	    /// <param name="context">the context.</param>
	    /// <returns>The revision id.</returns>
	    public override long GetLastRevisionId(CostCenter entity, ImportContext context)
	    {
	        // When the entity has no revision, the base class supplies the id.
	        CostCenterRevision revision = entity.GetLastRevision(context.NHibernateSession);
		    if (revision != null)
		    {
		        return revision.CostCenterRevisionPointId;
		    }
		    return base.GetLastRevisionId(entity, context);
	    
	    }

		/// <summary>
		/// Initializes the specified import context.
		/// </summary>
		/// <param name="context">The import context.</param>
		public override void Initialize(ImportContextBase context)
		{
		    // The deleted revisions are recorded up front only when the conflict mode keeps
		    // storage and not in Snag mode, so that incoming elements matching locally deleted
		    // cost centers can be detected as conflicts.
		    if (context.Configuration.ImportMode != ImportMode.Snag &&
		        context.Configuration.ConflictResolutionMode == ConflictResolutionMode.TakeStorage)
		    {
		        foreach (CostCenterRevision revision in CostCenterRevisionExtension.GetDeletedEntities((CostCenter)null, context.NHibernateSession, context.TargetProjectUuid))
		        {
		            // A deleted revision carries no unique identifiers, so uuid, ouid and cuid are
		            // empty. The entity is identified by its id and revision point only.
		            EntityRevisionImportIdentifier revisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(CostCenter), revision.CostCenterId, string.Empty, string.Empty, string.Empty, revision.CostCenterRevisionPointId);
		            context.ImportInformation.AddDeletedEntity(revisionImportIdentifier);
		        }
		    }
		}

		
		/// <summary>
		/// Gets the reference names.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>The reference names.</returns>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (string name in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return name;
			}
		}

		/// <summary>
		/// Gets the attribute names.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>The attribute names.</returns>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
				// This entity's own attribute names are yielded before the shared element names.
				yield return "AssignUsersAutomatically";
				yield return "IsDisabled";
				yield return "ShortName";

				foreach (string name in context.IElementImportInstance.GetAttributeNames(context))
				{
					yield return name;
				}
		}

		/// <summary>
		/// Gets the single child collection names.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>The single child collection names.</returns>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (string name in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return name;
			}
		}

		/// <summary>
		/// This method overwrites the required references on the given entity. This is usually done with the dummy entities.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		public override void ResetRequiredReferences(CostCenter entity, ImportContext context)
		{
				context.IElementImportInstance.ResetRequiredReferences(entity, context);

		}

		/// <summary>
		/// Ensures that all required import attributes exist on the xml element.
		/// </summary>
		/// <param name="attributes">The dictionary of xml attributes obtained from the export file.</param>
		/// <param name="context">The import context.</param>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		/// <summary>
		/// Handles the child imports of the "CostCenterResources" child element.
		/// This method is called when a child of the "CostCenterResources" child element is to be imported.
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier of the parent instance.</param>
		/// <param name="context">The context.</param>
		private void ReadCostCenterResourcesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// The predicate accepts every child, so all current resources are registered as
			// existing children for the later merge.
			CostCenter entity = EntityManager.Load<CostCenter>(entityIdentifier.Id, context);

			Func<CostCenterResource, bool> predicate = 
			delegate(CostCenterResource childEntityInstance)
			{
				return true;
			};

			IEnumerable<CostCenterResource> collection = entity.CostCenterResources.Where(predicate);
			foreach (CostCenterResource childEntityInstance in collection)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "CostCenterResources", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.CostCenterResourceImportInstance.GetUuid(childEntityInstance, context), context.CostCenterResourceImportInstance.GetOuid(childEntityInstance, context), context.CostCenterResourceImportInstance.GetCuid(childEntityInstance, context), context.CostCenterResourceImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}


		/// <summary>
		/// Handles the child imports of the "CostCenterWorkingTimes" child element.
		/// This method is called when a child of the "CostCenterWorkingTimes" child element is to be imported.
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier of the parent instance.</param>
		/// <param name="context">The context.</param>
		private void ReadCostCenterWorkingTimesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// The predicate accepts every child, so all current working times are registered as
			// existing children for the later merge.
			CostCenter entity = EntityManager.Load<CostCenter>(entityIdentifier.Id, context);

			Func<CostCenterWorkingTime, bool> predicate = 
			delegate(CostCenterWorkingTime childEntityInstance)
			{
				return true;
			};

			IEnumerable<CostCenterWorkingTime> collection = entity.CostCenterWorkingTimes.Where(predicate);
			foreach (CostCenterWorkingTime childEntityInstance in collection)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "CostCenterWorkingTimes", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.CostCenterWorkingTimeImportInstance.GetUuid(childEntityInstance, context), context.CostCenterWorkingTimeImportInstance.GetOuid(childEntityInstance, context), context.CostCenterWorkingTimeImportInstance.GetCuid(childEntityInstance, context), context.CostCenterWorkingTimeImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}
	}
}
