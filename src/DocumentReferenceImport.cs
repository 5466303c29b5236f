using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The import class for <see cref="DocumentReference"/>.
    /// </summary>
	public class DocumentReferenceImport : EntityImportBase<DocumentReference, ImportContext>
	{
		/// <summary>
		/// Updates the given entity with all required references. The parameter "elementImportMode" controls whether the import and the update should be performed (read for xmi).
		/// </summary>
		/// <param name="entity">The entity to be updated.</param>
		/// <param name="entityId">The id of the entity. It can be null if the id was never read for the given import yet.</param>
		/// <param name="oldId">The id of the entity by whom the other entities were identificated in the xmi.</param>
		/// <param name="parentEntity">The parent entity of the given entity.</param>
		/// <param name="parentChildPropertyName">The name of the property to which the given entity is added.</param>
		/// <param name="references">The references dictionary to be filled with the required references.</param>
		/// <param name="xmlReader">An XmlReader instance at the position at which to read the import file.</param>
		/// <param name="elementImportMode">Controls whether the import and the update should be performed.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <returns>Returns the state of the process. REFER OLD2NEW: The process itself can be resumed or aborted. If aborted or successful, the method must call the endReferenceRead and addRequiredReferences methods of the context.</returns>
		public override RequiredReferencesState UpdateRequiredReferences(DocumentReference entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, System.Collections.Generic.Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Everything except BookmarkName is delegated to the IDependsRelationship importer, so
			// the required-reference bookkeeping (including the context calls described in the
			// return documentation) happens there.
			switch (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context))
			{
			// Aborted and NotYetAvailable, which asks to resume, are passed through; any other
			// state from the delegate is reported to the caller as Finished.
			case RequiredReferencesState.Aborted:
				return RequiredReferencesState.Aborted;
			case RequiredReferencesState.NotYetAvailable:
				return RequiredReferencesState.NotYetAvailable;
			}
			return RequiredReferencesState.Finished;
		}

		/// <summary>
		/// Updates the attribute values of the given entity.
		/// </summary>
		/// <param name="entity">The entity to be updated.</param>
		/// <param name="attributes">The dictionary containing the imported attributes.</param>
		/// <param name="context">An instance of the import process provides required information for the import process, i.e., user, project, ...</param>
		public override void UpdateAttributes(DocumentReference entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
		{
			// The shared relationship attributes are applied first, and BookmarkName is then set
			// here on its own.
			context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
			var ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);
			// Attributes that GetAttributesToIgnoreByUpdate lists are left untouched, so an entity
			// whose BookmarkName is ignored keeps its current value.
			if (ExecuteAttributeMerge("BookmarkName", ignoreAttributes))
			{
				if (attributes.ContainsKey("BookmarkName"))
				{
					entity.BookmarkName = attributes["BookmarkName"];
				}
				else
				{
					// A missing attribute clears the bookmark to an empty string rather than
					// keeping the old value, so an import with no BookmarkName makes the entity
					// match the file.
					entity.BookmarkName = string.Empty;
				}
			}
		}

		/// <summary>
		/// Prepares the import of the fileStream reference.
		/// </summary>
		/// <param name="entity">The entity to be updated.</param>
		/// <param name="reader">An XmlReader instance at the position at which to read the import file.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override void ReadFileStreamReference(DocumentReference entity, System.Xml.XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		/// <summary>
		/// Updates the fileStream column.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="fileStreamColumnName">The name of the fileStream column to update.</param>
		/// <param name="reader">An XmlReader instance at the position at which to read the import file.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override void UpdateFileStream(DocumentReference entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{					
			context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		/// <summary>
		/// Notifies the import process that a object element was found.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="oldId">The id of the entity in the xmi.</param>
		/// <param name="references">The collection where the old references are stored.</param>
		/// <param name="removeReferences">The flag to remove references or not. This is true only if new object elements were imported for this entity.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override void UpdateReferences(DocumentReference entity, string oldId, System.Collections.Generic.Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		/// <summary>
		/// Merges a child element. This method is called before the merge method of the child element.
		/// </summary>
		/// <param name="xmlReader">An xml reader that marks the node to be imported.</param>
		/// <param name="entityIdentifier">The entity identifier of the currently imported parent.</param>
		/// <param name="xmiId">The xmi id of the child within the xmi document.</param>
		/// <param name="uuid">The uuid of the child to be imported.</param>
		/// <param name="ouid">The ouid of the child to be imported.</param>
		/// <param name="cuid">The cuid of the child to be imported.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <param name="parentImportMode">The import mode of the parent element.</param>
		/// <returns>Returns if the child should continue to be imported, should be skipped at the current position, or if the compare process can continue at the current position</returns>
		public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The delegate gets the first decision; Skip and CompareElementChildren win over
			// anything this type would check.
			var elementImportMode = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if(elementImportMode == ChildMergeState.Skip || elementImportMode == ChildMergeState.CompareElementChildren)
			{
				return elementImportMode;
			}
			// Elements in a foreign namespace are not entity children and end the comparison for
			// this element without a type check.
			if(xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.CompareFinished;//Other namespaces
			}
			string type = GetEntityTypeName(xmlReader);
			if (type == null)
			{
				// Inside the entities namespace a child without a type name cannot be resolved, so
				// the import stops here instead of guessing.
				throw new ImportException("Child entity must provide a type name.");
			}
			// This type adds no child collections of its own, so every valid entity child ends the
			// comparison after the checks above.
			return ChildMergeState.CompareFinished;
		}

		/// <summary>
		/// Sets the parent to the given entity.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="parent">The parent to be set.</param>
		/// <param name="parentChildPropertyName">The name of the child collection property of the parent to which the child is being added.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override void SetParent(DocumentReference entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		/// <summary>
		/// Determines whether to use the uuid or not.
		/// </summary>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <returns>Return true, if the entity uses the uuid, else false.</returns>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
		}

		/// <summary>
		/// Sets the uuid of the given entity.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="uuid">The uuid to set.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override void SetUuid(DocumentReference entity, string uuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
		}

		/// <summary>
		/// Returns the uuid of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <returns>Returns the uuid.</returns>
		public override string GetUuid(DocumentReference entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Sets the ouid of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="ouid">The ouid.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override void SetOuid(DocumentReference entity, string ouid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
		}

		/// <summary>
		/// Returns the ouid of the given element.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <returns>Returns the ouid of the given element.</returns>
		public override string GetOuid(DocumentReference entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Sets the cuid of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="cuid">The cuid.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override void SetCuid(DocumentReference entity, string cuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
		}

		/// <summary>
		/// Returns the cuid of the given element.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <returns>Returns the cuid.</returns>
		public override string GetCuid(DocumentReference entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Sets the is stub flag.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="value">The value determining if the entity is a stub.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override void SetIsStub(DocumentReference entity, bool value, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
		}

		/// <summary>
		/// Determines whether the given element must be imported by the importer.
		/// </summary>
		/// <param name="localName">The name of the child to be determined of being a valid xmi child element.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <returns>Returns true if the child is a child that must be imported by the entity importer itself.</returns>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// This type adds no XMI child elements of its own; only the names the delegate accepts
			// count.
			if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks whether the given target entity has revision changes since the source revision.
		/// </summary>
		/// <param name="entity">The target entity.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <param name="mergeReplicationPoint">A previously created revision point for the target database.</param>
		/// <returns>Returns true if changes were performed on the given entity since the source revision id belonging to the revision Point</returns>
		public override bool CheckForModificationsOnTarget(DocumentReference entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// The revision stored for the merge revision point is the baseline. A current Version
			// above its EntityVersion means the target was edited after that point. For example, a
			// baseline of 3 and a current version of 5 returns true.
			var documentReferenceRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// With no revision recorded for that point, nothing can be compared, and the entity is
			// treated as unmodified.
			if (documentReferenceRevision != null && documentReferenceRevision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks for equality on the attributes of the given entity.
		/// </summary>
		/// <param name="entity">The entity to be compared with the values of the attributes dictionary.</param>
		/// <param name="attributes">The dictionary containing the imported attributes.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <returns>Returns true if the attributes are equal.</returns>
		public override bool CheckEqualityOnAttributes(DocumentReference entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
		{
			// This check follows the same rules as UpdateAttributes: it uses the same ignore list
			// and treats a missing attribute as an empty string. If the two differ, an import
			// could keep flagging an entity as changed.
			var ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("BookmarkName", ignoreAttributes))
			{
				if (attributes.ContainsKey("BookmarkName"))
				{
					// The comparison is an exact ordinal string comparison, so a difference in
					// case or whitespace counts as a change.
					if (entity.BookmarkName != attributes["BookmarkName"])
					{
						return false;
					}
				}
				else if (entity.BookmarkName != string.Empty)
				{
					return false;
				}
			}

			// The local attribute is checked before the delegate is called, so a BookmarkName
			// mismatch returns without running the relationship comparison.
			if (context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks for equality on the references of the given entity.
		/// </summary>
		/// <param name="entity">The entity to be compared with the values of the references dictionary.</param>
		/// <param name="references">The dictionary containing the imported references.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <returns>Returns true if the references are equal.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The outer loop should just proceed working or terminate")]
		public override ComparisionState CheckEqualityOnReferences(DocumentReference entity, System.Collections.Generic.Dictionary<string, string> references, ImportContext context)
		{
			// DocumentReference has no references of its own, so the result depends only on the
			// relationship references.
			var interfaceState = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (interfaceState != ComparisionState.Equal)
			{
				return interfaceState;
			}

			return ComparisionState.Equal;
		}

		/// <summary>
		/// Reads the fileStream data and checks whether they are equal to the database values.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="reader">An XmlReader instance at the position at which to read the import file.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <returns>Returns true if the fileStreamReference is already set correctly at the beginning.</returns>
		public override ComparisionState PerformPreliminaryFileStreamCheck(DocumentReference entity, System.Xml.XmlReader reader, ImportContext context)
		{
			// There is no file stream data of its own either; the preliminary check is the
			// delegate's check.
			var interfaceState = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (interfaceState != ComparisionState.Equal)
			{
				return interfaceState;
			}

			return ComparisionState.Equal;
		}

		/// <summary>
		/// Checks for equality on the fileStream of the given entity.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="fileStreamColumnName">The name of the fileStream column to update.</param>
		/// <param name="reader">An XmlReader instance at the position at which to read the import file.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <returns>Returns true if the fileStream are equal.</returns>
		public override bool CheckEqualityOnFileStreams(DocumentReference entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}

			return true;
		}



		/// <summary>
		/// Returns a Dictionary that contains the name-value pair of the entity's attributes <c>BookmarkName</c>.
		/// </summary>
		/// <param name="xmlAttributes">
		///A Dictionary containing a name-value pair for every XML-attribute.
		/// </param>
		/// <remarks>
		/// This is just a list that should be overridden to add or remove attributes.
		/// </remarks>
		/// <returns>
		/// A Dictionary containing all attributes of the entity class
		/// </returns>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project.</param>
		public override Dictionary<string, string> GetAttributes(System.Collections.Generic.Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			var dictionary = new System.Collections.Generic.Dictionary<string, string>();
			// The delegate's entries are copied first. Dictionary.Add throws on a duplicate key,
			// so the delegate must never produce a "BookmarkName" entry.
			foreach (var attribute in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
			{
				dictionary.Add(attribute.Key, attribute.Value);
			}

			if (xmlAttributes.ContainsKey("BookmarkName"))
			{
				dictionary.Add("BookmarkName", xmlAttributes["BookmarkName"]);
			}
			else
			{
				// A missing BookmarkName is normalised to an empty string, so later merge and
				// equality code always finds the key.
				dictionary.Add("BookmarkName", string.Empty);
			}

			return dictionary;
		}

		/// <summary>
		/// Returns a Dictionary that contains the name-value pair of the entity's associations and containments.
		/// </summary>
		/// <param name="xmlReferences">
		///Dictionary containing a name-value pair for all references (XML-Attributes).
		/// </param>
		/// <remarks>
		/// This is just a list that should be overridden to add or remove references.
		/// </remarks>
		/// <returns>A Dictionary containing all assoviations and containments of the entity class</returns>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project.</param>
		public override Dictionary<string, string> GetReferences(System.Collections.Generic.Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var dictionary = new System.Collections.Generic.Dictionary<string, string>();
			foreach (var reference in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
			{
				dictionary.Add(reference.Key, reference.Value);
			}

			return dictionary;
		}

		/// <summary>
		/// Sets the internal tracker, that there are no child element available in the yet to be read data.
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier of the currently imported parent.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		/// <summary>
		/// Removes all children of the given entity.
		/// </summary>
		/// <param name="entityIdentifier">The entity assigned to the object element, a unique identifier.</param>
		/// <param name="context">An instance of the import process provides required information for the import process, i.e., user, project, ...</param>
		/// <param name="replicationPoint">The replication point that was created with the source database and loaded into the target database.</param>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Tries to resolve a value identified by <c>BookmarkName</c>.
		/// </summary>
		/// <param name="attributeName">
		/// The name of the attribte's value to resolve.
		/// </param>
		/// <param name="attributeValue">The value from which to resolve.</param>
		/// <param name="context">An instance of the import process provides required information for the import process, i.e., user, project, ...</param>
		/// <param name="value">
		/// If <c>true</c> is returned: Contains the resolved value.
		/// </param>
		/// <returns>
		/// <c>true</c>: A value was resolved and is available in <paramref name="value"/>. <c>false</c>: No value could be resolved, contents of <paramref name="value"/> are unspecified.
		/// </returns>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// value is cleared first, so the out parameter is null on the paths that return false.
			value = null;

			// BookmarkName is a plain string and is returned as it is, without being converted.
			// Every other name goes to the delegate.
			if (attributeName == "BookmarkName")
			{
				value = attributeValue;
				return true;
			}

			if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the last revision Id of the given <see cref="DocumentReference"/> .
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		/// <returns>Returns the id of the <see cref="RevisionPoint"/> </returns>
		public override long GetLastRevisionId(DocumentReference entity, ImportContext context)
		{
			var documentReferenceRevision = entity.GetLastRevision(context.NHibernateSession);
			if (documentReferenceRevision != null)
			{
				// The revision point id of the newest stored revision is used. The base
				// implementation is the fallback only when no revision exists.
				return documentReferenceRevision.DocumentReferenceRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Initializes the import context with custom information, e.g. should be called by any Import to set up custom changes
		/// </summary>
		/// <param name="context">The import context.</param>
		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are only collected for full imports in Normal conflict resolution.
			// Diagram imports and the other resolution modes register none.
			if (context.Configuration.ImportMode != ImportMode.Diagram && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Normal)
			{
				// Each deleted DocumentReference in the target project is registered with its id
				// and its revision point. Empty strings stand in for the uuid, ouid and cuid,
				// which are not taken from the deleted entity.
				foreach (var deletedEntity in DocumentReferenceRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					var identifier = new EntityRevisionImportIdentifier(typeof(DocumentReference), deletedEntity.DocumentReferenceId, string.Empty, string.Empty, string.Empty, deletedEntity.DocumentReferenceRevisionPointId);
					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}

		/// <summary>
		/// Gets the refernce names for entity and children.
		/// </summary>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (string item in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
			{
				yield return item;
			}
		}


		/// <summary>
		/// Gets the attributeNames for entity and children.
		/// </summary>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// BookmarkName is listed before the inherited relationship attribute names.
			yield return "BookmarkName";
			foreach (string item in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
			{
				yield return item;
			}
		}

		/// <summary>
		/// Gets the single child collection names for entity and children.
		/// </summary>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (string item in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return item;
			}
		}

		/// <summary>
		/// Sets all required references of the given entity to <c>null</c>.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">An instance of the import context provides required information for the import process, i.e., user, project, ...</param>
		public override void ResetRequiredReferences(DocumentReference entity, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
		}

		/// <summary>
		/// This override only forwards to the base class and adds no checks of its own.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}	
	}
}
