namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

	/// <summary>
	/// Import/Export-Handling for ExtensionSchema.
	/// </summary>
	public class ExtensionSchemaImport : EntityImportBase<ExtensionSchema, ImportContext>
	{
		/// <summary>
		/// Updates unmapped legacy references of an ExtensionSchema from an XML-representation.
		/// </summary>
		/// <param name="entity">ExtensionSchema to be updated.</param>
		/// <param name="entityId">Id of the entity to be updated.</param>
		/// <param name="oldId">Old Id of the entity to be updated.</param>
		/// <param name="parentEntity">Parent entity.</param>
		/// <param name="parentChildPropertyName">Name of parent's child property that points to the entity.</param>
		/// <param name="references">Dictionary of unmapped references.</param>
		/// <param name="xmlReader">XmlReader positioned on the root element of the Entity that has to be imported.</param>
		/// <param name="elementImportMode">Import mode of ExtensionSchema to be updated.</param>
		/// <param name="context">Current import context.</param>
		/// <returns>Flag specifying if more update runs are required.</returns>
		public override RequiredReferencesState UpdateRequiredReferences(ExtensionSchema entity, Object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Only the shared element handler's result counts here. Any state other than resolved,
			// from that handler, is reported as missing, so the caller schedules another update
			// run.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.RequiredReferencesResolved) return RequiredReferencesState.RequiredReferencesResolved;

			return RequiredReferencesState.RequiredReferencesMissing;
		}

		/// <summary>
		/// Updates attributes of an ExtensionSchema from an XML-representation.
		/// </summary>
		/// <param name="entity">ExtensionSchema to be updated.</param>
		/// <param name="attributes">Dictionary of attributes with the attribute name as dictionary key.</param>
		/// <param name="context">Current import context.</param>
		public override void UpdateAttributes(ExtensionSchema entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The shared element data is written first, then this type's own attributes. If the
			// shared handler set one of the three names below, the value here overwrites it.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
			// Attributes listed in this set are left untouched. This lets configured fields keep
			// their stored values across an import.
			var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			// An absent EntityOrWrapperType is stored as an empty string, while Schema and
			// Description fall back to null. CheckEqualityOnAttributes and GetAttributes use the
			// same defaults, so an unchanged record compares as equal.
			if (ExecuteAttributeMerge("EntityOrWrapperType", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("EntityOrWrapperType"))
				{
					entity.EntityOrWrapperType = attributes["EntityOrWrapperType"];
				}
				else
				{
					// Empty string, not null, matches the default that GetAttributes writes when
					// the XML has no such attribute.
					entity.EntityOrWrapperType = String.Empty;
				}
			}

			if (ExecuteAttributeMerge("Schema", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Schema"))
				{
					entity.Schema = attributes["Schema"];
				}
				else
				{
					// A missing Schema clears the stored value instead of keeping it, so the
					// entity mirrors the file exactly.
					entity.Schema = null;
				}
			}

			if (ExecuteAttributeMerge("Description", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Description"))
				{
					entity.Description = attributes["Description"];
				}
				else
				{
					// A missing Description clears the stored value, in the same way as Schema.
					entity.Description = null;
				}
			}

		}

		/// <summary>
		/// Reads the xml-representation of the character data of a file stream column (without reader-based approach provided).
		/// </summary>
		/// <param name="entity">File stream column belongs to (e.g. Media). </param>
		/// <param name="reader">XmlReader positioned on the root element of the Entity that has to be imported.</param>
		/// <param name="context">Current import context.</param>
		public override void ReadFileStreamReference(ExtensionSchema entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		/// <summary>
		/// Updates a file stream column provided as character string.
		/// </summary>
		/// <param name="entity">Entity file stream belongs to (e.g. Media). </param>
		/// <param name="fileStreamColumnName">Name of a column which represents a file stream.</param>
		/// <param name="reader">XmlReader positioned on the root element of the Entity that has to be imported.</param>
		/// <param name="context">Current import context.</param>
		public override void UpdateFileStream(ExtensionSchema entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		/// <summary>
		/// Updates resolvable references of an ExtensionSchema from an XML-representation.
		/// </summary>
		/// <param name="entity">ExtensionSchema to be updated.</param>
		/// <param name="oldId">Old identifier of the entity to be updated.</param>
		/// <param name="references">Dictionary of references.</param>
		/// <param name="removeReferences">Flag specifying if references should be removed.</param>
		/// <param name="context">Current import context.</param>
		public override void UpdateReferences(ExtensionSchema entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			// Shared references are resolved before the stereotype reference, as in every other
			// method of this class.
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
			// Each key case has its own result. A present key holding a null id changes nothing. A
			// present id that cannot be mapped yet is recorded as a missing reference. An absent
			// key clears the stereotype only when removeReferences is set.
			if (references.ContainsKey("ContextStereoType"))
			{
				var id = references["ContextStereoType"];
				if (id != null)
				{
					// The XML holds the exporting system's id. It has to be mapped to the entity
					// created or matched during this import.
					var tmpContextStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(id, context);
					if (tmpContextStereoType != null)
					{
						entity.ContextStereoType = tmpContextStereoType;
					}
					else
					{
						// The stereotype may not be imported yet. Registering it lets a later pass
						// set ContextStereoType once the target exists, and the current value
						// stays as it is until then.
						context.AddMissingReferenceAttribute(id, entity, oldId, "ContextStereoType");
					}
				}
			}
			else
			{
				if (removeReferences)
				{
					// Without removeReferences, a missing key leaves an existing stereotype in
					// place. This allows partial files to be merged.
					entity.ContextStereoType = null;
				}
			}
		}

		/// <summary>
		/// Merges an child XML element of ExtensionSchema.
		/// </summary>
		/// <param name="xmlReader">XmlReader positioned on the root element of the Entity that has to be imported.</param>
		/// <param name="entityIdentifier">Identifier of the entity that represents the parent.</param>
		/// <param name="xmiId">Xmi id (extracted from xml).</param>
		/// <param name="uuid">Uuid (extracted from xml).</param>
		/// <param name="ouid">Uuid of the parent object at export time.</param>
		/// <param name="cuid">Container name of the object at export time.</param>
		/// <param name="context">Current import context.</param>
		/// <param name="parentImportMode">Import mode of the entity that represents the parent.</param>
		/// <returns>Tells if child element is connected hard to parent.</returns>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The shared handler gets the first chance at the child. Its AlreadyProcessed or
			// Failed result ends the merge here.
			var importState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (importState == ChildMergeState.AlreadyProcessed || importState == ChildMergeState.Failed)
				return importState;
			// Children outside the configured entities namespace are left to other handlers.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) return ChildMergeState.NotProcessed;
			var entityType = GetEntityTypeName(xmlReader);

			// A child in the entities namespace with no type name cannot be dispatched. This is
			// treated as a malformed file and aborts the import.
			if (entityType == null) throw new ImportException("Child entity must provide a type name.");


			// This type defines no child collections of its own, so every remaining child is
			// reported as not processed.
			return ChildMergeState.NotProcessed;
		}

		/// <summary>
		/// Links a ExtensionSchema, which is due to be added, with its parent.
		/// </summary>
		/// <param name="entity">ExtensionSchema to be linked to parent.</param>
		/// <param name="parent">Parent instance.</param>
		/// <param name="parentChildPropertyName">Name of parent's child property that points to the entity.</param>
		/// <param name="context">Current import context.</param>
		public override void SetParent(ExtensionSchema entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		/// <summary>
		/// Determines whether a entity supports unique identifiers.
		/// </summary>
		/// <param name="context">Current import context.</param>
		/// <returns>Flag indicating whether entity supports unique identifiers.</returns>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		/// <summary>
		/// Sets the UUID of the entity.
		/// </summary>
		/// <param name="entity">ExtensionSchema the new UUID has to be set for.</param>
		/// <param name="uuid">UUID as string.</param>
		/// <param name="context">Current import context.</param>
		public override void SetUuid(ExtensionSchema entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		/// <summary>
		/// Retrieves the UUID of the entity.
		/// </summary>
		/// <param name="entity">ExtensionSchema the UUID has to be retrieved for.</param>
		/// <param name="context">Current import context.</param>
		/// <returns>UUID as string.</returns>
		public override string GetUuid(ExtensionSchema entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Sets the OUID of the entity.
		/// </summary>
		/// <param name="entity">ExtensionSchema the new OUID has to be set for.</param>
		/// <param name="ouid">OUID as string.</param>
		/// <param name="context">Current import context.</param>
		public override void SetOuid(ExtensionSchema entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		/// <summary>
		/// Retrieves the OUID of the entity.
		/// </summary>
		/// <param name="entity">ExtensionSchema the OUID has to be retrieved for.</param>
		/// <param name="context">Current import context.</param>
		/// <returns>OUID as string.</returns>
		public override string GetOuid(ExtensionSchema entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Sets the CUID of the entity.
		/// </summary>
		/// <param name="entity">ExtensionSchema the new CUID has to be set for.</param>
		/// <param name="cuid">CUID as string.</param>
		/// <param name="context">Current import context.</param>
		public override void SetCuid(ExtensionSchema entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		/// <summary>
		/// Retrieves the CUID of the entity.
		/// </summary>
		/// <param name="entity">ExtensionSchema the CUID has to be retrieved for.</param>
		/// <param name="context">Current import context.</param>
		/// <returns>CUID as string.</returns>
		public override string GetCuid(ExtensionSchema entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Sets the IsStub flag of the entity.
		/// </summary>
		/// <param name="entity">ExtensionSchema the new CUID has to be set for.</param>
		/// <param name="value">Value as bool.</param>
		/// <param name="context">Current import context.</param>
		public override void SetIsStub(ExtensionSchema entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		/// <summary>
		/// Provides additional handling to detect other xmi elements than the standard elements of an element.
		/// </summary>
		/// <param name="localName">Local name of the element that is tested.</param>
		/// <param name="context">Current import context.</param>
		/// <returns></returns>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// No extra XMI child elements are recognized for this type. The result is exactly the
			// shared handler's answer.
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks if an existing ExtensionSchema has modifications on the importing system.
		/// This is required if a different replication point is imported than expected.
		/// In this case it has to be checked if the current entity has modifications
		/// since the last post-replication point export or has never been exported at all.
		/// In the latter the entity must be removed from the system to allow an exact
		/// reconstruction of the exporting system's model data.
		/// All entities that have not been exported with the last post-replication point export
		/// or were modified afterwards have been modified after the creation of this replication
		/// point.
		/// </summary>
		/// <param name="entity">ExtensionSchema to be updated.</param>
		/// <param name="context">Current import context.</param>
		/// <param name="mergeReplicationPoint">Current replication point that is only used within merge mode and not overall context.Replicationpoint.</param>
		/// <returns>Decision flag.</returns>
		public override bool CheckForModificationsOnTarget(ExtensionSchema entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// The revision is looked up for the given merge replication point, not for the
			// context's overall replication point.
			var lastRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// The entity counts as modified only when a revision exists at that point and the
			// current version is newer. For example, revision version 4 and entity version 5
			// return true. No revision at that point returns false.
			if (lastRevision != null && lastRevision.EntityVersion < entity.Version) return true;
			return false;
		}

		/// <summary>
		/// Checks whether the XML attributes and the corresponding attributes of the entity are equal.
		/// </summary>
		/// <param name="entity">ExtensionSchema to be compared.</param>
		/// <param name="attributes">Dictionary of XML attributes.</param>
		/// <param name="context">Current import context.</param>
		/// <returns>Decision flag.</returns>
		public override bool CheckEqualityOnAttributes(ExtensionSchema entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The same ignore set as in UpdateAttributes, so ignored fields never cause a
			// mismatch.
			var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("EntityOrWrapperType", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("EntityOrWrapperType"))
				{
					var currentValue = entity.EntityOrWrapperType;
					var newValue = attributes["EntityOrWrapperType"];
					if (currentValue != newValue) return false;
				}
				else
				{
					var currentValue = entity.EntityOrWrapperType;
					// The expected value for an absent attribute equals what UpdateAttributes
					// would store. An empty string here means a stored empty value counts as
					// equal.
					var newValue = String.Empty;
					if (currentValue != newValue) return false;
				}
			}

			if (ExecuteAttributeMerge("Schema", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Schema"))
				{
					var currentValue = entity.Schema;
					var newValue = attributes["Schema"];
					if (currentValue != newValue) return false;
				}
				else
				{
					var currentValue = entity.Schema;
					// A stored empty Schema is not equal to null, so it is reported as a
					// difference.
					string newValue = null;
					if (currentValue != newValue) return false;
				}
			}

			if (ExecuteAttributeMerge("Description", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Description"))
				{
					var currentValue = entity.Description;
					var newValue = attributes["Description"];
					if (currentValue != newValue) return false;
				}
				else
				{
					var currentValue = entity.Description;
					string newValue = null;
					if (currentValue != newValue) return false;
				}
			}

			// Shared element attributes are compared only after this type's own attributes have
			// all matched.
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				return false;

			return true;
		}

		/// <summary>
		/// Checks whether the XML references and the corresponding references of the entity are equal.
		/// </summary>
		/// <param name="entity">ExtensionSchema to be compared.</param>
		/// <param name="references">Dictionary of XML references.</param>
		/// <param name="context">Current import context.</param>
		/// <returns>ComparisionState.BothEqual if both are equal, ComparisionState.LocalMoreRecent if local references are newer, ComparisionState.ImportMoreRecent if import references are newer.</returns>
		public override ComparisionState CheckEqualityOnReferences(ExtensionSchema entity, Dictionary<string, string> references, ImportContext context)
		{
			// The checks run in this order. A local null with an imported key counts as local more
			// recent, and it is checked before the id is even read. A null id skips the
			// comparison. An id that cannot be mapped means the import is more recent. Different
			// ids count as local more recent.
			if (references.ContainsKey("ContextStereoType"))
			{
				if (entity.ContextStereoType == null)
				{
					return ComparisionState.LocalMoreRecent;
				}
				var id = references["ContextStereoType"];
				if (id != null)
				{
					var tmpContextStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(id, context);
					if (tmpContextStereoType == null)
					{
						return ComparisionState.ImportMoreRecent;
					}
					// Entities are compared by Id, not by reference. The session may hold a
					// different instance of the same stereotype.
					if ((entity.ContextStereoType.Id) != tmpContextStereoType.Id)
					{
						return ComparisionState.LocalMoreRecent;
					}
				}
			}
			else
			{
				// The file has no stereotype but the local entity has one, which counts as a local
				// change.
				if (entity.ContextStereoType != null)
				{
					return ComparisionState.LocalMoreRecent;
				}
			}

			// Return value from the base class instance
			var returnValue = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (returnValue != ComparisionState.BothEqual)
			{
				return returnValue;
			}

			return ComparisionState.BothEqual;
		}

		/// <summary>
		/// Checks dates of file streams if there are any modifications.
		/// </summary>
		/// <param name="entity">ExtensionSchema the preliminary file stream check should be performed for.</param>
		/// <param name="reader">XmlReader positioned on current element.</param>
		/// <param name="context">Current import context.</param>
		/// <returns></returns>
		public override ComparisionState PerformPreliminaryFileStreamCheck(ExtensionSchema entity, XmlReader reader, ImportContext context)
		{
			var returnValue = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (returnValue != ComparisionState.BothEqual)
			{
				return returnValue;
			}

			return ComparisionState.BothEqual;
		}

		/// <summary>
		/// Checks whether the XML file stream column representation of an entity and an entity's file stream column are equal.
		/// </summary>
		/// <param name="entity">Entity file stream belongs to (e.g. Media). </param>
		/// <param name="fileStreamColumnName">Name of a column that represents a file stream.</param>
		/// <param name="reader">XmlReader positioned on the root element of the Entity that has to be imported.</param>
		/// <param name="context">Current import context.</param>
		/// <returns>Decision flag.</returns>
		public override bool CheckEqualityOnFileStreams(ExtensionSchema entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;

			return true;
		}

		/// <summary>
		/// Retrieve all attributes supported by the export/import layer.
		/// </summary>
		/// <param name="xmlAttributes">Attributes in the xml import file.</param>
		/// <param name="context">Current import context.</param>
		/// <returns>Dictionary of all attributes.</returns>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// A fresh dictionary is used so the caller's XML attribute map is not modified.
			var attributes = new Dictionary<string, string>();
			foreach (var item in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				// Add throws on a duplicate key. The shared handler's names must therefore not
				// overlap with the three names added below.
				attributes.Add(item.Key, item.Value);
			}

			if (xmlAttributes.ContainsKey("EntityOrWrapperType"))
			{
				attributes.Add("EntityOrWrapperType", xmlAttributes["EntityOrWrapperType"]);
			}
			else
			{
				// EntityOrWrapperType is always present in the result. Schema and Description are
				// added only when the file contains them, so later steps can tell absent from
				// empty.
				attributes.Add("EntityOrWrapperType", String.Empty);
			}

			if (xmlAttributes.ContainsKey("Schema"))
			{
				attributes.Add("Schema", xmlAttributes["Schema"]);
			}

			if (xmlAttributes.ContainsKey("Description"))
			{
				attributes.Add("Description", xmlAttributes["Description"]);
			}

			return attributes;
		}

		/// <summary>
		/// Retrieve all references supported by the export/import layer.
		/// </summary>
		/// <param name="xmlReferences">references in the xml import file.</param>
		/// <param name="context">Current import context.</param>
		/// <returns>Dictionary of all references.</returns>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var references = new Dictionary<string, string>();
			foreach (var item in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(item.Key, item.Value);
			}

			if (xmlReferences.ContainsKey("ContextStereoType"))
			{
				// The reference is copied only when present. UpdateReferences and
				// CheckEqualityOnReferences treat a missing key as "no stereotype".
				references.Add("ContextStereoType", xmlReferences["ContextStereoType"]);
			}

			return references;
		}

		/// <summary>
		/// Read all children entities supported by the export/import layer and performs postprocessing operations.
		/// </summary>
		/// <param name="entityIdentifier">Entity Identifier to be processed.</param>
		/// <param name="context">Current import context.</param>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		/// <summary>
		/// Performs operations on all children entities supported by the export/import layer.
		/// </summary>
		/// <param name="entityIdentifier">Entity Identifier of parent to be processed.</param>
		/// <param name="context">Current import context.</param>
		/// <param name="replicationPoint">Replication point representing the last indirect import from the previous replication point.</param>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint) 
		{
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Tries to retrieve a deserialized property value.
		/// </summary>
		/// <param name="attributeName">Name of property to be retrieved.</param>
		/// <param name="attributeValue">Value copy of property to be retrieved. Is mostly equal to this["attributeName"].</param>
		/// <param name="context">Current import context.</param>
		/// <param name="value">Deserialized value of requested property.</param>
		/// <returns>True if a property value could be retrieved.</returns>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			// This type's own attribute names are checked before the shared handler's, so they
			// take precedence for these names. All three are plain strings and are passed through
			// unconverted.
			if (attributeName == "EntityOrWrapperType")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "Schema")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "Description")
			{
				value = attributeValue;
				return true;
			}

			// Any other name is delegated. If the shared handler does not know it either, value
			// stays null and false is returned.
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Retrieves the id of the last replication point as long value.
		/// </summary>
		/// <param name="entity">Entity to be checked for last replication point id.</param>
		/// <param name="context">Current import context.</param>
		/// <returns>Id of last replication point.</returns>
		public override long GetLastRevisionId(ExtensionSchema entity, ImportContext context)
		{
			// The last revision of this entity supplies the replication point id. An entity with
			// no revision uses the base class result.
			var revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.ExtensionSchemaRevisionPointId;
			}
			else
			{
				return base.GetLastRevisionId(entity, context);
			}
		}

		/// <summary>
		/// Replenishes the deleted entities list of the files's target.
		/// </summary>
		/// <param name="context">Current import context.</param>
		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are registered only for non-replication imports without conflict
			// resolution. Replication imports and conflict-resolving imports skip this step.
			if (context.Configuration.ImportMode != ImportMode.Replication && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.NoConflictResolution)
			{
				var session = context.NHibernateSession;

				// Deleted records are limited to the target project, given by TargetProjectUuid.
				var deletedEntityRevisions = ExtensionSchemaRevisionExtension.GetDeletedEntities(null, session, context.TargetProjectUuid);
				
				foreach (var deletedEntityRevision in deletedEntityRevisions)
				{
					// A deleted record has no UUID, OUID or CUID to carry, so empty strings are
					// passed. Only the id and the revision point identify it.
					var entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(ExtensionSchema), deletedEntityRevision.ExtensionSchemaId, string.Empty, string.Empty, string.Empty, deletedEntityRevision.ExtensionSchemaRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
				}
			}
		}

		/// <summary>
		/// Gets the names of references supported by the export/import layer.
		/// </summary>
		/// <param name="context">Current import context.</param>
		/// <returns>Containing the names of the references.</returns>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// The shared reference names are yielded before ContextStereoType.
			foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return item;
			}
			yield return "ContextStereoType";
		}

		/// <summary>
		/// Gets the names of attributes supported by the export/import layer.
		/// </summary>
		/// <param name="context">Current import context.</param>
		/// <returns>Containing the names of the attributes.</returns>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// This type's attribute names come before the shared ones, which is the reverse of
			// GetReferenceNames. Consumers that rely on ordering see this order.
			yield return "EntityOrWrapperType";
			yield return "Schema";
			yield return "Description";
			foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return item;
			}
		}

		/// <summary>
		/// Gets the names of single children collections supported by the export/import layer.
		/// </summary>
		/// <param name="context">Current import context.</param>
		/// <returns>Containing the names of the collections.</returns>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return item;
			}
		}

		/// <summary>
		/// Resets all required references in ExtensionSchema.
		/// </summary>
		/// <param name="entity">ExtensionSchema to be updated.</param>
		/// <param name="context">Current import context.</param>
		public override void ResetRequiredReferences(ExtensionSchema entity, ImportContext context)
		{
			// Only the shared element's required references are reset. ContextStereoType is
			// optional and is left unchanged.
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
			}

		/// <summary>
		/// Request default values for required attributes of the entity to be written to the attributes dictionary.
		/// </summary>
		/// <param name="attributes">Attributes of the entity.</param>
		/// <param name="context">Current import context.</param>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// No required attributes of this type need defaults beyond those of the base class.
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
