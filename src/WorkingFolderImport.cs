/*
 * Imports WorkingFolder entities from XMI, adding two attributes of its own, Path and IsRelative,
 * to the shared handling in context.IDependsRelationshipImportInstance, to which nearly every
 * method delegates. Reading (GetAttributes, TryGetValue), applying (UpdateAttributes) and
 * comparing (CheckEqualityOnAttributes) agree on defaults: a missing Path means null and a missing
 * IsRelative means false. As a result, an entity and the attributes it was imported from compare
 * equal on these two fields. The type adds no child collections or references, so the child,
 * reference and file-stream methods return what the shared importer decides. Initialize registers
 * deleted WorkingFolder revisions when automatically merging into an existing target.
 */
using System.Collections.Generic;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	#region Imports

	public class WorkingFolderImport : EntityImportBase<WorkingFolder, ImportContext>
	{
		#region Methods

		public override RequiredReferencesState UpdateRequiredReferences(
			WorkingFolder entity,
			object entityId,
			string oldId,
			EntityIdentifier parentEntity,
			string parentChildPropertyName,
			Dictionary<string, string> references,
			XmlReader xmlReader,
			ElementImportMode elementImportMode,
			ImportContext context)
		{
			// Only Unresolved from the shared importer is passed on. Every other state becomes
			// Resolved, because this type has no required references of its own.
			if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Unresolved)
				return RequiredReferencesState.Unresolved;
			return RequiredReferencesState.Resolved;
		}

		public override void UpdateAttributes(WorkingFolder entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Shared attributes are applied before Path and IsRelative.
			context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);

			// Names in this list are left untouched; ExecuteAttributeMerge decides per attribute
			// whether to apply it.
			IList<string> attributesToIgnoreForMerge = this.GetAttributesToIgnoreByUpdate(entity, context);

			if (this.ExecuteAttributeMerge("Path", attributesToIgnoreForMerge))
			{
				// An absent Path clears the property to null instead of keeping the old value, so
				// after a merge the entity matches the incoming attributes.
				if (attributes.ContainsKey("Path"))
					entity.Path = attributes["Path"];
				else
					entity.Path = null;
			}
			if (this.ExecuteAttributeMerge("IsRelative", attributesToIgnoreForMerge))
			{
				if (attributes.ContainsKey("IsRelative"))
					entity.IsRelative = XmlConvert.ToBoolean(attributes["IsRelative"]);
				else
					entity.IsRelative = false;
			}
		}

		public override void ReadFileStreamReference(WorkingFolder entity, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(WorkingFolder entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(WorkingFolder entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(
			XmlReader xmlReader,
			EntityIdentifier entityIdentifier,
			string xmiId,
			string uuid,
			string ouid,
			string cuid,
			ImportContext context,
			ElementImportMode parentImportMode)
		{
			var stateIDependsRelationship = context.IDependsRelationshipImportInstance.MergeChildElement(
				xmlReader,
				entityIdentifier,
				xmiId,
				uuid,
				ouid,
				cuid,
				context,
				parentImportMode);
			// Any state other than NotFound from the base merge wins outright. Only NotFound
			// falls through to the checks for this type.
			if (stateIDependsRelationship != ChildMergeState.NotFound)
				return stateIDependsRelationship;

			// Elements outside the entities namespace are left to other handlers.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return ChildMergeState.NotHandled;

			var entityTypeName = this.GetEntityTypeName(xmlReader);

			// An entities-namespace element with no type name aborts the import with
			// ImportException. One that has a type name still returns NotHandled, since this type
			// merges no children itself.
			if (entityTypeName is null)
				throw new ImportException("Child entity must provide a type name.");


			return ChildMergeState.NotHandled;
		}

		public override void SetParent(WorkingFolder entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(WorkingFolder entity, string uuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(WorkingFolder entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(WorkingFolder entity, string ouid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(WorkingFolder entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(WorkingFolder entity, string cuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(WorkingFolder entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
		}

        public override void SetIsStub(WorkingFolder entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// Recognises a child element only when the shared importer does; WorkingFolder defines
			// no child element names of its own.
			if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
				return true;

			return false;
		}

		public override bool CheckForModificationsOnTarget(WorkingFolder entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Looks up the revision stored at the merge replication point. For example, a revision
			// with EntityVersion 3 against an entity now at Version 5 reports the target as
			// modified. When no revision exists at that point, the result is false.
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revision is not null && (revision.EntityVersion < entity.Version))
			{
				return true;
			}

			return false;
		}


		public override bool CheckEqualityOnAttributes(WorkingFolder entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Checks the type's own attributes first and returns false on the first mismatch, then
			// asks the shared importer. Attributes excluded from merge are not compared.
			IList<string> attributesToIgnoreForMerge = this.GetAttributesToIgnoreByUpdate(entity, context);
			if (this.ExecuteAttributeMerge("Path", attributesToIgnoreForMerge))
			{
				if (attributes.ContainsKey("Path"))
				{
					// String inequality here is an ordinal, case-sensitive comparison.
					if (entity.Path != attributes["Path"])
						return false;
				}
				else if (entity.Path != null)
				return false;
			}
			if (this.ExecuteAttributeMerge("IsRelative", attributesToIgnoreForMerge))
			{
				if (attributes.ContainsKey("IsRelative"))
				{
					if (entity.IsRelative != XmlConvert.ToBoolean(attributes["IsRelative"]))
						return false;
				}
				else
				{
					// A missing IsRelative counts as false, so only an entity with IsRelative
					// false is equal.
					if (entity.IsRelative)
						return false;
				}
			}

			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				return false;

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(WorkingFolder entity, Dictionary<string, string> references, ImportContext context)
		{
			var resultIDependsRelationship = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
			// The result is whatever the shared importer reports, because WorkingFolder adds no
			// references to compare.
			if (resultIDependsRelationship != ComparisionState.Equal) return resultIDependsRelationship;

			return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(WorkingFolder entity, XmlReader reader, ImportContext context)
		{
			var resultIDependsRelationship = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (resultIDependsRelationship != ComparisionState.Equal) return resultIDependsRelationship;

			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(WorkingFolder entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;
			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// Shared attributes are copied first. Dictionary.Add throws on a duplicate key, so the
			// shared result must not already contain Path or IsRelative.
			var result = new Dictionary<string, string>();
			foreach (var attribute in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
			{
				result.Add(attribute.Key, attribute.Value);
			}
			if (xmlAttributes.ContainsKey("Path"))
				result.Add("Path", xmlAttributes["Path"]);
			// IsRelative always appears in the result, defaulting to XmlConvert.ToString(false),
			// which is "false". Path is added only when present.
			if (xmlAttributes.ContainsKey("IsRelative"))
				result.Add("IsRelative", xmlAttributes["IsRelative"]);
			else
				result.Add("IsRelative", XmlConvert.ToString(false));
			return result;
		}


		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var result = new Dictionary<string, string>();
			foreach (var reference in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
			{
				result.Add(reference.Key, reference.Value);
			}
			return result;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);

		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// Maps one attribute's text to a typed value: Path as the raw string, IsRelative as a
			// parsed boolean, and anything else through the shared importer. The out value starts
			// at null, and when the shared importer declines, its out value is left as it set it.
			value = null;
			if (attributeName == "Path")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "IsRelative")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
				return true;

			return false;
		}

		public override long GetLastRevisionId(WorkingFolder entity, ImportContext context)
		{
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision is not null)
				return lastRevision.WorkingFolderRevisionPointId;

			// When no revision exists, the base class implementation supplies the result.
			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			// Runs only when the import mode is not Create and conflicts are resolved by
			// AutomaticMerge; in every other configuration, no deleted entities are registered.
			if ((context.Configuration.ImportMode != ImportMode.Create) && (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.AutomaticMerge))
			{

				// Deleted revisions are looked up in the current session for the target project's
				// UUID.
				var deletedRevisions = WorkingFolderRevisionExtension.GetDeletedEntities((WorkingFolder)null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var deletedRevision in deletedRevisions)
				{
					// Each deleted entity is identified by its id and revision point id, with
					// empty strings for the three unique identifiers.
					var entityIdentifier = new EntityRevisionImportIdentifier(typeof(WorkingFolder), deletedRevision.WorkingFolderId, string.Empty, string.Empty, string.Empty, deletedRevision.WorkingFolderRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityIdentifier);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{

			foreach (var item in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
			{
				yield return item;
			}
		}


		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// Own attribute names are yielded before those of the shared importer.
			yield return "Path";
			yield return "IsRelative";

			foreach (var item in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
			{
				yield return item;
			}
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{

			foreach (var item in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return item;
			}
		}

		public override void ResetRequiredReferences(WorkingFolder entity, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Adds nothing beyond the base class behaviour.
			base.EnsureAttributeExists(attributes, context);
		}

		#endregion Methods
	}

	#endregion Imports
}
