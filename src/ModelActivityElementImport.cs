/*
 * Imports ModelActivityElement entities from XML during an entity import or merge. It covers five
 * attributes (Kind, Note, ObjectIsMultiple, ObjectState, ForkJoinKind) and two references
 * (ObjectClass, CalledModelActivity). Nearly every operation first or last delegates to
 * context.IElementImportInstance, the importer for the inherited element part, and then adds this
 * type's own fields. GetAttributes and GetReferences build the dictionaries that the update and
 * equality methods then read. References are mapped from exported ids to new entities through the
 * class and activity importers, and unresolved ones are recorded on the context. Revisions read
 * through the NHibernate session back the modification check, the last revision id and the
 * registration of deleted entities in non-standard import modes.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using NHibernate;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Holds no fields; all shared state lives in the ImportContext passed to every call.
	/// </summary>
	public class ModelActivityElementImport : EntityImportBase<ModelActivityElement, ImportContext>
	{
		#region EntityImport

		/// <summary>
		/// Adds no required references of its own, so only the base result matters: None stays None
		/// and any other base state is reported as Full.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(ModelActivityElement entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Check required references of base class.
			var requiredReferencesStateIBaseElement = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
			if (requiredReferencesStateIBaseElement == RequiredReferencesState.None)
			{
				return RequiredReferencesState.None;
			}

			return RequiredReferencesState.Full;
		}

		public override void UpdateAttributes(ModelActivityElement entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Update attributes from base class.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

			// Names in this list are skipped below, leaving the entity's current value untouched
			// instead of resetting it.
			var attributesToIgnorOnUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			// The inner if/else is the whole body of this unbraced if, so an ignored attribute
			// skips both the assignment and the reset to default.
			if (ExecuteAttributeMerge("Kind", attributesToIgnorOnUpdate))
				if (attributes.ContainsKey("Kind"))
				{
					entity.Kind = context.XmlEnumConvert.ToEnum<ActivityElementKind>(attributes["Kind"]);
				}
				else
				{
					// An absent Kind means the default Task, not "unchanged"; GetAttributes and
					// CheckEqualityOnAttributes use the same default, so all three agree.
					entity.Kind = ActivityElementKind.Task;
				}

			if (ExecuteAttributeMerge("Note", attributesToIgnorOnUpdate))
				if (attributes.ContainsKey("Note"))
				{
					entity.Note = attributes["Note"];
				}
				else
				{
					// Absent optional text attributes clear the stored value to null.
					entity.Note = null;
				}

			if (ExecuteAttributeMerge("ObjectIsMultiple", attributesToIgnorOnUpdate))
				if (attributes.ContainsKey("ObjectIsMultiple"))
				{
					// XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" (surrounding
					// whitespace trimmed) and throws FormatException on anything else.
					entity.ObjectIsMultiple = System.Xml.XmlConvert.ToBoolean(attributes["ObjectIsMultiple"]);
				}
				else
				{
					// ObjectIsMultiple is nullable, so a missing attribute stores null rather than
					// false.
					entity.ObjectIsMultiple = null;
				}

			if (ExecuteAttributeMerge("ObjectState", attributesToIgnorOnUpdate))
				if (attributes.ContainsKey("ObjectState"))
				{
					entity.ObjectState = attributes["ObjectState"];
				}
				else
				{
					entity.ObjectState = null;
				}

			if (ExecuteAttributeMerge("ForkJoinKind", attributesToIgnorOnUpdate))
				if (attributes.ContainsKey("ForkJoinKind"))
				{
					entity.ForkJoinKind = context.XmlEnumConvert.ToEnum<ActivityForkJoinKind>(attributes["ForkJoinKind"]);
				}
				else
				{
					// Missing ForkJoinKind falls back to StandardFork, matching the default
					// inserted by GetAttributes.
					entity.ForkJoinKind = ActivityForkJoinKind.StandardFork;
				}

		}

		public override void ReadFileStreamReference(ModelActivityElement entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(ModelActivityElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(ModelActivityElement entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			// Update references of base class.
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

			// Three cases: a key with an id resolves it, a key with a null value changes nothing,
			// and an absent key clears the reference only when removeReferences is set.
			if (references.ContainsKey("ObjectClass"))
			{
				var referencedId = references["ObjectClass"];
				if (referencedId != null)
				{
					// Maps the exported id to the entity already created for it in this import;
					// null means the target has not been imported yet.
					var referencedEntity = context.IClassImportInstance.QueryNewEntityForOldId(referencedId, context);
					if (referencedEntity != null)
					{
						entity.ObjectClass = referencedEntity;
					}
					else
					{
						// Instead of failing, records the old id, this entity and the property
						// name on the context, leaving ObjectClass as it was.
						context.AddMissingReferenceAttribute(referencedId, entity, oldId, "ObjectClass");
					}
				}
			}
			else if (removeReferences)
			{
				entity.ObjectClass = null;
			}
			if (references.ContainsKey("CalledModelActivity"))
			{
				var referencedId = references["CalledModelActivity"];
				if (referencedId != null)
				{
					// CalledModelActivity targets are looked up through the model activity
					// importer, not the class importer used for ObjectClass.
					var referencedEntity = context.ModelActivityImportInstance.QueryNewEntityForOldId(referencedId, context);
					if (referencedEntity != null)
					{
						entity.CalledModelActivity = referencedEntity;
					}
					else
					{
						context.AddMissingReferenceAttribute(referencedId, entity, oldId, "CalledModelActivity");
					}
				}
			}
			else if (removeReferences)
			{
				entity.CalledModelActivity = null;
			}
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Have base class merge the child element.
			var childMergeStateIBaseElement = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

			// If the base importer consumed the child or already handled an error for it, nothing
			// more is done here.
			if (childMergeStateIBaseElement == ChildMergeState.ChildProcessed ||
				childMergeStateIBaseElement == ChildMergeState.ErrorHandled)
			{
				return childMergeStateIBaseElement;
			}

			// Elements outside the configured entities namespace are left to the caller as
			// unprocessed.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return ChildMergeState.Unprocessed;

			var childEntityTypeName = GetEntityTypeName(xmlReader);
			if (childEntityTypeName == null)
			{
				// A type name is required for every child in the entities namespace, even though
				// no child type is handled below.
				throw new ImportException("Child entity must provide a type name.");
			}

			var localName = xmlReader.LocalName;
			// The switch has no cases, so every namespaced child with a type name ends up
			// Unprocessed; this type declares no child collections of its own.
			switch (localName)
			{
				default:
					// Child element has to be ignored.
					return ChildMergeState.Unprocessed;
			}
		}

		public override void SetParent(ModelActivityElement entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(ModelActivityElement entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(ModelActivityElement entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(ModelActivityElement entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(ModelActivityElement entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(ModelActivityElement entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(ModelActivityElement entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(ModelActivityElement entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// Only the base element's XMI child names are recognized.
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
				return true;

			return false;
		}

		public override bool CheckForModificationsOnTarget(ModelActivityElement entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// A revision of the current entity between source and target ReplicationPoint means that the receiving project has modified the entity.
			var entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

			// A revision stored at the merge replication point with a lower version than the
			// entity means the target changed it afterwards. For example, revision version 3 and
			// entity version 5 give true; no revision or equal versions give false.
			if (entityRevision != null &&
				entityRevision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		public override bool CheckEqualityOnAttributes(ModelActivityElement entity, Dictionary<string, string> attributes, ImportContext context)
		{
			var attributesToIgnorOnUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			// Mirrors UpdateAttributes with the same ignore list and defaults, so an entity that
			// UpdateAttributes would leave unchanged compares equal. The first mismatch returns
			// false.
			if (ExecuteAttributeMerge("Kind", attributesToIgnorOnUpdate))
				if (attributes.ContainsKey("Kind"))
				{
					if (entity.Kind != context.XmlEnumConvert.ToEnum<ActivityElementKind>(attributes["Kind"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.Kind != ActivityElementKind.Task) return false;
				}

			if (ExecuteAttributeMerge("Note", attributesToIgnorOnUpdate))
				if (attributes.ContainsKey("Note"))
				{
					// String != on Note is an ordinal, case-sensitive comparison, so a difference
					// in letter case alone counts as unequal.
					if (entity.Note != attributes["Note"])
					{
						return false;
					}
				}
				else
				{
					if (entity.Note != null) return false;
				}

			if (ExecuteAttributeMerge("ObjectIsMultiple", attributesToIgnorOnUpdate))
				if (attributes.ContainsKey("ObjectIsMultiple"))
				{
					// Compares a nullable bool with a bool: a stored null against "false" is
					// unequal and returns false.
					if (entity.ObjectIsMultiple != System.Xml.XmlConvert.ToBoolean(attributes["ObjectIsMultiple"]))
					{
						return false;
					}
				}
				else
				{
					// With no attribute, only a null ObjectIsMultiple counts as equal; a stored
					// false does not.
					if (entity.ObjectIsMultiple != null) return false;
				}

			if (ExecuteAttributeMerge("ObjectState", attributesToIgnorOnUpdate))
				if (attributes.ContainsKey("ObjectState"))
				{
					if (entity.ObjectState != attributes["ObjectState"])
					{
						return false;
					}
				}
				else
				{
					if (entity.ObjectState != null) return false;
				}

			if (ExecuteAttributeMerge("ForkJoinKind", attributesToIgnorOnUpdate))
				if (attributes.ContainsKey("ForkJoinKind"))
				{
					if (entity.ForkJoinKind != context.XmlEnumConvert.ToEnum<ActivityForkJoinKind>(attributes["ForkJoinKind"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.ForkJoinKind != ActivityForkJoinKind.StandardFork) return false;
				}

			// Check equality with base class.
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				return false;

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(ModelActivityElement entity, Dictionary<string, string> references, ImportContext context)
		{
			// An existing key needs a non-null ObjectClass before any lookup. An absent key is
			// equal only when the entity has none, although UpdateReferences clears the reference
			// only when removeReferences is set.
			if (references.ContainsKey("ObjectClass"))
			{
				if (entity.ObjectClass == null)
					return ComparisionState.Unequal;
				var referencedId = references["ObjectClass"];
				if (referencedId != null)
				{
					var referencedEntity = context.IClassImportInstance.QueryNewEntityForOldId(referencedId, context);
					if (referencedEntity == null)
					{
						// A target not yet imported cannot be compared, so the result is
						// UnresolvedReference instead of Unequal.
						return ComparisionState.UnresolvedReference;
					}
					else if (entity.ObjectClass.Id != referencedEntity.Id)
					{
						// Entities are compared by Id, not by reference identity.
						return ComparisionState.Unequal;
					}
				}
			}
			else
			{
				if (entity.ObjectClass != null)
					return ComparisionState.Unequal;
			}
			if (references.ContainsKey("CalledModelActivity"))
			{
				if (entity.CalledModelActivity == null)
					return ComparisionState.Unequal;
				var referencedId = references["CalledModelActivity"];
				if (referencedId != null)
				{
					var referencedEntity = context.ModelActivityImportInstance.QueryNewEntityForOldId(referencedId, context);
					if (referencedEntity == null)
					{
						return ComparisionState.UnresolvedReference;
					}
					else if (entity.CalledModelActivity.Id != referencedEntity.Id)
					{
						return ComparisionState.Unequal;
					}
				}
			}
			else
			{
				if (entity.CalledModelActivity != null)
					return ComparisionState.Unequal;
			}

			// Check equality on references of base class.
			var comparisionStateIBaseElement = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			// Own references are compared first; the base result is returned only if it is not
			// Equal.
			if (comparisionStateIBaseElement != ComparisionState.Equal)
				return comparisionStateIBaseElement;

			return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(ModelActivityElement entity, XmlReader reader, ImportContext context)
		{
			// Perform preliminary file stream check of base class.
			var comparisionStateIBaseElement = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			// Adds no file streams of its own, so the base result decides.
			if (comparisionStateIBaseElement != ComparisionState.Equal)
				return comparisionStateIBaseElement;

			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(ModelActivityElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			// Check equality on file streams of base class.
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;

			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// Base attributes are copied first; Add throws ArgumentException if the base already
			// returned one of this type's keys.
			var attributes = new Dictionary<string, string>();

			var attributesIBaseElement = context.IElementImportInstance.GetAttributes(xmlAttributes, context);
			foreach (var attribute in attributesIBaseElement)
			{
				attributes.Add(attribute.Key, attribute.Value);
			}

			if (xmlAttributes.ContainsKey("Kind"))
			{
				attributes.Add("Kind", xmlAttributes["Kind"]);
			}
			else
			{
				// Kind and ForkJoinKind are always present, with their defaults converted to XML
				// text. Note, ObjectIsMultiple and ObjectState appear only when given, so their
				// absence means null downstream.
				attributes.Add("Kind", context.XmlEnumConvert.ToString(ActivityElementKind.Task));
			}

			if (xmlAttributes.ContainsKey("Note"))
			{
				attributes.Add("Note", xmlAttributes["Note"]);
			}

			if (xmlAttributes.ContainsKey("ObjectIsMultiple"))
			{
				attributes.Add("ObjectIsMultiple", xmlAttributes["ObjectIsMultiple"]);
			}

			if (xmlAttributes.ContainsKey("ObjectState"))
			{
				attributes.Add("ObjectState", xmlAttributes["ObjectState"]);
			}

			if (xmlAttributes.ContainsKey("ForkJoinKind"))
			{
				attributes.Add("ForkJoinKind", xmlAttributes["ForkJoinKind"]);
			}
			else
			{
				attributes.Add("ForkJoinKind", context.XmlEnumConvert.ToString(ActivityForkJoinKind.StandardFork));
			}

			return attributes;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var references = new Dictionary<string, string>();

			// Base references are copied first; a duplicate key would make Add throw.
			var referencesIBaseElement = context.IElementImportInstance.GetReferences(xmlReferences, context);
			foreach (var attribute in referencesIBaseElement)
			{
				references.Add(attribute.Key, attribute.Value);
			}

			// A reference is passed on only when present, and its value may be null, which
			// UpdateReferences treats as "leave unchanged".
			if (xmlReferences.ContainsKey("ObjectClass"))
			{
				references.Add("ObjectClass", xmlReferences["ObjectClass"]);
			}

			if (xmlReferences.ContainsKey("CalledModelActivity"))
			{
				references.Add("CalledModelActivity", xmlReferences["CalledModelActivity"]);
			}

			return references;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// Stays null whenever false is returned.
			value = null;

			switch (attributeName)
			{
				case "Kind":
					// Each attribute is converted the same way as in UpdateAttributes; invalid
					// enum or boolean text throws instead of returning false.
					value = context.XmlEnumConvert.ToEnum<ActivityElementKind>(attributeValue);
					return true;
				case "Note":
					value = attributeValue;
					return true;
				case "ObjectIsMultiple":
					value = System.Xml.XmlConvert.ToBoolean(attributeValue);
					return true;
				case "ObjectState":
					value = attributeValue;
					return true;
				case "ForkJoinKind":
					value = context.XmlEnumConvert.ToEnum<ActivityForkJoinKind>(attributeValue);
					return true;
				default:
					// Names unknown here fall through to the base importer; false only when
					// neither side knows the name.
					if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
					{
						return true;
					}
					break;
			}

			return false;
		}

		public override long GetLastRevisionId(ModelActivityElement entity, ImportContext context)
		{
			// Prefers the revision point id of the entity's latest ModelActivityElement revision
			// and falls back to the base implementation when there is none.
			var entityRevision = entity.GetLastRevision(context.NHibernateSession);
			if (entityRevision != null)
				return entityRevision.ModelActivityElementRevisionPointId;

			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are registered only outside Standard import mode and with Default
			// conflict resolution.
			if (context.Configuration.ImportMode != ImportMode.Standard && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Default)
			{
				// Add deleted entities with old column values.
				var deletedEntities = ModelActivityElementRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				
				foreach (var deletedEntity in deletedEntities)
				{
					// The identifier carries the deleted row's id and revision point id; the three
					// string identifiers are passed as string.Empty.
					var entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(ModelActivityElement), deletedEntity.ModelActivityElementId, string.Empty,string.Empty,string.Empty, deletedEntity.ModelActivityElementRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (var referenceName in context.IElementImportInstance.GetReferenceNames(context))
				yield return referenceName;

			// Reference names come out with the base names first and this type's two names after
			// them.
			yield return "ObjectClass";
			yield return "CalledModelActivity";
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// Attribute names come out in the opposite order, with this type's five names before
			// the base names.
			yield return "Kind";
			yield return "Note";
			yield return "ObjectIsMultiple";
			yield return "ObjectState";
			yield return "ForkJoinKind";

			foreach (var attributeName in context.IElementImportInstance.GetAttributeNames(context))
				yield return attributeName;
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			// Adds no single-child collections; only the base names are returned.
			foreach (var singleChildCollectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
				yield return singleChildCollectionName;
		}

		public override void ResetRequiredReferences(ModelActivityElement entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Adds no checks of its own and relies on the base implementation.
			base.EnsureAttributeExists(attributes, context);
		}
		#endregion
	}
}
