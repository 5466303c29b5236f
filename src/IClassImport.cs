/*
 * Imports IClass entities from XML into an NHibernate-backed model by layering nine IClass
 * attributes and one reference, ModelActivityObjectElement, on top of the handling that
 * context.ITypeImportInstance provides. Most overrides call the ITypeImportInstance counterpart
 * and then handle the IClass members, or simply delegate. GetAttributes and GetReferences turn raw
 * XML values into normalized dictionaries with defaults filled in. UpdateAttributes and
 * UpdateReferences write those dictionaries onto an entity, and the CheckEquality methods compare
 * them against it using the same defaults. Revision rows read through context.NHibernateSession
 * support the modification check, the last-revision lookup and the deleted-entity preload in
 * Initialize.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using NHibernate;
using NHibernate.SqlCommand;
using NHibernate.Transform;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Keeps no state of its own; every method reads what it needs from the ImportContext passed
    /// in, including the ITypeImportInstance it builds on.
    /// </summary>
    public class IClassImport : EntityImportBase<IClass, ImportContext>
    {
		/// <summary>
		/// Only a MissingReferences result from the base-type check is passed on; any other result
		/// becomes HasRequiredReferences, since no IClass-specific required reference is checked
		/// here.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(IClass entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			switch (context.ITypeImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context))
			{
				case RequiredReferencesState.MissingReferences:
					return RequiredReferencesState.MissingReferences;
			}
						return RequiredReferencesState.HasRequiredReferences;
		}
		/// <summary>
		/// Base-type attributes are written first, then each IClass attribute not on the ignore
		/// list is set from the dictionary or reset to a default when its key is absent. An absent
		/// key therefore means reset, not keep: a dictionary without "Color" sets Color to 0. These
		/// defaults match the ones GetAttributes fills in and CheckEqualityOnAttributes compares
		/// against, so the three must change together.
		/// </summary>
		public override void UpdateAttributes(IClass entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.ITypeImportInstance.UpdateAttributes(entity, attributes, context);
			// Computed once and reused for every ExecuteAttributeMerge check below.
			var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("Elementary", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Elementary"))
				{
					// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" (trimmed) and
					// throws FormatException for anything else, which aborts the whole update.
					entity.Elementary = XmlConvert.ToBoolean(attributes["Elementary"]);
				}
				else
				{
					entity.Elementary = false;
				}
			}
			if (ExecuteAttributeMerge("Script", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Script"))
				{
					entity.Script = attributes["Script"];
				}
				else
				{
					// Script and Note reset to null, while ClassKey resets to string.Empty;
					// CheckEqualityOnAttributes relies on the same distinction.
					entity.Script = null;
				}
			}
			if (ExecuteAttributeMerge("Color", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Color"))
				{
					// XmlConvert.ToInt64 throws OverflowException for values outside the Int64
					// range and FormatException for non-numeric text.
					entity.Color = XmlConvert.ToInt64(attributes["Color"]);
				}
				else
				{
					entity.Color = 0;
				}
			}
			if (ExecuteAttributeMerge("Note", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Note"))
				{
					entity.Note = attributes["Note"];
				}
				else
				{
					entity.Note = null;
				}
			}
			if (ExecuteAttributeMerge("MddId", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("MddId"))
				{
					entity.MddId = XmlConvert.ToGuid(attributes["MddId"]);
				}
				else
				{
					// Resets to default(Guid), the same value GetAttributes writes when MddId is
					// missing.
					entity.MddId = default;
				}
			}
			if (ExecuteAttributeMerge("IsPartial", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("IsPartial"))
				{
					entity.IsPartial = XmlConvert.ToBoolean(attributes["IsPartial"]);
				}
				else
				{
					entity.IsPartial = false;
				}
			}
			if (ExecuteAttributeMerge("AccessType", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("AccessType"))
				{
					// Enum text is parsed through context.XmlEnumConvert, the same converter
					// GetAttributes uses to write the AccessRight.Default fallback.
					entity.AccessType = context.XmlEnumConvert.ToEnum<AccessRight>(attributes["AccessType"]);
				}
				else
				{
					entity.AccessType = AccessRight.Default;
				}
			}
			if (ExecuteAttributeMerge("Specifiers", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Specifiers"))
				{
					entity.Specifiers = XmlConvert.ToInt64(attributes["Specifiers"]);
				}
				else
				{
					entity.Specifiers = 0;
				}
			}
			if (ExecuteAttributeMerge("ClassKey", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("ClassKey"))
				{
					entity.ClassKey = attributes["ClassKey"];
				}
				else
				{
					entity.ClassKey = string.Empty;
				}
			}
		}
		public override void ReadFileStreamReference(IClass entity, XmlReader reader, ImportContext context)
		{
			context.ITypeImportInstance.ReadFileStreamReference(entity, reader, context);
		}
		public override void UpdateFileStream(IClass entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.ITypeImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}
		/// <summary>
		/// Base-type references are applied first. When the key is present, a null value leaves the
		/// property untouched. When the key is absent, the property is cleared only if
		/// removeReferences is set.
		/// </summary>
		public override void UpdateReferences(IClass entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.ITypeImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
			if (references.ContainsKey("ModelActivityObjectElement"))
			{
				var oldReferenceId = references["ModelActivityObjectElement"];
				if (oldReferenceId != null)
				{
					// Maps the old id from the import data to the entity already created for it in
					// this import.
					var modelActivityObjectElement = context.ModelActivityElementImportInstance.QueryNewEntityForOldId(oldReferenceId, context);
					if (modelActivityObjectElement != null)
					{
						entity.ModelActivityObjectElement = modelActivityObjectElement;
					}
					else
					{
						// The target is not available yet, so the gap is recorded under the
						// property name instead of assigning null.
						context.AddMissingReferenceAttribute(oldReferenceId, entity, oldId, "ModelActivityObjectElement");
					}
				}
			}
			else if (removeReferences)
			{
				entity.ModelActivityObjectElement = null;
			}
		}
		/// <summary>
		/// A ChildrenMerged or AbortMerge result from the base type wins outright. Otherwise the
		/// element is accepted as a child to import, provided it lies outside the configured
		/// entities namespace or carries a type name.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			var parentMergeState = context.ITypeImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			switch (parentMergeState)
			{
				case ChildMergeState.ChildrenMerged:
				case ChildMergeState.AbortMerge:
					{
						return parentMergeState;
					}
			}
			// Elements from other namespaces are imported without the type-name check.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.ImportChild;
			}
			// Inside the entities namespace a missing type name is treated as malformed input and
			// stops the import with an exception.
			var xsiType = GetEntityTypeName(xmlReader);
			if (xsiType == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			return ChildMergeState.ImportChild;
		}
		public override void SetParent(IClass entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.ITypeImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.ITypeImportInstance.SupportsUniqueIdentifiers(context);
		}
		public override void SetUuid(IClass entity, string uuid, ImportContext context)
		{
			context.ITypeImportInstance.SetUuid(entity, uuid, context);
		}
		public override string GetUuid(IClass entity, ImportContext context)
		{
			return context.ITypeImportInstance.GetUuid(entity, context);
		}
		public override void SetOuid(IClass entity, string ouid, ImportContext context)
		{
			context.ITypeImportInstance.SetOuid(entity, ouid, context);
		}
		public override string GetOuid(IClass entity, ImportContext context)
		{
			return context.ITypeImportInstance.GetOuid(entity, context);
		}
		public override void SetCuid(IClass entity, string cuid, ImportContext context)
		{
			context.ITypeImportInstance.SetCuid(entity, cuid, context);
		}
		public override string GetCuid(IClass entity, ImportContext context)
		{
			return context.ITypeImportInstance.GetCuid(entity, context);
		}
		public override void SetIsStub(IClass entity, bool value, ImportContext context)
		{
			context.ITypeImportInstance.SetIsStub(entity, value, context);
		}
		/// <summary>
		/// Returns true only when the base type recognises the local name; no IClass-specific XMI
		/// child names are added.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.ITypeImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Reports a modification when the revision recorded at the replication point has an older
		/// EntityVersion than the entity now has. For example, EntityVersion 3 against Version 5
		/// gives true, equal versions give false, and no revision at that point also gives false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(IClass entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revision != null && revision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Mirrors UpdateAttributes and returns false at the first IClass attribute that differs,
		/// treating an absent key as its default. For example, with no "Specifiers" key and
		/// entity.Specifiers equal to 4, the result is false. Ignored attributes are skipped, and
		/// base-type attributes are compared only after all IClass ones match.
		/// </summary>
		public override bool CheckEqualityOnAttributes(IClass entity, Dictionary<string, string> attributes, ImportContext context)
		{
			var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("Elementary", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Elementary"))
				{
					if (entity.Elementary != XmlConvert.ToBoolean(attributes["Elementary"]))
					{
						return false;
					}
				}
				else if (entity.Elementary)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("Script", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Script"))
				{
					// String != is an ordinal, case-sensitive comparison, so "Abc" and "abc" count
					// as different.
					if (entity.Script != attributes["Script"])
					{
						return false;
					}
				}
				else if (entity.Script != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("Color", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Color"))
				{
					if (entity.Color != XmlConvert.ToInt64(attributes["Color"]))
					{
						return false;
					}
				}
				else if (entity.Color != 0)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("Note", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Note"))
				{
					if (entity.Note != attributes["Note"])
					{
						return false;
					}
				}
				else if (entity.Note != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("MddId", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("MddId"))
				{
					if (entity.MddId != XmlConvert.ToGuid(attributes["MddId"]))
					{
						return false;
					}
				}
				else if (entity.MddId != default)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("IsPartial", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("IsPartial"))
				{
					if (entity.IsPartial != XmlConvert.ToBoolean(attributes["IsPartial"]))
					{
						return false;
					}
				}
				else if (entity.IsPartial)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("AccessType", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("AccessType"))
				{
					if (entity.AccessType != context.XmlEnumConvert.ToEnum<AccessRight>(attributes["AccessType"]))
					{
						return false;
					}
				}
				else if (entity.AccessType != AccessRight.Default)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("Specifiers", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Specifiers"))
				{
					if (entity.Specifiers != XmlConvert.ToInt64(attributes["Specifiers"]))
					{
						return false;
					}
				}
				else if (entity.Specifiers != 0)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("ClassKey", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("ClassKey"))
				{
					if (entity.ClassKey != attributes["ClassKey"])
					{
						return false;
					}
				}
				else if (entity.ClassKey != string.Empty)
				{
					return false;
				}
			}
			if (!context.ITypeImportInstance.CheckEqualityOnAttributes(entity, attributes, context)) return false;
			return true;
		}
		/// <summary>
		/// Returns Nonequal when presence differs or the ids differ, and CheckNotPossible when the
		/// old id cannot yet be mapped to an imported entity. Only when the
		/// ModelActivityObjectElement checks pass does it fall through to the base-type result. A
		/// present key with a null value still requires the entity to hold some reference, but its
		/// id is not compared.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(IClass entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("ModelActivityObjectElement"))
			{
				if (entity.ModelActivityObjectElement == null)
				{
					return ComparisionState.Nonequal;
				}
				var oldReferenceId = references["ModelActivityObjectElement"];
				if (oldReferenceId != null)
				{
					var referencedEntity = context.ModelActivityElementImportInstance.QueryNewEntityForOldId(oldReferenceId, context);
					if (referencedEntity == null)
					{
						return ComparisionState.CheckNotPossible;
					}
					else if (entity.ModelActivityObjectElement.Id != referencedEntity.Id)
					{
						return ComparisionState.Nonequal;
					}
				}
			}
			else if (entity.ModelActivityObjectElement != null)
			{
				return ComparisionState.Nonequal;
			}
			// Any non-Equal base result, including CheckNotPossible, is returned unchanged.
			var iTypeComparisionState = context.ITypeImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (iTypeComparisionState != ComparisionState.Equal)
			{
				return iTypeComparisionState;
			}
			return ComparisionState.Equal;
		}
		/// <summary>
		/// Only the base type's preliminary file-stream check is performed; its non-Equal results
		/// pass through as they are.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(IClass entity, XmlReader reader, ImportContext context)
		{
			var iTypeState = context.ITypeImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (iTypeState != ComparisionState.Equal)
			{
				return iTypeState;
			}
			return ComparisionState.Equal;
		}
		/// <summary>
		/// Equality depends solely on the base-type file-stream comparison.
		/// </summary>
		public override bool CheckEqualityOnFileStreams(IClass entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.ITypeImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)) return false;
			return true;
		}
		/// <summary>
		/// Builds a fresh dictionary from the base-type attributes followed by the IClass ones,
		/// writing XML-string defaults for most absent keys so later steps see them as present.
		/// Script and Note get no default, so an absent value stays absent and UpdateAttributes
		/// turns it into null. Dictionary.Add throws ArgumentException if the base type already
		/// produced one of these keys.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			var attributes = new Dictionary<string, string>();
			var iTypeAttributes = context.ITypeImportInstance.GetAttributes(xmlAttributes, context);
			foreach (var iTypeAttribute in iTypeAttributes)
			{
				attributes.Add(iTypeAttribute.Key, iTypeAttribute.Value);
			}
			if (xmlAttributes.ContainsKey("Elementary"))
			{
				attributes.Add("Elementary", xmlAttributes["Elementary"]);
			}
			else
			{
				// XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean reads back
				// unchanged.
				attributes.Add("Elementary", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("Script"))
			{
				attributes.Add("Script", xmlAttributes["Script"]);
			}
			if (xmlAttributes.ContainsKey("Color"))
			{
				attributes.Add("Color", xmlAttributes["Color"]);
			}
			else
			{
				// The long literal selects the Int64 overload and yields "0", matching the ToInt64
				// parse in UpdateAttributes.
				attributes.Add("Color", XmlConvert.ToString(0L));
			}
			if (xmlAttributes.ContainsKey("Note"))
			{
				attributes.Add("Note", xmlAttributes["Note"]);
			}
			if (xmlAttributes.ContainsKey("MddId"))
			{
				attributes.Add("MddId", xmlAttributes["MddId"]);
			}
			else
			{
				attributes.Add("MddId", XmlConvert.ToString(default(System.Guid)));
			}
			if (xmlAttributes.ContainsKey("IsPartial"))
			{
				attributes.Add("IsPartial", xmlAttributes["IsPartial"]);
			}
			else
			{
				attributes.Add("IsPartial", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("AccessType"))
			{
				attributes.Add("AccessType", xmlAttributes["AccessType"]);
			}
			else
			{
				// The default is written in the same text form that XmlEnumConvert.ToEnum reads
				// back.
				attributes.Add("AccessType", context.XmlEnumConvert.ToString(AccessRight.Default));
			}
			if (xmlAttributes.ContainsKey("Specifiers"))
			{
				attributes.Add("Specifiers", xmlAttributes["Specifiers"]);
			}
			else
			{
				attributes.Add("Specifiers", XmlConvert.ToString(0L));
			}
			if (xmlAttributes.ContainsKey("ClassKey"))
			{
				attributes.Add("ClassKey", xmlAttributes["ClassKey"]);
			}
			else
			{
				attributes.Add("ClassKey", string.Empty);
			}
			return attributes;
		}
		/// <summary>
		/// Base-type references come first. ModelActivityObjectElement is copied only when present,
		/// because its absence is what lets UpdateReferences clear it and lets
		/// CheckEqualityOnReferences demand a null reference.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var references = new Dictionary<string, string>();
			var iTypeReferences = context.ITypeImportInstance.GetReferences(xmlReferences, context);
			foreach (var iTypeReference in iTypeReferences)
			{
				references.Add(iTypeReference.Key, iTypeReference.Value);
			}
			if (xmlReferences.ContainsKey("ModelActivityObjectElement"))
			{
				references.Add("ModelActivityObjectElement", xmlReferences["ModelActivityObjectElement"]);
			}
			return references;
		}
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.ITypeImportInstance.ReadChildEntities(entityIdentifier, context);
		}
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.ITypeImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}
		/// <summary>
		/// Converts one raw attribute string with the same conversion UpdateAttributes uses. IClass
		/// names are checked before the base type's, and unknown names return the base type's
		/// answer. Bad text throws from the converter rather than returning false.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			if (attributeName == "Elementary")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == "Script")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "Color")
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (attributeName == "Note")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "MddId")
			{
				value = XmlConvert.ToGuid(attributeValue);
				return true;
			}
			if (attributeName == "IsPartial")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == "AccessType")
			{
				value = context.XmlEnumConvert.ToEnum<AccessRight>(attributeValue);
				return true;
			}
			if (attributeName == "Specifiers")
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (attributeName == "ClassKey")
			{
				value = attributeValue;
				return true;
			}
			// The out argument is overwritten by the base-type call whatever it returns.
			if (context.ITypeImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Uses the IClassRevisionPointId of the entity's latest revision, falling back to the base
		/// implementation when no revision exists.
		/// </summary>
		public override long GetLastRevisionId(IClass entity, ImportContext context)
		{
			var revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.IClassRevisionPointId;
			}
			else
			{
				return base.GetLastRevisionId(entity, context);
			}
		}
		/// <summary>
		/// Only for non-replication imports with server-side conflict resolution, this preloads the
		/// target project's deleted IClass entities into ImportInformation as deleted-entity
		/// records.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.Replication && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Server)
			{
				var deletedEntities = IClassRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var item in deletedEntities)
				{
					// Each record is keyed by type, entity id and revision point id, with the
					// three identifier strings passed as empty.
					var revisionIdentifier = new EntityRevisionImportIdentifier(typeof(IClass), item.IClassId, string.Empty, string.Empty, string.Empty, item.IClassRevisionPointId);
					context.ImportInformation.AddDeletedEntity(revisionIdentifier);
				}
			}
		}
		/// <summary>
		/// Yields the base-type reference names first, then the single IClass reference.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (var referenceName in context.ITypeImportInstance.GetReferenceNames(context))
			{
				yield return referenceName;
			}
			yield return "ModelActivityObjectElement";
		}
		/// <summary>
		/// Yields the IClass attribute names before the base-type ones, the reverse of the order
		/// used for reference names.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "Elementary";
			yield return "Script";
			yield return "Color";
			yield return "Note";
			yield return "MddId";
			yield return "IsPartial";
			yield return "AccessType";
			yield return "Specifiers";
			yield return "ClassKey";
			foreach (var attributeName in context.ITypeImportInstance.GetAttributeNames(context))
			{
				yield return attributeName;
			}
		}
		/// <summary>
		/// Adds no single-child collections beyond those of the base type.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (var singleChildCollectionName in context.ITypeImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return singleChildCollectionName;
			}
		}
		/// <summary>
		/// Resets only what the base type resets; ModelActivityObjectElement is left as it is.
		/// </summary>
		public override void ResetRequiredReferences(IClass entity, ImportContext context)
		{
			context.ITypeImportInstance.ResetRequiredReferences(entity, context);
		}
		/// <summary>
		/// Adds nothing to the base behaviour; the nine IClass attributes get their defaults in
		/// GetAttributes instead.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
