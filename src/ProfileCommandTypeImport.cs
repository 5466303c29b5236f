/*
 * Imports ProfileCommandType entities from XML into the NHibernate-backed model, with CommandUuid
 * as the only attribute and no references, file streams or child elements of its own. The
 * attribute list drives GetAttributes, UpdateAttributes, CheckEqualityOnAttributes, TryGetValue
 * and GetAttributeNames, so adding an attribute means editing each of them in step. The owning
 * ProfileComponent is attached only through SetParent, which is why the reference methods do
 * nothing. Initialize registers entities the revision store reports as deleted, but only when the
 * import is not a merge and conflict resolution is disabled.
 */
using NHibernate;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ProfileCommandTypeImport : EntityImportBase<ProfileCommandType, ImportContext>
	{
		
		#region Update required references
		/// <summary>
		/// Returns Updated without reading the references, since the only required link, the owning
		/// ProfileComponent, is set by SetParent.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(
			ProfileCommandType entity, object entityId, string oldId, 
			EntityIdentifier parentEntity, string parentChildPropertyName, 
			Dictionary<string, string> references, 
			XmlReader xmlReader, ElementImportMode elementImportMode, 
			ImportContext context)
		{
			#region ProfileComponent
			// Child Collection ProfileCommandType is a component of ProfileComponent.
            // Already handled!
			
			
			#endregion
			return RequiredReferencesState.Updated;
		}
		#endregion Update required references
		
		#region Update attributes
		public override void UpdateAttributes(ProfileCommandType entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// ExecuteAttributeMerge checks CommandUuid against this ignore list; when the
			// attribute is ignored the stored value is left as it is.
			var ignoreAttributesOnUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			// Attribute CommandUuid
			if (ExecuteAttributeMerge("CommandUuid", ignoreAttributesOnUpdate))
			{
				if (attributes.ContainsKey("CommandUuid"))
				{
					// XmlConvert.ToGuid throws a FormatException for text that is not a GUID, so a
					// malformed value stops the update of this entity.
					entity.CommandUuid = XmlConvert.ToGuid(attributes["CommandUuid"]);
				} else {
					// A missing attribute resets the value to Guid.Empty rather than keeping the
					// old one, matching the default that GetAttributes fills in.
					entity.CommandUuid = Guid.Empty;
				}
			}
			
		}
		#endregion Update attributes
		
		#region Update file streams
		public override void ReadFileStreamReference(
			ProfileCommandType entity,
			XmlReader reader,
			ImportContext context)
		{
		}
		
		public override void UpdateFileStream(
			ProfileCommandType entity,
			string fileStreamColumnName,
			XmlReader reader,
			ImportContext context)
		{
		}
		#endregion Update file streams
		
		#region Update references
		/// <summary>
		/// Does nothing, because GetReferences and GetReferenceNames give no references for this
		/// type.
		/// </summary>
		public override void UpdateReferences(
			ProfileCommandType entity,
			string oldId,
			Dictionary<string, string>references,
			bool removeReferences,
			ImportContext context)
		{
		}
		#endregion Update references
		
		#region Merge child Elements	
		
		public override ChildMergeState MergeChildElement(
			XmlReader xmlReader, EntityIdentifier entityIdentifier,
			string xmiId, string uuid, string ouid, string cuid,
			ImportContext context,
			ElementImportMode parentImportMode)
		{
			// Elements outside the configured entities namespace are not handled here and are
			// reported back as NotDone.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) {
				return ChildMergeState.NotDone;
			} else if (GetEntityTypeName(xmlReader) == null) {
				// An element in the entities namespace without a type name is invalid input and
				// aborts with an ImportException.
				throw new ImportException("Child entity must provide a type name.");	
			} else {
				// The switch has no cases, so every valid child in the namespace also ends as
				// NotDone.
				switch (xmlReader.LocalName)
				{
					default:
						break;
				}
				return ChildMergeState.NotDone;
			}
		}
	
		public override void SetParent(ProfileCommandType entity, object parent, string parentChildPropertyName, ImportContext context)
		{
				// Both checks must hold: the parent must be a ProfileComponent and the collection
				// name "ProfileCommandTypes"; any other parent or name leaves ProfileComponent
				// unchanged.
				if (parent is ProfileComponent && parentChildPropertyName == "ProfileCommandTypes") {
					entity.ProfileComponent = (ProfileComponent)parent;
				}
		}
		#endregion Merge child Elements
		
		#region Uuid attributes
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}
			
		/// <summary>
		/// Setters parse with XmlConvert.ToGuid and getters format with XmlConvert.ToString, so a
		/// value from GetUuid can be passed back to SetUuid unchanged; the same holds for Ouid and
		/// Cuid.
		/// </summary>
		public override void SetUuid(ProfileCommandType entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}
		
		public override string GetUuid(ProfileCommandType entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}
		
		public override void SetOuid(ProfileCommandType entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}
		
		public override string GetOuid(ProfileCommandType entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}
		
		public override void SetCuid(ProfileCommandType entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}
		
		public override string GetCuid(ProfileCommandType entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		
		public override void SetIsStub(ProfileCommandType entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}
		#endregion Uuid attributes
		
				
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}
		
		public override bool CheckForModificationsOnTarget(
			ProfileCommandType entity, ImportContext context,
			ReplicationPointInformation mergeReplicationPoint)
		{
			// Looks up the revision this entity had at the merge replication point, using the
			// session held by the context.
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// Reports a target-side change only if that revision exists and its EntityVersion is
			// below the current Version: revision version 3 with entity version 5 gives true,
			// while equal versions or no revision give false.
			if (revision != null && revision.EntityVersion < entity.Version) return true;
			return false;
		}
		
		#region Checks for equality
		public override bool CheckEqualityOnAttributes(ProfileCommandType entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Follows the same rules as UpdateAttributes, so an ignored attribute counts as equal
			// and a missing CommandUuid is compared with Guid.Empty.
			var ignoreAttributesOnUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("CommandUuid", ignoreAttributesOnUpdate))
			{
				if (attributes.ContainsKey("CommandUuid"))
				{
					if (entity.CommandUuid != XmlConvert.ToGuid(attributes["CommandUuid"])) return false;
				} else {
					if (entity.CommandUuid != Guid.Empty) return false;
				}
			}
			return true;
		}
		
		public override ComparisionState CheckEqualityOnReferences(ProfileCommandType entity,
			Dictionary<string, string> references, ImportContext context)
		{
			#region ProfileComponent
			// Child Collection ProfileCommandType is a component of ProfileComponent.

			#endregion
			return ComparisionState.NotDetermined;
		}
		
		public override ComparisionState PerformPreliminaryFileStreamCheck(ProfileCommandType entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.NotDetermined;
		}
		
		public override bool CheckEqualityOnFileStreams(ProfileCommandType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}
		#endregion Checks for equality
		
		#region Get attributes and references
		public override Dictionary<string, string> GetAttributes(
			Dictionary<string, string> xmlAttributes,
			ImportContext context)
		{
			var result = new Dictionary<string, string>();
			// The result always holds exactly one key, CommandUuid; other input keys are dropped
			// and an absent value becomes the XML form of Guid.Empty.
			if (xmlAttributes.ContainsKey("CommandUuid")) {
				result.Add("CommandUuid", xmlAttributes["CommandUuid"]);
			} else {
				result.Add("CommandUuid", XmlConvert.ToString(Guid.Empty));
			}
			return result;
		}
		
		public override Dictionary<string, string> GetReferences(
			Dictionary<string, string> xmlReferences,
			ImportContext context)
		{
			var result = new Dictionary<string, string>();
			return result;
		}
		
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			#region ProfileComponent
			#endregion
		}
		#endregion Get attributes and references

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}
		#region Try get value

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			switch (attributeName) {
				case "CommandUuid": 
					// Only CommandUuid is recognised; a malformed value throws instead of
					// returning false.
					value = XmlConvert.ToGuid(attributeValue);
					return true;
				default:
					break;
			}
			// Any other name returns false with value left null.
			return false;
		}
		#endregion
		
		#region Get last revision
		public override long GetLastRevisionId(ProfileCommandType entity, ImportContext context)
		{
			// Uses the latest stored revision's revision point id when there is one; otherwise the
			// base class decides.
			var entityByUuid = entity.GetLastRevision(context.NHibernateSession);
			if (entityByUuid != null)
			{
				return entityByUuid.ProfileCommandTypeRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}
		#endregion
		
		#region Initialize Entities
		public override void Initialize(ImportContextBase context)
		{
			// Only the combination of a non-Merge import mode and disabled conflict resolution
			// registers anything; every other combination returns without work.
			if (context.Configuration.ImportMode != ImportMode.Merge)
			{
				if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Disable)
				{
					// The null cast to ProfileCommandType only fixes the first argument's type;
					// the deleted entities are selected using the session and the target project's
					// uuid.
					var deletedEntities = ProfileCommandTypeRevisionExtension.GetDeletedEntities((ProfileCommandType)null, context.NHibernateSession, context.TargetProjectUuid);

					foreach (var de in deletedEntities)
					{
						// Each deleted entity is identified by its id and revision point id, with
						// empty strings for the three other identifier fields.
						var deletedIdentifier = new EntityRevisionImportIdentifier(typeof(ProfileCommandType), de.ProfileCommandTypeId, string.Empty, string.Empty, string.Empty, de.ProfileCommandTypeRevisionPointId);
						context.ImportInformation.AddDeletedEntity(deletedIdentifier);
					}
				}
			}
		}
		#region GetReferenceNames
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			var result = new List<string>();
			return result;
		}
		#endregion GetReferenceNames
		
		#region GetAttributeNames
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// Must name the same attribute that GetAttributes and TryGetValue handle.
			yield return "CommandUuid";
		}
		#endregion GetAttributeNames
		
		#region GetSingleChildCollectionNames
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			var result = new List<string>();
			return result;
		}
		#endregion GetSingleChildCollectionNames
		#endregion

		public override void ResetRequiredReferences(ProfileCommandType entity, ImportContext context)
		{
			#region ProfileComponent
			
			#endregion

		}
		
		#region EnsureAttribtuesExist
		public override void  EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Delegates to the base class and adds no check of its own for CommandUuid.
			base.EnsureAttributeExists(attributes, context);
			#region CommandUuid
			#endregion
		}
		#endregion
	}
}
