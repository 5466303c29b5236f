/*
 * Imports FunctionalScopeStereotypeConfiguration entities from XML by overriding the hooks of
 * EntityImportBase. It handles four attributes (HiddenCommands, FunctionalScopeAccessKind,
 * IsParentAccessKindOverridden, StereotypeIsAvailableForCreatingElements), each with a default
 * when absent, and one required reference, StereoType, resolved through the context's stereotype
 * importer. The same defaults appear in UpdateAttributes, CheckEqualityOnAttributes and
 * GetAttributes, so a change to one must be made in all three. Child elements, file streams and
 * other references are not imported: those overrides do nothing or return fixed results. Revisions
 * read through the NHibernate session drive the modification check, the last revision id and the
 * deleted-entity list built in Initialize.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class FunctionalScopeStereotypeConfigurationImport : EntityImportBase<FunctionalScopeStereotypeConfiguration, ImportContext>
	{
		/// <summary>
		/// Maps the StereoType old id to the entity created for it in this import. If that
		/// stereotype does not exist yet, this entity is registered as waiting on it and Unfinished
		/// is returned. If it is found, any such waiting entry is dropped and the reference is set.
		/// Without a StereoType key the property ends up null.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(FunctionalScopeStereotypeConfiguration entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			IStereoType stereoType = null;

			if (references.ContainsKey("StereoType"))
			{
				string refId = references["StereoType"];

				// When the reference check fails, Valid is returned before the assignment below,
				// so entity.StereoType keeps whatever value it already had.
				if (!CheckReferenceIsValid(entity, entityId, oldId, refId, parentEntity, references, context))
				{
					return RequiredReferencesState.Valid;
				}

				// A null result means no entity has yet been created for this old id in the
				// current import.
				stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(refId, context);

				if (stereoType == null)
				{
					// adding will happen when child entity is read.

					context.AddDependentUnsavedEntity(refId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);

					return RequiredReferencesState.Unfinished;
				}
				else
				{
					// Drops a waiting entry that an earlier Unfinished pass may have registered
					// for this same reference and entity.
					context.RemoveDependentUnsavedEntityIfExists(refId, oldId, parentEntity, xmlReader);
				}
			}

			// If the key was absent, stereoType is still null here, so a missing reference clears
			// any earlier stereotype.
			entity.StereoType = stereoType;

			return RequiredReferencesState.Valid;
		}

		/// <summary>
		/// Copies each attribute that ExecuteAttributeMerge allows, given the ignore list. A merged
		/// attribute that is missing from the dictionary is reset to its default (empty string,
		/// ViewOnly, false, false) rather than left unchanged.
		/// </summary>
		public override void UpdateAttributes(FunctionalScopeStereotypeConfiguration entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The ignore list is fetched once per call and checked separately for each of the four
			// attributes.
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("HiddenCommands", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("HiddenCommands"))
				{
					entity.HiddenCommands = attributes["HiddenCommands"];
				}
				else
				{
					entity.HiddenCommands = string.Empty;
				}
			}

            if (ExecuteAttributeMerge("FunctionalScopeAccessKind", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("FunctionalScopeAccessKind"))
				{
					// Uses the context's XmlEnumConvert, the same converter that GetAttributes
					// uses to write the ViewOnly default, so the text it produces reads back here.
					entity.FunctionalScopeAccessKind = context.XmlEnumConvert.ToEnum<AccessKind>(attributes["FunctionalScopeAccessKind"]);
				}
				else
				{
					entity.FunctionalScopeAccessKind = AccessKind.ViewOnly;
				}
			}

            if (ExecuteAttributeMerge("IsParentAccessKindOverridden", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("IsParentAccessKindOverridden"))
				{
					// XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" after trimming
					// whitespace; "True" or "yes" throws a FormatException that escapes the
					// import.
					entity.IsParentAccessKindOverridden = XmlConvert.ToBoolean(attributes["IsParentAccessKindOverridden"]);
				}
				else
				{
					entity.IsParentAccessKindOverridden = false;
				}
			}

            if (ExecuteAttributeMerge("StereotypeIsAvailableForCreatingElements", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("StereotypeIsAvailableForCreatingElements"))
				{
					entity.StereotypeIsAvailableForCreatingElements = XmlConvert.ToBoolean(attributes["StereotypeIsAvailableForCreatingElements"]);
				}
				else
				{
					entity.StereotypeIsAvailableForCreatingElements = false;
				}
			}

		}

		/// <summary>
		/// These three overrides are left empty: no file stream data and no references beyond
		/// StereoType are read for this entity.
		/// </summary>
		public override void ReadFileStreamReference(FunctionalScopeStereotypeConfiguration entity, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateFileStream(FunctionalScopeStereotypeConfiguration entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateReferences(FunctionalScopeStereotypeConfiguration entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		/// <summary>
		/// Elements outside the configured entities namespace are skipped. Inside it, a missing
		/// type name throws, and a named child is still skipped, which matches the empty child
		/// collection list returned by GetSingleChildCollectionNames.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Skipped;
			}

			string entityTypeName = GetEntityTypeName(xmlReader);

			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			return ChildMergeState.Skipped;
		}

		/// <summary>
		/// The entity is linked only when the parent is a FunctionalScope and the property name is
		/// FunctionalScopeStereotypeConfigurations; any other combination leaves FunctionalScope
		/// unchanged.
		/// </summary>
		public override void SetParent(FunctionalScopeStereotypeConfiguration entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			if (parent is FunctionalScope && parentChildPropertyName == "FunctionalScopeStereotypeConfigurations")
			{
				entity.FunctionalScope = (FunctionalScope)parent;
			}
		}

		/// <summary>
		/// Returns true; the Uuid, Ouid and Cuid accessors below convert through XmlConvert, so the
		/// incoming ids must be valid GUID text or ToGuid throws.
		/// </summary>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(FunctionalScopeStereotypeConfiguration entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(FunctionalScopeStereotypeConfiguration entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(FunctionalScopeStereotypeConfiguration entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(FunctionalScopeStereotypeConfiguration entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(FunctionalScopeStereotypeConfiguration entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(FunctionalScopeStereotypeConfiguration entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(FunctionalScopeStereotypeConfiguration entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}

		/// <summary>
		/// Reports a change on the target when the revision stored at the merge replication point
		/// has a lower EntityVersion than the entity's current Version. Example: revision version 3
		/// and entity version 5 gives true; no revision at that point gives false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(FunctionalScopeStereotypeConfiguration entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			FunctionalScopeStereotypeConfigurationRevision targetRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

			if (targetRevision != null && targetRevision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Mirrors UpdateAttributes. Each merged attribute is compared with the given value or,
		/// when absent, with the same default. The first difference returns false; true is returned
		/// when nothing differs or every attribute is ignored.
		/// </summary>
		public override bool CheckEqualityOnAttributes(FunctionalScopeStereotypeConfiguration entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("HiddenCommands", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("HiddenCommands"))
				{
					if (entity.HiddenCommands != attributes["HiddenCommands"])
					{
						return false;
					}
				}
				else
				{
					if (entity.HiddenCommands != string.Empty)
					{
						return false;
					}
				}
			}

            if (ExecuteAttributeMerge("FunctionalScopeAccessKind", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("FunctionalScopeAccessKind"))
				{
					if (entity.FunctionalScopeAccessKind != context.XmlEnumConvert.ToEnum<AccessKind>(attributes["FunctionalScopeAccessKind"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.FunctionalScopeAccessKind != AccessKind.ViewOnly)
					{
						return false;
					}
				}
			}

            if (ExecuteAttributeMerge("IsParentAccessKindOverridden", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("IsParentAccessKindOverridden"))
				{
					// The comparison is made after parsing, so "1" and "true" both match an entity
					// value of true.
					if (entity.IsParentAccessKindOverridden != XmlConvert.ToBoolean(attributes["IsParentAccessKindOverridden"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.IsParentAccessKindOverridden != false)
					{
						return false;
					}
				}
			}

            if (ExecuteAttributeMerge("StereotypeIsAvailableForCreatingElements", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("StereotypeIsAvailableForCreatingElements"))
				{
					if (entity.StereotypeIsAvailableForCreatingElements != XmlConvert.ToBoolean(attributes["StereotypeIsAvailableForCreatingElements"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.StereotypeIsAvailableForCreatingElements != false)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Compares the StereoType by the Id of the entity resolved for the old id. NotEqual covers
		/// three cases: a reference is given but the entity has none, the ids differ, or no
		/// reference is given but the entity has one. Unableable is returned when the referenced
		/// stereotype has not been imported yet.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(FunctionalScopeStereotypeConfiguration entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("StereoType"))
			{
				if (entity.StereoType == null)
				{
					return ComparisionState.NotEqual; // can't be null once it was mapped
				}

				string refId = references["StereoType"];

				// A key with a null value skips the id check, so the result is Equal as long as
				// the entity has any stereotype.
				if (refId != null)
				{
					IStereoType stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(refId, context);

					if (stereoType == null)
					{
						return ComparisionState.Unableable; // can't be null once it was mapped
					}

					if (entity.StereoType.Id != stereoType.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else
			{
				if (entity.StereoType != null)
				{
					return ComparisionState.NotEqual;
				}
			}

			return ComparisionState.Equal;
		}

		/// <summary>
		/// Both file stream checks report equality unconditionally, consistent with the empty file
		/// stream import methods.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(FunctionalScopeStereotypeConfiguration entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(FunctionalScopeStereotypeConfiguration entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns all four attribute keys and drops any other keys. Given values are copied as
		/// text, and absent ones are filled with textual defaults: empty string, ViewOnly through
		/// XmlEnumConvert, and "false" from XmlConvert.ToString(false).
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("HiddenCommands"))
			{
				result.Add("HiddenCommands", xmlAttributes["HiddenCommands"]);
			}
			else
			{
				result.Add("HiddenCommands", string.Empty);
			}

            if (xmlAttributes.ContainsKey("FunctionalScopeAccessKind"))
			{
				result.Add("FunctionalScopeAccessKind", xmlAttributes["FunctionalScopeAccessKind"]);
			}
			else
			{
				result.Add("FunctionalScopeAccessKind", context.XmlEnumConvert.ToString(AccessKind.ViewOnly));
			}

            if (xmlAttributes.ContainsKey("IsParentAccessKindOverridden"))
			{
				result.Add("IsParentAccessKindOverridden", xmlAttributes["IsParentAccessKindOverridden"]);
			}
			else
			{
				result.Add("IsParentAccessKindOverridden", XmlConvert.ToString(false));
			}

            if (xmlAttributes.ContainsKey("StereotypeIsAvailableForCreatingElements"))
			{
				result.Add("StereotypeIsAvailableForCreatingElements", xmlAttributes["StereotypeIsAvailableForCreatingElements"]);
			}
			else
			{
				result.Add("StereotypeIsAvailableForCreatingElements", XmlConvert.ToString(false));
			}

			return result;
		}

		/// <summary>
		/// Keeps only StereoType. Unlike attributes, an absent reference gets no default, so
		/// UpdateRequiredReferences later sets the stereotype to null.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> refs = new Dictionary<string, string>();

			if (xmlReferences.ContainsKey("StereoType"))
			{
				refs.Add("StereoType", xmlReferences["StereoType"]); // no cloning on reference id coming
			}

			return refs;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		/// <summary>
		/// Parses one attribute's text into its typed value (string, AccessKind or bool). An
		/// unknown name returns false with value null, while unparsable text throws instead of
		/// returning false.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;

			if (attributeName == "HiddenCommands")
			{
				value = attributeValue;
				return true;
			}
		    else if (attributeName == "FunctionalScopeAccessKind")
			{
				value = context.XmlEnumConvert.ToEnum<AccessKind>(attributeValue);
				return true;
			}
		    else if (attributeName == "IsParentAccessKindOverridden")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
		    else if (attributeName == "StereotypeIsAvailableForCreatingElements")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the revision point id of the entity's latest revision, and falls back to the
		/// base result when no revision is found.
		/// </summary>
		public override long GetLastRevisionId(FunctionalScopeStereotypeConfiguration entity, ImportContext context)
		{
			FunctionalScopeStereotypeConfigurationRevision revision = entity.GetLastRevision(context.NHibernateSession);

			if (revision != null)
			{
				return revision.FunctionalScopeStereotypeConfigurationRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Runs only when the import is not revision-based and conflict resolution is
		/// RemoveDeletedEntities. It then loads the deleted revisions for the target project and
		/// registers each one as a deleted entity, identified by its entity id and revision point
		/// id, with the three string identifiers left empty.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.RevisionBased &&
				   context.Configuration.ConflictResolutionMode == ConflictResolutionMode.RemoveDeletedEntities)
			{
				var revisionsToBeDeleted = FunctionalScopeStereotypeConfigurationRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

				foreach (var revision in revisionsToBeDeleted)
				{
					EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(
						typeof(FunctionalScopeStereotypeConfiguration),
						revision.FunctionalScopeStereotypeConfigurationId,
						string.Empty,
						string.Empty,
						string.Empty,
						revision.FunctionalScopeStereotypeConfigurationRevisionPointId);

					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}

		/// <summary>
		/// These names must match the keys used by GetReferences, UpdateRequiredReferences and
		/// CheckEqualityOnReferences.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			yield return "StereoType";
		}

		/// <summary>
		/// These names must match the keys written by GetAttributes and read by UpdateAttributes,
		/// CheckEqualityOnAttributes and TryGetValue.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "HiddenCommands";
			yield return "FunctionalScopeAccessKind";
			yield return "IsParentAccessKindOverridden";
			yield return "StereotypeIsAvailableForCreatingElements";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		/// <summary>
		/// Clears StereoType, the only property that UpdateRequiredReferences assigns.
		/// </summary>
		public override void ResetRequiredReferences(FunctionalScopeStereotypeConfiguration entity, ImportContext context)
		{
			entity.StereoType = null;
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
