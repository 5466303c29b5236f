/*
 * Imports ProjectUser entities from XMI data into the target store and compares incoming XMI data
 * with entities that already exist there. Most operations first pass the call to
 * context.IElementImportInstance, which handles the members shared with other elements. They then
 * handle what ProjectUser adds: eleven scalar attributes, the required "User" reference, and seven
 * child element names. Five of those names are collections and two, ElementAccessHistory and
 * ProjectUserAccessRights, hold a single child. The same per-attribute defaults (false, 0, null,
 * FromTourPlanning, None) appear in UpdateAttributes, CheckEqualityOnAttributes and GetAttributes,
 * so changing one default means changing it in all three. The list of seven child names is
 * repeated in MergeChildElement, IsXmiChildElement, ReadChildEntities and RemoveChildren and must
 * stay the same in each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Importer for ProjectUser, parameterised with ImportContext. The per-type importers for users
	/// and child types are reached through properties on the context, such as UserImportInstance
	/// and CalendarImportInstance, rather than held in fields.
	/// </summary>
	public class ProjectUserImport : EntityImportBase<ProjectUser, ImportContext>
	{
		/// <summary>
		/// Resolves the required "User" reference. The base element's required references are
		/// resolved first. Returning Pending postpones this entity until the referenced user has
		/// been saved, and Unneccessary means nothing is outstanding. When the references
		/// dictionary has no "User" key, entity.User ends up null.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(ProjectUser entity, object entityId, string oldId, EntityIdentifier parentEntity,
			string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader,
			ElementImportMode elementImportMode, ImportContext context)
		{
			// The base part must be complete before the user is resolved; otherwise the entity
			// would be half-linked while still waiting on the base references.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references,
				xmlReader,
				elementImportMode, context) == RequiredReferencesState.Pending) return RequiredReferencesState.Pending;

			// Stays null when there is no "User" entry, so the assignment below clears any
			// existing user.
			User referencedUser = null;
			if (references.ContainsKey("User"))
			{
				var referenceOldId = references["User"];
				// If the reference is judged invalid, the method returns Unneccessary without
				// touching entity.User, so whatever user the entity had is kept.
				if (!CheckReferenceIsValid(entity, entityId, oldId, referenceOldId, parentEntity, references, context)) return RequiredReferencesState.Unneccessary;
				// Maps the user id from the source file to the user created or matched in the
				// target during this import. A null result means that user has not been saved yet.
				referencedUser = context.UserImportInstance.QueryNewEntityForOldId(referenceOldId, context);
				if (referencedUser == null)
				{
					// Registers this ProjectUser as waiting on the unsaved user, with enough state
					// (parent, property name, mode, reader) for the import to come back to it once
					// the user exists.
					context.AddDependentUnsavedEntity(referenceOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.Pending;
				}
				// The dependency is resolved now, so any waiting entry recorded on an earlier pass
				// is dropped. It is then not replayed a second time.
				context.RemoveDependentUnsavedEntityIfExists(referenceOldId, oldId, parentEntity, xmlReader);
			}

            entity.User = referencedUser;

			return RequiredReferencesState.Unneccessary;
		}

		/// <summary>
		/// Copies the XMI attribute values onto the entity after the base element's attributes.
		/// Attributes that are absent are reset to their default instead of being left as they
		/// were, so an import makes the entity match the file. Attributes in the ignore list are
		/// left alone.
		/// </summary>
		public override void UpdateAttributes(ProjectUser entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
			// The ignore list is computed once per call and then consulted for each attribute
			// through ExecuteAttributeMerge.
			IList<string> ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("IsDisabled", ignoredAttributes))
			{
				if (attributes.ContainsKey("IsDisabled"))
				{
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" (surrounding
                    // whitespace is trimmed) and throws FormatException on anything else, so a
                    // malformed value aborts the update partway through.
                    entity.IsDisabled = XmlConvert.ToBoolean(attributes["IsDisabled"]);
				}
				else entity.IsDisabled = false;
			}

			if (ExecuteAttributeMerge("Rights", ignoredAttributes))
			{
				if (attributes.ContainsKey("Rights"))
				{
                    // XmlConvert.ToInt64 throws FormatException on non-numeric text and
                    // OverflowException outside the long range. For example, "42" gives 42 and ""
                    // throws.
                    entity.Rights = XmlConvert.ToInt64(attributes["Rights"]);
				}
				else entity.Rights = 0;
			}

			if (ExecuteAttributeMerge("LastLogin", ignoredAttributes))
			{
				if (attributes.ContainsKey("LastLogin"))
				{
                    // LastLogin is stored as the raw attribute string with no parsing. An absent
                    // attribute gives null, not an empty string.
                    entity.LastLogin = attributes["LastLogin"];
				}
				else entity.LastLogin = null;
			}

			if (ExecuteAttributeMerge("IsActive", ignoredAttributes))
			{
				if (attributes.ContainsKey("IsActive"))
				{
                    entity.IsActive = XmlConvert.ToBoolean(attributes["IsActive"]);
				}
				else entity.IsActive = false;
			}

			if (ExecuteAttributeMerge("IsProjectAdministrator", ignoredAttributes))
			{
				if (attributes.ContainsKey("IsProjectAdministrator"))
				{
                    entity.IsProjectAdministrator = XmlConvert.ToBoolean(attributes["IsProjectAdministrator"]);
				}
				else entity.IsProjectAdministrator = false;
			}

			if (ExecuteAttributeMerge("RootPath", ignoredAttributes))
			{
				if (attributes.ContainsKey("RootPath"))
				{
                    entity.RootPath = attributes["RootPath"];
				}
				else entity.RootPath = null;
			}

			if (ExecuteAttributeMerge("Note", ignoredAttributes))
			{
				if (attributes.ContainsKey("Note"))
				{
                    entity.Note = attributes["Note"];
				}
				else entity.Note = null;
			}

			if (ExecuteAttributeMerge("InternalHourlyRateDefault", ignoredAttributes))
			{
				if (attributes.ContainsKey("InternalHourlyRateDefault"))
				{
                    // Enum values are parsed through the context's XmlEnumConvert rather than
                    // Enum.Parse, so the XML spelling of the members is whatever that converter
                    // defines.
                    entity.InternalHourlyRateDefault = context.XmlEnumConvert.ToEnum<HourlyRateDefaultKind>(attributes["InternalHourlyRateDefault"]);
				}
				else entity.InternalHourlyRateDefault = HourlyRateDefaultKind.FromTourPlanning;
			}

			if (ExecuteAttributeMerge("ExternalHourlyRateDefault", ignoredAttributes))
			{
				if (attributes.ContainsKey("ExternalHourlyRateDefault"))
				{
                    entity.ExternalHourlyRateDefault = context.XmlEnumConvert.ToEnum<HourlyRateDefaultKind>(attributes["ExternalHourlyRateDefault"]);
				}
				else entity.ExternalHourlyRateDefault = HourlyRateDefaultKind.FromTourPlanning;
			}

			if (ExecuteAttributeMerge("ExportImportRights", ignoredAttributes))
			{
				if (attributes.ContainsKey("ExportImportRights"))
				{
                    // When the attribute is missing, this method defaults to None, whereas
                    // EnsureAttributeExists inserts All. The result for a file without
                    // ExportImportRights therefore depends on whether that method ran on the
                    // dictionary first.
                    entity.ExportImportRights = context.XmlEnumConvert.ToEnum<ExportImportRights>(attributes["ExportImportRights"]);
				}
				else entity.ExportImportRights = ExportImportRights.None;
			}

			if (ExecuteAttributeMerge("OverrideExportImportRights", ignoredAttributes))
			{
				if (attributes.ContainsKey("OverrideExportImportRights"))
				{
                    entity.OverrideExportImportRights = XmlConvert.ToBoolean(attributes["OverrideExportImportRights"]);
				}
				else entity.OverrideExportImportRights = false;
			}
		}

		/// <summary>
		/// ProjectUser has no file-stream columns of its own, so file-stream reading and updating
		/// are handled entirely by the base element importer.
		/// </summary>
		public override void ReadFileStreamReference(ProjectUser entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(ProjectUser entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		/// <summary>
		/// Non-required references are left wholly to the base element. "User" is handled only in
		/// UpdateRequiredReferences and ResetRequiredReferences.
		/// </summary>
		public override void UpdateReferences(ProjectUser entity, string oldId, Dictionary<string, string> references,
			bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		/// <summary>
		/// Decides how a child XMI element under a ProjectUser is merged. The base element gets the
		/// first chance. After that, only the seven known child names in the entities namespace are
		/// handled here, and anything else is reported back as RequiringMerge.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid,
			string cuid, ImportContext context,
			ElementImportMode parentImportMode)
		{
			var state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			// Merged means the base element already consumed the child, and Faulted must propagate
			// unchanged. Both stop further handling here.
			if (state == ChildMergeState.Merged || state == ChildMergeState.Faulted) return state;
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) return ChildMergeState.RequiringMerge; // Can't merge non entities elements

			var childEntityTypeName = GetEntityTypeName(xmlReader);
			// Children in the entities namespace must name their entity type; without one there is
			// no way to choose the importer, so the import fails with ImportException.
			if (childEntityTypeName == null) throw new ImportException("Child entity must provide a type name.");
			EntityImportIdentifier childEntityIdentifier = null;

			// Collections go through MergeChildCollection and single-valued children through
			// MergeSingleChild. Either way, the identifier found there, if any, is passed on to
			// MergeOrCreateEntity.
			switch (xmlReader.LocalName)
			{
				case "Calendars":
					// In CheckOnly mode no matching against existing children is done,
					// childEntityIdentifier stays null, and MergeOrCreateEntity receives null for
					// it.
					if (context.Configuration.ImportMode != ImportMode.CheckOnly) MergeChildCollection(xmlReader, entityIdentifier,
						"Calendars", childEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityIdentifier);
					return MergeOrCreateEntity(xmlReader, childEntityTypeName, entityIdentifier, "Calendars", childEntityIdentifier, context,
						parentImportMode);
				case "SettingGroups":
					if (context.Configuration.ImportMode != ImportMode.CheckOnly) MergeChildCollection(xmlReader, entityIdentifier,
						"SettingGroups", childEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityIdentifier);
					return MergeOrCreateEntity(xmlReader, childEntityTypeName, entityIdentifier, "SettingGroups", childEntityIdentifier, context,
						parentImportMode);
				case "ViewGroupUserRelationships":
					if (context.Configuration.ImportMode != ImportMode.CheckOnly) MergeChildCollection(xmlReader, entityIdentifier,
						"ViewGroupUserRelationships", childEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode,
						out childEntityIdentifier);
					return MergeOrCreateEntity(xmlReader, childEntityTypeName, entityIdentifier, "ViewGroupUserRelationships", childEntityIdentifier, context,
						parentImportMode);
				case "HourlyRates":
					if (context.Configuration.ImportMode != ImportMode.CheckOnly) MergeChildCollection(xmlReader, entityIdentifier,
						"HourlyRates", childEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityIdentifier);
					return MergeOrCreateEntity(xmlReader, childEntityTypeName, entityIdentifier, "HourlyRates", childEntityIdentifier, context,
						parentImportMode);
				case "ElementAccessHistory":
					// ElementAccessHistory holds one child rather than a collection, so it is
					// matched with MergeSingleChild. This agrees with
					// GetSingleChildCollectionNames.
					if (context.Configuration.ImportMode != ImportMode.CheckOnly) MergeSingleChild(xmlReader, entityIdentifier,
						"ElementAccessHistory", childEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityIdentifier);
					return MergeOrCreateEntity(xmlReader, childEntityTypeName, entityIdentifier, "ElementAccessHistory", childEntityIdentifier, context,
						parentImportMode);
				case "ProjectUserAccessRights":
					if (context.Configuration.ImportMode != ImportMode.CheckOnly) MergeSingleChild(xmlReader, entityIdentifier,
						"ProjectUserAccessRights", childEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityIdentifier);
					return MergeOrCreateEntity(xmlReader, childEntityTypeName, entityIdentifier, "ProjectUserAccessRights", childEntityIdentifier, context,
						parentImportMode);
				case "ConfigurableAiAssistantUserPrompts":
					if (context.Configuration.ImportMode != ImportMode.CheckOnly) MergeChildCollection(xmlReader, entityIdentifier,
						"ConfigurableAiAssistantUserPrompts", childEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityIdentifier);
					return MergeOrCreateEntity(xmlReader, childEntityTypeName, entityIdentifier, "ConfigurableAiAssistantUserPrompts", childEntityIdentifier, context,
						parentImportMode);
				// Unknown child names are not treated as an error here; they are handed back to
				// the caller as still needing a merge.
				default:
					return ChildMergeState.RequiringMerge;
			}
		}

		/// <summary>
		/// The parent link and the uuid, ouid and cuid identifiers are kept entirely by the base
		/// element importer; ProjectUser adds nothing to them.
		/// </summary>
		public override void SetParent(ProjectUser entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(ProjectUser entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(ProjectUser entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(ProjectUser entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(ProjectUser entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(ProjectUser entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(ProjectUser entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(ProjectUser entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		/// <summary>
		/// Reports whether localName is an XMI child element of a ProjectUser. The base element's
		/// names are checked first, then the seven ProjectUser child names, and any other name
		/// gives false.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.IElementImportInstance.IsXmiChildElement(localName, context)) return true;

			bool isElementXmiChildElement = false;
			switch (localName)
			{
				case "Calendars":
					isElementXmiChildElement = true;
					break;
				case "SettingGroups":
					isElementXmiChildElement = true;
					break;
				case "ViewGroupUserRelationships":
					isElementXmiChildElement = true;
					break;
				case "HourlyRates":
					isElementXmiChildElement = true;
					break;
				case "ElementAccessHistory":
					isElementXmiChildElement = true;
					break;
				case "ProjectUserAccessRights":
					isElementXmiChildElement = true;
					break;
				case "ConfigurableAiAssistantUserPrompts":
					isElementXmiChildElement = true;
					break;
			}
			return isElementXmiChildElement;
		}

		/// <summary>
		/// Reports whether the target entity was changed after the given replication point. For
		/// example, a revision stored at that point with EntityVersion 3 against a current
		/// entity.Version of 5 gives true. When no revision exists for the point, the result is
		/// false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(ProjectUser entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if(revision != null && revision.EntityVersion <  entity.Version) return true;

			return false;
		}

		/// <summary>
		/// Compares the XMI attribute values with the entity, applying the same ignore list and
		/// absent-attribute defaults that UpdateAttributes uses. The first mismatch returns false
		/// straight away, and the base element's attributes are compared only after every
		/// ProjectUser attribute matched.
		/// </summary>
		public override bool CheckEqualityOnAttributes(ProjectUser entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("IsDisabled", ignoredAttributes))
			{
				if (attributes.ContainsKey("IsDisabled"))
				{
                    if (entity.IsDisabled != XmlConvert.ToBoolean(attributes["IsDisabled"])) return false;
				}
				else if (entity.IsDisabled) return false;
			}

			if (ExecuteAttributeMerge("Rights", ignoredAttributes))
			{
				if (attributes.ContainsKey("Rights"))
				{

                    // The attribute is parsed before comparing, so "007" and "7" both match a
                    // stored Rights of 7. A malformed value throws instead of returning false.
                    if (entity.Rights != XmlConvert.ToInt64(attributes["Rights"])) return false;
				}
				else if (entity.Rights != 0) return false;
			}

			if (ExecuteAttributeMerge("LastLogin", ignoredAttributes))
			{
				if (attributes.ContainsKey("LastLogin"))
				{

                    // String comparison with != is ordinal and case-sensitive, and an absent
                    // attribute only matches a null LastLogin, not an empty string.
                    if (entity.LastLogin != attributes["LastLogin"]) return false;
				}
				else if (entity.LastLogin != null) return false;
			}

			if (ExecuteAttributeMerge("IsActive", ignoredAttributes))
			{
				if (attributes.ContainsKey("IsActive"))
				{

                    if (entity.IsActive != XmlConvert.ToBoolean(attributes["IsActive"])) return false;
				}
				else if (entity.IsActive) return false;
			}

			if (ExecuteAttributeMerge("IsProjectAdministrator", ignoredAttributes))
			{
				if (attributes.ContainsKey("IsProjectAdministrator"))
				{

                    if (entity.IsProjectAdministrator != XmlConvert.ToBoolean(attributes["IsProjectAdministrator"])) return false;
				}
				else if (entity.IsProjectAdministrator) return false;
			}

			if (ExecuteAttributeMerge("RootPath", ignoredAttributes))
			{
				if (attributes.ContainsKey("RootPath"))
				{

                    if (entity.RootPath != attributes["RootPath"]) return false;
				}
				else if (entity.RootPath != null) return false;
			}

			if (ExecuteAttributeMerge("Note", ignoredAttributes))
			{
				if (attributes.ContainsKey("Note"))
				{

                    if (entity.Note != attributes["Note"]) return false;
				}
				else if (entity.Note != null) return false;
			}

			if (ExecuteAttributeMerge("InternalHourlyRateDefault", ignoredAttributes))
			{
				if (attributes.ContainsKey("InternalHourlyRateDefault"))
				{

                    if (entity.InternalHourlyRateDefault != context.XmlEnumConvert.ToEnum<HourlyRateDefaultKind>(attributes["InternalHourlyRateDefault"])) return false;
				}
				else if (entity.InternalHourlyRateDefault != HourlyRateDefaultKind.FromTourPlanning) return false;
			}

			if (ExecuteAttributeMerge("ExternalHourlyRateDefault", ignoredAttributes))
			{
				if (attributes.ContainsKey("ExternalHourlyRateDefault"))
				{

                    if (entity.ExternalHourlyRateDefault != context.XmlEnumConvert.ToEnum<HourlyRateDefaultKind>(attributes["ExternalHourlyRateDefault"])) return false;
				}
				else if (entity.ExternalHourlyRateDefault != HourlyRateDefaultKind.FromTourPlanning) return false;
			}

			if (ExecuteAttributeMerge("ExportImportRights", ignoredAttributes))
			{
				if (attributes.ContainsKey("ExportImportRights"))
				{
                    if (entity.ExportImportRights != context.XmlEnumConvert.ToEnum<ExportImportRights>(attributes["ExportImportRights"])) return false;
				}
				else if (entity.ExportImportRights != ExportImportRights.None) return false;
			}

			if (ExecuteAttributeMerge("OverrideExportImportRights", ignoredAttributes))
			{
				if (attributes.ContainsKey("OverrideExportImportRights"))
				{
                    if (entity.OverrideExportImportRights != XmlConvert.ToBoolean(attributes["OverrideExportImportRights"])) return false;
				}
				else if (entity.OverrideExportImportRights) return false;
			}

			// The base check runs last, so a ProjectUser attribute difference is reported without
			// ever reading the base attributes.
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context)) return false;
			return true;
		}

		/// <summary>
		/// Compares the "User" reference in the XMI data with the entity's current user, then
		/// defers to the base element for its own references. Modified means the reference differs.
		/// NotChecked means the referenced user cannot be resolved yet, so equality is not decided.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(ProjectUser entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("User"))
			{
				// The file names a user but the entity has none, which counts as a change without
				// any lookup.
				if (entity.User == null) return ComparisionState.Modified;
				var referenceXmiId = references["User"];
				// A "User" key whose value is null skips the id comparison and is treated as
				// matching the entity's user.
				if (referenceXmiId != null)
				{
					var referencedUser = context.UserImportInstance.QueryNewEntityForOldId(referenceXmiId, context);
					// The user from the file has not been mapped into the target yet, so the
					// comparison is left undecided instead of being reported as a difference.
					if (referencedUser == null) return ComparisionState.NotChecked;
					if (entity.User.Id != referencedUser.Id) return ComparisionState.Modified;
				}
			}
			else if(entity.User != null) return ComparisionState.Modified;
			// This point is reached when the user matches, or when neither side has one; the base
			// result then decides the outcome.
			var referenceState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (referenceState != ComparisionState.Equal) return referenceState;
			return ComparisionState.Equal;
		}

		/// <summary>
		/// Both file-stream checks belong wholly to the base element, since ProjectUser contributes
		/// no file-stream columns.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(ProjectUser entity, XmlReader reader, ImportContext context)
		{
			var state = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (state != ComparisionState.Equal) return state;
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(ProjectUser entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)) return false;
			return true;
		}

		/// <summary>
		/// Builds the normalised attribute dictionary for an element: the base attributes, then
		/// each ProjectUser attribute filled in with its default when absent. For example, a
		/// missing Rights becomes "0" and a missing IsActive becomes "false".
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			var returnValues = new Dictionary<string, string>();
			// Dictionary.Add throws ArgumentException on a duplicate key, so the base element must
			// not return any of the ProjectUser attribute names.
			foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				returnValues.Add(attribute.Key, attribute.Value);
			}

			if (xmlAttributes.ContainsKey("IsDisabled")) returnValues.Add("IsDisabled", xmlAttributes["IsDisabled"]);
			else returnValues.Add("IsDisabled", XmlConvert.ToString(false));
			if (xmlAttributes.ContainsKey("Rights")) returnValues.Add("Rights", xmlAttributes["Rights"]);
			else returnValues.Add("Rights", XmlConvert.ToString(0));
			// LastLogin, RootPath and Note get no entry when absent. This matches their null
			// default in UpdateAttributes and CheckEqualityOnAttributes, where an absent key means
			// null.
			if (xmlAttributes.ContainsKey("LastLogin")) returnValues.Add("LastLogin", xmlAttributes["LastLogin"]);
			if (xmlAttributes.ContainsKey("IsActive")) returnValues.Add("IsActive", xmlAttributes["IsActive"]);
			else returnValues.Add("IsActive", XmlConvert.ToString(false));
			if (xmlAttributes.ContainsKey("IsProjectAdministrator")) returnValues.Add("IsProjectAdministrator", xmlAttributes["IsProjectAdministrator"]);
			else returnValues.Add("IsProjectAdministrator", XmlConvert.ToString(false));
			if (xmlAttributes.ContainsKey("RootPath")) returnValues.Add("RootPath", xmlAttributes["RootPath"]);
			if (xmlAttributes.ContainsKey("Note")) returnValues.Add("Note", xmlAttributes["Note"]);
			if (xmlAttributes.ContainsKey("InternalHourlyRateDefault")) returnValues.Add("InternalHourlyRateDefault", xmlAttributes["InternalHourlyRateDefault"]);
			else returnValues.Add("InternalHourlyRateDefault", context.XmlEnumConvert.ToString(HourlyRateDefaultKind.FromTourPlanning));
			if (xmlAttributes.ContainsKey("ExternalHourlyRateDefault")) returnValues.Add("ExternalHourlyRateDefault", xmlAttributes["ExternalHourlyRateDefault"]);
			else returnValues.Add("ExternalHourlyRateDefault", context.XmlEnumConvert.ToString(HourlyRateDefaultKind.FromTourPlanning));
			if (xmlAttributes.ContainsKey("ExportImportRights")) returnValues.Add("ExportImportRights", xmlAttributes["ExportImportRights"]);
			else returnValues.Add("ExportImportRights", context.XmlEnumConvert.ToString(ExportImportRights.None));
			if (xmlAttributes.ContainsKey("OverrideExportImportRights")) returnValues.Add("OverrideExportImportRights", xmlAttributes["OverrideExportImportRights"]);
			else returnValues.Add("OverrideExportImportRights", XmlConvert.ToString(false));

			return returnValues;
		}

		/// <summary>
		/// Copies the base references, then adds "User" only when the file has it. A missing user
		/// therefore stays missing rather than being filled with a default.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var returnValues = new Dictionary<string, string>();
			foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				returnValues.Add(reference.Key, reference.Value);
			}

			if (xmlReferences.ContainsKey("User")) returnValues.Add("User", xmlReferences["User"]);
			return returnValues;
		}

		/// <summary>
		/// Records the existing children of the target ProjectUser in ImportInformation, with the
		/// base element's children first and then the seven ProjectUser child names in a fixed
		/// order.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
			ReadCalendarsChild(entityIdentifier, context);
			ReadSettingGroupsChild(entityIdentifier, context);
			ReadViewGroupUserRelationshipsChild(entityIdentifier, context);
			ReadHourlyRatesChild(entityIdentifier, context);
			ReadElementAccessHistoryChild(entityIdentifier, context);
			ReadProjectUserAccessRightsChild(entityIdentifier, context);
			ReadConfigurableAiAssistantUserPromptsChild(entityIdentifier, context);
		}

		/// <summary>
		/// Removes children under the given replication point, for the seven ProjectUser child
		/// names first and for the base element last. That is the reverse of the order used in
		/// ReadChildEntities. Whether each child may go is decided per collection by
		/// IsRemoveOfChildAllowed.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			RemoveChildrenFromCollection("Calendars", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("SettingGroups", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("ViewGroupUserRelationships", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("HourlyRates", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("ElementAccessHistory", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("ProjectUserAccessRights", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("ConfigurableAiAssistantUserPrompts", entityIdentifier, context, replicationPoint);
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Converts one named attribute value into its typed form. For example, ("Rights", "42")
		/// gives a boxed long 42 and ("Note", "x") gives the string unchanged. ProjectUser's names
		/// are tried before the base element's, and the method returns false only when neither side
		/// knows the name.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// The out value is set to null up front so that it is null on the false path, although
			// the base call below also assigns it.
			value = null;
			if (attributeName == "IsDisabled")
			{
                value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			if (attributeName == "Rights")
			{
                value = XmlConvert.ToInt64(attributeValue);
				return true;
			}

			if (attributeName == "LastLogin")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "IsActive")
			{
                value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			if (attributeName == "IsProjectAdministrator")
			{
                value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			if (attributeName == "RootPath")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "Note")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "InternalHourlyRateDefault")
			{
                value = context.XmlEnumConvert.ToEnum<HourlyRateDefaultKind>(attributeValue);
				return true;
			}

			if (attributeName == "ExternalHourlyRateDefault")
			{
                value = context.XmlEnumConvert.ToEnum<HourlyRateDefaultKind>(attributeValue);
				return true;
			}

			if (attributeName == "ExportImportRights")
			{
                value = context.XmlEnumConvert.ToEnum<ExportImportRights>(attributeValue);
				return true;
			}

			if (attributeName == "OverrideExportImportRights")
			{
                value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			// Conversion errors for ProjectUser attributes throw rather than return false, so
			// false only ever means the name is unknown.
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the revision point id of the entity's most recent ProjectUser revision. When no
		/// revision exists, it falls back to the base implementation.
		/// </summary>
		public override long GetLastRevisionId(ProjectUser entity, ImportContext context) {
			var revision = entity.GetLastRevision(context.NHibernateSession);
			if(revision != null)
				return revision.ProjectUserRevisionPointId;
			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// When the import writes data and conflicts keep the source record, every ProjectUser
		/// revision recorded as deleted in the target project is registered as a deleted entity
		/// before merging starts. In CheckOnly mode, or with any other conflict mode, nothing is
		/// registered.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.CheckOnly
				&& context.Configuration.ConflictResolutionMode == ConflictResolutionMode.KeepSourceRecord)
			{
				foreach (ProjectUserRevision revision in ProjectUserRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// Deleted entities are identified by type, entity id and revision point only.
					// The uuid, ouid and cuid are given as empty strings because they are not read
					// from the revision.
					var deletedEntity = new EntityRevisionImportIdentifier(typeof(ProjectUser), revision.ProjectUserId, String.Empty, String.Empty, String.Empty,
						revision.ProjectUserRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deletedEntity);
				}
			}

		}
        
		/// <summary>
		/// The base reference names are yielded first, followed by "User". The sequence is lazy, so
		/// the base call runs only when it is enumerated.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (var referenceName in context.IElementImportInstance.GetReferenceNames(context)) yield return referenceName;
			
			yield return "User";
		}

		/// <summary>
		/// ProjectUser's attribute names come before the base element's here, unlike the reference
		/// and single-child name lists, where the base names come first.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "IsDisabled";
			yield return "Rights";
			yield return "LastLogin";
			yield return "IsActive";
			yield return "IsProjectAdministrator";
			yield return "RootPath";
			yield return "Note";
			yield return "InternalHourlyRateDefault";
			yield return "ExternalHourlyRateDefault";
			yield return "ExportImportRights";
			yield return "OverrideExportImportRights";

			foreach (var attributeName in context.IElementImportInstance.GetAttributeNames(context)) yield return attributeName;
		}

		/// <summary>
		/// Only ElementAccessHistory and ProjectUserAccessRights are single children; the other
		/// five child names are treated as collections.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (var attributeName in context.IElementImportInstance.GetSingleChildCollectionNames(context)) yield return attributeName;

			yield return "ElementAccessHistory";
			yield return "ProjectUserAccessRights";
		}

		/// <summary>
		/// Undoes what UpdateRequiredReferences sets: the base element's required references first,
		/// then the user link.
		/// </summary>
		public override void ResetRequiredReferences(ProjectUser entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);

			entity.User = null;
		}

		/// <summary>
		/// Inserts ExportImportRights with the value All when the attribute dictionary lacks it,
		/// changing the caller's dictionary in place. It does not call the base element, and an
		/// attribute that is already present is kept whatever its value.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context) {
			if(!attributes.ContainsKey("ExportImportRights"))
				attributes.Add("ExportImportRights", context.XmlEnumConvert.ToString(ExportImportRights.All));
		}
		#region Auto-generated content (UpdateCode:c0322a24-5434-4e77-92d2-d19afa469b40)
		/// <summary>
		/// Loads the ProjectUser and registers every Calendar child with ImportInformation under
		/// "Calendars". Each child is identified by its entity id and by the uuid, ouid, cuid and
		/// deviance identifier that the child's own importer reports.
		/// </summary>
		private void ReadCalendarsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<ProjectUser>(entityIdentifier.Id, context);
			// The filter accepts every element, so all calendars are registered. The same pattern
			// is used for the other collection children below.
			Func<Calendar, bool> filterFunc = x => true;

			foreach (var childEntityInstance in entity.Calendars.Where(filterFunc))
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "Calendars",
					new EntityImportIdentifier(childEntityInstance.GetType(),
						EntityManager.GetIdentifier(childEntityInstance, context),
						context.CalendarImportInstance.GetUuid(childEntityInstance, context),
						context.CalendarImportInstance.GetOuid(childEntityInstance, context),
						context.CalendarImportInstance.GetCuid(childEntityInstance, context),
						context.CalendarImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}
		/// <summary>
		/// Registers every SettingGroup child under "SettingGroups", using the same pattern as the
		/// calendars.
		/// </summary>
		private void ReadSettingGroupsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<ProjectUser>(entityIdentifier.Id, context);
			Func<SettingGroup, bool> filterFunc = x => true;

			foreach (var childEntityInstance in entity.SettingGroups.Where(filterFunc))
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "SettingGroups",
					new EntityImportIdentifier(childEntityInstance.GetType(),
						EntityManager.GetIdentifier(childEntityInstance, context),
						context.SettingGroupImportInstance.GetUuid(childEntityInstance, context),
						context.SettingGroupImportInstance.GetOuid(childEntityInstance, context),
						context.SettingGroupImportInstance.GetCuid(childEntityInstance, context),
						context.SettingGroupImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}
		/// <summary>
		/// Registers every ViewGroupUserRelationship child under "ViewGroupUserRelationships",
		/// using the same pattern as the calendars.
		/// </summary>
		private void ReadViewGroupUserRelationshipsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<ProjectUser>(entityIdentifier.Id, context);
			Func<ViewGroupUserRelationship, bool> filterFunc = x => true;

			foreach (var childEntityInstance in entity.ViewGroupUserRelationships.Where(filterFunc))
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "ViewGroupUserRelationships",
					new EntityImportIdentifier(childEntityInstance.GetType(),
						EntityManager.GetIdentifier(childEntityInstance, context),
						context.ViewGroupUserRelationshipImportInstance.GetUuid(childEntityInstance, context),
						context.ViewGroupUserRelationshipImportInstance.GetOuid(childEntityInstance, context),
						context.ViewGroupUserRelationshipImportInstance.GetCuid(childEntityInstance, context),
						context.ViewGroupUserRelationshipImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}
		/// <summary>
		/// Registers every HourlyRate child under "HourlyRates", using the same pattern as the
		/// calendars.
		/// </summary>
		private void ReadHourlyRatesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<ProjectUser>(entityIdentifier.Id, context);
			Func<HourlyRate, bool> filterFunc = x => true;

			foreach (var childEntityInstance in entity.HourlyRates.Where(filterFunc))
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "HourlyRates",
					new EntityImportIdentifier(childEntityInstance.GetType(),
						EntityManager.GetIdentifier(childEntityInstance, context),
						context.HourlyRateImportInstance.GetUuid(childEntityInstance, context),
						context.HourlyRateImportInstance.GetOuid(childEntityInstance, context),
						context.HourlyRateImportInstance.GetCuid(childEntityInstance, context),
						context.HourlyRateImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}
		/// <summary>
		/// Single-child variant: registers the ElementAccessHistory only when the entity has one,
		/// so a missing child adds nothing to ImportInformation.
		/// </summary>
		private void ReadElementAccessHistoryChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<ProjectUser>(entityIdentifier.Id, context);
			ElementAccessHistory childEntityInstance = entity.ElementAccessHistory;

			if (childEntityInstance != null)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "ElementAccessHistory",
					new EntityImportIdentifier(childEntityInstance.GetType(),
						EntityManager.GetIdentifier(childEntityInstance, context),
						context.ElementAccessHistoryImportInstance.GetUuid(childEntityInstance, context),
						context.ElementAccessHistoryImportInstance.GetOuid(childEntityInstance, context),
						context.ElementAccessHistoryImportInstance.GetCuid(childEntityInstance, context),
						context.ElementAccessHistoryImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}
		/// <summary>
		/// Single-child variant for ProjectUserAccessRights; a null child is skipped in the same
		/// way.
		/// </summary>
		private void ReadProjectUserAccessRightsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<ProjectUser>(entityIdentifier.Id, context);
			ProjectUserAccessRights childEntityInstance = entity.ProjectUserAccessRights;

			if (childEntityInstance != null)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "ProjectUserAccessRights",
					new EntityImportIdentifier(childEntityInstance.GetType(),
						EntityManager.GetIdentifier(childEntityInstance, context),
						context.ProjectUserAccessRightsImportInstance.GetUuid(childEntityInstance, context),
						context.ProjectUserAccessRightsImportInstance.GetOuid(childEntityInstance, context),
						context.ProjectUserAccessRightsImportInstance.GetCuid(childEntityInstance, context),
						context.ProjectUserAccessRightsImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}
		/// <summary>
		/// Registers every ConfigurableAiAssistantUserPrompts child under the collection of that
		/// name, using the same pattern as the calendars.
		/// </summary>
		private void ReadConfigurableAiAssistantUserPromptsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<ProjectUser>(entityIdentifier.Id, context);
			Func<ConfigurableAiAssistantUserPrompts, bool> filterFunc = x => true;

			foreach (var childEntityInstance in entity.ConfigurableAiAssistantUserPrompts.Where(filterFunc))
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "ConfigurableAiAssistantUserPrompts",
					new EntityImportIdentifier(childEntityInstance.GetType(),
						EntityManager.GetIdentifier(childEntityInstance, context),
						context.ConfigurableAiAssistantUserPromptsImportInstance.GetUuid(childEntityInstance, context),
						context.ConfigurableAiAssistantUserPromptsImportInstance.GetOuid(childEntityInstance, context),
						context.ConfigurableAiAssistantUserPromptsImportInstance.GetCuid(childEntityInstance, context),
						context.ConfigurableAiAssistantUserPromptsImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}

		/// <summary>
		/// Decides, per child collection, whether RemoveChildrenFromCollection may delete an
		/// existing child.
		/// </summary>
		protected override bool IsRemoveOfChildAllowed(EntityIdentifier entityIdentifier, string collection, EntityImportIdentifier childEntityImportIdentifier, ImportContext context)
		{
			switch (collection)
			{
				// The access history child is never removed by an import, whatever the import
				// type.
				case "ElementAccessHistory": return false;
				// Access rights may be removed only when the import type is ReferenceDataOnly;
				// with any other import type they are kept.
				case "ProjectUserAccessRights": return context.Configuration.ImportType == ImportType.ReferenceDataOnly;
				default: return true;
			}
		}

		/// <summary>
		/// Finds an existing ProjectUser by its natural key, the pair of user and parent project,
		/// so that an element without a known id can still match. It returns false if the "User"
		/// value is missing or either entity cannot be resolved from its XMI id.
		/// </summary>
		public override bool TryGetUniqueEntityIdentifier(EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, ImportContext context, out EntityIdentifier childIdentifier)
		{
			childIdentifier = null;

			string userXmiId;
			// The user's XMI id is read from the attributes dictionary passed in, under the key
			// "User".
			if (!attributes.TryGetValue("User", out userXmiId))
				return false;

			User user;
			if (!context.XmiIdToEntityIdMapping.TryGetEntityByXmiId(userXmiId, context, out user))
				return false;

			Project parentProject;
			// The parent identifier's XMI id must map to a Project; a parent of any other type, or
			// one that is unmapped, gives false.
			if (!context.XmiIdToEntityIdMapping.TryGetEntityByXmiId(parentIdentifier.XmiId, context, out parentProject))
				return false;

			// The first of the user's ProjectUsers whose Project is this parent is taken. If there
			// is none, childIdentifier stays null and the method returns false.
			ProjectUser projectUser = user.ProjectUsers.FirstOrDefault(pu => pu.Project == parentProject);

			if (projectUser != null)
				childIdentifier = EntityIdentifier.CreateFromEntity(projectUser, context);

			return childIdentifier != null;
		}

		#endregion
	}
}
