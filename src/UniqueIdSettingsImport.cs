/*
 * Imports UniqueIdSettings entities from XMI data by overriding the steps of EntityImportBase. Raw
 * XML attributes and references are first normalized into dictionaries, then compared against an
 * existing entity, then applied to it. The three value attributes are IdentifierPattern,
 * IdentitySeed and IdentityIncrement. When one is absent it becomes an empty string or zero, and
 * GetAttributes, UpdateAttributes and CheckEqualityOnAttributes all use the same defaults. The
 * single StereoType reference is resolved through the stereotype importer's old-to-new id lookup,
 * and revision lookups through the NHibernate session support change detection and deleted-entity
 * tracking.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	public class UniqueIdSettingsImport : EntityImportBase<UniqueIdSettings, ImportContext> {
		/// <summary>
		/// Resolves the StereoType reference into the entity. When the key is absent, the
		/// stereotype is cleared to null and the result is Successful. When the referenced
		/// stereotype has not been imported yet, the dependency is recorded in the context and
		/// Unsatisfied is returned.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(UniqueIdSettings entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context) {
			IStereoType nStereoType = null;
			if (references.ContainsKey("StereoType")) {
				string oStereoTypeId = references["StereoType"];
				// An invalid reference ends the method with Successful and leaves
				// entity.StereoType as it was.
				if (!CheckReferenceIsValid(entity, entityId, oldId, oStereoTypeId, parentEntity, references, context))
					return RequiredReferencesState.Successful;
				nStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(oStereoTypeId, context);
				if (nStereoType == null) {
					// The dependency is recorded with this element's import mode and reader, and
					// the entity's current stereotype is left untouched.
					context.AddDependentUnsavedEntity(oStereoTypeId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.Unsatisfied;
				}
				// Resolution succeeded, so any dependency recorded for this pair on an earlier
				// attempt is dropped.
				context.RemoveDependentUnsavedEntityIfExists(oStereoTypeId, oldId, parentEntity, xmlReader);
			}
			// This line is also reached when no StereoType key exists, in which case the
			// stereotype is set to null.
			entity.StereoType = nStereoType;
			return RequiredReferencesState.Successful;
		}

		/// <summary>
		/// An attribute is written only when ExecuteAttributeMerge allows it against the exclusion
		/// list. A missing key resets the property to its default (empty string or 0) instead of
		/// keeping the current value. XmlConvert.ToInt64 throws on non-integer text or on values
		/// outside the long range, such as "9223372036854775808".
		/// </summary>
		public override void UpdateAttributes(UniqueIdSettings entity, Dictionary<string, string> attributes, ImportContext context) {
			IList<string> attributesToExclude = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("IdentifierPattern", attributesToExclude)) {
				if (attributes.ContainsKey("IdentifierPattern")) {
					entity.IdentifierPattern = attributes["IdentifierPattern"];
				}
				else {
					entity.IdentifierPattern = string.Empty;
				}
			}
			if (ExecuteAttributeMerge("IdentitySeed", attributesToExclude)) {
				if (attributes.ContainsKey("IdentitySeed")) {
					entity.IdentitySeed = XmlConvert.ToInt64(attributes["IdentitySeed"]);
				}
				else {
					entity.IdentitySeed = 0;
				}
			}
			if (ExecuteAttributeMerge("IdentityIncrement", attributesToExclude)) {
				if (attributes.ContainsKey("IdentityIncrement")) {
					entity.IdentityIncrement = XmlConvert.ToInt64(attributes["IdentityIncrement"]);
				}
				else {
					entity.IdentityIncrement = 0;
				}
			}
		}

		/// <summary>
		/// These three hooks do nothing for this type.
		/// </summary>
		public override void ReadFileStreamReference(UniqueIdSettings entity, XmlReader reader, ImportContext context) {
		}

		public override void UpdateFileStream(UniqueIdSettings entity, string fileStreamColumnName, XmlReader reader, ImportContext context) {
		}

		public override void UpdateReferences(UniqueIdSettings entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context) {
		}

		/// <summary>
		/// Elements outside the entities namespace are NotApplicable. An entities-namespace element
		/// without a type name throws ImportException before the switch is reached. Because the
		/// switch has only a default case, every other element yields NotApplicable.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode) {
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) {
				return ChildMergeState.NotApplicable;
			}
			string childEntityTypeName = GetEntityTypeName(xmlReader);

			if (childEntityTypeName == null)
				throw new ImportException("Child entity must provide a type name.");

			switch (xmlReader.LocalName) {
				default:
					return ChildMergeState.NotApplicable;
			}
		}

		/// <summary>
		/// The parent is assigned only when the property name is "UniqueIdSettings" and the parent
		/// is an Organization or a Project. Any other combination leaves the entity unchanged
		/// without error.
		/// </summary>
		public override void SetParent(UniqueIdSettings entity, object parent, string parentChildPropertyName, ImportContext context) {
			if (parent is Organization && parentChildPropertyName == "UniqueIdSettings") {
				entity.ParentAsOrganization = (Organization)parent;
			}
			else if (parent is Project && parentChildPropertyName == "UniqueIdSettings") {
				entity.ParentAsProject = (Project)parent;
			}
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context) {
			return true;
		}

		/// <summary>
		/// XmlConvert.ToGuid throws on text that is not a GUID, and the matching getters format
		/// with XmlConvert.ToString, so the values round-trip in the same form.
		/// </summary>
		public override void SetUuid(UniqueIdSettings entity, string uuid, ImportContext context) {
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(UniqueIdSettings entity, ImportContext context) {
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(UniqueIdSettings entity, string ouid, ImportContext context) {
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(UniqueIdSettings entity, ImportContext context) {
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(UniqueIdSettings entity, string cuid, ImportContext context) {
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(UniqueIdSettings entity, ImportContext context) {
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(UniqueIdSettings entity, bool value, ImportContext context) {
			entity.Stub = value;
		}

		/// <summary>
		/// No local name is recognized as an XMI child element.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context) {
			switch (localName) {
				default:
					return false;
			}
		}

		/// <summary>
		/// Looks up the revision recorded at the merge replication point. The target counts as
		/// modified only when that revision's EntityVersion is below the entity's current Version:
		/// a revision at 3 with an entity at 5 gives true. When no revision exists at that point,
		/// the result is false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(UniqueIdSettings entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint) {
			UniqueIdSettingsRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revision != null) {
				if (revision.EntityVersion < entity.Version)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Mirrors UpdateAttributes, using the same exclusion list and the same defaults for
		/// missing keys, so an entity just updated from a dictionary compares equal to it. It
		/// returns false at the first difference, and strings are compared ordinally and
		/// case-sensitively.
		/// </summary>
		public override bool CheckEqualityOnAttributes(UniqueIdSettings entity, Dictionary<string, string> attributes, ImportContext context) {
			IList<string> attributesToExclude = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("IdentifierPattern", attributesToExclude)) {
				if (attributes.ContainsKey("IdentifierPattern")) {
					if (entity.IdentifierPattern != attributes["IdentifierPattern"])
						return false;
				}
				else {
					if (entity.IdentifierPattern != string.Empty)
						return false;
				}
			}
			if (ExecuteAttributeMerge("IdentitySeed", attributesToExclude)) {
				if (attributes.ContainsKey("IdentitySeed")) {
					if (entity.IdentitySeed != XmlConvert.ToInt64(attributes["IdentitySeed"]))
						return false;
				}
				else {
					if (entity.IdentitySeed != 0)
						return false;
				}
			}
			if (ExecuteAttributeMerge("IdentityIncrement", attributesToExclude)) {
				if (attributes.ContainsKey("IdentityIncrement")) {
					if (entity.IdentityIncrement != XmlConvert.ToInt64(attributes["IdentityIncrement"]))
						return false;
				}
				else {
					if (entity.IdentityIncrement != 0)
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A reference present while the entity has no stereotype is NotEqual, and so is a
		/// stereotype set while no reference exists. An old id with no imported counterpart gives
		/// MissingEntities; otherwise the two entities' Ids are compared.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(UniqueIdSettings entity, Dictionary<string, string> references, ImportContext context) {
			if (references.ContainsKey("StereoType")) {
				if (entity.StereoType == null) {
					return ComparisionState.NotEqual;
				}
				else {
					string stereotypeId = references["StereoType"];
					{
						// A null value stored under the key skips the comparison and ends as
						// Equal.
						if (stereotypeId != null) {
							IStereoType nStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereotypeId, context);
							if (nStereoType == null) {
								return ComparisionState.MissingEntities;
							}
							if (entity.StereoType.Id != nStereoType.Id) {
								return ComparisionState.NotEqual;
							}
						}
					}
				}
			}
			else {
				if (entity.StereoType != null) {
					return ComparisionState.NotEqual;
				}
			}
			return ComparisionState.Equal;
		}

		/// <summary>
		/// No file stream content is checked, so both checks always report equality.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(UniqueIdSettings entity, XmlReader reader, ImportContext context) {
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(UniqueIdSettings entity, string fileStreamColumnName, XmlReader reader, ImportContext context) {
			return true;
		}

		/// <summary>
		/// Produces exactly these three keys, filling absent ones with an empty string or "0", and
		/// drops any other attribute. The values are copied as text without validation, so parsing
		/// errors appear only where ToInt64 is applied.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context) {
			var result = new Dictionary<string, string>();
			if (xmlAttributes.ContainsKey("IdentifierPattern")) {
				result.Add("IdentifierPattern", xmlAttributes["IdentifierPattern"]);
			}
			else {
				result.Add("IdentifierPattern", string.Empty);
			}
			if (xmlAttributes.ContainsKey("IdentitySeed")) {
				result.Add("IdentitySeed", xmlAttributes["IdentitySeed"]);
			}
			else {
				result.Add("IdentitySeed", XmlConvert.ToString(0));
			}
			if (xmlAttributes.ContainsKey("IdentityIncrement")) {
				result.Add("IdentityIncrement", xmlAttributes["IdentityIncrement"]);
			}
			else {
				result.Add("IdentityIncrement", XmlConvert.ToString(0));
			}
			return result;
		}

		/// <summary>
		/// Only StereoType is kept. An absent key stays absent rather than being defaulted, and the
		/// reference methods treat that as "no stereotype".
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context) {
			var result = new Dictionary<string, string>();
			if (xmlReferences.ContainsKey("StereoType")) {
				result.Add("StereoType", xmlReferences["StereoType"]);
			}
			return result;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context) {
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint) {
		}

		/// <summary>
		/// Converts one attribute's text to its typed value. Unknown names return false with value
		/// null, but a malformed number throws instead of returning false.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value) {
			value = null;
			switch (attributeName) {
				case "IdentifierPattern":
					value = attributeValue;
					return true;
				case "IdentitySeed":
					value = XmlConvert.ToInt64(attributeValue);
					return true;
				case "IdentityIncrement":
					value = XmlConvert.ToInt64(attributeValue);
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Uses the revision point id of the entity's newest revision, and defers to the base
		/// implementation when none exists.
		/// </summary>
		public override long GetLastRevisionId(UniqueIdSettings entity, ImportContext context) {
			var revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
				return revision.UniqueIdSettingsRevisionPointId;
			else
				return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context) {
			if ((context.Configuration.ImportMode != ImportMode.CreateVariantProjectOrOrganization && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Flat)) { //deleted entities cannot be imported in new units of the product (variant project or variant organization). There project or organization to which should be imported is always empty like there is nothing
				// Each deleted revision in the target project is registered by entity id and
				// revision point id, with empty strings for the three unique ids.
				foreach (UniqueIdSettingsRevision deletedEntity in UniqueIdSettingsRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid)) {
					EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(UniqueIdSettings), deletedEntity.UniqueIdSettingsId, string.Empty, string.Empty, string.Empty, deletedEntity.UniqueIdSettingsRevisionPointId);
					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}

		/// <summary>
		/// These names match the keys produced by GetReferences and GetAttributes.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context) {
			yield return "StereoType";
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context) {
			yield return "IdentifierPattern";
			yield return "IdentitySeed";
			yield return "IdentityIncrement";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context) {
			return new List<string>();
		}

		/// <summary>
		/// Clears the one required reference that UpdateRequiredReferences sets.
		/// </summary>
		public override void ResetRequiredReferences(UniqueIdSettings entity, ImportContext context) {
			entity.StereoType = null;
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context) {
			base.EnsureAttributeExists(attributes, context);
		}

		/// <summary>
		/// Under a parent's UniqueIdSettings property, merge or create is allowed only when the
		/// configuration is creating a variant project or organization. Under any other property
		/// name it is always allowed.
		/// </summary>
		public override bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode) {
			if (parentChildPropertyName == "UniqueIdSettings") {
				return contextBase.Configuration.IsCreateVariantProjectOrOrganization();
			}
			return true;
		}
	}
}
