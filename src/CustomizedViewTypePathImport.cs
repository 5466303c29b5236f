/*
 * Imports CustomizedViewTypePath entities from XML, carrying two Guid attributes, PathUuid and
 * CustomizedPathUuid, and a child collection named CustomizedViewTypePaths that nests paths inside
 * paths. Attribute reading, updating and comparing all treat a missing attribute as Guid.Empty, so
 * an element without it clears the stored value and compares equal to an empty one. References and
 * file streams play no part: their overrides do nothing or report OK, EQUAL or true. Conflict
 * handling uses the entity's revisions, comparing the revision at the merge replication point with
 * the current version. In CONFLICT_ON_CHANGE mode it also registers deleted revisions up front in
 * Initialize.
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
	public class CustomizedViewTypePathImport : EntityImportBase<CustomizedViewTypePath, ImportContext>
	{
		public override RequiredReferencesState UpdateRequiredReferences(CustomizedViewTypePath entity, Object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			return RequiredReferencesState.OK;
		}

		public override void UpdateAttributes(CustomizedViewTypePath entity, Dictionary<string, string> attributes, ImportContext context)
		{			
			// Attributes in the ignore list are left unchanged. Any other attribute that is absent
			// is reset to Guid.Empty rather than kept. For example, if CustomizedPathUuid is
			// missing and not ignored, entity.CustomizedPathUuid becomes Guid.Empty.
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("PathUuid", attributesToIgnore))
			{
				// XmlConvert.ToGuid throws on a malformed string. If only CustomizedPathUuid is
				// malformed, PathUuid has already been assigned by then.
				if (attributes.ContainsKey("PathUuid")) entity.PathUuid = XmlConvert.ToGuid(attributes["PathUuid"]);
				else entity.PathUuid = Guid.Empty;
			}
			if (ExecuteAttributeMerge("CustomizedPathUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("CustomizedPathUuid")) entity.CustomizedPathUuid = XmlConvert.ToGuid(attributes["CustomizedPathUuid"]);
				else entity.CustomizedPathUuid = Guid.Empty;
			}

		}

		public override void ReadFileStreamReference(CustomizedViewTypePath entity, XmlReader reader, ImportContext context)
		{
			
		}

		public override void UpdateFileStream(CustomizedViewTypePath entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			
		}

		public override void UpdateReferences(CustomizedViewTypePath entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Elements from any namespace other than the configured entities namespace are
			// skipped, not rejected.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.IGNORED;
			}

			string entityTypeName = GetEntityTypeName(xmlReader);

			// A child in the entities namespace without a resolvable type name is an error, not a
			// skip.
			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			EntityImportIdentifier id = null;

			if (xmlReader.LocalName == "CustomizedViewTypePaths")
			{
				// Under UPDATE_NEVER the collection merge is skipped and id stays null, so
				// MergeOrCreateEntity receives a null identifier.
				if (context.Configuration.ImportMode != ImportMode.UPDATE_NEVER)
				{
					MergeChildCollection(xmlReader, entityIdentifier, "CustomizedViewTypePaths", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out id);
				}
				
				return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "CustomizedViewTypePaths", id, context, parentImportMode);
			}
			else
			{
				return ChildMergeState.IGNORED;
			}
		}

		public override void SetParent(CustomizedViewTypePath entity, Object parent, string parentChildPropertyName, ImportContext context)
		{
			// Both a CustomizedViewType and another path use the same collection name. The
			// parent's runtime type decides which property is set. Any other parent or property
			// name leaves the entity unchanged.
			if(parent is CustomizedViewType && parentChildPropertyName == "CustomizedViewTypePaths")
			{
				entity.CustomizedViewType = (CustomizedViewType)parent;
			}
			else if (parent is CustomizedViewTypePath && parentChildPropertyName == "CustomizedViewTypePaths")
			{
				entity.ParentCustomizedViewTypePath = (CustomizedViewTypePath)parent;
			}

		}

		public override Boolean SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(CustomizedViewTypePath entity, string uuid, ImportContext context)
		{
			// Uuid, Ouid and Cuid convert between Guid and string through XmlConvert, so the
			// getters return the same format the setters parse.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(CustomizedViewTypePath entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(CustomizedViewTypePath entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(CustomizedViewTypePath entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(CustomizedViewTypePath entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(CustomizedViewTypePath entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(CustomizedViewTypePath entity, Boolean value, ImportContext context)
		{
			entity.Stub = value;
		}

		public override Boolean IsXmiChildElement(string localName, ImportContext context)
		{
			Boolean isChildElement = false;

			// Only CustomizedViewTypePaths counts as a child element here, matching
			// MergeChildElement and RemoveChildren.
			if (localName == "CustomizedViewTypePaths")
			{
				isChildElement = true;
			}

			return isChildElement;
		}

		public override bool CheckForModificationsOnTarget(CustomizedViewTypePath entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// The entity counts as modified on the target when the revision recorded at the merge
			// replication point is older than the current version. For example, revision
			// EntityVersion 3 against entity Version 5 gives true. No revision at that point gives
			// false.
			CustomizedViewTypePathRevision targetRev = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (targetRev != null && targetRev.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		public override bool CheckEqualityOnAttributes(CustomizedViewTypePath entity, Dictionary<string, string> attributes, ImportContext context)
		{						
			// Now get the list of attributes to ignore during comparison.
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			// This mirrors UpdateAttributes: ignored attributes are not compared, and a missing
			// attribute matches only Guid.Empty. For example, an absent PathUuid with
			// entity.PathUuid equal to Guid.Empty passes. The first mismatch returns false.
			if (ExecuteAttributeMerge("PathUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("PathUuid")) { if (entity.PathUuid != XmlConvert.ToGuid(attributes["PathUuid"])) return false; }
				else { if (entity.PathUuid != Guid.Empty) return false; }
			}
			if (ExecuteAttributeMerge("CustomizedPathUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("CustomizedPathUuid")) { if (entity.CustomizedPathUuid != XmlConvert.ToGuid(attributes["CustomizedPathUuid"])) return false; }
				else { if (entity.CustomizedPathUuid != Guid.Empty) return false; }
			}

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(CustomizedViewTypePath entity, Dictionary<string, string> references, ImportContext context)
		{
			return ComparisionState.EQUAL;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(CustomizedViewTypePath entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.EQUAL;
		}

		public override bool CheckEqualityOnFileStreams(CustomizedViewTypePath entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();

			// Both keys end up in the result, with missing ones filled by the Guid.Empty string.
			// This matches the defaults used when updating and comparing.
			if (xmlAttributes.ContainsKey("PathUuid")) attributes.Add("PathUuid", xmlAttributes["PathUuid"]);
			else attributes.Add("PathUuid", XmlConvert.ToString(Guid.Empty));
			if (xmlAttributes.ContainsKey("CustomizedPathUuid")) attributes.Add("CustomizedPathUuid", xmlAttributes["CustomizedPathUuid"]);
			else attributes.Add("CustomizedPathUuid", XmlConvert.ToString(Guid.Empty));

			return attributes;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// This entity has no references.
			return new Dictionary<string, string>();
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			ReadCustomizedViewTypePathsChild(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			RemoveChildrenFromCollection("CustomizedViewTypePaths", entityIdentifier, context, replicationPoint);
		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out Object value)
		{
			value = null;

			// Unknown attribute names return false with value null. A malformed Guid for a known
			// name throws instead of returning false.
			if(attributeName == "PathUuid")
			{
				value = XmlConvert.ToGuid(attributeValue);
				return true;
			}
			if (attributeName == "CustomizedPathUuid")
			{
				value = XmlConvert.ToGuid(attributeValue);
				return true;
			}

			return false;
		}

		public override long GetLastRevisionId(CustomizedViewTypePath entity, ImportContext context)
		{
			// The revision point id of the latest revision is returned. Only when the entity has
			// no revision does the base implementation decide.
			CustomizedViewTypePathRevision revisionToSync = entity.GetLastRevision(context.NHibernateSession);
			if (revisionToSync != null)
			{
				return revisionToSync.CustomizedViewTypePathRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			// Deleted revisions are collected only when updates are allowed and conflicts are
			// raised on change. The null argument cast to CustomizedViewTypePath selects the
			// extension overload for this entity type.
			if(context.Configuration.ImportMode != ImportMode.UPDATE_NEVER)
			{
				if(context.Configuration.ConflictResolutionMode == ConflictResolutionMode.CONFLICT_ON_CHANGE)
				{
					IEnumerable<CustomizedViewTypePathRevision> deletedEntities = CustomizedViewTypePathRevisionExtension.GetDeletedEntities((CustomizedViewTypePath)null, context.NHibernateSession, context.TargetProjectUuid);

					foreach(CustomizedViewTypePathRevision deletedEntity in deletedEntities)
					{
						// Each deleted entity is identified by its id and revision point id, with
						// empty uuid, ouid and cuid strings.
						EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(CustomizedViewTypePath), deletedEntity.CustomizedViewTypePathId, String.Empty, String.Empty, String.Empty, deletedEntity.CustomizedViewTypePathRevisionPointId);
						context.ImportInformation.AddDeletedEntity(entityIdentifier);
					}
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			return new List<string>();
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// These names must match the keys GetAttributes and TryGetValue handle.
			yield return "PathUuid";
			yield return "CustomizedPathUuid";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<String>();
		}

		public override void ResetRequiredReferences(CustomizedViewTypePath entity, ImportContext context)
		{
			
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes,ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);						
		}

		#region Helpers
		
		private void ReadCustomizedViewTypePathsChild(EntityIdentifier entityIdentifier,ImportContext context)
		{
			// The container is loaded by the identifier's id. Each direct child in its collection
			// is then registered as a child of that identifier. Nested grandchildren are not
			// walked here.
			CustomizedViewTypePath containerEntity = EntityManager.Load<CustomizedViewTypePath>(entityIdentifier.Id, context);
			
			// The predicate accepts every child, so nothing is filtered out.
			Func<CustomizedViewTypePath, bool> predicate = delegate(CustomizedViewTypePath childEntityInstance)
			{
				return true;
			};

			foreach(CustomizedViewTypePath child in containerEntity.CustomizedViewTypePaths.Where(predicate))
			{
				// The uuid, ouid, cuid and deviance identifier come from the importer instance
				// held on the context, not from this instance.
				context.ImportInformation.AddChildEntity(entityIdentifier, "CustomizedViewTypePaths", new EntityImportIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context), context.CustomizedViewTypePathImportInstance.GetUuid(child, context), context.CustomizedViewTypePathImportInstance.GetOuid(child, context), context.CustomizedViewTypePathImportInstance.GetCuid(child, context), context.CustomizedViewTypePathImportInstance.GetDevianceEntityIdentifier(child, context)));
			}
		}
		#endregion
	}
}
