using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using NHibernate;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Contains the code to import an XMI exported instance of entitytype IAbstractDiagramLaneNodeReference
	/// </summary>
	public class IAbstractDiagramLaneNodeReferenceImport : EntityImportBase<IAbstractDiagramLaneNodeReference, ImportContext>
	{
		/// <summary>
		/// This method updates all references that are not collections. These references need to be handled when all entities referenced have already been saved
		/// </summary>
		/// <param name="entity">The created entity with all attributes, but without references saved</param>
		/// <param name="entityId">The Id of the entity after it was saved</param>
		/// <param name="oldId">The id of the entity in the imported file</param>
		/// <param name="parentEntity">The parent of the entity, if it exists</param>
		/// <param name="parentChildPropertyName">The property name on the parent for the current entity</param>
		/// <param name="references">The old reference values</param>
		/// <param name="xmlReader">The xml reader from which the information of current xmi element can be used</param>
		/// <param name="elementImportMode">Indicates if the current element is an element or a reference</param>
		/// <param name="context">The current import context</param>
		/// <returns>The state of the required references after the update</returns>
		public override RequiredReferencesState UpdateRequiredReferences(IAbstractDiagramLaneNodeReference entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// The inherited diagram element references are resolved first. If any of them is still
			// waiting on an unsaved entity, this method returns before touching the lane, so the
			// entity is never left half updated for a later retry.
			RequiredReferencesState res = context.IDiagramElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
			if(res == RequiredReferencesState.DependentEntityNotYetImported)
			{
				return RequiredReferencesState.DependentEntityNotYetImported;
			}
			
			IAbstractDiagramLane abstractdiagramlane = null;
			if(references.ContainsKey("AbstractDiagramLane"))
			{
				string abstractdiagramlaneId = references["AbstractDiagramLane"];
				if(!CheckReferenceIsValid(entity, entityId, oldId, abstractdiagramlaneId, parentEntity, references, context))
				{
					// An invalid lane reference ends the update as if it had succeeded. The lane
					// assignment below is skipped, so the entity keeps whatever lane it already
					// had, and the import is not held up waiting for it.
					return RequiredReferencesState.RequiredReferencesUpdated;
				}
				
				// The reference holds the lane's id as it was in the file. It must be mapped to
				// the entity created for that id on the target before it can be assigned.
				abstractdiagramlane = context.IAbstractDiagramLaneImportInstance.QueryNewEntityForOldId(abstractdiagramlaneId, context);
				if(abstractdiagramlane == null)
				{
					// The lane from the file has not been saved yet. This entity is registered as
					// depending on it, together with its parent and reader position, so the import
					// can come back to this element once the lane exists.
					context.AddDependentUnsavedEntity(abstractdiagramlaneId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.DependentEntityNotYetImported;
				}
				// The lane is now resolved, so any dependency registered on an earlier pass is
				// dropped. This keeps the entity from being revisited again for the same lane.
				context.RemoveDependentUnsavedEntityIfExists(abstractdiagramlaneId, oldId, parentEntity, xmlReader);
			}
			
			// When the file has no "AbstractDiagramLane" entry, the lane is still null here, so an
			// existing lane on the entity is cleared rather than kept.
			entity.AbstractDiagramLane = abstractdiagramlane;
			return RequiredReferencesState.RequiredReferencesUpdated;
		}

		/// <summary>
		/// Updates the attributes of the entity on basis of the passed dictionary of xml attribute values
		/// </summary>
		/// <param name="entity">The entity to update</param>
		/// <param name="attributes">Dictionary containing xml attributes as read from the file and subsequently filtered by the method <see cref="GetAttributes(Dictionary{string,string}, ImportContext)"/>.
		/// This dictionary also contains the Id and Version of the entity</param>
		/// <param name="context">The context of the current import process</param>
		public override void UpdateAttributes(IAbstractDiagramLaneNodeReference entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IDiagramElementImportInstance.UpdateAttributes(entity, attributes, context);
		}

		/// <summary>
		/// Reads the fileStream columns
		/// </summary>
		/// <param name="entity">The new entity to update</param>
		/// <param name="reader">The XML reader</param>
		/// <param name="context">The context of the current import process</param>
		public override void ReadFileStreamReference(IAbstractDiagramLaneNodeReference entity, XmlReader reader, ImportContext context)
		{
			context.IDiagramElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}
		
		///<summary>
		/// Updates the fileStream attribute.
		///</summary>
		/// <param name="entity">The new entity to update</param>
		/// <param name="fileStreamColumnName">The name of the fileStream column</param>
		/// <param name="reader">The xml reader</param>
		/// <param name="context">The context of the current import process</param>
		public override void UpdateFileStream(IAbstractDiagramLaneNodeReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IDiagramElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		/// <summary>
		/// Updates the references of the entity on basis of the passed dictionary of xml attribute values
		/// </summary>
		/// <param name="entity">The entity to update</param>
		/// <param name="references">Dictionary containing xml attributes as read from the file and subsequently filtered by the method <see cref="GetReferences(Dictionary{string,string}, ImportContext)"/>.</param>
		/// <param name="oldId">The oldId of the entity</param>
		/// <param name="removeReferences">This indicates whether the entity has children which were not stored correctly in the history. These have been stored with an export of type #diff and references should be removed</param>
		/// <param name="context">The context of the current import process</param>
		public override void UpdateReferences(IAbstractDiagramLaneNodeReference entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IDiagramElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}
		
		/// <summary>
		/// This method will update the child element on the parent if necessary (For example components in ModuleInterfaces, or MgmtFields in Tables with revisions)
		/// </summary>
		/// <param name="xmlReader">The xml reader from which the information of current child children xmi element can be used</param>
		/// <param name="entityIdentifier">The entity identifier of the parent entity</param>
		/// <param name="xmiId">The xmiId of the current child entity</param>
		/// <param name="uuid">The uuid of the child entity</param>
		/// <param name="ouid">The ouid of the child entity</param>
		/// <param name="cuid">The cuid of the child entity</param>
		/// <param name="context">The context of the import process</param>
		/// <param name="parentImportMode">The import mode of the parent element</param>
		public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Skip and Stop from the inherited merge logic win over anything decided here.
			ChildMergeState childMergeState = context.IDiagramElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if(childMergeState == ChildMergeState.Skip || childMergeState == ChildMergeState.Stop)
			{
				return childMergeState;
			}
			// Elements outside the configured entities namespace are always treated as new
			// children.
			if(xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.New;
			}
			// An element in the entities namespace without a type name cannot be matched to any
			// entity type, so the import is aborted with an ImportException.
			string typeName = GetEntityTypeName(xmlReader);
			if(typeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			return ChildMergeState.New;
		}

		/// <summary>
		/// Sets the parent for a given child entity
		/// </summary>
		/// <param name="entity">The newly imported child entity</param>
		/// <param name="parent">The parent entity on which the entity should be registered as a child</param>
		/// <param name="parentChildPropertyName">The property name of the parent for this child</param>
		/// <param name="context">The current import context</param>
		public override void SetParent(IAbstractDiagramLaneNodeReference entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		/// <summary>
		/// Indicates whether the current enitity type has unique identifiers (is downported from a newer version)
		/// </summary>
		/// <param name="context">The context of the current import process</param>
		/// <returns>True if the entity type supports uids, otherwise false</returns>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IDiagramElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		/// <summary>
		/// Sets the UUID for a given entity, used after import or when entity is downported
		/// </summary>
		/// <param name="entity">The entity to update</param>
		/// <param name="uuid">The value to be set as uuid</param>
		/// <param name="context">The context of the current import</param>
		public override void SetUuid(IAbstractDiagramLaneNodeReference entity, string uuid, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetUuid(entity, uuid, context);
		}

		/// <summary>
		/// Retrieves the UUID for a given entity
		/// </summary>
		/// <param name="entity">The entity for which the uuid should be retrieved</param>
		/// <param name="context">The context of the current import</param>
		/// <returns>UUID of entity or null if the entity type does not implement revisions.</returns>
		public override string GetUuid(IAbstractDiagramLaneNodeReference entity, ImportContext context)
		{
			return context.IDiagramElementImportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Sets the OUID for a given entity, used after import or when entity is downported
		/// </summary>
		/// <param name="entity">The entity to update</param>
		/// <param name="ouid">The value to be set as ouid</param>
		/// <param name="context">The context of the current import</param>
		public override void SetOuid(IAbstractDiagramLaneNodeReference entity, string ouid, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetOuid(entity, ouid, context);
		}

		/// <summary>
		/// Retrieves the OUID for a given entity
		/// </summary>
		/// <param name="entity">The entity for which the ouid should be retrieved</param>
		/// <param name="context">The context of the current import</param>
		/// <returns>OUID of entity or null if the entity type does not implement revisions or the entity is a root entity.</returns>
		public override string GetOuid(IAbstractDiagramLaneNodeReference entity, ImportContext context)
		{
			return context.IDiagramElementImportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Sets the CUID for a given entity, used after import or when entity is downported
		/// </summary>
		/// <param name="entity">The entity to update</param>
		/// <param name="cuid">The value to be set as cuid</param>
		/// <param name="context">The context of the current import</param>
		public override void SetCuid(IAbstractDiagramLaneNodeReference entity, string cuid, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetCuid(entity, cuid, context);
		}

		/// <summary>
		/// Retrieves the CUID for a given entity
		/// </summary>
		/// <param name="entity">The entity for which the cuid should be retrieved</param>
		/// <param name="context">The context of the current import</param>
		/// <returns>CUID of entity or null if the entity type does not implement revisions or the entity is a root entity.</returns>
		public override string GetCuid(IAbstractDiagramLaneNodeReference entity, ImportContext context)
		{
			return context.IDiagramElementImportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Sets the IsStub flag on the imported instance, if set to true, this instance wil not be merged (update) any further.
		/// </summary>
		/// <param name="entity">The entity to update</param>
		/// <param name="value">The value to be set as IsStub property</param>
		/// <param name="context">The context of the current import</param>
		public override void SetIsStub(IAbstractDiagramLaneNodeReference entity, bool value, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetIsStub(entity, value, context);
		}

		/// <summary>
		/// Indicates whether the element type is an element that may not be marked as reference
		/// </summary>
		/// <param name="localName">The name of the element</param>
		/// <param name="context">The context of the current import process</param>
		/// <returns>True if element should not be exported as stub, false otherwise</returns>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// This type adds no child element names of its own, so the answer is the inherited
			// one.
			if(context.IDiagramElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks whether the imported entity is different on the target than it was on the export
		/// </summary>
		/// <param name="entity">The previously imported entity</param>
		/// <param name="context">The context of the current import process</param>
		/// <param name="mergeReplicationPoint">The replication point against which the entity should be checked</param>
		/// <returns>True if the entity was modified, false if it was not</returns>
		public override bool CheckForModificationsOnTarget(IAbstractDiagramLaneNodeReference entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// The entity counts as changed on the target only when a revision exists for the merge
			// replication point and the entity's current version is higher than that revision's
			// version. For example, revision version 3 with entity version 5 gives true. Without
			// such a revision the result is false.
			IAbstractDiagramLaneNodeReferenceRevision lastRevisionTarget = IAbstractDiagramLaneNodeReferenceRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
			if(lastRevisionTarget != null && lastRevisionTarget.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks whether the attributes of the entity equal the passed attribute values
		/// </summary>
		/// <param name="entity">The existing entity</param>
		/// <param name="attributes">The attribute values read from the file</param>
		/// <param name="context">The context of the current import process</param>
		/// <returns>True if all attributes are equal, otherwise false</returns>
		public override bool CheckEqualityOnAttributes(IAbstractDiagramLaneNodeReference entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// This type has no attributes of its own, so equality depends only on the inherited
			// diagram element attributes.
			if(!context.IDiagramElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks whether the references of the entity equal the passed reference values
		/// </summary>
		/// <param name="entity">The existing entity</param>
		/// <param name="references">The reference values read from the file</param>
		/// <param name="context">The context of the current import process</param>
		/// <returns>The result of the comparison</returns>
		public override ComparisionState CheckEqualityOnReferences(IAbstractDiagramLaneNodeReference entity, Dictionary<string, string> references, ImportContext context)
		{
			// The lane is compared first, and the inherited references afterwards. A key with a
			// value means the entity must have a lane with the same target id. No key means the
			// entity must have no lane.
			if(references.ContainsKey("AbstractDiagramLane"))
			{
				if(entity.AbstractDiagramLane == null)
				{
					return ComparisionState.IsNotEqual;
				}
				string abstractdiagramlaneId = references["AbstractDiagramLane"];
				if(abstractdiagramlaneId != null)
				{
					IAbstractDiagramLane abstractdiagramlane = context.IAbstractDiagramLaneImportInstance.QueryNewEntityForOldId(abstractdiagramlaneId, context);
					if(abstractdiagramlane == null)
					{
						// NotYetImported is returned instead of IsNotEqual, so the caller can tell
						// "cannot decide yet" apart from "differs".
						return ComparisionState.NotYetImported;
					}
					// Lanes are compared by the id of the target entity, not by the old id from
					// the file, because the stored entity only knows target ids.
					if(entity.AbstractDiagramLane.Id != abstractdiagramlane.Id)
					{
						return ComparisionState.IsNotEqual;
					}
				}
			}
			else if(entity.AbstractDiagramLane != null)
			{
				return ComparisionState.IsNotEqual;
			}
			
			// Any result other than IsEqual from the inherited comparison, including
			// NotYetImported, is passed through unchanged.
			ComparisionState state = context.IDiagramElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if(state != ComparisionState.IsEqual)
			{
				return state;
			}
			return ComparisionState.IsEqual;
		}

		/// <summary>
		/// Performs a preliminary check of the fileStream columns
		/// </summary>
		/// <param name="entity">The existing entity</param>
		/// <param name="reader">The xml reader</param>
		/// <param name="context">The context of the current import process</param>
		/// <returns>The result of the comparison</returns>
		public override ComparisionState PerformPreliminaryFileStreamCheck(IAbstractDiagramLaneNodeReference entity, XmlReader reader, ImportContext context)
		{
			// This type has no fileStream columns of its own. Any result other than IsEqual from
			// the inherited check is returned unchanged.
			ComparisionState state = context.IDiagramElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if(state != ComparisionState.IsEqual)
			{
				return state;
			}
			return ComparisionState.IsEqual;
		}

		/// <summary>
		/// Checks whether the fileStream column of the entity equals the value in the file
		/// </summary>
		/// <param name="entity">The existing entity</param>
		/// <param name="fileStreamColumnName">The name of the fileStream column</param>
		/// <param name="reader">The xml reader</param>
		/// <param name="context">The context of the current import process</param>
		/// <returns>True if the fileStreams are equal, otherwise false</returns>
		public override bool CheckEqualityOnFileStreams(IAbstractDiagramLaneNodeReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if(!context.IDiagramElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Filters the attributes of the current type from the xml attributes
		/// </summary>
		/// <param name="xmlAttributes">The xml attributes as read from the file</param>
		/// <param name="context">The context of the current import process</param>
		/// <returns>Dictionary of the attributes of the current type</returns>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// A new dictionary is built so the caller gets its own copy. This type adds no
			// attributes of its own, so the content is exactly what the diagram element import
			// returns.
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			foreach(KeyValuePair<string, string> attribute in context.IDiagramElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(attribute.Key, attribute.Value);
			}
			return attributes;
		}

		/// <summary>
		/// Filters the references of the current type from the xml attributes
		/// </summary>
		/// <param name="xmlReferences">The xml attributes as read from the file</param>
		/// <param name="context">The context of the current import process</param>
		/// <returns>Dictionary of the references of the current type</returns>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();
			foreach(KeyValuePair<string, string> reference in context.IDiagramElementImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(reference.Key, reference.Value);
			}
			// The lane is the only reference this type adds on top of the inherited ones.
			// Dictionary.Add throws if the inherited references already hold an
			// "AbstractDiagramLane" key, so that name must stay unique to this type.
			if(xmlReferences.ContainsKey("AbstractDiagramLane"))
			{
				references.Add("AbstractDiagramLane", xmlReferences["AbstractDiagramLane"]);
			}
			return references;
		}

		/// <summary>
		/// Reads the child entities of the given entity
		/// </summary>
		/// <param name="entityIdentifier">The identifier of the parent entity</param>
		/// <param name="context">The context of the current import process</param>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IDiagramElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		/// <summary>
		/// Removes the children of the given entity
		/// </summary>
		/// <param name="entityIdentifier">The identifier of the parent entity</param>
		/// <param name="context">The context of the current import process</param>
		/// <param name="replicationPoint">The replication point of the import</param>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IDiagramElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Converts the value of an attribute into its typed value
		/// </summary>
		/// <param name="attributeName">The name of the attribute</param>
		/// <param name="attributeValue">The value of the attribute as read from the file</param>
		/// <param name="context">The context of the current import process</param>
		/// <param name="value">The converted value</param>
		/// <returns>True if the attribute is known and could be converted, otherwise false</returns>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			// Only attribute names known to the diagram element import can be converted. For any
			// other name, false is returned.
			if(context.IDiagramElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Retrieves the revision point id of the last revision of the entity
		/// </summary>
		/// <param name="entity">The entity for which the last revision should be retrieved</param>
		/// <param name="context">The context of the current import process</param>
		/// <returns>The revision point id of the last revision</returns>
		public override long GetLastRevisionId(IAbstractDiagramLaneNodeReference entity, ImportContext context)
		{
			// The revision point of the newest revision of this type is preferred. The base
			// implementation is used only when the entity has no revision yet.
			IAbstractDiagramLaneNodeReferenceRevision lastRevision = IAbstractDiagramLaneNodeReferenceRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if(lastRevision != null)
			{
				return lastRevision.IAbstractDiagramLaneNodeReferenceRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Initializes the import of the current type and registers the entities deleted on the target
		/// </summary>
		/// <param name="context">The context of the current import process</param>
		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are only collected when the import merges into existing data and
			// conflicts are to be asked about. A Copy import, or any other conflict mode, skips
			// the revision query entirely.
			if(context.Configuration.ImportMode != ImportMode.Copy && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Ask)
			{
				// The null entity argument only selects the overload for this entity type. The
				// query covers all deleted entities of this type in the target project.
				foreach(IAbstractDiagramLaneNodeReferenceRevision deletedRevision in IAbstractDiagramLaneNodeReferenceRevisionExtension.GetDeletedEntities((IAbstractDiagramLaneNodeReference)null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// Deleted entities are identified by their target id and revision point only.
					// The uid fields are passed as empty strings.
					EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(IAbstractDiagramLaneNodeReference), deletedRevision.IAbstractDiagramLaneNodeReferenceId, string.Empty, string.Empty, string.Empty, deletedRevision.IAbstractDiagramLaneNodeReferenceRevisionPointId);
					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}

		/// <summary>
		/// Gets all attribute names of the current type from the import context.
		/// </summary>
		/// <param name="context">The context of the current import process</param>
		/// <returns>Enumerator over the list of attribute names</returns>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			foreach(string attributeName in context.IDiagramElementImportInstance.GetAttributeNames(context))
			{
				yield return attributeName;
			}
			yield break;
		}

		/// <summary>
		/// Gets all reference names (including predecessor entity attributes) of the current type from the import context.
		/// </summary>
		/// <param name="context">The context of the current import process</param>
		/// <returns>Enumerator over the list of reference names</returns>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach(string referenceName in context.IDiagramElementImportInstance.GetReferenceNames(context))
			{
				yield return referenceName;
			}
			// The lane name is listed after the inherited names, in the same order GetReferences
			// fills its dictionary.
			yield return "AbstractDiagramLane";
			yield break;
		}

		/// <summary>
		/// Gets all collection names (including predecessor entity collections) of the current type from the import context.
		/// </summary>
		/// <param name="context">The context of the current import process</param>
		/// <returns>Enumerator over the list of single child collection names</returns>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach(string childCollectionName in context.IDiagramElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return childCollectionName;
			}
			yield break;
		}

		/// <summary>
		/// Resets the required references of the current type.
		/// </summary>
		/// <param name="entity">The entity for which the references should be reset</param>
		/// <param name="context">The context of the current import process</param>
		public override void ResetRequiredReferences(IAbstractDiagramLaneNodeReference entity, ImportContext context)
		{
			// Both the inherited references and the lane are cleared, so a reset entity carries no
			// required reference from an earlier attempt.
			context.IDiagramElementImportInstance.ResetRequiredReferences(entity, context);
			
			entity.AbstractDiagramLane = null;
		}

		/// <summary>
		/// Ensures that the attributes of the current type match the attributes imported in the context of this import session, before it is imported.
		/// </summary>
		/// <param name="attributes">The dictionary of attributes by name with values for which it must be ensured that these attributes exist in the context</param>
		/// <param name="context">The context of the current import process</param>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
