using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Import handler for geographical regions: merges Name, Culture and the default web service
	/// URL and treats YearlyHolidays as its only child collection, as GeographicalRegionExport
	/// writes them; it carries no references or file streams and has no parent.
	/// </summary>
	public class GeographicalRegionImport : EntityImportBase<GeographicalRegion, ImportContext>
	{
		public override RequiredReferencesState UpdateRequiredReferences(GeographicalRegion entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			return RequiredReferencesState.Skip;
		}

		/// <summary>
		/// Each attribute not on the ignore list is always written. A missing Name or Culture
		/// becomes empty, a missing DefaultWebserviceAccessUrl becomes null.
		/// </summary>
		public override void UpdateAttributes(GeographicalRegion entity, Dictionary<string, string> attributes, ImportContext context)
		{
			var ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("Name", ignoreAttributes))
			{
				if (attributes.ContainsKey("Name"))
				{
					entity.Name = attributes["Name"];
				}
				else
				{
					entity.Name = string.Empty;
				}
			}

			if (ExecuteAttributeMerge("Culture", ignoreAttributes))
			{
				if (attributes.ContainsKey("Culture"))
				{
					entity.Culture = attributes["Culture"];
				}
				else
				{
					entity.Culture = string.Empty;
				}
			}

			if (ExecuteAttributeMerge("DefaultWebserviceAccessUrl", ignoreAttributes))
			{
				if (attributes.ContainsKey("DefaultWebserviceAccessUrl"))
				{
					entity.DefaultWebserviceAccessUrl = attributes["DefaultWebserviceAccessUrl"];
				}
				else
				{
					entity.DefaultWebserviceAccessUrl = null;
				}
			}
		}

		public override void ReadFileStreamReference(GeographicalRegion entity, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateFileStream(GeographicalRegion entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateReferences(GeographicalRegion entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Skip;
			}

			var childEntityType = GetEntityTypeName(xmlReader);

			if (childEntityType == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			EntityImportIdentifier childEntityIdentifier = null;

			switch (xmlReader.LocalName)
			{
				case "YearlyHolidays":
					{
						// Merge child collection if needed.
						if (context.Configuration.ImportMode != ImportMode.Default)
						{
							this.MergeChildCollection(xmlReader, entityIdentifier, "YearlyHolidays", childEntityType, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childEntityIdentifier);
						}

						// Merge or create child entity.
						return this.MergeOrCreateEntity(xmlReader, childEntityType, entityIdentifier, "YearlyHolidays", childEntityIdentifier, context, parentImportMode);
					}
			}

			return ChildMergeState.Skip;
		}

		/// <summary>
		/// A region is written as a top-level element, so it never gets a parent.
		/// </summary>
		public override void SetParent(GeographicalRegion entity, object parent, string parentChildPropertyName, ImportContext context)
		{
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(GeographicalRegion entity, String uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override String GetUuid(GeographicalRegion entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(GeographicalRegion entity, String ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override String GetOuid(GeographicalRegion entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(GeographicalRegion entity, String cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override String GetCuid(GeographicalRegion entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(GeographicalRegion entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		/// <summary>
		/// Must list the same child element names that MergeChildElement handles, here only
		/// YearlyHolidays.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			bool result = false;

			switch (localName)
			{
				case "YearlyHolidays":
					{
						result = true;

						break;
					}
			}

			return result;
		}

		/// <summary>
		/// Reports a local change when the revision recorded at the merge replication point has an
		/// older EntityVersion than the current entity.
		/// </summary>
		public override bool CheckForModificationsOnTarget(GeographicalRegion entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			GeographicalRegionRevision geographicalRegionRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

			if (geographicalRegionRevision != null && geographicalRegionRevision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Uses the same ignore list and defaults as UpdateAttributes and returns false at the first
		/// difference.
		/// </summary>
		public override bool CheckEqualityOnAttributes(GeographicalRegion entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("Name", ignoreAttributes))
			{
				if (attributes.ContainsKey("Name"))
				{
					if (entity.Name != attributes["Name"])
					{
						return false;
					}
				}
				else
				{
					if (entity.Name != string.Empty)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("Culture", ignoreAttributes))
			{
				if (attributes.ContainsKey("Culture"))
				{
					if (entity.Culture != attributes["Culture"])
					{
						return false;
					}
				}
				else
				{
					if (entity.Culture != string.Empty)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("DefaultWebserviceAccessUrl", ignoreAttributes))
			{
				if (attributes.ContainsKey("DefaultWebserviceAccessUrl"))
				{
					if (entity.DefaultWebserviceAccessUrl != attributes["DefaultWebserviceAccessUrl"])
					{
						return false;
					}
				}
				else
				{
					if (entity.DefaultWebserviceAccessUrl != null)
					{
						return false;
					}
				}
			}

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(GeographicalRegion entity, Dictionary<string, string> references, ImportContext context)
		{
			return ComparisionState.Equivalent;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(GeographicalRegion entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equivalent;
		}

		public override bool CheckEqualityOnFileStreams(GeographicalRegion entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Fills in an empty Name and Culture when absent; DefaultWebserviceAccessUrl stays absent,
		/// which UpdateAttributes and CheckEqualityOnAttributes read as null.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();

			if (xmlAttributes.ContainsKey("Name"))
			{
				result.Add("Name", xmlAttributes["Name"]);
			}
			else
			{
				result.Add("Name", string.Empty);
			}

			if (xmlAttributes.ContainsKey("Culture"))
			{
				result.Add("Culture", xmlAttributes["Culture"]);
			}
			else
			{
				result.Add("Culture", string.Empty);
			}

			if (xmlAttributes.ContainsKey("DefaultWebserviceAccessUrl"))
			{
				result.Add("DefaultWebserviceAccessUrl", xmlAttributes["DefaultWebserviceAccessUrl"]);
			}

			return result;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			return new Dictionary<string, string>();
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			this.ReadYearlyHolidaysChild(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			this.RemoveChildrenFromCollection("YearlyHolidays", entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Returns false for names not in GetAttributeNames.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;

			if (attributeName == "Name" || attributeName == "Culture" || attributeName == "DefaultWebserviceAccessUrl")
			{
				value = attributeValue;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Falls back to the base revision id when the region has no recorded revision.
		/// </summary>
		public override long GetLastRevisionId(GeographicalRegion entity, ImportContext context)
		{
			GeographicalRegionRevision revision = entity.GetLastRevision(context.NHibernateSession);

			if (revision != null)
			{
				return revision.GeographicalRegionRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// When a non-default import runs with NoDeletions, regions already deleted on the target
		/// project are registered up front, identified by id and revision point only.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.Default && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.NoDeletions)
			{
				foreach (GeographicalRegionRevision revision in GeographicalRegionRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(GeographicalRegion), revision.GeographicalRegionId, string.Empty, string.Empty, string.Empty, revision.GeographicalRegionRevisionPointId);

					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			return new List<string>();
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "Name";
			yield return "Culture";
			yield return "DefaultWebserviceAccessUrl";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		public override void ResetRequiredReferences(GeographicalRegion entity, ImportContext context)
		{
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		/// <summary>
		/// Records every existing holiday list under the region's YearlyHolidays so the merge can
		/// match or remove them.
		/// </summary>
		private void ReadYearlyHolidaysChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var parent = EntityManager.Load<GeographicalRegion>(entityIdentifier.Id, context);

			foreach (var childEntityInstance in parent.YearlyHolidays)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "YearlyHolidays", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.YearlyHolidaysImportInstance.GetUuid(childEntityInstance, context), context.YearlyHolidaysImportInstance.GetOuid(childEntityInstance, context), context.YearlyHolidaysImportInstance.GetCuid(childEntityInstance, context), context.YearlyHolidaysImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}
	}
}
