/*
 * Imports ProfileViewAttribute entities from XML in the same way as the other profile child
 * importers, carrying a single attribute, AttributeUuid, and nothing else of its own. The raw
 * attribute dictionary is first normalised by GetAttributes, then compared by
 * CheckEqualityOnAttributes or applied by UpdateAttributes, and both of these consult the same
 * ignore list through ExecuteAttributeMerge. The link to the owning ProfileComponent comes only
 * from SetParent. Uuid, Ouid and Cuid are converted between Guid and XML text, and Initialize
 * collects deleted entities for non-merge imports without conflict resolution.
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
	public class ProfileViewAttributeImport : EntityImportBase<ProfileViewAttribute, ImportContext>
	{
		
		#region Update required references
		/// <summary>
		/// Reports Updated at once; the ProfileComponent link is the only required reference and
		/// SetParent handles it.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(
			ProfileViewAttribute entity, object entityId, string oldId, 
			EntityIdentifier parentEntity, string parentChildPropertyName, 
			Dictionary<string, string> references, 
			XmlReader xmlReader, ElementImportMode elementImportMode, 
			ImportContext context)
		{
			#region ProfileComponent
			// Child Collection ProfileViewAttribute is a component of ProfileComponent.
            // Already handled!
			
			
			#endregion
			return RequiredReferencesState.Updated;
		}
		#endregion Update required references
		
		#region Update attributes
		public override void UpdateAttributes(ProfileViewAttribute entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The ignore list comes from the entity and context; if AttributeUuid is on it, this
			// method changes nothing.
			var ignoreAttributesOnUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			// Attribute AttributeUuid
			if (ExecuteAttributeMerge("AttributeUuid", ignoreAttributesOnUpdate))
			{
				if (attributes.ContainsKey("AttributeUuid"))
				{
					// Text that is not a valid GUID makes XmlConvert.ToGuid throw a
					// FormatException, ending the update.
					entity.AttributeUuid = XmlConvert.ToGuid(attributes["AttributeUuid"]);
				} else {
					// An absent AttributeUuid means Guid.Empty, so the previous value is
					// overwritten, not kept.
					entity.AttributeUuid = Guid.Empty;
				}
			}
			
		}
		#endregion Update attributes
		
		#region Update file streams
		/// <summary>
		/// Empty, like UpdateFileStream below: this type has no file stream columns.
		/// </summary>
		public override void ReadFileStreamReference(
			ProfileViewAttribute entity,
			XmlReader reader,
			ImportContext context)
		{
		}
		
		public override void UpdateFileStream(
			ProfileViewAttribute entity,
			string fileStreamColumnName,
			XmlReader reader,
			ImportContext context)
		{
		}
		#endregion Update file streams
		
		#region Update references
		/// <summary>
		/// Left empty since this type declares no reference names.
		/// </summary>
		public override void UpdateReferences(
			ProfileViewAttribute entity,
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
			// A child element from another namespace is not handled here and comes back as
			// NotDone.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) {
				return ChildMergeState.NotDone;
			} else if (GetEntityTypeName(xmlReader) == null) {
				// A namespaced child with no entity type name is rejected with an ImportException.
				throw new ImportException("Child entity must provide a type name.");	
			} else {
				// With no case labels, any well-formed namespaced child still falls through to
				// NotDone.
				switch (xmlReader.LocalName)
				{
					default:
						break;
				}
				return ChildMergeState.NotDone;
			}
		}
	
		public override void SetParent(ProfileViewAttribute entity, object parent, string parentChildPropertyName, ImportContext context)
		{
				// Sets ProfileComponent only when the parent is a ProfileComponent and the
				// collection is "ProfileViewAttributes"; any other combination is ignored
				// silently.
				if (parent is ProfileComponent && parentChildPropertyName == "ProfileViewAttributes") {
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
		/// Round trip: SetUuid with the text from GetUuid restores the same Guid, since both sides
		/// use XmlConvert; Ouid and Cuid work alike.
		/// </summary>
		public override void SetUuid(ProfileViewAttribute entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}
		
		public override string GetUuid(ProfileViewAttribute entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}
		
		public override void SetOuid(ProfileViewAttribute entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}
		
		public override string GetOuid(ProfileViewAttribute entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}
		
		public override void SetCuid(ProfileViewAttribute entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}
		
		public override string GetCuid(ProfileViewAttribute entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		
		public override void SetIsStub(ProfileViewAttribute entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}
		#endregion Uuid attributes
		
				
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// This entity has no XMI child elements, so every name returns false.
			return false;
		}
		
		public override bool CheckForModificationsOnTarget(
			ProfileViewAttribute entity, ImportContext context,
			ReplicationPointInformation mergeReplicationPoint)
		{
			// Fetches the revision recorded for this entity at the given merge replication point.
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// True only when that revision exists and is older than the live entity; for instance
			// EntityVersion 2 against Version 4 is true, while 4 against 4, or a missing revision,
			// is false.
			if (revision != null && revision.EntityVersion < entity.Version) return true;
			return false;
		}
		
		#region Checks for equality
		public override bool CheckEqualityOnAttributes(ProfileViewAttribute entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Mirrors UpdateAttributes: an ignored attribute never causes inequality, and an
			// absent AttributeUuid must equal Guid.Empty.
			var ignoreAttributesOnUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("AttributeUuid", ignoreAttributesOnUpdate))
			{
				if (attributes.ContainsKey("AttributeUuid"))
				{
					if (entity.AttributeUuid != XmlConvert.ToGuid(attributes["AttributeUuid"])) return false;
				} else {
					if (entity.AttributeUuid != Guid.Empty) return false;
				}
			}
			return true;
		}
		
		public override ComparisionState CheckEqualityOnReferences(ProfileViewAttribute entity,
			Dictionary<string, string> references, ImportContext context)
		{
			#region ProfileComponent
			// Child Collection ProfileViewAttribute is a component of ProfileComponent.

			#endregion
			return ComparisionState.NotDetermined;
		}
		
		public override ComparisionState PerformPreliminaryFileStreamCheck(ProfileViewAttribute entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.NotDetermined;
		}
		
		public override bool CheckEqualityOnFileStreams(ProfileViewAttribute entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			// Returns true, as there are no file streams to compare.
			return true;
		}
		#endregion Checks for equality
		
		#region Get attributes and references
		public override Dictionary<string, string> GetAttributes(
			Dictionary<string, string> xmlAttributes,
			ImportContext context)
		{
			var result = new Dictionary<string, string>();
			// Always returns exactly one entry; if AttributeUuid is absent it becomes the XML text
			// of Guid.Empty, and other keys are not copied.
			if (xmlAttributes.ContainsKey("AttributeUuid")) {
				result.Add("AttributeUuid", xmlAttributes["AttributeUuid"]);
			} else {
				result.Add("AttributeUuid", XmlConvert.ToString(Guid.Empty));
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
				case "AttributeUuid": 
					// Parses AttributeUuid to a Guid and throws on malformed text rather than
					// returning false.
					value = XmlConvert.ToGuid(attributeValue);
					return true;
				default:
					break;
			}
			// Unknown attribute names give false and a null value.
			return false;
		}
		#endregion
		
		#region Get last revision
		public override long GetLastRevisionId(ProfileViewAttribute entity, ImportContext context)
		{
			// The revision point id of the latest revision wins; without a revision the base
			// implementation supplies the id.
			var entityByUuid = entity.GetLastRevision(context.NHibernateSession);
			if (entityByUuid != null)
			{
				return entityByUuid.ProfileViewAttributeRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}
		#endregion
		
		#region Initialize Entities
		public override void Initialize(ImportContextBase context)
		{
			// Nothing is registered for Merge imports or when conflict resolution is enabled.
			if (context.Configuration.ImportMode != ImportMode.Merge)
			{
				if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Disable)
				{
					// The typed null only gives the first argument its type; selection relies on
					// the session and target project uuid.
					var deletedEntities = ProfileViewAttributeRevisionExtension.GetDeletedEntities((ProfileViewAttribute)null, context.NHibernateSession, context.TargetProjectUuid);

					foreach (var de in deletedEntities)
					{
						// Identifies each deleted row by entity id and revision point id, leaving
						// the three identifier strings empty.
						var entity = new EntityRevisionImportIdentifier(typeof(ProfileViewAttribute), de.ProfileViewAttributeId, string.Empty, string.Empty, string.Empty, de.ProfileViewAttributeRevisionPointId);
						context.ImportInformation.AddDeletedEntity(entity);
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
			// Must match the single key that GetAttributes produces and TryGetValue accepts.
			yield return "AttributeUuid";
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

		public override void ResetRequiredReferences(ProfileViewAttribute entity, ImportContext context)
		{
			#region ProfileComponent
			
			#endregion

		}
		
		#region EnsureAttribtuesExist
		public override void  EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Only the base behaviour runs; no extra step is added for AttributeUuid.
			base.EnsureAttributeExists(attributes, context);
			#region AttributeUuid
			#endregion
		}
		#endregion
	}
}
