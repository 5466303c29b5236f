using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Import Class for IStereoTypeAggregation
	/// </summary>
	public class StereoTypeAggregationImport : EntityImportBase<StereoTypeAggregation, ImportContext>
	{
		/// <summary>
		/// Update reference properties common mandatory/optional code
		/// </summary>
		/// <param name="entity">Current entity to modify</param>
		/// <param name="entityId">Id of the current entity</param>
		/// <param name="oldId">The old Id of the current entity</param>
		/// <param name="parentEntity">Parent entity reference</param>
		/// <param name="parentChildPropertyName">Property in parent entity</param>
		/// <param name="references">References dictionary</param>
		/// <param name="xmlReader">Xml reader</param>
		/// <param name="elementImportMode">Import mode depending whether element is created as stub or full</param>
		/// <param name="context">Import action parameters</param>
		public override RequiredReferencesState UpdateRequiredReferences(StereoTypeAggregation entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, System.Collections.Generic.Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			IStereoType parentElementStereoTypeEntity = null;
			if (references.ContainsKey("ParentElementStereoType"))
			{
				#region Initialize Reference Check Action
				// Handle missing references.
				var referenceXmiId = references["ParentElementStereoType"];
				// When the reference check fails, the method returns Success at once, so the
				// parent stereotype is neither looked up nor assigned and the entity keeps its
				// current value.
				if (!CheckReferenceIsValid(entity, entityId, oldId, referenceXmiId, parentEntity, references, context))
				{
					return RequiredReferencesState.Success;
				}
				#endregion
				#region Initialize Get Reference Action
				parentElementStereoTypeEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceXmiId, context);

				if (parentElementStereoTypeEntity == null)
				{
					//Not Available in DB, try to get it from Import Data.
					context.AddDependentUnsavedEntity(referenceXmiId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					// The referenced stereotype is not yet in the target database, so the entity
					// is registered as waiting on that XMI id and the caller gets DependencyAdded
					// instead of an entity with a missing mandatory reference.
					return RequiredReferencesState.DependencyAdded;
				}
				// The reference now resolves, so any earlier registration of this entity as
				// waiting on the same XMI id is dropped. This keeps it from being processed twice
				// once the dependency is saved.
				context.RemoveDependentUnsavedEntityIfExists(referenceXmiId, oldId, parentEntity, xmlReader);
				#endregion
			}
			// When the reference key is absent, this assigns null and clears any stereotype stored
			// before.
			entity.ParentElementStereoType = parentElementStereoTypeEntity;
			return RequiredReferencesState.Success;
		}

		/// <summary>
		/// Updates the attributes of the object with the specified values.
		/// </summary>
		/// <param name="entity">The entity to be updated.</param>
		/// <param name="attributes">The attributes of to set.</param>
		/// <param name="context">Import action parameters.</param>
		public override void UpdateAttributes(StereoTypeAggregation entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
		{
			// Update boolean properties.
			//Get list of attribut names to ignore while updating
			System.Collections.Generic.IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
			// BuildIn is only written when the merge rules do not list it among the attributes to
			// ignore for this entity.
			if (base.ExecuteAttributeMerge("BuildIn", attributesToIgnore))
			{
				if (attributes.ContainsKey("BuildIn"))
				{
					// XmlConvert accepts only "true", "false", "1" or "0" and throws
					// FormatException on any other text.
					entity.BuildIn = XmlConvert.ToBoolean(attributes["BuildIn"]);
				}
				else
				{
					// An absent attribute resets BuildIn to false rather than keeping the stored
					// value. This matches the default filled in by GetAttributes.
					entity.BuildIn = false;
				}
			}
		}

		/// <summary>
		/// Reads the revision entity stored as reference for a documentTemplate element.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="reader">The reader.</param>
		/// <param name="context">The context.</param>
		public override void ReadFileStreamReference(StereoTypeAggregation entity, XmlReader reader, ImportContext context)
		{
		}

		/// <summary>
		/// Updates the FileStream with the specified values.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="fileStreamColumnName">Name of the file stream column.</param>
		/// <param name="reader">The reader.</param>
		/// <param name="context">Import action parameters.</param>
		public override void UpdateFileStream(StereoTypeAggregation entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		/// <summary>
		/// Updates the references of the object either with the target or source rids according to the merge.
		/// </summary>
		/// <param name="entity">The entity to update.</param>
		/// <param name="oldId">The old id.</param>
		/// <param name="references">The references to be updated.</param>
		/// <param name="removeReferences">if set to <c>true</c> [remove references].</param>
		/// <param name="context">Import action parameters.</param>
		public override void UpdateReferences(StereoTypeAggregation entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		/// <summary>
		/// Merges the child element with the specified element name to the parent entity.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="entityIdentifier">Parent entity identifier.</param>
		/// <param name="xmiId">The XMI id of the child.</param>
		/// <param name="uuid">The uuid of the child.</param>
		/// <param name="ouid">The ouid of the child.</param>
		/// <param name="cuid">The cuid of the child.</param>
		/// <param name="context">Import action parameters.</param>
		/// <param name="parentImportMode">Determines whether the parent is created as stub or full element.</param>
		/// <exception cref="ImportException">Child entity must provide a type name.</exception>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Children from other namespaces are not entity elements and are reported as not found
			// without being read.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.ChildNotFound;
			}

			var type = GetEntityTypeName(xmlReader);

			if (type == null)
			{
				// An entity-namespace child without a type name cannot be dispatched, so the
				// import stops here.
				throw new ImportException("Child entity must provide a type name.");
			}




			// This type has no child collections, so every child is reported as not found.
			return ChildMergeState.ChildNotFound;

		}

		/// <summary>
		/// Sets the parent reference for a newly created entity
		/// </summary>
		/// <param name="entity">The entity to modify</param>
		/// <param name="parent">The parent to set</param>
		/// <param name="parentChildPropertyName">The name of the collection property in the parent entity</param>
		/// <param name="context">Import action parameters</param>
		public override void SetParent(StereoTypeAggregation entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// The parent link is set only when this entity arrives through the stereotype's
			// ParentElementStereoTypeAggregations collection. It is stored as
			// ChildElementStereoType, while ParentElementStereoType comes from the reference
			// attribute.
			if (parent is IStereoType && parentChildPropertyName == "ParentElementStereoTypeAggregations")
			{
				entity.ChildElementStereoType = (IStereoType)parent;
			}
		}

		/// <summary>
		/// Supports the old identifier handling.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>Returns if the old id handing is supported.</returns>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Updates the UID of the entity.
		/// </summary>
		/// <param name="entity">The entity whose uuid shall be set.</param>
		/// <param name="uuid">The uuid to set.</param>
		/// <param name="context">Import action parameters.</param>
		public override void SetUuid(StereoTypeAggregation entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws FormatException for text that is not a GUID, so malformed
			// identifiers abort the import.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		/// <summary>
		/// Gets the UUID.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public override string GetUuid(StereoTypeAggregation entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Updates the OUID of the entity.
		/// </summary>
		/// <param name="entity">The entity whose uuid shall be set.</param>
		/// <param name="ouid">The ouid to set.</param>
		/// <param name="context">Import action parameters.</param>
		public override void SetOuid(StereoTypeAggregation entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		/// <summary>
		/// Gets the OUID.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public override string GetOuid(StereoTypeAggregation entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Updates the CUID of the entity.
		/// </summary>
		/// <param name="entity">The entity whose uuid shall be set.</param>
		/// <param name="cuid">The cuid to set.</param>
		/// <param name="context">Import action parameters.</param>
		public override void SetCuid(StereoTypeAggregation entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		/// <summary>
		/// Gets the CUID.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public override string GetCuid(StereoTypeAggregation entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Updates the is stub.
		/// </summary>
		/// <param name="entity">The entity whose state stub shall be set.</param>
		/// <param name="value">if set to <c>true</c> [value].</param>
		/// <param name="context">Import action parameters.</param>
		public override void SetIsStub(StereoTypeAggregation entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		/// <summary>
		/// Determines whether the specified local name is part of the xmi child element.
		/// </summary>
		/// <param name="localName">Local name of the element.</param>
		/// <param name="context">The context.</param>
		/// <returns>
		///   <c>true</c> if the element is a xmi child element; otherwise, <c>false</c>.
		/// </returns>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}

		/// <summary>
		/// Checks defaults :
		/// 			 if target and source versions (with counters to detect concurrent 2x chang):
		/// 				Source version -1 == target version -> update
		/// 				else
		/// 					 if target changes == import changes  ->  update (dest= src)
		/// 						else
		/// 							throw ConcurrentChangesException
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <param name="mergeReplicationPoint">The merge replication point.</param>
		/// <returns>
		/// returns if targetproject also has changes.
		/// </returns>
		public override bool CheckForModificationsOnTarget(StereoTypeAggregation entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			var lastTargetRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// A target revision older than the current entity version means the entity changed
			// after the merge replication point. Without a revision for that point, no target
			// change is reported.
			if (lastTargetRevision != null && lastTargetRevision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks the equality on attributes.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="attributes">The attributes.</param>
		/// <param name="context">The context.</param>
		/// <returns>
		/// Returns if attributes are equal.
		/// </returns>
		public override bool CheckEqualityOnAttributes(StereoTypeAggregation entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
		{
			// Check boolean equality.
			//Get list of attribut names to ignore while updating
			System.Collections.Generic.IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
			if (base.ExecuteAttributeMerge("BuildIn", attributesToIgnore))
			{
				if (attributes.ContainsKey("BuildIn"))
				{
					if (entity.BuildIn != XmlConvert.ToBoolean(attributes["BuildIn"]))
					{
						return false;
					}
				}
				else if (entity.BuildIn != false)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Checks the equality on references.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="references">The references.</param>
		/// <param name="context">Import action parameters.</param>
		/// <returns>Returns the comparision state.</returns>
		public override ComparisionState CheckEqualityOnReferences(StereoTypeAggregation entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("ParentElementStereoType"))
			{
				#region is also a mandatory reference, so compare it in detail

				// The key is present but nothing is stored, so the two sides differ regardless of
				// the incoming id.
				if (entity.ParentElementStereoType == null)
				{
					return ComparisionState.Different;
				}
				var referenceXmiId = references["ParentElementStereoType"];
				// A null XMI id under a present key skips the identity check, so only a null
				// stored parent counts as a difference in that case.
				if (referenceXmiId != null)
				{
					var parentElementStereoTypeDBEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceXmiId, context);

					// An unresolved XMI id yields NotDependenciesFound rather than Different, so
					// the caller can tell a missing dependency apart from a real mismatch.
					if (parentElementStereoTypeDBEntity == null)
					{
						// This is an imported element (not yet available in target project database) and thus it cannot be equal
						return ComparisionState.NotDependenciesFound;
					}
					// Equality is decided by database id. The stored parent must be the same row
					// that the incoming XMI id maps to in the target project.
					if (entity.ParentElementStereoType.Id != parentElementStereoTypeDBEntity.Id) // Different elements, so no equality!
					{
						return ComparisionState.Different;
					}
				}
				#endregion
			}
			else if (entity.ParentElementStereoType != null)
			{
				// No reference allowed and entity has a reference in database, so this is different!
				return ComparisionState.Different;
			}
			return ComparisionState.Equal;
		}

		/// <summary>
		/// Performs the preliminary FileStream check.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="reader">The reader.</param>
		/// <param name="context">Import action parameters.</param>
		/// <returns>Returns the comparision state.</returns>
		public override ComparisionState PerformPreliminaryFileStreamCheck(StereoTypeAggregation entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		/// <summary>
		/// Checks the equality on FileStream.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="fileStreamColumnName">Name of the FileStream column.</param>
		/// <param name="reader">The XmlReader to read the FileStream in the import file.</param>
		/// <param name="context">Import action parameters.</param>
		/// <returns>
		/// Returns if attributes are equal.
		/// </returns>
		public override bool CheckEqualityOnFileStreams(StereoTypeAggregation entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Gets the values stored as attributes mapped to the property names in backend.
		/// </summary>
		/// <param name="xmlAttributes">The attributes dictionary.</param>
		/// <param name="context">Import action parameters.</param>
		/// <returns>Returns all values from XML as dictionary (propertyname-xmlvalue).</returns>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			var result = new System.Collections.Generic.Dictionary<string, string>();

			// Get boolean values.
			if (xmlAttributes.ContainsKey("BuildIn"))
			{
				result.Add("BuildIn", xmlAttributes["BuildIn"]);
			}
			else
			{
				// Filling in the default keeps the attribute dictionary complete, so comparisons
				// and updates see BuildIn as false when the file omits it.
				result.Add("BuildIn", XmlConvert.ToString(false));
			}
			return result;
		}

		/// <summary>
		/// Gets the references (FK) mapped to the property names in backend.
		/// </summary>
		/// <param name="xmlReferences">The XML references.</param>
		/// <param name="context">Import action parameters.</param>
		/// <returns>Returns all references from XML as dictionary (propertyname-xmivalue).</returns>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var result = new System.Collections.Generic.Dictionary<string, string>();

			// Set reference ids and names to import.
			if (xmlReferences.ContainsKey("ParentElementStereoType"))
			{
				result.Add("ParentElementStereoType", xmlReferences["ParentElementStereoType"]);
			}
			return result;
		}

		/// <summary>
		/// Reads the child entities of an entity.
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">Import action parameters.</param>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		/// <summary>
		/// Removes the children of an entity.
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">Import action parameters.</param>
		/// <param name="replicationPoint"><see cref="ReplicationPointInformation"/></param>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		/// <summary>
		/// Tries the get value.
		/// </summary>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="attributeValue">The attribute value.</param>
		/// <param name="context">Import action parameters.</param>
		/// <param name="value">The out go value.</param>
		/// <returns>returns if value could be converted to the corresponding type.</returns>
		/// <exception cref="System.ArgumentNullException">attributeValue.</exception>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			if (attributeName == "BuildIn")
			{
				// Throws for values that are not valid XML booleans rather than returning false,
				// so a true result means only that the name was recognised.
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the revision count last saved on the entity
		/// </summary>
		/// <param name="entity">The entity for which the revision count is of interest</param>
		/// <param name="context">Import action parameters.</param>
		/// <returns>Returns the last revision count</returns>
		public override long GetLastRevisionId(StereoTypeAggregation entity, ImportContext context)
		{
			var lastStereoTypeAggregationRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastStereoTypeAggregationRevision != null)
			{
				// The revision point id of the newest revision is returned. Entities without
				// revisions fall back to the base class value.
				return lastStereoTypeAggregationRevision.StereoTypeAggregationRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Initializes additional data prior to import - e.g. attached FileStreams.
		/// </summary>
		/// <param name="context">Import action parameters.</param>
		public override void Initialize(ImportContextBase context)
		{
			// Source-side deletions are collected only for non-normalized imports in Normal
			// conflict resolution. Other modes leave the entities that were deleted in the source
			// untouched.
			if (context.Configuration.ImportMode != ImportMode.NormalizedImport &&
				context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Normal)
			{
				// delete those entities from the database, that have been deleted in the source
				var deletedEntities = StereoTypeAggregationRevisionExtension.GetDeletedEntities((StereoTypeAggregation)null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var deletedEntity in deletedEntities)
				{
					// Deleted entries carry only the database id and the revision point id. The
					// three empty strings stand for identifiers that are not known for deleted
					// rows.
					var deletedEntityIdentifier = new EntityRevisionImportIdentifier(typeof(StereoTypeAggregation),
						deletedEntity.StereoTypeAggregationId,
						string.Empty, string.Empty, string.Empty,
						deletedEntity.StereoTypeAggregationRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
				}
			}
		}

		/// <summary>
		/// Gets the names of the reference properties.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			yield return "ParentElementStereoType";
		}

		/// <summary>
		/// Gets the names of the attribute properties.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "BuildIn";
		}

		/// <summary>
		/// Gets the names of single child collection properties.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			var result = new List<string>();
			return result;
		}

		/// <summary>
		/// Resets the required references.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">Import action parameters.</param>
		public override void ResetRequiredReferences(StereoTypeAggregation entity, ImportContext context)
		{
			// Only the mandatory parent stereotype reference is cleared. The parent link set in
			// SetParent stays in place.
			entity.ParentElementStereoType = null;
		}

		/// <summary>
		/// Post processing if required attribute do not exist in the previous version of the import file.
		/// </summary>
		/// <param name="attributes">The attributes.</param>
		/// <param name="context">The context.</param>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		/// <summary>
		/// Gets the references identifier
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">Import action parameters.</param>
		/// <returns>
		/// Returns reference of the entity
		/// </returns>
		public override string GetDevianceEntityIdentifier(StereoTypeAggregation entity, ImportContext context)
		{
			// Without a parent stereotype, the entity has no identifier to report and an empty
			// string is returned.
			if (entity.ParentElementStereoType == null)
			{
				return string.Empty;
			}
			// Guid.ToString gives the lowercase hyphenated "D" format, for example
			// "0f8fad5b-d9cb-469f-a165-70867728950e".
			return entity.ParentElementStereoType.Uuid.ToString();
		}
	}
}
