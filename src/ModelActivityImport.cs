/*
 * Imports ModelActivity entities from XML, adding two attributes of its own (Note and IsUml15) and
 * one child collection (UseCaseReferences) to what the shared element importer in
 * context.IElementImportInstance already handles. Most overrides simply forward to that shared
 * importer. The others either run the shared step first and then the activity-specific part, or
 * the other way round. Reading, comparing and writing attributes all consult the same ignore list
 * from GetAttributesToIgnoreByUpdate, so an ignored attribute is neither compared nor overwritten.
 * Revision and deleted-entity lookups go through the context's NHibernate session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Import handler for ModelActivity; only Note, IsUml15 and UseCaseReferences are handled here,
	/// everything else comes from the shared element importer.
	/// </summary>
	public class ModelActivityImport : EntityImportBase<ModelActivity, ImportContext>
	{
		public override RequiredReferencesState UpdateRequiredReferences(ModelActivity entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Any state the shared importer returns other than Unresolved is reported as Resolved,
			// since this type adds no required references of its own.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Unresolved)
			{
				return RequiredReferencesState.Unresolved;
			}
			return RequiredReferencesState.Resolved;
		}

		public override void UpdateAttributes(ModelActivity entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Shared attributes are applied first, then the two activity-specific ones.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			// When Note is not ignored, its absence from the dictionary clears the stored note to
			// null rather than keeping the old value.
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
			// This early return ends the method, so anything placed after the IsUml15 block would
			// be skipped whenever IsUml15 is ignored.
			if (!ExecuteAttributeMerge("IsUml15", attributesToIgnoreByUpdate))
			{
				return;
			}
			if (attributes.ContainsKey("IsUml15"))
			{
				// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws
				// FormatException for other text.
				entity.IsUml15 = XmlConvert.ToBoolean(attributes["IsUml15"]);
			}
			else
			{
				// A missing IsUml15 resets the flag to false, the same default GetAttributes fills
				// in.
				entity.IsUml15 = false;
			}
		}

		public override void ReadFileStreamReference(ModelActivity entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(ModelActivity entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(ModelActivity entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The shared importer gets the first chance; only when it neither merged nor created a
			// child is UseCaseReferences considered.
			ChildMergeState childMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (childMergeState == ChildMergeState.Merged || childMergeState == ChildMergeState.CreatedNew)
			{
				return childMergeState;
			}
			// Elements outside the configured entities namespace are not children of this type.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NoChild;
			}
			string entityTypeName = GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				// A child in the entities namespace without a type name cannot be imported, so the
				// import aborts here.
				throw new ImportException("Child entity must provide a type name.");
			}
			EntityImportIdentifier entityImportIdentifier = null;
			if (xmlReader.LocalName == "UseCaseReferences")
			{
				// Only outside ExportImport mode does MergeChildCollection try to match an
				// existing child and fill entityImportIdentifier; in ExportImport mode it stays
				// null when passed on below.
				if (context.Configuration.ImportMode != ImportMode.ExportImport)
				{
					MergeChildCollection(xmlReader, entityIdentifier, "UseCaseReferences", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out entityImportIdentifier);
				}
				return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "UseCaseReferences", entityImportIdentifier, context, parentImportMode);
			}
			return ChildMergeState.NoChild;
		}

		public override void SetParent(ModelActivity entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(ModelActivity entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(ModelActivity entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(ModelActivity entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(ModelActivity entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(ModelActivity entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(ModelActivity entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(ModelActivity entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			bool result = false;
			// This name must match the one MergeChildElement recognises, or UseCaseReferences
			// elements would not be treated as children.
			if (localName == "UseCaseReferences")
			{
				result = true;
			}
			return result;
		}

		public override bool CheckForModificationsOnTarget(ModelActivity entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Looks up the revision stored at the merge replication point. If the entity's current
			// Version is higher, for example revision EntityVersion 3 against Version 5, the
			// target changed since then. With no such revision the result is false.
			ModelActivityRevision revisionByRevisionPointId = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revisionByRevisionPointId != null && revisionByRevisionPointId.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		public override bool CheckEqualityOnAttributes(ModelActivity entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			// Mirrors UpdateAttributes: same ignore list and same null/false defaults, so an
			// entity that UpdateAttributes would leave unchanged compares equal here. The method
			// returns at the first mismatch, before the shared check runs.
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
			if (ExecuteAttributeMerge("IsUml15", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("IsUml15"))
				{
					// Parsing can throw FormatException for invalid text, just as in
					// UpdateAttributes.
					if (entity.IsUml15 != XmlConvert.ToBoolean(attributes["IsUml15"]))
					{
						return false;
					}
				}
				else if (entity.IsUml15)
				{
					return false;
				}
			}
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}
			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(ModelActivity entity, Dictionary<string, string> references, ImportContext context)
		{
			// The non-identical check only passes the shared result through, because this type
			// adds no references.
			ComparisionState comparisionState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (comparisionState != ComparisionState.Identical)
			{
				return comparisionState;
			}
			return ComparisionState.Identical;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(ModelActivity entity, XmlReader reader, ImportContext context)
		{
			ComparisionState comparisionState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (comparisionState != ComparisionState.Identical)
			{
				return comparisionState;
			}
			return ComparisionState.Identical;
		}

		public override bool CheckEqualityOnFileStreams(ModelActivity entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}
			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				dictionary.Add(attribute.Key, attribute.Value);
			}
			// Note is copied only when present, while IsUml15 is always present, defaulting to
			// "false". Dictionary.Add throws if the shared importer already produced either key.
			if (xmlAttributes.ContainsKey("Note"))
			{
				dictionary.Add("Note", xmlAttributes["Note"]);
			}
			if (xmlAttributes.ContainsKey("IsUml15"))
			{
				dictionary.Add("IsUml15", xmlAttributes["IsUml15"]);
			}
			else
			{
				dictionary.Add("IsUml15", XmlConvert.ToString(value: false));
			}
			return dictionary;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				dictionary.Add(reference.Key, reference.Value);
			}
			return dictionary;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// Shared children are registered before the UseCaseReferences children.
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
			ReadUseCaseReferencesChild(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			// Removal runs in the reverse order of ReadChildEntities: UseCaseReferences first,
			// then the shared children.
			RemoveChildrenFromCollection("UseCaseReferences", entityIdentifier, context, replicationPoint);
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			// Own names are matched first, so the shared importer is never asked about Note or
			// IsUml15.
			if (attributeName == "Note")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "IsUml15")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			// On a miss, value holds whatever the shared importer assigned to its out parameter.
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}
			return false;
		}

		public override long GetLastRevisionId(ModelActivity entity, ImportContext context)
		{
			// Prefers the revision point id of the latest ModelActivity revision and falls back to
			// the base result when the entity has no revision.
			ModelActivityRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.ModelActivityRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			// Runs only for imports outside ExportImport mode with ConflictResolutionMode None. It
			// registers every deleted ModelActivity revision of the target project as a deleted
			// entity.
			if (context.Configuration.ImportMode != ImportMode.ExportImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
			{
				foreach (ModelActivityRevision deletedEntity in ModelActivityRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// The identifier carries the entity id and revision point id, with empty
					// strings for the three unique-id fields.
					EntityRevisionImportIdentifier value = new EntityRevisionImportIdentifier(typeof(ModelActivity), deletedEntity.ModelActivityId, string.Empty, string.Empty, string.Empty, deletedEntity.ModelActivityRevisionPointId);
					context.ImportInformation.AddDeletedEntity(value);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (string referenceName in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return referenceName;
			}
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// The own attribute names come before the shared ones.
			yield return "Note";
			yield return "IsUml15";
			foreach (string attributeName in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return attributeName;
			}
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (string singleChildCollectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return singleChildCollectionName;
			}
		}

		public override void ResetRequiredReferences(ModelActivity entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Adds nothing beyond the base behaviour.
			base.EnsureAttributeExists(attributes, context);
		}

		private void ReadUseCaseReferencesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// Loads the activity so that its existing UseCaseReferences can be registered as
			// children in the import information.
			ModelActivity modelActivity = EntityManager.Load<ModelActivity>(entityIdentifier.Id, context);
			// The predicate accepts every item, so all existing use case references are
			// registered.
			Func<ModelActivityUseCaseReference, bool> predicate = (ModelActivityUseCaseReference childEntityInstance) => true;
			foreach (ModelActivityUseCaseReference item in modelActivity.UseCaseReferences.Where(predicate))
			{
				// Unique ids come from the ModelActivityUseCaseReference importer, not this one,
				// because each item is of that type.
				context.ImportInformation.AddChildEntity(entityIdentifier, "UseCaseReferences", new EntityImportIdentifier(item.GetType(), EntityManager.GetIdentifier(item, context), context.ModelActivityUseCaseReferenceImportInstance.GetUuid(item, context), context.ModelActivityUseCaseReferenceImportInstance.GetOuid(item, context), context.ModelActivityUseCaseReferenceImportInstance.GetCuid(item, context), context.ModelActivityUseCaseReferenceImportInstance.GetDevianceEntityIdentifier(item, context)));
			}
		}
	}
}
