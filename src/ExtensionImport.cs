// =============================================================================
// Entity -- Entity/EntitiesExportImport/EntityComponent/EntitiesExportImport/
// Generated Code -- DO NOT MODIFY !!
// =============================================================================

#region Using directives


using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using System.Xml;







using Ixtevo.RiaFramework.RiaAccessScopes;

#endregion // Using directives

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	// ---------------------------- ExtensionImport ---------------------------

	public class ExtensionImport : EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.Extension, ImportContext>
	{
		// ------------------------ Overridden methods ------------------------
		
		#region UpdateRequiredReferences(context) override implementation

		/// <summary>
		/// Updates required references when importing given xml with appropriate context.
		/// </summary>
		/// <param name="entity">
		/// The entity that required references should be set.
		/// </param>
		/// <param name="entityId">
		/// The id of the given entity.
		/// </param>
		/// <param name="parentEntity">
		/// The parent of the given entity.
		/// </param>
		/// <param name="xmlReader">
		/// The document that contains the given entity.
		/// </param>
		/// <param name="references">
		/// The old ids of the references from entity to others.
		/// </param>
		/// <param name="oldId">
		/// The old id of entity.
		/// </param>
		/// <param name="elementImportMode">
		/// The element import mode.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		/// <param name="parentChildPropertyName">
		/// The name of the property from parent to entity that represents the parent child relationship.
		/// </param>
		/// <returns>
		/// A value that describes if required references are set or have to be set later.
		/// </returns>
		public override RequiredReferencesState UpdateRequiredReferences(
			Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, object entityId, string oldId,
			EntityIdentifier parentEntity, string parentChildPropertyName,
			Dictionary<string, string> references,
			XmlReader xmlReader, ElementImportMode elementImportMode,
			ImportContext context)
		{
			// The supertype instance decides whether the required references are in place; this
			// type adds none of its own. Any result other than Success, whatever it is, is
			// reported as Postponed so the caller retries the entity later.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, 
				entityId, oldId, 
				parentEntity, parentChildPropertyName,
				references,
				xmlReader, elementImportMode,
				context) == RequiredReferencesState.Success)
			{
				return RequiredReferencesState.Success;
			}
			else
			{
				// RequiredReferencesState.Postponed
				return RequiredReferencesState.Postponed;
			}
		}
		
		#endregion // UpdateRequiredReferences(context) override implementation

		#region UpdateAttributes(context) override implementation

		/// <summary>
		/// Updates attributes when importing given xml with appropriate context.
		/// </summary>
		/// <param name="entity">
		/// The entity that attributes should be set.
		/// </param>
		/// <param name="attributes">
		/// The the attributes that are set.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		public override void UpdateAttributes(
			Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, Dictionary<string, string> attributes,
			ImportContext context)
		{
			// Update attributes of every other abstract supertype.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
			
			// Get attributes to ignore by update
			IList<string> ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);
			
			// EntityOrWrapperType
			if (ExecuteAttributeMerge("EntityOrWrapperType", ignoreAttributes))
			{
				// GetAttributes always inserts EntityOrWrapperType, so this branch falls back to
				// an empty string only for dictionaries built another way. The fallback is an
				// empty string, not null, and CheckEqualityOnAttributes compares against the same
				// value.
				if (attributes.ContainsKey("EntityOrWrapperType"))
				{
					entity.EntityOrWrapperType = attributes["EntityOrWrapperType"];
				}
				else
				{
					// Must stay an empty string. CheckEqualityOnAttributes treats a missing
					// EntityOrWrapperType as equal only to an empty string, so changing this to
					// null would make every re-import of such an entity report a difference.
					entity.EntityOrWrapperType = string.Empty;
				}
			}
			
			// ContextFilter
			if (ExecuteAttributeMerge("ContextFilter", ignoreAttributes))
			{
				if (attributes.ContainsKey("ContextFilter"))
				{
					entity.ContextFilter = attributes["ContextFilter"];
				}
				else
				{
					// A missing ContextFilter clears the target value, so an attribute removed in
					// the source also disappears in the target. The same holds for Description and
					// the three timeouts below.
					entity.ContextFilter = null;
				}
			}
			
			// Description
			if (ExecuteAttributeMerge("Description", ignoreAttributes))
			{
				if (attributes.ContainsKey("Description"))
				{
					entity.Description = attributes["Description"];
				}
				else
				{
					entity.Description = null;
				}
			}
			
			// RequiredAccessRights
			if (ExecuteAttributeMerge("RequiredAccessRights", ignoreAttributes))
			{
				if (attributes.ContainsKey("RequiredAccessRights"))
				{
					// The enum text goes through the context's XmlEnumConvert, the same converter
					// GetAttributes uses to write the default, so both sides use one spelling.
					entity.RequiredAccessRights = context.XmlEnumConvert.ToEnum<AccessKind>(attributes["RequiredAccessRights"]);
				}
				else
				{
					// The default here must equal the one GetAttributes inserts and the one
					// CheckEqualityOnAttributes expects; all three use AccessKind.None.
					entity.RequiredAccessRights = AccessKind.None;
				}
			}
			
			// ExecutionTimeout
			if (ExecuteAttributeMerge("ExecutionTimeout", ignoreAttributes))
			{
				if (attributes.ContainsKey("ExecutionTimeout"))
				{
					// XmlConvert.ToInt64 takes XML schema integer text, for example "300" becomes
					// 300L. Text that is not an integer raises FormatException, and a value beyond
					// Int64 raises OverflowException; neither is caught here, so the attribute
					// update stops at that point.
					entity.ExecutionTimeout = System.Xml.XmlConvert.ToInt64(attributes["ExecutionTimeout"]);
				}
				else
				{
					// A missing timeout leaves the property null, not zero, so "not set" and "0"
					// stay distinguishable.
					entity.ExecutionTimeout = null;
				}
			}
			
			// FileProductUploadTimeout
			if (ExecuteAttributeMerge("FileProductUploadTimeout", ignoreAttributes))
			{
				if (attributes.ContainsKey("FileProductUploadTimeout"))
				{
					entity.FileProductUploadTimeout = System.Xml.XmlConvert.ToInt64(attributes["FileProductUploadTimeout"]);
				}
				else
				{
					entity.FileProductUploadTimeout = null;
				}
			}
			
			// FileProductDownloadTimeout
			if (ExecuteAttributeMerge("FileProductDownloadTimeout", ignoreAttributes))
			{
				if (attributes.ContainsKey("FileProductDownloadTimeout"))
				{
					entity.FileProductDownloadTimeout = System.Xml.XmlConvert.ToInt64(attributes["FileProductDownloadTimeout"]);
				}
				else
				{
					entity.FileProductDownloadTimeout = null;
				}
			}
		}
		
		#endregion // UpdateAttributes(context) override implementation

		#region ReadFileStreamReference(context) override implementation

		/// <summary>
		/// Reads the file stream references.
		/// </summary>
		/// <param name="entity">
		/// The entity to update the FileStreamReferences of.
		/// </param>
		/// <param name="reader">
		/// The XmlReader.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		public override void ReadFileStreamReference(
			Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity,
			XmlReader reader,
			ImportContext context)
		{
			// Read file stream references of every other abstract supertype.
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
			
		}
		
		#endregion // ReadFileStreamReference(context) override implementation

		#region UpdateFileStream(context) override implementation

		/// <summary>
		/// Updates the FileStream from the given reader.
		/// </summary>
		/// <param name="entity">
		/// The entity that FileStreams should be set.
		/// </param>
		/// <param name="fileStreamColumnName">
		/// Column name of FileStream to update.
		/// </param>
		/// <param name="reader">
		/// The XmlReader holding the new values for the file stream.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		
			// Update FileStreams on every other abstract supertype.
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}
		
		#endregion // UpdateFileStream(context) override implementation

		#region UpdateReferences(context) override implementation

		/// <summary>
		/// Updates to be resolved references for given entity when importing given xml with appropriate context.
		/// </summary>
		/// <param name="entity">
		/// The entity that resolved references should be removed/updated.
		/// </param>
		/// <param name="oldId">
		/// The old id of the given entity.
		/// </param>
		/// <param name="references">
		/// The old references from the given entity.
		/// </param>
		/// <param name="removeReferences">
		/// Flag that references that are not set at this time should be removed.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		public override void UpdateReferences(
			Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, string oldId,
			Dictionary<string, string> references,
			bool removeReferences,
			ImportContext context)
		{
			// Update references of every other abstract supertype.
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
			
			// MainScript
			if (references.ContainsKey("MainScript"))
			{
				// A key that is present with a null value neither sets nor clears MainScript; the
				// current target value stays. Only an absent key with removeReferences set clears
				// it.
				string referenceOfEntity = references["MainScript"];
				
				if (referenceOfEntity != null)
				{
					// The lookup maps the id from the source file to the entity created or matched
					// in this import. It may return null while the referenced file product has not
					// been imported yet.
					FileProduct newEntity = context.FileProductImportInstance.QueryNewEntityForOldId(referenceOfEntity, context);
					
					if (newEntity != null)
					{
						entity.MainScript = newEntity;
					}
					else
					{
						// The unresolved reference is recorded with this entity's old id and
						// property name so it can be set once the target exists. Until then the
						// property keeps its previous value.
						context.AddMissingReferenceAttribute(referenceOfEntity, entity, oldId, "MainScript");
					}
				}
			}
			else if (removeReferences)
			{
				// removeReferences makes the absence of the key meaningful. Without it, a missing
				// key only means the reference was not part of this pass and the value is kept.
				entity.MainScript = null;
			}
			
			// ResponseSchema
			if (references.ContainsKey("ResponseSchema"))
			{
				string referenceOfEntity = references["ResponseSchema"];
				
				if (referenceOfEntity != null)
				{
					// Both schema references resolve through the ExtensionSchema importer but are
					// stored and reported under separate property names, so swapping the names
					// would swap request and response.
					ExtensionSchema newEntity = context.ExtensionSchemaImportInstance.QueryNewEntityForOldId(referenceOfEntity, context);
					
					if (newEntity != null)
					{
						entity.ResponseSchema = newEntity;
					}
					else
					{
						context.AddMissingReferenceAttribute(referenceOfEntity, entity, oldId, "ResponseSchema");
					}
				}
			}
			else if (removeReferences)
			{
				entity.ResponseSchema = null;
			}
			
			// RequestSchema
			if (references.ContainsKey("RequestSchema"))
			{
				string referenceOfEntity = references["RequestSchema"];
				
				if (referenceOfEntity != null)
				{
					ExtensionSchema newEntity = context.ExtensionSchemaImportInstance.QueryNewEntityForOldId(referenceOfEntity, context);
					
					if (newEntity != null)
					{
						entity.RequestSchema = newEntity;
					}
					else
					{
						context.AddMissingReferenceAttribute(referenceOfEntity, entity, oldId, "RequestSchema");
					}
				}
			}
			else if (removeReferences)
			{
				entity.RequestSchema = null;
			}
			
			// ContextStereoType
			if (references.ContainsKey("ContextStereoType"))
			{
				string referenceOfEntity = references["ContextStereoType"];
				
				if (referenceOfEntity != null)
				{
					// The context stereotype is resolved through the IStereoType importer, so any
					// concrete stereotype type known to that instance is accepted.
					IStereoType newEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceOfEntity, context);
					
					if (newEntity != null)
					{
						entity.ContextStereoType = newEntity;
					}
					else
					{
						context.AddMissingReferenceAttribute(referenceOfEntity, entity, oldId, "ContextStereoType");
					}
				}
			}
			else if (removeReferences)
			{
				entity.ContextStereoType = null;
			}
		}
		
		#endregion // UpdateReferences(context) override implementation

		
		#region MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode) override implementation

		/// <summary>
		/// Merges the child element by creating it if needed.
		/// </summary>
		/// <param name="xmlReader">
		/// The XmlReader.
		/// </param>
		/// <param name="entityIdentifier">
		/// Entity identifier of element (child collection).
		/// </param>
		/// <param name="xmiId">
		/// XMI identifier of entity.
		/// </param>
		/// <param name="uuid">
		/// UUID of entity.
		/// </param>
		/// <param name="ouid">
		/// OUID of entity.
		/// </param>
		/// <param name="cuid">
		/// CUID of entity.
		/// </param>
		/// <param name="context">
		/// Project import context.
		/// </param>
		/// <param name="parentImportMode">
		/// Import mode of parent element.
		/// </param>
		/// <returns>
		/// The result of the operation.
		/// </returns>
		public override ChildMergeState MergeChildElement(
				XmlReader xmlReader,
				EntityIdentifier entityIdentifier,
				string xmiId, string uuid, string ouid, string cuid,
				ImportContext context,
				ElementImportMode parentImportMode)
		{
			
			// Merge child element of every other abstract supertype.
			var superTypeType =
				context.IElementImportInstance.MergeChildElement(xmlReader,
															  entityIdentifier,
															  xmiId, uuid, ouid, cuid,
															  context,
															  parentImportMode);
			
			// The supertype gets the first chance at every child element. Only Success and Deleted
			// stop the search here; any other result, including NotHandled, falls through so this
			// type can try its own collections.
			if (superTypeType == ChildMergeState.Success ||
				superTypeType == ChildMergeState.Deleted)
			{
				return superTypeType;
			}
			
			// Children from a foreign namespace are never merged here and are left to other
			// handlers as NotHandled, even if their local name matches one of the collection names
			// below.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NotHandled;
			}
			
			// Get the type name of the current child.
			string childTypeName = GetEntityTypeName(xmlReader);
			// A child in the entities namespace without a type name cannot be created or matched,
			// so the import is aborted instead of skipping the element.
			if (childTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			
			EntityImportIdentifier mergedEntityIdentifier = null;
			
			// Check which child collection is meant.
			switch (xmlReader.LocalName)
			{
				// The case labels here must match the names in IsXmiChildElement, RemoveChildren
				// and ReadChildEntities. A collection missing from one of them is handled by some
				// steps of the import but not by others.
				case "StereoTypeExtensionRships":
					// In IncrementalMergeOnly mode the collection merge is skipped, so
					// mergedEntityIdentifier stays null when it is passed to MergeOrCreateEntity
					// below.
					if (context.Configuration.ImportMode != ImportMode.IncrementalMergeOnly)
					{
						// Merge "StereoTypeExtensionRships"
						MergeChildCollection(xmlReader, entityIdentifier, "StereoTypeExtensionRships", childTypeName, xmiId, uuid, ouid, cuid,
										context, parentImportMode, ref mergedEntityIdentifier);
					}
					
					// Merge or create entity of child collection.
					return MergeOrCreateEntity(xmlReader, childTypeName, entityIdentifier, "StereoTypeExtensionRships", mergedEntityIdentifier, context, parentImportMode);
				case "ExtensionParameters":
					if (context.Configuration.ImportMode != ImportMode.IncrementalMergeOnly)
					{
						// Merge "ExtensionParameters"
						MergeChildCollection(xmlReader, entityIdentifier, "ExtensionParameters", childTypeName, xmiId, uuid, ouid, cuid,
										context, parentImportMode, ref mergedEntityIdentifier);
					}
					
					// Merge or create entity of child collection.
					return MergeOrCreateEntity(xmlReader, childTypeName, entityIdentifier, "ExtensionParameters", mergedEntityIdentifier, context, parentImportMode);
			}
			
			// Reached for entity-namespace elements whose local name is not one of this type's
			// child collections.
			return ChildMergeState.NotHandled;
		}
		
		#endregion // MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode) override implementation

		#region SetParent(entity, parent, parentChildPropertyName, context) override implementation

		/// <summary>
		/// Sets the parent to a given entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to set the new parent on.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		/// <param name="parentChildPropertyName">
		/// The name of the property for the parent-child-relationships.
		/// </param>
		/// <param name="parent">
		/// The new parent.
		/// </param>
		public override void SetParent(
			Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			
			// Set parent of every other abstract supertype.
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
			
		}
		
		#endregion // SetParent(entity, parent, parentChildPropertyName, context) override implementation

		#region SupportsUniqueIdentifiers(ImportContext context) override implementation

		/// <summary>
		/// Checks if object with given types supports UUID, CUID and OUID.
		/// </summary>
		/// <param name="context">
		/// The Import context.
		/// </param>
		/// <returns>
		/// Returns if object with given types supports UUID, CUID and OUID.
		/// </returns>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			// Support for UUID, CUID and OUID is decided by the supertype; this type stores no
			// identifiers of its own.
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		#endregion // SupportsUniqueIdentifiers(ImportContext context) override implementation

		#region SetUuid(entity, uuid, context) override implementation

		/// <summary>
		/// Sets an UUID to the given entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to set the new UUID on.
		/// </param>
		/// <param name="context">
		/// The Import context.
		/// </param>
		/// <param name="uuid">
		/// The new UUID.
		/// </param>
		public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		#endregion // SetUuid(entity, uuid, context) override implementation
		
		#region GetUuid(entity, context) override implementation

		/// <summary>
		/// Gets the UUID of a given entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the UUID of.
		/// </param>
		/// <param name="context">
		/// The Import context.
		/// </param>
		/// <returns>
		/// The UUID of the given entity.
		/// </returns>
		public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}
		
		#endregion // GetUuid(entity, context) override implementation

		#region SetOuid(entity, ouid, context) override implementation

		/// <summary>
		/// Sets an Optimistic-UID to the given entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to set the new Optimistic-UID on.
		/// </param>
		/// <param name="context">
		/// The Import context.
		/// </param>
		/// <param name="ouid">
		/// The new Optimistic-UID.
		/// </param>
		public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		#endregion // SetOuid(entity, ouid, context) override implementation

		#region GetOuid(entity, context) override implementation

		/// <summary>
		/// Gets the Optimistic-UID of given entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the Optimistic-UID of.
		/// </param>
		/// <param name="context">
		/// The Import context.
		/// </param>
		/// <returns>
		/// The Optimistic-UID of the given entity.
		/// </returns>
		public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}
		
		#endregion // GetOuid(entity, context) override implementation

		#region SetCuid(entity, cuid, context) override implementation

		/// <summary>
		/// Sets an Composite-UID to the given entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to set the new Composite-UID on.
		/// </param>
		/// <param name="context">
		/// The Import context.
		/// </param>
		/// <param name="cuid">
		/// The new Composite-UID.
		/// </param>
		public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		#endregion // SetCuid(entity, cuid, context) override implementation

		#region GetCuid(entity, context) override implementation

		/// <summary>
		/// Gets the Composite-UID of given entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the Composite-UID of.
		/// </param>
		/// <param name="context">
		/// The Import context.
		/// </param>
		/// <returns>
		/// The Composite-UID of the given entity.
		/// </returns>
		public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}
		
		#endregion // GetCuid(entity, context) override implementation

		#region IsStub(entity, context) override implementation

		/// <summary>
		/// Sets the isStub-flag of a given entity to a given value.
		/// </summary>
		/// <param name="entity">
		/// The entity to set the isStub-flag the given value.
		/// </param>
		/// <param name="value">
		/// The new isStub-flag value.
		/// </param>
		/// <param name="context">
		/// The import context.
		/// </param>
		public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		#endregion // IsStub(entity, context) override implementation

		#region IsXmiChildElement(localName, context) override implementation

		/// <summary>
		/// Checks if a child element exists with the given local name in XMI.
		/// </summary>
		/// <param name="localName">
		/// Local name of an xml element.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		/// <returns>
		/// Returns true if a child element exists with the given local name in XMI.
		/// Otherwise false is returned.
		/// </returns>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// A name the supertype accepts as a child element returns true immediately, before
			// this type's own names are checked.
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			
			bool is_child_element = false;
			
			switch (localName)
			{
				// These names must match the collection cases in MergeChildElement; a name that is
				// only listed here is reported as a child element but never merged.
				case "StereoTypeExtensionRships":
					is_child_element = true;
					break;
				case "ExtensionParameters":
					is_child_element = true;
					break;
			}
			
			return is_child_element;
		}
		
		#endregion // IsXmiChildElement(localName, context) override implementation

		#region CheckForModificationsOnTarget(entity, context, mergeReplicationPoint) override implementation

		/// <summary>
		/// Detects if an entity has been modified on target database.
		/// The latest version of entity is compared with the version at the merge
		/// replication point.
		/// </summary>
		/// <param name="entity">
		/// The entity to find out.
		/// </param>
		/// <param name="context">
		/// Contextual information about the current import.
		/// </param>
		/// <param name="mergeReplicationPoint">
		/// The replication point where the merge will be performed.
		/// </param>
		/// <returns>
		/// <c>true</c> if the entity has a newer version than at the merge replication point.
		/// Otherwise, <c>false</c>.
		/// </returns>
		public override bool CheckForModificationsOnTarget(Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity,
			ImportContext context,
			ReplicationPointInformation mergeReplicationPoint)
		{
			// The entity's revision at the merge replication point is looked up. When it has none
			// there, the entity counts as unmodified on the target.
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			
			// Only a strictly newer current version counts as a change. For example, a revision
			// version of 3 at the replication point with the entity at version 5 returns true;
			// both at 5 returns false.
			if (revision != null &&
				revision.EntityVersion < entity.Version)
			{
				return true;
			}
			
			return false;
		}

		#endregion // CheckForModificationsOnTarget(entity, context, mergeReplicationPoint) override implementation
				
		#region CheckCheckEqualityOnAttributes(context) override implementation

		/// <summary>
		/// Check equality on Attributes of context sensitive values when importing given xml with appropriate context.
		/// </summary>
		/// <param name="entity">
		/// The entity that should be compared to.
		/// </param>
		/// <param name="attributes">
		/// The the attributes that should be compared to.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		public override bool CheckEqualityOnAttributes(
			Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, Dictionary<string, string> attributes,
			ImportContext context)
		{
			// Get attributes to ignore by update
			IList<string> ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);
			
			// EntityOrWrapperType
			if (ExecuteAttributeMerge("EntityOrWrapperType", ignoreAttributes))
			{
				if (attributes.ContainsKey("EntityOrWrapperType"))
				{
					// String comparison with != is ordinal and case-sensitive, so values that
					// differ only in letter case are reported as a conflict.
					if (entity.EntityOrWrapperType != attributes["EntityOrWrapperType"])
					{
						return false;
					}
				}
				else
				{
					if (entity.EntityOrWrapperType != string.Empty)
					{
						return false;
					}
				}
			}
			
			// ContextFilter
			if (ExecuteAttributeMerge("ContextFilter", ignoreAttributes))
			{
				if (attributes.ContainsKey("ContextFilter"))
				{
					if (entity.ContextFilter != attributes["ContextFilter"])
					{
						return false;
					}
				}
				else
				{
					if (entity.ContextFilter != null)
					{
						return false;
					}
				}
			}
			
			// Description
			if (ExecuteAttributeMerge("Description", ignoreAttributes))
			{
				if (attributes.ContainsKey("Description"))
				{
					if (entity.Description != attributes["Description"])
					{
						return false;
					}
				}
				else
				{
					if (entity.Description != null)
					{
						return false;
					}
				}
			}
			
			// RequiredAccessRights
			if (ExecuteAttributeMerge("RequiredAccessRights", ignoreAttributes))
			{
				if (attributes.ContainsKey("RequiredAccessRights"))
				{
					// The incoming text is converted with the same XmlEnumConvert as in
					// UpdateAttributes, so equality is decided on enum values, not on their
					// spelling.
					if (entity.RequiredAccessRights != context.XmlEnumConvert.ToEnum<AccessKind>(attributes["RequiredAccessRights"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.RequiredAccessRights != AccessKind.None)
					{
						return false;
					}
				}
			}
			
			// ExecutionTimeout
			if (ExecuteAttributeMerge("ExecutionTimeout", ignoreAttributes))
			{
				if (attributes.ContainsKey("ExecutionTimeout"))
				{
					// Conversion happens before comparison, so malformed or out-of-range text
					// throws here just as it does in UpdateAttributes. A nullable compared with a
					// long is unequal when the entity value is null.
					if (entity.ExecutionTimeout != System.Xml.XmlConvert.ToInt64(attributes["ExecutionTimeout"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.ExecutionTimeout != null)
					{
						return false;
					}
				}
			}
			
			// FileProductUploadTimeout
			if (ExecuteAttributeMerge("FileProductUploadTimeout", ignoreAttributes))
			{
				if (attributes.ContainsKey("FileProductUploadTimeout"))
				{
					if (entity.FileProductUploadTimeout != System.Xml.XmlConvert.ToInt64(attributes["FileProductUploadTimeout"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.FileProductUploadTimeout != null)
					{
						return false;
					}
				}
			}
			
			// FileProductDownloadTimeout
			if (ExecuteAttributeMerge("FileProductDownloadTimeout", ignoreAttributes))
			{
				if (attributes.ContainsKey("FileProductDownloadTimeout"))
				{
					if (entity.FileProductDownloadTimeout != System.Xml.XmlConvert.ToInt64(attributes["FileProductDownloadTimeout"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.FileProductDownloadTimeout != null)
					{
						return false;
					}
				}
			}
			
			// Check equality of every other base type.
			if (context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
			{
				return false;
			}
			
			return true;
		}
		
		#endregion // CheckCheckEqualityOnAttributes(context) override implementation

		#region CheckEqualityOnReferences(context) override implementation

		/// <summary>
		/// Check equality on References of context sensitive values when importing given xml with appropriate context.
		/// </summary>
		/// <param name="entity">
		/// The entity that should be compared to.
		/// </param>
		/// <param name="references">
		/// The old ids of the references that should be compared to.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		public override ComparisionState CheckEqualityOnReferences(
			Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity,
			Dictionary<string, string> references,
			ImportContext context)
		{
			// MainScript
			if (references.ContainsKey("MainScript"))
			{
				// When the source names a reference but the target has none, the entities differ
				// even if the referenced id is null.
				if (entity.MainScript == null)
				{
					return ComparisionState.NotEqual;
				}
				
				string oldId = references["MainScript"];
				// A present key with a null id and a non-null reference on the target is not
				// counted as a difference; the check moves on to the next reference.
				if (oldId != null)
				{
					FileProduct referencedEntity = context.FileProductImportInstance.QueryNewEntityForOldId(oldId, context);
					
					if (referencedEntity == null)
					{
						// A reference whose target cannot be resolved yet yields NotResolved
						// instead of NotEqual, so the caller can compare again later. An earlier
						// reference that is NotEqual still returns first.
						return ComparisionState.NotResolved;
					}
					else if (entity.MainScript.Id != referencedEntity.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else if (entity.MainScript != null)
			{
				return ComparisionState.NotEqual;
			}
			
			// ResponseSchema
			if (references.ContainsKey("ResponseSchema"))
			{
				if (entity.ResponseSchema == null)
				{
					return ComparisionState.NotEqual;
				}
				
				string oldId = references["ResponseSchema"];
				if (oldId != null)
				{
					ExtensionSchema referencedEntity = context.ExtensionSchemaImportInstance.QueryNewEntityForOldId(oldId, context);
					
					if (referencedEntity == null)
					{
						return ComparisionState.NotResolved;
					}
					else if (entity.ResponseSchema.Id != referencedEntity.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else if (entity.ResponseSchema != null)
			{
				return ComparisionState.NotEqual;
			}
			
			// RequestSchema
			if (references.ContainsKey("RequestSchema"))
			{
				if (entity.RequestSchema == null)
				{
					return ComparisionState.NotEqual;
				}
				
				string oldId = references["RequestSchema"];
				if (oldId != null)
				{
					ExtensionSchema referencedEntity = context.ExtensionSchemaImportInstance.QueryNewEntityForOldId(oldId, context);
					
					if (referencedEntity == null)
					{
						return ComparisionState.NotResolved;
					}
					else if (entity.RequestSchema.Id != referencedEntity.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else if (entity.RequestSchema != null)
			{
				return ComparisionState.NotEqual;
			}
			
			// ContextStereoType
			if (references.ContainsKey("ContextStereoType"))
			{
				if (entity.ContextStereoType == null)
				{
					return ComparisionState.NotEqual;
				}
				
				string oldId = references["ContextStereoType"];
				if (oldId != null)
				{
					IStereoType referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(oldId, context);
					
					if (referencedEntity == null)
					{
						return ComparisionState.NotResolved;
					}
					else if (entity.ContextStereoType.Id != referencedEntity.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else if (entity.ContextStereoType != null)
			{
				return ComparisionState.NotEqual;
			}
			
			// Check equality of every other base type.
			var state = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (state != ComparisionState.Equal)
			{
				return state;
			}
			
			return ComparisionState.Equal;
		}
		
		#endregion // CheckEqualityOnReferences(context) override implementation

		#region PerformPreliminaryFileStreamCheck(context) override implementation

		/// <summary>
		/// Performs preliminary FileStream equality check to see if it is possible to merge or not.
		/// </summary>
		/// <param name="entity">
		/// The entity that should be compared to.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		public override ComparisionState PerformPreliminaryFileStreamCheck(
			Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity,
			System.Xml.XmlReader reader, ImportContext context)
		{
			// This type has no file streams of its own, so the supertype's preliminary result
			// decides, and any non-Equal state is returned as it is.
			var preliminaryCheckResult = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (preliminaryCheckResult != ComparisionState.Equal)
			{
				return preliminaryCheckResult;
			}
			
			return ComparisionState.Equal;
		}
		
		#endregion // PerformPreliminaryFileStreamCheck(context) override implementation

		#region CheckCheckEqualityOnFileStreams(context) override implementation

		/// <summary>
		/// Check equality on fileStreams of context sensitive values when importing given xml with appropriate context.
		/// </summary>
		/// <param name="entity">
		/// The entity that should be compared to.
		/// </param>
		/// <param name="fileStreamColumnName">
		/// Column name of FileStream to update.
		/// </param>
		/// <param name="reader">
		/// The XmlReader holding the new values for the file stream.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		public override bool CheckEqualityOnFileStreams(
			Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
			// File stream equality depends entirely on the supertype.
			if (context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)

			{
				return false;
			}
			
			return true;
		}
		
		#endregion // CheckCheckEqualityOnFileStreams(context) override implementation

		#region GetAttributes(xmlAttributes, context) override implementation

		/// <summary>
		/// Gets the attributes needed in import that are available in xml represented by given context.
		/// </summary>
		/// <param name="xmlAttributes">
		/// Dictionary with attribute values of current XmlReader.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		/// <returns>
		/// The Dictionary with needed attributes.
		/// </returns>
		public override Dictionary<string, string> GetAttributes(
			Dictionary<string, string> xmlAttributes,
			ImportContext context)
		{
			// The supertype's attributes are copied first. Dictionary.Add throws ArgumentException
			// if the supertype already returned one of the keys added below, so the attribute
			// names of the two levels must not overlap.
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			
			// Get attributes of every other abstract supertype.
			foreach (KeyValuePair<string, string> attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(attribute.Key, attribute.Value);
			}
			
			if (xmlAttributes.ContainsKey("EntityOrWrapperType"))
			{
				attributes.Add("EntityOrWrapperType", xmlAttributes["EntityOrWrapperType"]);
			}
			else
			{
				// EntityOrWrapperType and RequiredAccessRights always get a default entry, while
				// the other attributes appear only when present in the XML. The defaults must
				// match those in UpdateAttributes and CheckEqualityOnAttributes.
				attributes.Add("EntityOrWrapperType", String.Empty);
			}
			
			// Optional attributes are left out instead of being set to null, so the update and
			// comparison methods see them as absent and apply their null defaults.
			if (xmlAttributes.ContainsKey("ContextFilter"))
			{
				attributes.Add("ContextFilter", xmlAttributes["ContextFilter"]);
			}
			if (xmlAttributes.ContainsKey("Description"))
			{
				attributes.Add("Description", xmlAttributes["Description"]);
			}
			if (xmlAttributes.ContainsKey("RequiredAccessRights"))
			{
				attributes.Add("RequiredAccessRights", xmlAttributes["RequiredAccessRights"]);
			}
			else
			{
				// The default is stored in its XML text form so that later ToEnum calls on the
				// dictionary give back AccessKind.None.
				attributes.Add("RequiredAccessRights", context.XmlEnumConvert.ToString(AccessKind.None));
			}
			if (xmlAttributes.ContainsKey("ExecutionTimeout"))
			{
				attributes.Add("ExecutionTimeout", xmlAttributes["ExecutionTimeout"]);
			}
			if (xmlAttributes.ContainsKey("FileProductUploadTimeout"))
			{
				attributes.Add("FileProductUploadTimeout", xmlAttributes["FileProductUploadTimeout"]);
			}
			if (xmlAttributes.ContainsKey("FileProductDownloadTimeout"))
			{
				attributes.Add("FileProductDownloadTimeout", xmlAttributes["FileProductDownloadTimeout"]);
			}
			
			return attributes;
		}
		
		#endregion // GetAttributes(xmlAttributes, context) override implementation

		#region GetReferences(xmlReferences, context) override implementation

		/// <summary>
		/// Gets the references needed in import that are available in xml represented by given context.
		/// </summary>
		/// <param name="xmlReferences">
		/// Dictionary with reference values of current XmlReader.
		/// </param>
		/// <param name="context">
		/// The project import context.
		/// </param>
		/// <returns>
		/// The Dictionary with needed references.
		/// </returns>
		public override Dictionary<string, string> GetReferences
			(Dictionary<string, string> xmlReferences,
			ImportContext context)
		{
			// Only references present in the XML are copied. An absent key is what
			// UpdateReferences and CheckEqualityOnReferences treat as "no reference". As with
			// attributes, Add throws if the supertype already returned one of these names.
			Dictionary<string, string> references = new Dictionary<string, string>();
			
			// Get references of every other abstract supertype.
			foreach (KeyValuePair<string, string> reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(reference.Key, reference.Value);
			}
			if (xmlReferences.ContainsKey("MainScript"))
			{
				references.Add("MainScript", xmlReferences["MainScript"]);
			}
			if (xmlReferences.ContainsKey("ResponseSchema"))
			{
				references.Add("ResponseSchema", xmlReferences["ResponseSchema"]);
			}
			if (xmlReferences.ContainsKey("RequestSchema"))
			{
				references.Add("RequestSchema", xmlReferences["RequestSchema"]);
			}
			if (xmlReferences.ContainsKey("ContextStereoType"))
			{
				references.Add("ContextStereoType", xmlReferences["ContextStereoType"]);
			}
			
			return references;
		}
		
		#endregion // GetReferences(xmlReferences, context) override implementation

		#region ReadChildEntities(entityIdentifier, context) override implementation

		/// <summary>
		/// Reads child entities of the given entity.
		/// </summary>
		/// <param name="entityIdentifier">
		/// The identifier of the parent entity.
		/// </param>
		/// <param name="context">
		/// The Import context.
		/// </param>
		public override void ReadChildEntities(
			Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
			ImportContext context)
		{
			
			// Read child entities of every other abstract supertype.
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
			
			// Read child entities of Extension
			ReadStereoTypeExtensionRshipsChild(entityIdentifier, context);
			// Both collections are registered after the supertype's children, with the parent
			// entity loaded again for each collection.
			ReadExtensionParametersChild(entityIdentifier, context);
		}

		#endregion // ReadChildEntities(entityIdentifier, context) override implementation

		#region RemoveChildren(entityIdentifier, context, replicationPoint) override implementation

		/// <summary>
		/// Removes children of the given entity with child merge mechanism.
		/// </summary>
		/// <param name="entityIdentifier">
		/// The identifier of the parent entity.
		/// </param>
		/// <param name="context">
		/// The Import context.
		/// </param>
		/// <param name="replicationPoint">
		/// Replication point information.
		/// </param>
		public override void RemoveChildren(
			Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
			ImportContext context,
			ReplicationPointInformation replicationPoint)
		{
			// Children of this type's collections are removed before those of the supertype, the
			// reverse of the order in ReadChildEntities.
			RemoveChildrenFromCollection("StereoTypeExtensionRships", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("ExtensionParameters", entityIdentifier, context, replicationPoint);
			
			// Remove children of every other abstract supertype.
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		#endregion // RemoveChildren(entityIdentifier, context, replicationPoint) override implementation

		#region TryGetValue(attributeName, attributeValue, context, out value) override implementation

		/// <summary>
		/// Tries to get the value of an attribute for a given string representation.
		/// </summary>
		/// <param name="attributeName">
		/// The name of the attribute.
		/// </param>
		/// <param name="attributeValue">
		/// The string representation of the attribtue's value.
		/// </param>
		/// <param name="context">
		/// Context with type description.
		/// </param>
		/// <param name="value">
		/// The value of the attribute as object.
		/// </param>
		/// <returns>
		/// True if value could be get from attribute string.
		/// </returns>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			
			// This type's attribute names are checked before the supertype's, so a name defined at
			// both levels is always converted here.
			if (attributeName == "EntityOrWrapperType")
			{
				value = attributeValue;
				return true;
			}
			else if (attributeName == "ContextFilter")
			{
				value = attributeValue;
				return true;
			}
			else if (attributeName == "Description")
			{
				value = attributeValue;
				return true;
			}
			else if (attributeName == "RequiredAccessRights")
			{
				value = context.XmlEnumConvert.ToEnum<AccessKind>(attributeValue);
				return true;
			}
			else if (attributeName == "ExecutionTimeout")
			{
				// Malformed or out-of-range integer text throws instead of returning false, so the
				// false result only means the name is unknown at both levels.
				value = System.Xml.XmlConvert.ToInt64(attributeValue);
				return true;
			}
			else if (attributeName == "FileProductUploadTimeout")
			{
				value = System.Xml.XmlConvert.ToInt64(attributeValue);
				return true;
			}
			else if (attributeName == "FileProductDownloadTimeout")
			{
				value = System.Xml.XmlConvert.ToInt64(attributeValue);
				return true;
			}
			// The supertype receives the out parameter directly, so value holds whatever it set
			// even when it returns false.
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}
			
			return false;
		}

		#endregion // TryGetValue(attributeName, attributeValue, context, out value) override implementation
		
		#region GetLastRevisionId(entity, context) override implementation

		/// <summary>
		/// Gets the id of the last revision for a given entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get revision for.
		/// </param>
		/// <param name="context">
		/// The import actions' export instance.
		/// </param>
		/// <returns>
		/// The id of the last revision of given entity.
		/// </returns>
		public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, ImportContext context)
		{
			// The id of the latest revision point is used when the entity has any revision;
			// otherwise the base implementation decides.
			var result = entity.GetLastRevision(context.NHibernateSession);
			
			if (result != null)
			{
				return result.ExtensionRevisionPointId;
			}
			
			return base.GetLastRevisionId(entity, context);
		}
		
		#endregion // GetLastRevisionId(entity, context) override implementation
		
		#region Initialize(context) override implementation

		/// <summary>
		/// Initializes the export instance.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are collected only for full merges with automatic conflict
			// resolution. In IncrementalMergeOnly mode or with manual resolution nothing is added
			// to the import information.
			if (context.Configuration.ImportMode != ImportMode.IncrementalMergeOnly &&
				context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Automatic)
			{
				// Get deleted entities in target that are not deleted in source.
				
				// Get all removed entities in target project.
				var entities = ExtensionRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				
				// Add all removed entities in target project that are not removed in source project  as deleted entities to import information.
				foreach (var entity in entities)
				{
					// Create entity identifier.
					EntityRevisionImportIdentifier deletedEntityIdentifier =
						new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Extension), entity.ExtensionId, String.Empty, String.Empty, String.Empty, entity.ExtensionRevisionPointId);
					
					// Add identifier to deleted entities.
					context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
				}
			}
		}
		
		#endregion // Initialize(context) override implementation

		// ------------------------ Additional methods ------------------------

		#region GetReferenceNames(context) override implementation

		/// <summary>
		/// Gets the names of all references of the Extension type.
		/// </summary>
		/// <param name="context">
		/// The project import context.
		/// </param>
		/// <returns>Enumeration of the reference names.</returns>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// Supertype reference names come first, followed by this type's names in the same
			// order used by GetReferences.
			foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return item;
			}
			yield return "MainScript";
			yield return "ResponseSchema";
			yield return "RequestSchema";
			yield return "ContextStereoType";
		}

		#endregion // GetReferenceNames(context) override implementation

		#region GetAttributeNames(context) override implementation

		/// <summary>
		/// Gets the names of all attributes of the Extension type.
		/// </summary>
		/// <param name="context">
		/// The project import context.
		/// </param>
		/// <returns>Enumeration of the attribute names.</returns>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// Unlike GetReferenceNames, this type's attribute names come before the supertype's,
			// so callers that depend on the order see the more specific names first.
			yield return "EntityOrWrapperType";
			yield return "ContextFilter";
			yield return "Description";
			yield return "RequiredAccessRights";
			yield return "ExecutionTimeout";
			yield return "FileProductUploadTimeout";
			yield return "FileProductDownloadTimeout";
			foreach (string item in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return item;
			}
		}

		#endregion // GetAttributeNames(context) override implementation

		#region GetSingleChildCollectionNames(context) override implementation

		/// <summary>
		/// Gets the names of all single child collections of the Extension type.
		/// </summary>
		/// <param name="context">
		/// The project import context.
		/// </param>
		/// <returns>Enumeration of the single child collection names.</returns>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			// Extension adds no single child collections; only the supertype's names are returned.
			foreach (string item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return item;
			}
		}

		#endregion // GetSingleChildCollectionNames(context) override implementation

		#region ResetRequiredReferences(entity, context) override implementation
		
		///<summary>
		///Resets the required references of a given entity.
		///</summary>
		/// <param name="entity">
		/// The entity to reset the references of.
		/// </param>
		/// <param name="context">
		/// The import context.
		/// </param>
		public override void ResetRequiredReferences(
			Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity,
			ImportContext context)
		{
			
			// Reset required references of every other abstract supertype.
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}
		#endregion // ResetRequiredReferences(entity, context) override implementation

		#region EnsureAttributeExists(attributes) override implementation

		/// <summary>
		/// Ensures that all required attributes exists. If an
		/// attribute does not exist a default value is set.
		/// </summary>
		/// <param name="attributes">
		/// The set of attributes.
		/// </param>
		/// <param name="context">
		/// The Import context.
		/// </param>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		#endregion // EnsureAttributeExists(attributes) override implementation

		// -------------------- Private-/Protected methods --------------------

		#region ReadStereoTypeExtensionRshipsChild(entityIdentifier, context)

		/// <summary>
		/// Reads child entities of StereoTypeExtensionRships
		/// </summary>
		/// <param name="entityIdentifier">
		/// The identifier of the parent entity.
		/// </param>
		/// <param name="context">
		/// The Import context.
		/// </param>
		private void ReadStereoTypeExtensionRshipsChild(
			Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
			ImportContext context)
		{
			
			// Load entity which contains the child collection as property.
			Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity =
				EntityManager.Load<Ixtevo.Objectif.Components.EntityComponent.Entities.Extension>(entityIdentifier.Id, context);
			
			// The filter accepts every child, so all existing StereoTypeExtensionRships of the
			// target entity are registered. Each child is identified by its id and its UUID, OUID
			// and CUID so the merge can match them against incoming children.
			foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship childEntityInstance in
				entity.StereoTypeExtensionRships.Where(
					(Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship childEntityInstance) => {
						return true;
					}))
			{
				
				// Identifier parts are read through the StereotypeExtensionRship importer instead
				// of from the child directly, so the same rules apply as when the child itself is
				// imported.
				context.ImportInformation.AddChildEntity(entityIdentifier, "StereoTypeExtensionRships",
					new EntityImportIdentifier(childEntityInstance.GetType(),
						EntityManager.GetIdentifier(childEntityInstance, context),
						context.StereotypeExtensionRshipImportInstance.GetUuid(childEntityInstance, context),
						context.StereotypeExtensionRshipImportInstance.GetOuid(childEntityInstance, context),
						context.StereotypeExtensionRshipImportInstance.GetCuid(childEntityInstance, context),
						context.StereotypeExtensionRshipImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
				
			}
		}

		#endregion // ReadStereoTypeExtensionRshipsChild(entityIdentifier, context)

		#region ReadExtensionParametersChild(entityIdentifier, context)

		/// <summary>
		/// Reads child entities of ExtensionParameters
		/// </summary>
		/// <param name="entityIdentifier">
		/// The identifier of the parent entity.
		/// </param>
		/// <param name="context">
		/// The Import context.
		/// </param>
		private void ReadExtensionParametersChild(
			Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier,
			ImportContext context)
		{
			
			// Load entity which contains the child collection as property.
			Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity =
				EntityManager.Load<Ixtevo.Objectif.Components.EntityComponent.Entities.Extension>(entityIdentifier.Id, context);
			
			// As with the stereotype relationships, every ExtensionParameter is registered, since
			// the filter always returns true.
			foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionParameter childEntityInstance in
				entity.ExtensionParameters.Where(
					(Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionParameter childEntityInstance) => {
						return true;
					}))
			{
				
				// The deviance identifier is taken from the ExtensionParameter importer together
				// with the unique ids, so matching uses the same values the parameter import
				// writes.
				context.ImportInformation.AddChildEntity(entityIdentifier, "ExtensionParameters",
					new EntityImportIdentifier(childEntityInstance.GetType(),
						EntityManager.GetIdentifier(childEntityInstance, context),
						context.ExtensionParameterImportInstance.GetUuid(childEntityInstance, context),
						context.ExtensionParameterImportInstance.GetOuid(childEntityInstance, context),
						context.ExtensionParameterImportInstance.GetCuid(childEntityInstance, context),
						context.ExtensionParameterImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
				
			}
		}

		#endregion // ReadExtensionParametersChild(entityIdentifier, context)

	}
}
