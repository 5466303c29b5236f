/*
 * Imports Pattern entities from XML into the entity model by adding Pattern-specific attributes,
 * references and the PatternElementConfigurations child collection on top of the element import
 * instance held in the context. Most methods call context.IElementImportInstance first or last.
 * Attributes are normalized by GetAttributes, which fills in defaults, then compared by
 * CheckEqualityOnAttributes and written by UpdateAttributes. References pass through
 * GetReferences, CheckEqualityOnReferences and UpdateReferences, which map old ids to new entities
 * through the import instances on the context. Revision records read through the NHibernate
 * session drive the modification check, the last revision id and the list of deleted patterns
 * gathered in Initialize.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Import handler for Pattern, typed to ImportContext. It declares no fields, so all shared
	/// state, such as the sibling import instances, configuration, session and import bookkeeping,
	/// comes from the context passed into each call.
	/// </summary>
	public class PatternImport : EntityImportBase<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern, ImportContext>
	{
		/// <summary>
		/// Pattern adds no required references of its own. Only the element-level result
		/// MissingReferenceFound is passed through; any other state the base returns becomes
		/// NoMissingReferenceFound.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			RequiredReferencesState baseState = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
			if (baseState == RequiredReferencesState.MissingReferenceFound) return baseState;
			return RequiredReferencesState.NoMissingReferenceFound;
		}

		/// <summary>
		/// Applies the base element attributes first, then each Pattern attribute that the ignore
		/// list does not exclude. A present key writes the parsed value. An absent key resets the
		/// property to its default (null, PatternKind.None, false or 0), so values missing from the
		/// source are cleared rather than kept. Parse failures from XmlConvert or
		/// Convert.FromBase64String surface as exceptions partway through, after earlier properties
		/// have already been set.
		/// </summary>
		public override void UpdateAttributes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
			// The ignore list is fetched once and checked per attribute through
			// ExecuteAttributeMerge. CheckEqualityOnAttributes uses the same list, so an attribute
			// skipped here is also skipped when deciding equality.
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge(@"Rationale", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey(@"Rationale"))
				{
					entity.Rationale = attributes[@"Rationale"];
				}
				else
				{
					entity.Rationale = null;
				}
			}
			if (ExecuteAttributeMerge(@"PatternKind", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey(@"PatternKind"))
				{
					// Parsed through context.XmlEnumConvert. The None default that GetAttributes
					// writes through the same converter must parse back here.
					entity.PatternKind = context.XmlEnumConvert.ToEnum<global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind>(attributes[@"PatternKind"]);
				}
				else
				{
					entity.PatternKind = global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind.None;
				}
			}
			if (ExecuteAttributeMerge(@"PlaceholderConfiguration", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey(@"PlaceholderConfiguration"))
				{
					entity.PlaceholderConfiguration = attributes[@"PlaceholderConfiguration"];
				}
				else
				{
					entity.PlaceholderConfiguration = null;
				}
			}
			if (ExecuteAttributeMerge(@"ApplyCommandIsTopLevelCommandInContextMenu", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey(@"ApplyCommandIsTopLevelCommandInContextMenu"))
				{
					// XmlConvert.ToBoolean accepts the XML Schema forms "true", "false", "1" and
					// "0", surrounded by whitespace or not. Any other text throws a
					// FormatException.
					entity.ApplyCommandIsTopLevelCommandInContextMenu = XmlConvert.ToBoolean(attributes[@"ApplyCommandIsTopLevelCommandInContextMenu"]);
				}
				else
				{
					entity.ApplyCommandIsTopLevelCommandInContextMenu = false;
				}
			}
			if (ExecuteAttributeMerge(@"ApplyCommandContextMenuGroupName", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey(@"ApplyCommandContextMenuGroupName"))
				{
					entity.ApplyCommandContextMenuGroupName = attributes[@"ApplyCommandContextMenuGroupName"];
				}
				else
				{
					entity.ApplyCommandContextMenuGroupName = null;
				}
			}
			if (ExecuteAttributeMerge(@"ApplyCommandContextMenuWeight", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey(@"ApplyCommandContextMenuWeight"))
				{
					// The weight is a 64-bit integer. For example, "10" becomes 10L, and text
					// outside the long range throws an OverflowException.
					entity.ApplyCommandContextMenuWeight = XmlConvert.ToInt64(attributes[@"ApplyCommandContextMenuWeight"]);
				}
				else
				{
					entity.ApplyCommandContextMenuWeight = 0;
				}
			}
			if (ExecuteAttributeMerge(@"ApplyCommandLocalizations", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey(@"ApplyCommandLocalizations"))
				{
					entity.ApplyCommandLocalizations = attributes[@"ApplyCommandLocalizations"];
				}
				else
				{
					entity.ApplyCommandLocalizations = null;
				}
			}
			if (ExecuteAttributeMerge(@"ApplyCommandIcon", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey(@"ApplyCommandIcon"))
				{
					// The icon travels as base64 text and is decoded into a byte array. Text that
					// is not valid base64 throws a FormatException.
					entity.ApplyCommandIcon = Convert.FromBase64String(attributes[@"ApplyCommandIcon"]);
				}
				else
				{
					entity.ApplyCommandIcon = null;
				}
			}
			if (ExecuteAttributeMerge(@"ApplyWithoutDialog", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey(@"ApplyWithoutDialog"))
				{
					entity.ApplyWithoutDialog = XmlConvert.ToBoolean(attributes[@"ApplyWithoutDialog"]);
				}
				else
				{
					entity.ApplyWithoutDialog = false;
				}
			}
		}

		/// <summary>
		/// Pattern declares no file-stream data of its own here, so reading file stream references
		/// is left entirely to the element import instance.
		/// </summary>
		public override void ReadFileStreamReference(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		/// <summary>
		/// Same delegation as ReadFileStreamReference: any file stream column named here is handled
		/// by the element import instance.
		/// </summary>
		public override void UpdateFileStream(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		/// <summary>
		/// Handles each of three references in the same way. If the key is present with a non-null
		/// old id, the id is resolved through the matching import instance and assigned on success;
		/// on failure it is recorded as missing. If the key is present with a null value, the
		/// property is left as it is. If the key is absent, the property is cleared only when
		/// removeReferences is true.
		/// </summary>
		public override void UpdateReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
			if (references.ContainsKey(@"ContextStereoType"))
			{
				string value = references[@"ContextStereoType"];
				// A null value neither sets nor clears the reference; the current target stays in
				// place.
				if (value != null)
				{
					global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType currentEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(value, context);
					if (currentEntity != null)
					{
						entity.ContextStereoType = currentEntity;
					}
					else
					{
						// Records the old id together with the entity, its own old id and the
						// property name, so the reference can be set once the target exists. The
						// property keeps its previous value until then.
						context.AddMissingReferenceAttribute(value, entity, oldId, @"ContextStereoType");
					}
				}
			}
			else if (removeReferences)
			{
				entity.ContextStereoType = null;
			}
			if (references.ContainsKey(@"ElementToEditAfterApplyPattern"))
			{
				string value = references[@"ElementToEditAfterApplyPattern"];
				if (value != null)
				{
					// Resolved through the element import instance because the property is typed
					// IElement, not a more specific entity.
					global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement currentEntity = context.IElementImportInstance.QueryNewEntityForOldId(value, context);
					if (currentEntity != null)
					{
						entity.ElementToEditAfterApplyPattern = currentEntity;
					}
					else
					{
						context.AddMissingReferenceAttribute(value, entity, oldId, @"ElementToEditAfterApplyPattern");
					}
				}
			}
			else if (removeReferences)
			{
				entity.ElementToEditAfterApplyPattern = null;
			}
			if (references.ContainsKey(@"FormToEditAfterApplyPattern"))
			{
				string value = references[@"FormToEditAfterApplyPattern"];
				if (value != null)
				{
					// Resolved through the Form import instance, since this reference must point
					// at a Form.
					global::Ixtevo.Objectif.Components.EntityComponent.Entities.Form currentEntity = context.FormImportInstance.QueryNewEntityForOldId(value, context);
					if (currentEntity != null)
					{
						entity.FormToEditAfterApplyPattern = currentEntity;
					}
					else
					{
						context.AddMissingReferenceAttribute(value, entity, oldId, @"FormToEditAfterApplyPattern");
					}
				}
			}
			else if (removeReferences)
			{
				entity.FormToEditAfterApplyPattern = null;
			}
		}

		/// <summary>
		/// Lets the element import instance try the child first and stops if it merged the child or
		/// reported a missing dependency. Otherwise only elements in the configured entities
		/// namespace are considered, and such a child must carry a type name or an ImportException
		/// is thrown. PatternElementConfigurations is the only child element Pattern handles
		/// itself; any other name yields NoChildElementMerged.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			ChildMergeState baseMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (baseMergeState == ChildMergeState.DependencyElementMissing || baseMergeState == ChildMergeState.ChildMerged) return baseMergeState;
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) return ChildMergeState.NoChildElementMerged;
			string entityType = GetEntityTypeName(xmlReader);
			if (entityType == null) throw new ImportException(@"Child entity must provide a type name.");
			EntityImportIdentifier entityImportIdentifier = null;
			switch (xmlReader.LocalName)
			{
				case @"PatternElementConfigurations":
				{
					// Outside Full import mode, MergeChildCollection looks for an existing child
					// and fills entityImportIdentifier. In Full mode the identifier stays null
					// when passed to MergeOrCreateEntity.
					if (context.Configuration.ImportMode != ImportMode.Full)
					{
						MergeChildCollection(xmlReader, entityIdentifier, @"PatternElementConfigurations", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, out entityImportIdentifier);
					}
					return MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, @"PatternElementConfigurations", entityImportIdentifier, context, parentImportMode);
				}
			}
			return ChildMergeState.NoChildElementMerged;
		}

		public override void SetParent(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		/// <summary>
		/// Unique identifier support and the uuid, ouid and cuid accessors below are all decided by
		/// the element import instance; Pattern keeps no identifiers of its own.
		/// </summary>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		/// <summary>
		/// Returns true if the element import instance knows the name, or if the name is
		/// PatternElementConfigurations. This must stay in step with the child names that
		/// MergeChildElement handles.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.IElementImportInstance.IsXmiChildElement(localName, context)) return true;
			bool checkResult = false;
			switch (localName)
			{
				case @"PatternElementConfigurations":
				{
					checkResult = true;
					break;
				}
			}
			return checkResult;
		}

		/// <summary>
		/// Looks up the Pattern revision recorded at the merge replication point. The target counts
		/// as modified when that revision exists and its EntityVersion is below the entity's
		/// current Version. For example, a revision at version 3 against an entity at version 5
		/// gives true; no revision at that point gives false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision currentPatternRevision = global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
			if (currentPatternRevision != null && currentPatternRevision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Mirrors UpdateAttributes check by check. Each non-ignored attribute is compared with its
		/// parsed value, or with the default when absent, and the first mismatch returns false. The
		/// base element attributes are compared only after all Pattern attributes match. For
		/// example, if the attribute map lacks ApplyWithoutDialog while the entity holds true, the
		/// result is false.
		/// </summary>
		public override bool CheckEqualityOnAttributes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The same ignore list as UpdateAttributes, so ignored attributes can never make the
			// entity look different.
			IList<string> attributesTocheck = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge(@"Rationale", attributesTocheck))
			{
				if (attributes.ContainsKey(@"Rationale"))
				{
					if (entity.Rationale != attributes[@"Rationale"]) return false;
				}
				else if (entity.Rationale != null) return false;
			}
			if (ExecuteAttributeMerge(@"PatternKind", attributesTocheck))
			{
				if (attributes.ContainsKey(@"PatternKind"))
				{
					// Compares against the parsed enum, so any text that XmlEnumConvert maps to
					// the same member counts as equal.
					if (entity.PatternKind != context.XmlEnumConvert.ToEnum<global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind>(attributes[@"PatternKind"])) return false;
				}
				else if (entity.PatternKind != global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind.None) return false;
			}
			if (ExecuteAttributeMerge(@"PlaceholderConfiguration", attributesTocheck))
			{
				if (attributes.ContainsKey(@"PlaceholderConfiguration"))
				{
					if (entity.PlaceholderConfiguration != attributes[@"PlaceholderConfiguration"]) return false;
				}
				else if (entity.PlaceholderConfiguration != null) return false;
			}
			if (ExecuteAttributeMerge(@"ApplyCommandIsTopLevelCommandInContextMenu", attributesTocheck))
			{
				if (attributes.ContainsKey(@"ApplyCommandIsTopLevelCommandInContextMenu"))
				{
					if (entity.ApplyCommandIsTopLevelCommandInContextMenu != XmlConvert.ToBoolean(attributes[@"ApplyCommandIsTopLevelCommandInContextMenu"])) return false;
				}
				else if (entity.ApplyCommandIsTopLevelCommandInContextMenu) return false;
			}
			if (ExecuteAttributeMerge(@"ApplyCommandContextMenuGroupName", attributesTocheck))
			{
				if (attributes.ContainsKey(@"ApplyCommandContextMenuGroupName"))
				{
					if (entity.ApplyCommandContextMenuGroupName != attributes[@"ApplyCommandContextMenuGroupName"]) return false;
				}
				else if (entity.ApplyCommandContextMenuGroupName != null) return false;
			}
			if (ExecuteAttributeMerge(@"ApplyCommandContextMenuWeight", attributesTocheck))
			{
				if (attributes.ContainsKey(@"ApplyCommandContextMenuWeight"))
				{
					if (entity.ApplyCommandContextMenuWeight != XmlConvert.ToInt64(attributes[@"ApplyCommandContextMenuWeight"])) return false;
				}
				else if (entity.ApplyCommandContextMenuWeight != 0) return false;
			}
			if (ExecuteAttributeMerge(@"ApplyCommandLocalizations", attributesTocheck))
			{
				if (attributes.ContainsKey(@"ApplyCommandLocalizations"))
				{
					if (entity.ApplyCommandLocalizations != attributes[@"ApplyCommandLocalizations"]) return false;
				}
				else if (entity.ApplyCommandLocalizations != null) return false;
			}
			if (ExecuteAttributeMerge(@"ApplyCommandIcon", attributesTocheck))
			{
				if (attributes.ContainsKey(@"ApplyCommandIcon"))
				{
					// Byte arrays are compared by content through SequenceEqual. A null stored
					// icon against a present attribute counts as different, even when the
					// attribute decodes to an empty array.
					if (entity.ApplyCommandIcon == null || !entity.ApplyCommandIcon.SequenceEqual(Convert.FromBase64String(attributes[@"ApplyCommandIcon"]))) return false;
				}
				else if (entity.ApplyCommandIcon != null) return false;
			}
			if (ExecuteAttributeMerge(@"ApplyWithoutDialog", attributesTocheck))
			{
				if (attributes.ContainsKey(@"ApplyWithoutDialog"))
				{
					if (entity.ApplyWithoutDialog != XmlConvert.ToBoolean(attributes[@"ApplyWithoutDialog"])) return false;
				}
				else if (entity.ApplyWithoutDialog) return false;
			}
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context)) return false;
			return true;
		}

		/// <summary>
		/// Compares the three Pattern references before the base ones and returns on the first
		/// difference. A present key with a null property gives EntityNotEqual. An old id that
		/// cannot be resolved gives DependentEntityNotFound. Resolved targets are compared by Id.
		/// An absent key with a property that is set gives EntityNotEqual.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey(@"ContextStereoType"))
			{
				// This runs before the value is inspected, so a present key with a null value and
				// an unset property also gives EntityNotEqual. A null value with a set property
				// passes this reference.
				if (entity.ContextStereoType == null) return ComparisionState.EntityNotEqual;
				string value = references[@"ContextStereoType"];
				if (value != null)
				{
					global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType currentEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(value, context);
					if (currentEntity == null) return ComparisionState.DependentEntityNotFound;
					if (entity.ContextStereoType.Id != currentEntity.Id) return ComparisionState.EntityNotEqual;
				}
			}
			else if (entity.ContextStereoType != null) return ComparisionState.EntityNotEqual;
			if (references.ContainsKey(@"ElementToEditAfterApplyPattern"))
			{
				if (entity.ElementToEditAfterApplyPattern == null) return ComparisionState.EntityNotEqual;
				string value = references[@"ElementToEditAfterApplyPattern"];
				if (value != null)
				{
					global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement currentEntity = context.IElementImportInstance.QueryNewEntityForOldId(value, context);
					if (currentEntity == null) return ComparisionState.DependentEntityNotFound;
					if (entity.ElementToEditAfterApplyPattern.Id != currentEntity.Id) return ComparisionState.EntityNotEqual;
				}
			}
			else if (entity.ElementToEditAfterApplyPattern != null) return ComparisionState.EntityNotEqual;
			if (references.ContainsKey(@"FormToEditAfterApplyPattern"))
			{
				if (entity.FormToEditAfterApplyPattern == null) return ComparisionState.EntityNotEqual;
				string value = references[@"FormToEditAfterApplyPattern"];
				if (value != null)
				{
					global::Ixtevo.Objectif.Components.EntityComponent.Entities.Form currentEntity = context.FormImportInstance.QueryNewEntityForOldId(value, context);
					if (currentEntity == null) return ComparisionState.DependentEntityNotFound;
					if (entity.FormToEditAfterApplyPattern.Id != currentEntity.Id) return ComparisionState.EntityNotEqual;
				}
			}
			else if (entity.FormToEditAfterApplyPattern != null) return ComparisionState.EntityNotEqual;
			// Base reference checks run last; any base result other than EntityEqual is returned
			// unchanged.
			ComparisionState baseState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (baseState != ComparisionState.EntityEqual) return baseState;
			return ComparisionState.EntityEqual;
		}

		/// <summary>
		/// Pattern adds no file-stream checks; the result is whatever the element import instance
		/// reports.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, XmlReader reader, ImportContext context)
		{
			ComparisionState baseState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (baseState != ComparisionState.EntityEqual) return baseState;
			return ComparisionState.EntityEqual;
		}

		/// <summary>
		/// Equality on file streams is decided only by the element import instance.
		/// </summary>
		public override bool CheckEqualityOnFileStreams(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)) return false;
			return true;
		}

		/// <summary>
		/// Builds the normalized attribute map: base element attributes first, then Pattern's own.
		/// PatternKind, the two booleans and the weight get defaults written as XML strings when
		/// missing, while the strings and the icon are simply left out. For example, a missing
		/// weight becomes "0" and a missing ApplyWithoutDialog becomes "false". Dictionary.Add
		/// throws if the base already returned one of these keys.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(attribute.Key, attribute.Value);
			}
			if (xmlAttributes.ContainsKey(@"Rationale"))
			{
				attributes.Add(@"Rationale", xmlAttributes[@"Rationale"]);
			}
			if (xmlAttributes.ContainsKey(@"PatternKind"))
			{
				attributes.Add(@"PatternKind", xmlAttributes[@"PatternKind"]);
			}
			else
			{
				// The None default is serialized through XmlEnumConvert so that UpdateAttributes
				// and CheckEqualityOnAttributes parse it back the same way.
				attributes.Add(@"PatternKind", context.XmlEnumConvert.ToString(global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind.None));
			}
			if (xmlAttributes.ContainsKey(@"PlaceholderConfiguration"))
			{
				attributes.Add(@"PlaceholderConfiguration", xmlAttributes[@"PlaceholderConfiguration"]);
			}
			if (xmlAttributes.ContainsKey(@"ApplyCommandIsTopLevelCommandInContextMenu"))
			{
				attributes.Add(@"ApplyCommandIsTopLevelCommandInContextMenu", xmlAttributes[@"ApplyCommandIsTopLevelCommandInContextMenu"]);
			}
			else
			{
				attributes.Add(@"ApplyCommandIsTopLevelCommandInContextMenu", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey(@"ApplyCommandContextMenuGroupName"))
			{
				attributes.Add(@"ApplyCommandContextMenuGroupName", xmlAttributes[@"ApplyCommandContextMenuGroupName"]);
			}
			if (xmlAttributes.ContainsKey(@"ApplyCommandContextMenuWeight"))
			{
				attributes.Add(@"ApplyCommandContextMenuWeight", xmlAttributes[@"ApplyCommandContextMenuWeight"]);
			}
			else
			{
				attributes.Add(@"ApplyCommandContextMenuWeight", XmlConvert.ToString(0));
			}
			if (xmlAttributes.ContainsKey(@"ApplyCommandLocalizations"))
			{
				attributes.Add(@"ApplyCommandLocalizations", xmlAttributes[@"ApplyCommandLocalizations"]);
			}
			if (xmlAttributes.ContainsKey(@"ApplyCommandIcon"))
			{
				attributes.Add(@"ApplyCommandIcon", xmlAttributes[@"ApplyCommandIcon"]);
			}
			if (xmlAttributes.ContainsKey(@"ApplyWithoutDialog"))
			{
				attributes.Add(@"ApplyWithoutDialog", xmlAttributes[@"ApplyWithoutDialog"]);
			}
			else
			{
				attributes.Add(@"ApplyWithoutDialog", XmlConvert.ToString(false));
			}
			return attributes;
		}

		/// <summary>
		/// Copies the base references, then adds each Pattern reference only if the source has it.
		/// Absent references stay absent, which lets UpdateReferences and CheckEqualityOnReferences
		/// tell an absent key from a null value.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();
			foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(reference.Key, reference.Value);
			}
			if (xmlReferences.ContainsKey(@"ContextStereoType"))
			{
				references.Add(@"ContextStereoType", xmlReferences[@"ContextStereoType"]);
			}
			if (xmlReferences.ContainsKey(@"ElementToEditAfterApplyPattern"))
			{
				references.Add(@"ElementToEditAfterApplyPattern", xmlReferences[@"ElementToEditAfterApplyPattern"]);
			}
			if (xmlReferences.ContainsKey(@"FormToEditAfterApplyPattern"))
			{
				references.Add(@"FormToEditAfterApplyPattern", xmlReferences[@"FormToEditAfterApplyPattern"]);
			}
			return references;
		}

		/// <summary>
		/// Registers the base element's children first, then this pattern's element configurations,
		/// with the import bookkeeping.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
			ReadPatternElementConfigurationsChild(entityIdentifier, context);
		}

		/// <summary>
		/// Removes the Pattern collection before delegating, which is the reverse of the order used
		/// in ReadChildEntities.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			RemoveChildrenFromCollection(@"PatternElementConfigurations", entityIdentifier, context, replicationPoint);
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Converts one attribute string into its typed value for Pattern's own attributes, using
		/// the same parsers as UpdateAttributes. Unknown names fall through to the element import
		/// instance, and false comes back only if neither side knows the name. Parse exceptions are
		/// not caught.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			switch (attributeName)
			{
				case @"Rationale":
				{
					value = attributeValue;
					return true;
				}
				case @"PatternKind":
				{
					value = context.XmlEnumConvert.ToEnum<global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind>(attributeValue);
					return true;
				}
				case @"PlaceholderConfiguration":
				{
					value = attributeValue;
					return true;
				}
				case @"ApplyCommandIsTopLevelCommandInContextMenu":
				{
					value = XmlConvert.ToBoolean(attributeValue);
					return true;
				}
				case @"ApplyCommandContextMenuGroupName":
				{
					value = attributeValue;
					return true;
				}
				case @"ApplyCommandContextMenuWeight":
				{
					value = XmlConvert.ToInt64(attributeValue);
					return true;
				}
				case @"ApplyCommandLocalizations":
				{
					value = attributeValue;
					return true;
				}
				case @"ApplyCommandIcon":
				{
					value = Convert.FromBase64String(attributeValue);
					return true;
				}
				case @"ApplyWithoutDialog":
				{
					value = XmlConvert.ToBoolean(attributeValue);
					return true;
				}
			}
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value)) return true;
			return false;
		}

		/// <summary>
		/// Prefers the revision point id of the pattern's latest revision found through the
		/// session, and falls back to the base lookup when the pattern has no revision.
		/// </summary>
		public override long GetLastRevisionId(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, ImportContext context)
		{
			global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision entityRevision = global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (entityRevision != null)
			{
				return entityRevision.PatternRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Acts only when the import is not Full and conflicts keep the source. In that case every
		/// deleted Pattern revision in the target project is registered as a deleted entity, keyed
		/// by its PatternId and revision point, with empty uuid, ouid and cuid strings.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.Full && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.KeepSource)
			{
				var deletedPatternRevisions = global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var patternRevision in deletedPatternRevisions)
				{
					EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern), patternRevision.PatternId, string.Empty, string.Empty, string.Empty, patternRevision.PatternRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityIdentifier);
				}
			}
		}

		/// <summary>
		/// Yields the base reference names before Pattern's three, the same order GetReferences
		/// uses to build its map.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (var name in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return name;
			}
			yield return @"ContextStereoType";
			yield return @"ElementToEditAfterApplyPattern";
			yield return @"FormToEditAfterApplyPattern";
		}

		/// <summary>
		/// Yields Pattern's own attribute names before the base ones, the reverse of the order
		/// GetAttributes uses to fill its map.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return @"Rationale";
			yield return @"PatternKind";
			yield return @"PlaceholderConfiguration";
			yield return @"ApplyCommandIsTopLevelCommandInContextMenu";
			yield return @"ApplyCommandContextMenuGroupName";
			yield return @"ApplyCommandContextMenuWeight";
			yield return @"ApplyCommandLocalizations";
			yield return @"ApplyCommandIcon";
			yield return @"ApplyWithoutDialog";
			foreach (var name in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return name;
			}
		}

		/// <summary>
		/// Pattern adds no single-child collections, so only the element's names are yielded.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (var name in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return name;
			}
		}

		public override void ResetRequiredReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		/// <summary>
		/// Loads the pattern by its identifier and registers each element configuration as a child
		/// of the PatternElementConfigurations collection. Each child is recorded with its runtime
		/// type, entity identifier, uuid, ouid, cuid and deviance identifier, all taken from the
		/// configuration import instance. The predicate accepts every child, so nothing is filtered
		/// out.
		/// </summary>
		void ReadPatternElementConfigurationsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern entity = EntityManager.Load<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern>(entityIdentifier.Id, context);
			Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration, bool> predicate = childEntityInstance =>
			{
				return true;
			};
			foreach (var childEntity in entity.PatternElementConfigurations.Where(predicate))
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, @"PatternElementConfigurations", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.PatternElementConfigurationImportInstance.GetUuid(childEntity, context), context.PatternElementConfigurationImportInstance.GetOuid(childEntity, context), context.PatternElementConfigurationImportInstance.GetCuid(childEntity, context), context.PatternElementConfigurationImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
			}
		}

		/// <summary>
		/// Matches an incoming PatternElementConfiguration to an existing child through its
		/// PatternElement attribute. The XMI id is mapped to an IElement, that element's Uuid is
		/// turned into a string, and the first child whose DevianceEntityIdentifier equals it is
		/// taken. The result is null for a null reader or collection, any other collection name, an
		/// unmapped XMI id, or no matching child.
		/// </summary>
		public override EntityImportIdentifier MergeByDevianceEntityIdentifier(ImportContextBase context, EntityIdentifier parentIdentifier, XmlReader xmlReader, string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
		{
			if (xmlReader == null || childCollection == null)
			{
				return null;
			}

			EntityImportIdentifier entityImportIdentifier = null;
			switch (collectionName)
			{
				case @"PatternElementConfigurations":
				{
					var patternElement = xmlReader.GetAttribute(@"PatternElement");
					if (context.XmiIdToEntityIdMapping.TryGetEntityByXmiId<Entities.IElement >(patternElement, context, out var devianceType))
					{
						var uuid = devianceType.Uuid.ToString();
						// Takes the first match, so if two children share a deviance identifier,
						// the earlier one in the collection wins.
						entityImportIdentifier = childCollection.FirstOrDefault(ie => ie.DevianceEntityIdentifier == uuid);
					}
					break;
				}
			}

			return entityImportIdentifier;
		}
	}
}
