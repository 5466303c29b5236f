/*
 * Imports ResourcePool entities from XML by layering two 64-bit attributes, OrgUnitRecursive and
 * ResourcePoolType, and one child collection, HourlyRates, on top of a shared element importer
 * reached through context.IElementImportInstance. Most overrides forward straight to that shared
 * importer. The rest call it and then handle the two attributes or the HourlyRates elements. A
 * missing attribute counts as zero in updates, equality checks and GetAttributes alike, so all
 * three paths agree on what an element means. Revision lookups through context.NHibernateSession
 * support the merge modes: spotting edits on the target, reporting the last revision point and
 * registering deleted pools at Initialize.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System;
	using System.Xml;
	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
	using System.Linq;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

	/// <summary>
	/// Typed importer for ResourcePool that uses ImportContext; all members get their per-import
	/// state from the context argument.
	/// </summary>
	public class ResourcePoolImport : EntityImportBase<ResourcePool, ImportContext>
    {
		public override RequiredReferencesState UpdateRequiredReferences(ResourcePool entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
			// Only MissingRequiredReferences from the shared importer is passed on; any other
			// result becomes AllRequiredReferencesFound, since no required references are checked
			// here.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.MissingRequiredReferences)
			{
				return RequiredReferencesState.MissingRequiredReferences;
			}
			return RequiredReferencesState.AllRequiredReferencesFound;
		}

		public override void UpdateAttributes(ResourcePool entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Shared attributes are applied before the two pool-specific ones.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

			// The ignore list is fetched once, and ExecuteAttributeMerge is asked per name; a
			// skipped attribute keeps its current value on the entity.
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

			if (this.ExecuteAttributeMerge("OrgUnitRecursive", attributesToIgnore))
			{
				if (attributes.ContainsKey("OrgUnitRecursive"))
				{
					// XmlConvert.ToInt64 throws on non-integer or out-of-range text such as "1.5"
					// or "9223372036854775808", which aborts the update.
					entity.OrgUnitRecursive = System.Xml.XmlConvert.ToInt64(attributes["OrgUnitRecursive"]);
				}
				else
				{
					// An absent attribute resets the value rather than keeping it. For example, a
					// pool with ResourcePoolType 3 imported from an element without that attribute
					// ends with 0.
					entity.OrgUnitRecursive = default(Int64);
				}
			}
			if (this.ExecuteAttributeMerge("ResourcePoolType", attributesToIgnore))
			{
				if (attributes.ContainsKey("ResourcePoolType"))
				{
					entity.ResourcePoolType = System.Xml.XmlConvert.ToInt64(attributes["ResourcePoolType"]);
				}
				else
				{
					entity.ResourcePoolType = default(Int64);
				}
			}
		}

		public override void ReadFileStreamReference(ResourcePool entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(ResourcePool entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(ResourcePool entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			
			// The shared importer gets the first chance. A merge error or a successful merge ends
			// here, and any other state falls through to this type's own collection.
			ChildMergeState toReturn = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (toReturn == ChildMergeState.ChildMergeError || toReturn == ChildMergeState.SuccessfullyMergedChild)
			{
				return toReturn;
			}
			// Elements outside the configured entities namespace are not treated as child
			// entities.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NotAnEntityChildElement;
			}
			

			string entityName = GetEntityTypeName(xmlReader);
			// A child in the entities namespace must carry a type name; a missing one raises
			// ImportException instead of being skipped.
			if (entityName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			

			EntityImportIdentifier uniqueCollectionIdentifier = null;

			if (xmlReader.LocalName == "HourlyRates")
			{
				// In any mode other than Standard, MergeChildCollection runs first and fills the
				// collection identifier; in Standard mode it stays null when passed to
				// MergeOrCreateEntity.
				if (context.Configuration.ImportMode != ImportMode.Standard)
				{
					this.MergeChildCollection(xmlReader, entityIdentifier, "HourlyRates", entityName, xmiId, uuid, ouid, cuid, context, parentImportMode, out uniqueCollectionIdentifier);
				}
				return this.MergeOrCreateEntity(xmlReader, entityName, entityIdentifier, "HourlyRates", uniqueCollectionIdentifier, context, parentImportMode);
			}
			

			// Any other local name in the entities namespace is reported as not a child element.
			return ChildMergeState.NotAnEntityChildElement;
		}

		public override void SetParent(ResourcePool entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(ResourcePool entity, string uuid, ImportContext context)
		{
			// Sets Uuid here instead of forwarding. XmlConvert.ToGuid throws FormatException on
			// text that is not a GUID.
			entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(ResourcePool entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(ResourcePool entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(ResourcePool entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(ResourcePool entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(ResourcePool entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(ResourcePool entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// Shared child names are checked first; HourlyRates is the only name added, matching
			// MergeChildElement.
			if (context.IElementImportInstance.IsXmiChildElement(localName, context) == true)
			{
				return true;
			}

			bool toReturn = false;
			{
				if (localName == "HourlyRates")
				{
					toReturn = true;
				}
				
			}
			return toReturn;
		}

		public override bool CheckForModificationsOnTarget(ResourcePool entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Looks up the revision stored for the merge replication point.
			ResourcePoolRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

			// If that revision's EntityVersion is below the current Version, the target changed
			// after that point. If no revision exists for that point, the result is false.
			if (revision != null && revision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		public override bool CheckEqualityOnAttributes(ResourcePool entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Uses the same ignore rules and zero default as UpdateAttributes, but returns false
			// at the first mismatch. Own attributes are compared before the shared ones. For
			// example, an entity with OrgUnitRecursive 0 matches both an absent attribute and "0".
			IList<string> attributensToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

			if (this.ExecuteAttributeMerge("OrgUnitRecursive", attributensToIgnore))
			{
				if (attributes.ContainsKey("OrgUnitRecursive"))
				{
					// A value that is not an integer throws here rather than counting as a
					// mismatch.
					if (entity.OrgUnitRecursive != System.Xml.XmlConvert.ToInt64(attributes["OrgUnitRecursive"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.OrgUnitRecursive != default(Int64))
					{
						return false;
					}
				}
			}
			if (this.ExecuteAttributeMerge("ResourcePoolType", attributensToIgnore))
			{
				if (attributes.ContainsKey("ResourcePoolType"))
				{
					if (entity.ResourcePoolType != System.Xml.XmlConvert.ToInt64(attributes["ResourcePoolType"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.ResourcePoolType != default(Int64))
					{
						return false;
					}
				}
			}

			if (context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
			{
				return false;
			}

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(ResourcePool entity, Dictionary<string, string> references, ImportContext context)
		{
			
			// No pool-specific references exist, so the shared comparison result is returned
			// unchanged.
			ComparisionState toReturn = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (toReturn != ComparisionState.Identical)
			{
				return toReturn;
			}
			
			return ComparisionState.Identical;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(ResourcePool entity, XmlReader reader, ImportContext context)
        {
			
			// No file-stream columns are handled here, so the shared check result is returned
			// unchanged.
			ComparisionState toReturn = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (toReturn != ComparisionState.Identical)
			{
				return toReturn;
			}
			
			return ComparisionState.Identical;
		}

		public override bool CheckEqualityOnFileStreams(ResourcePool entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			// Equality on file streams depends only on the shared importer.
			if (context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
			{
				return false;
			}

			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
			// Builds a new dictionary: first the shared attributes, then both pool attributes,
			// which are always present. Dictionary.Add throws ArgumentException if the shared
			// result already holds either key.
			Dictionary<string, string> toReturn = new Dictionary<string, string>();
			
			foreach (KeyValuePair<string, string> attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				toReturn.Add(attribute.Key, attribute.Value);
			}
			
			if (xmlAttributes.ContainsKey("OrgUnitRecursive"))
			{
				toReturn.Add("OrgUnitRecursive", xmlAttributes["OrgUnitRecursive"]);
			}
			else
			{
				// An absent attribute becomes XmlConvert.ToString(0), which is "0", so later
				// parsing yields the same zero default that UpdateAttributes uses.
				toReturn.Add("OrgUnitRecursive", System.Xml.XmlConvert.ToString(default(Int64)));
			}
			if (xmlAttributes.ContainsKey("ResourcePoolType"))
			{
				toReturn.Add("ResourcePoolType", xmlAttributes["ResourcePoolType"]);
			}
			else
			{
				toReturn.Add("ResourcePoolType", System.Xml.XmlConvert.ToString(default(Int64)));
			}
			return toReturn;
		}

		public override System.Collections.Generic.Dictionary<string, string> GetReferences(System.Collections.Generic.Dictionary<string, string> xmlReferences, ImportContext context)
        {
			// Copies the shared references into a new dictionary; nothing pool-specific is added.
			System.Collections.Generic.Dictionary<string, string> toReturn = new System.Collections.Generic.Dictionary<string, string>();
			
			foreach (KeyValuePair<string, string> reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				toReturn.Add(reference.Key, reference.Value);
			}
			
			return toReturn;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
			// Shared children are read first, then the HourlyRates collection.
			ReadHourlyRatesChild(entityIdentifier, context);
		}

		private void ReadHourlyRatesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// Loads the pool by id and records every existing HourlyRate under "HourlyRates". Each
			// record carries its identifier plus the uuid, ouid, cuid and deviance identifier
			// taken from HourlyRateImportInstance.
			ResourcePool parentEntityInstance = EntityManager.Load<ResourcePool>(entityIdentifier.Id, context);

			// This predicate accepts every child, so the Where filter keeps the whole collection.
			Func<HourlyRate, bool> predicate = (HourlyRate childEntityInstance) => { return true; };
			foreach (HourlyRate childEntityInstance in parentEntityInstance.HourlyRates.Where(predicate))
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "HourlyRates", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.HourlyRateImportInstance.GetUuid(childEntityInstance, context), context.HourlyRateImportInstance.GetOuid(childEntityInstance, context), context.HourlyRateImportInstance.GetCuid(childEntityInstance, context), context.HourlyRateImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
			
		}
		

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			// HourlyRates children are removed before the shared importer removes its own.
			RemoveChildrenFromCollection("HourlyRates", entityIdentifier, context, replicationPoint);
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			// Pool attribute names are matched before delegating. Their text is parsed to a boxed
			// long, and invalid text throws instead of returning false.
			if (attributeName == "OrgUnitRecursive")
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (attributeName == "ResourcePoolType")
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			// Any other name is resolved by the shared importer, which also sets value through the
			// out parameter.
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}

			return false;
		}

		public override long GetLastRevisionId(ResourcePool entity, ImportContext context)
		{
			ResourcePoolRevision revision = entity.GetLastRevision(context.NHibernateSession);

			if (revision != null)
			{
				// Returns the latest revision's point id; with no revision, the base
				// implementation decides.
				return revision.ResourcePoolRevisionPointId;
			}
			
			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			// Runs only outside Standard mode and only when conflicts are ignored.
			if (context.Configuration.ImportMode != ImportMode.Standard && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Ignore)
			{
				// Loads the deleted revisions for the target project from the session.
				IEnumerable<ResourcePoolRevision> deletedEntities = ResourcePoolRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (ResourcePoolRevision deletedEntity in deletedEntities)
				{
					// Each deleted pool is registered with its ResourcePoolId and
					// ResourcePoolRevisionPointId; uuid, ouid and cuid are left empty.
					EntityRevisionImportIdentifier deletedEntityIdentifier = new EntityRevisionImportIdentifier(typeof(ResourcePool), deletedEntity.ResourcePoolId, string.Empty, string.Empty, string.Empty, deletedEntity.ResourcePoolRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// Reference names come only from the shared importer.
			foreach (string value in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return value;
			}
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			{
				// Pool attribute names are yielded before the shared ones. The iterator is lazy,
				// so the shared importer is queried only once enumeration gets past these two.
				yield return "OrgUnitRecursive";
				yield return "ResourcePoolType";
			}
			foreach (string value in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return value;
			}
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			// HourlyRates is not listed here, so the names come only from the shared importer.
			foreach (string name in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return name;
			}
		}

		public override void ResetRequiredReferences(ResourcePool entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
			// No pool attribute is added here; the base implementation handles the dictionary.
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
