using System; using System.Collections.Generic; using System.Linq; using System.Xml; using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions; using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	/// <summary>
	/// Implementation of <see cref="IEntityImport" /> for <see cref="ActivityPort" /> entities. 
	/// </summary>
	public class ActivityPortImport : EntityImportBase<ActivityPort, ImportContext> {
		/// <summary>
		/// Performs the actual update of required references.
		/// </summary>
		/// <param name="entity" >Target instance that was - potentially - created by a previous step.</param>
		/// <param name="entityId">The database id for the entity to update.</param>
		/// <param name="oldId">The old id of the currently handled element. Can be necessary for some custom implementations.</param>
		/// <param name="parentEntity">The identifier of the parent entity.</param>
		/// <param name="parentChildPropertyName">Name of the property on the parent entity that references this entity.</param>
		/// <param name="references">Dictionary containing the references. Reference name as key, reference value as value.</param>
		/// <param name="xmlReader">Current <see cref="XmlReader" /> instance.</param>
		/// <param name="elementImportMode">Configuration of the import for the current element.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override RequiredReferencesState UpdateRequiredReferences(ActivityPort entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context) {
			// Only a Continue from the dependency-relationship import lets the element proceed.
			// Every other state is turned into Return, so this type adds no required references of
			// its own.
			if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Continue) { return RequiredReferencesState.Continue; }
			return RequiredReferencesState.Return;
		}
		/// <summary>
		/// Assign the attributes to the provided target entity.
		/// </summary>
		/// <param name="entity">Entity to use for assigning the attribute values.</param>
		/// <param name="attributes">Attributes to read the attribute values from.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override void UpdateAttributes(ActivityPort entity, Dictionary<string, string> attributes, ImportContext context) {
			// The shared dependency-relationship attributes are applied first. After that, only
			// IsInput is handled here.
			context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
			IList<string> attribNames = GetAttributesToIgnoreByUpdate(entity, context);
			// IsInput is left untouched when it is on the ignore list for this entity.
			if (ExecuteAttributeMerge("IsInput", attribNames)) {
				// A missing IsInput attribute resets the flag to false. This mirrors
				// GetAttributes, which also defaults it to false. XmlConvert.ToBoolean accepts
				// only "true", "false", "1" or "0", with surrounding whitespace allowed, and
				// throws FormatException for anything else.
				if (attributes.ContainsKey("IsInput")) { entity.IsInput = XmlConvert.ToBoolean(attributes["IsInput"]); }
				else { entity.IsInput = false; }
			}
		}
		/// <summary>
		/// Reads the fileStream reference identified by the current element in the <paramref name="reader" />
		/// and updates the <paramref name="entity" />.
		/// </summary>
		/// <param name="entity">Target instance that was - potentially - created by a previous step.</param>
		/// <param name="reader"><see cref="XmlReader" /> instance that contains the context reference</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override void ReadFileStreamReference(ActivityPort entity, XmlReader reader, ImportContext context) {
			context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
		}
		/// <summary>
		/// Reads the FileStream data for the attribute <paramref name="fileStreamColumnName" /> from the
		/// <paramref name="reader" /> and assigns them to the property on <paramref name="entity" />
		/// </summary>
		/// <param name="entity">Entity to receive the FileStream data.</param>
		/// <param name="fileStreamColumnName">Name of the FileStream attribute to set.</param>
		/// <param name="reader"><see cref="XmlReader" /> instance.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override void UpdateFileStream(ActivityPort entity, string fileStreamColumnName, XmlReader reader, ImportContext context) {
			context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}
		/// <summary>
		/// Performs an update of the reference properties of the provided entity
		/// </summary>
		/// <param name="entity">Target entity to update.</param>
		/// <param name="oldId">The old id of the entity that was referenced/replaced.</param>
		/// <param name="references">References of the entity found.</param>
		/// <param name="removeReferences">Denotes whether the references were removed by an recall operation.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override void UpdateReferences(ActivityPort entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context) {
			context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}
		/// <summary>
		/// Merges all child elements and returns whether the caller should update child relationships.
		/// </summary>
		/// <param name="xmlReader"><see cref="XmlReader" /> instance that is currently active.</param>
		/// <param name="entityIdentifier">Identifier of the parent entity that the children belong to.</param>
		/// <param name="xmiId">Optional xmi:id on the child element found.</param>
		/// <param name="uuid">Optional uuid on the child element found.</param>
		/// <param name="ouid">Optional ouid on the child element found.</param>
		/// <param name="cuid">Optional cuid on the child element found.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		/// <param name="parentImportMode"><see cref="ElementImportMode" /> of the parent element.</param>
		/// <returns>
		/// Value stating whether to Continue with the collection import (create children relationships),
		/// should skip the collection import (because the known operation requires skipping) or
		/// should return without taking any further action (because the known operation requires skipping of the entire element).
		/// </returns>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode) {
			// The dependency-relationship import gets the first chance at every child element.
			// Skip and Return from it end handling here. Continue, Unknown and any other value
			// fall through to the port's own children.
			ChildMergeState result = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode); switch (result) {
				case ChildMergeState.Continue: break;
				case ChildMergeState.Skip: return result;
				case ChildMergeState.Unknown: break;
				case ChildMergeState.Return: return result;
				default: break;
			}
			// Child elements from any other namespace are skipped, not treated as errors.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) { return ChildMergeState.Skip; }
			// A child element in the entities namespace must carry a type name. Without one the
			// import stops with an ImportException rather than guessing the type.
			string entityTypeName = GetEntityTypeName(xmlReader); if (entityTypeName == null) { throw new ImportException("Child entity must provide a type name."); } EntityImportIdentifier entity = null;
			if (xmlReader.LocalName == "AcceptedActivityPortStates") {
				// In create-new mode the existing collection is never merged, so entity stays
				// null. MergeOrCreateEntity then gets no match to reuse. In every other mode,
				// MergeChildCollection may set entity by reference before the call below.
				if (context.Configuration.ImportMode != ImportMode.CreateNewEntities) { MergeChildCollection(xmlReader, entityIdentifier, "AcceptedActivityPortStates", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref entity); }
				return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "AcceptedActivityPortStates", entity, context, parentImportMode);
			}
			// Any entity child other than AcceptedActivityPortStates is skipped.
			return ChildMergeState.Skip;
		}
		/// <summary>
		/// Assigns <paramref name="parent" /> to <paramref name="entity" />.
		/// </summary>
		/// <param name="entity">Target entity to update.</param>
		/// <param name="parent">Parent entity instance to assign to <paramref name="entity" />.</param>
		/// <param name="parentChildPropertyName">Name of the property on the parent entity that references the current entity.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override void SetParent(ActivityPort entity, object parent, string parentChildPropertyName, ImportContext context) {
			context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}
		/// <summary>
		/// Returns a value stating whether the current entity implement logic for operating on unique identifiers.
		/// </summary>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override bool SupportsUniqueIdentifiers(ImportContext context) {
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
		}
		/// <summary>
		/// Set uuid on <paramref name="entity" />.
		/// </summary>
		/// <param name="entity">Entity to set uuid on.</param>
		/// <param name="uuid">Uuid to assign to the entity.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override void SetUuid(ActivityPort entity, string uuid, ImportContext context) {
			// The uuid is parsed here rather than delegated. XmlConvert.ToGuid throws
			// FormatException for a string that is not a valid GUID.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}
		/// <summary>
		/// Returns the uuid for the provided entity.
		/// </summary>
		/// <param name="entity"> Entity to get uuid for.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override string GetUuid(ActivityPort entity, ImportContext context) {
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
		}
		/// <summary>
		/// Set ouid on <paramref name="entity" />.
		/// </summary>
		/// <param name="entity">Entity to set ouid on.</param>
		/// <param name="ouid">Ouid to assign to the entity.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override void SetOuid(ActivityPort entity, string ouid, ImportContext context) {
			context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
		}
		/// <summary>
		/// Returns the ouid for the provided entity.
		/// </summary>
		/// <param name="entity"> Entity to get ouid for.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override string GetOuid(ActivityPort entity, ImportContext context) {
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
		}
		/// <summary>
		/// Set cuid on <paramref name="entity" />.
		/// </summary>
		/// <param name="entity">Entity to set cuid on.</param>
		/// <param name="cuid">Cuid to assign to the entity.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override void SetCuid(ActivityPort entity, string cuid, ImportContext context) {
			context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
		}
		/// <summary>
		/// Returns the cuid for the provided entity.
		/// </summary>
		/// <param name="entity"> Entity to get cuid for.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override string GetCuid(ActivityPort entity, ImportContext context) {
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
		}
		/// <summary>
		///  Set IsStub on <paramref name="entity" />.
		/// </summary>
		/// <param name="entity">Entity to set IsStub on.</param>
		/// <param name="value">IsStub to assign to the entity.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override void SetIsStub(ActivityPort entity, bool value, ImportContext context) {
			context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
		}
		/// <summary>
		/// Returns a value stating whether a local name is a potential child entity.
		/// </summary>
		/// <param name="localName">Local name of the element to check.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override bool IsXmiChildElement(string localName, ImportContext context) {
			if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context)) { return true; }
			// Only the exact, case-sensitive local name AcceptedActivityPortStates is recognized
			// as a child of the port itself.
			bool result = false; if (localName == "AcceptedActivityPortStates") { result = true; }
			return result;
		}
		/// <summary>
		/// Checks the target element for modification
		/// </summary>
		/// <param name="entity">Local element to be checked for modification</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		/// <param name="mergeReplicationPoint">Replication point up until which changes should be considered.</param>
		public override bool CheckForModificationsOnTarget(ActivityPort entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint) {
			// Looks up the revision recorded for this port at the given replication point. If the
			// port has no revision there, it counts as unmodified and the method returns false.
			// Otherwise, any local version newer than the one captured at that point means the
			// target changed after the sync.
			ActivityPortRevision activityPortRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			//the entity has been modified on target
			if (!(activityPortRevision == null) && (activityPortRevision.EntityVersion < entity.Version)) { return true; } 
			
			return false;
		}
		/// <summary>
		/// Checks whether attributes are equal.
		/// </summary>
		/// <param name="entity">Entity to check equality for.</param>
		/// <param name="attributes">Attributes to check equality for.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override bool CheckEqualityOnAttributes(ActivityPort entity, Dictionary<string, string> attributes, ImportContext context) {
			IList<string> attribNames = GetAttributesToIgnoreByUpdate(entity, context);
			// The comparison follows the same ignore list and false default as UpdateAttributes.
			// Without that, an ignored or missing IsInput would be reported as a difference the
			// update never applies. For example, a local true against a missing attribute counts
			// as different, because the update would set it to false.
			if (ExecuteAttributeMerge("IsInput", attribNames)) {
				if (attributes.ContainsKey("IsInput")) {
					if (entity.IsInput != XmlConvert.ToBoolean(attributes["IsInput"])) { return false; }
				} else {
					if (entity.IsInput) { return false; }
				}
			}
			// The port's own attribute is compared before the shared attributes. Either mismatch
			// returns false.
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context)) { return false; }
			 return true;
		}
		/// <summary>
		/// Checks whether references are equal.
		/// </summary>
		/// <param name="entity">Entity to check equality for.</param>
		/// <param name="references">References to check equality for.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override ComparisionState CheckEqualityOnReferences(ActivityPort entity, Dictionary<string, string> references, ImportContext context) {
			// Any result other than Handled from the dependency-relationship comparison is passed
			// through unchanged. Ports add no references of their own to compare.
			var identifierComparison = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context); if (identifierComparison != ComparisionState.Handled) { return identifierComparison; }
			return ComparisionState.Handled;
		}
		/// <summary>
		/// Performs a preliminary check for FileStreams.
		/// </summary>
		/// <param name="entity">Entity to check equality for.</param>
		/// <param name="reader"><see cref="XmlReader" /> instance</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		/// <returns>
		/// Returning <see cref="ComparisionState.Different" /> will cause the Import to stop.
		/// Returning <see cref="ComparisionState.Same" /> will cause the Import to skip all further checks for FileStreams.
		/// Returning <see cref="ComparisionState.Ignore" /> is the recommended default and will not cause the Import to stop.
		/// </returns>
		public override ComparisionState PerformPreliminaryFileStreamCheck(ActivityPort entity, XmlReader reader, ImportContext context) {
			// Same pass-through rule as for references. The port adds no file-stream check of its
			// own.
			var identifierComparison = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context); if (identifierComparison != ComparisionState.Handled) { return identifierComparison; }
			return ComparisionState.Handled;
		}
		/// <summary>
		/// Checks whether file streams are equal.
		/// </summary>
		/// <param name="entity">Entity to check equality for.</param>
		/// <param name="fileStreamColumnName">Name of the fileStream attribute that should be compared.</param>
		/// <param name="reader"><see cref="XmlReader" /> instance</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override bool CheckEqualityOnFileStreams(ActivityPort entity, string fileStreamColumnName, XmlReader reader, ImportContext context) {
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)) { return false; }
			 return true;
		}
		/// <summary>
		/// Converts an attribute dictionary to an object.
		/// </summary>
		/// <param name="xmlAttributes">XML attribute dictionary to convert.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context) {
			// The shared attributes are copied first. Dictionary.Add throws if the shared set
			// already contains IsInput.
			var result = new Dictionary<string, string>(); foreach (var attribute in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context)) { result.Add(attribute.Key, attribute.Value); }
			// IsInput is always present in the result. A missing value is filled with
			// XmlConvert.ToString(false), which is "false", so later comparisons see an explicit
			// default.
			if (xmlAttributes.ContainsKey("IsInput")) { result.Add("IsInput", xmlAttributes["IsInput"]); } else { result.Add("IsInput", XmlConvert.ToString(false)); }
			return result;
		}
		/// <summary>
		/// Converts a references dictionary to an object.
		/// </summary>
		/// <param name="xmlReferences">XML references dictionary to convert.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context) {
			var result = new Dictionary<string, string>(); foreach (var reference in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context)) { result.Add(reference.Key, reference.Value); }
			return result;
		}
		/// <summary>
		/// ReadChildEntities.
		/// </summary>
		/// <param name="entityIdentifier">EntityIdentifier.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context) {
			// Children known to the dependency-relationship import are recorded before the port's
			// accepted-state children.
			context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
			ReadAcceptedActivityPortStatesChild(entityIdentifier, context);
		}
		/// <summary>
		/// RemovesTheChildreen belonging to the specified identifier.
		/// </summary>
		/// <param name="entityIdentifier">EntityIdentifier.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		/// <param name="replicationPoint"><see cref="ReplicationPointInformation"/> on which base the relationship is removed.</param>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint) {
			// Accepted-state children are removed before the shared children are removed. The
			// replication point decides which relationships count as removed.
			RemoveChildrenFromCollection("AcceptedActivityPortStates", entityIdentifier, context, replicationPoint);
			context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}
		/// <summary>
		/// Tries to get a certain value from a string
		/// </summary>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="attributeValue">Value of the attribute.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		/// <param name="value">The value.</param>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value) {
			// IsInput is parsed here before delegating. A malformed value therefore throws
			// FormatException and does not return false. Any other name goes to the
			// dependency-relationship import, and false means neither side knows the attribute.
			value = null; if (attributeName == "IsInput") { value = XmlConvert.ToBoolean(attributeValue); return true; }
			if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value)) { return true; }
			return false;
		}
		/// <summary>
		/// Get the last known revision id for the provided entity.
		/// </summary>
		/// <param name="entity">Entity to return the last revision id for.</param>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override long GetLastRevisionId(ActivityPort entity, ImportContext context) {
			// The revision point id of the newest port revision is used. If the port has no
			// revision yet, the base implementation decides.
			ActivityPortRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null) { return lastRevision.ActivityPortRevisionPointId; }
			return base.GetLastRevisionId(entity, context);
		}
		/// <summary>
		/// Gets called before an operation is started. Should be used for any logic meant to initialize static context related
		/// fields or properties.
		/// </summary>
		/// <param name="context"><see cref="ImportContext" /> instance.</param>
		public override void Initialize(ImportContextBase context) {
			// Deleted revisions are registered only when existing entities may be merged and local
			// data wins conflicts. Registering them lets the import avoid bringing back ports that
			// were deleted on the target. In create-new mode, or with any other conflict rule,
			// nothing is registered.
			if (context.Configuration.ImportMode != ImportMode.CreateNewEntities && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UseLocal) {
				// A null first argument is passed to the extension method. The query is limited to
				// the target project through its uuid.
				foreach (var deletedActivityPortRevision in ActivityPortRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid)) {
					// The uuid, ouid and cuid are unknown for a deleted revision, so they are
					// filled with empty strings. Only the type, the port id and the revision point
					// id identify the entry.
					EntityRevisionImportIdentifier entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(ActivityPort), deletedActivityPortRevision.ActivityPortId, string.Empty, string.Empty, string.Empty, deletedActivityPortRevision.ActivityPortRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
				}
			}
		}
		/// <summary>
		/// Returns the name of the references found in the canonical xml.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context) {
			foreach (var item in context.IDependsRelationshipImportInstance.GetReferenceNames(context)) { yield return item; }
		}
		/// <summary>
		/// Returns the name of the attributes found in the canonical xml.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context) {
			// IsInput is listed ahead of the shared attribute names.
			yield return "IsInput"; foreach (var item in context.IDependsRelationshipImportInstance.GetAttributeNames(context)) { yield return item; }
		}
		/// <summary>
		/// Returns the name of elements that are considered single child collections.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context) {
			foreach (var item in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context)) { yield return item; }
		}
		/// <summary>
		/// Resets values of attributes that are required and might have changed as part of this import.
		/// </summary>
		public override void ResetRequiredReferences(ActivityPort entity, ImportContext context) {
			context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
		}
		/// <summary>
		/// Performs an ensure of the existence of attributes required in this type.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context) { base.EnsureAttributeExists(attributes, context); }
		private void ReadAcceptedActivityPortStatesChild(EntityIdentifier entityIdentifier, ImportContext context) {
			// The port is loaded by the identifier's id. Each accepted-state child is then
			// recorded with its type, database identifier, uuid, ouid, cuid and deviance
			// identifier.
			ActivityPort entity = EntityManager.Load<ActivityPort>(entityIdentifier.Id, context);
			// The predicate is always true, so every accepted-state child is recorded.
			foreach (var childEntityInstance in entity.AcceptedActivityPortStates.Where(childEntityInstance => true)) {
				// The identifiers come from the accepted-state import, not from this class, so
				// they follow that type's rules.
				context.ImportInformation.AddChildEntity(entityIdentifier, "AcceptedActivityPortStates", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.AcceptedActivityPortStateImportInstance.GetUuid(childEntityInstance, context), context.AcceptedActivityPortStateImportInstance.GetOuid(childEntityInstance, context), context.AcceptedActivityPortStateImportInstance.GetCuid(childEntityInstance, context), context.AcceptedActivityPortStateImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context))); }
		}
	}
}
