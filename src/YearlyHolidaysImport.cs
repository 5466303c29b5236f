using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Import handler for the holidays of one year: merges Year and HolidaysAsICal, as
	/// YearlyHolidaysExport writes them, and links the entity to the GeographicalRegion whose
	/// YearlyHolidays collection holds it; it carries no references, children or file streams.
	/// </summary>
	public class YearlyHolidaysImport : EntityImportBase<YearlyHolidays, ImportContext>
	{
		public override RequiredReferencesState UpdateRequiredReferences(YearlyHolidays entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			return RequiredReferencesState.Skip;
		}

		/// <summary>
		/// A missing Year becomes 0 and a missing HolidaysAsICal becomes null; the export leaves
		/// HolidaysAsICal out when it is null.
		/// </summary>
		public override void UpdateAttributes(YearlyHolidays entity, Dictionary<string, string> attributes, ImportContext context)
		{
			var ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("Year", ignoreAttributes))
			{
				if (attributes.ContainsKey("Year"))
				{
					entity.Year = XmlConvert.ToInt32(attributes["Year"]);
				}
				else
				{
					entity.Year = 0;
				}
			}

			if (ExecuteAttributeMerge("HolidaysAsICal", ignoreAttributes))
			{
				if (attributes.ContainsKey("HolidaysAsICal"))
				{
					entity.HolidaysAsICal = attributes["HolidaysAsICal"];
				}
				else
				{
					entity.HolidaysAsICal = null;
				}
			}
		}

		public override void ReadFileStreamReference(YearlyHolidays entity, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateFileStream(YearlyHolidays entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateReferences(YearlyHolidays entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		/// <summary>
		/// The holidays have no child elements; an entity element without a type name is rejected.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Skip;
			}

			if (GetEntityTypeName(xmlReader) == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			return ChildMergeState.Skip;
		}

		/// <summary>
		/// Links the holidays to their region only when they come through the region's
		/// YearlyHolidays collection, the name GeographicalRegionExport writes them under.
		/// </summary>
		public override void SetParent(YearlyHolidays entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			if (parent is GeographicalRegion && parentChildPropertyName == "YearlyHolidays")
			{
				entity.GeographicalRegion = (GeographicalRegion)parent;
			}
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(YearlyHolidays entity, String uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override String GetUuid(YearlyHolidays entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(YearlyHolidays entity, String ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override String GetOuid(YearlyHolidays entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(YearlyHolidays entity, String cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override String GetCuid(YearlyHolidays entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(YearlyHolidays entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}

		/// <summary>
		/// Reports a local change when the revision recorded at the merge replication point has an
		/// older EntityVersion than the current entity.
		/// </summary>
		public override bool CheckForModificationsOnTarget(YearlyHolidays entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			YearlyHolidaysRevision yearlyHolidaysRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

			if (yearlyHolidaysRevision != null && yearlyHolidaysRevision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Uses the same ignore list and defaults as UpdateAttributes and returns false at the first
		/// difference.
		/// </summary>
		public override bool CheckEqualityOnAttributes(YearlyHolidays entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("Year", ignoreAttributes))
			{
				if (attributes.ContainsKey("Year"))
				{
					if (entity.Year != XmlConvert.ToInt32(attributes["Year"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.Year != 0)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("HolidaysAsICal", ignoreAttributes))
			{
				if (attributes.ContainsKey("HolidaysAsICal"))
				{
					if (entity.HolidaysAsICal != attributes["HolidaysAsICal"])
					{
						return false;
					}
				}
				else
				{
					if (entity.HolidaysAsICal != null)
					{
						return false;
					}
				}
			}

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(YearlyHolidays entity, Dictionary<string, string> references, ImportContext context)
		{
			return ComparisionState.Equivalent;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(YearlyHolidays entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equivalent;
		}

		public override bool CheckEqualityOnFileStreams(YearlyHolidays entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Fills in "0" for a missing Year; HolidaysAsICal stays absent, which UpdateAttributes and
		/// CheckEqualityOnAttributes read as null.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();

			if (xmlAttributes.ContainsKey("Year"))
			{
				result.Add("Year", xmlAttributes["Year"]);
			}
			else
			{
				result.Add("Year", XmlConvert.ToString(0));
			}

			if (xmlAttributes.ContainsKey("HolidaysAsICal"))
			{
				result.Add("HolidaysAsICal", xmlAttributes["HolidaysAsICal"]);
			}

			return result;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			return new Dictionary<string, string>();
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		/// <summary>
		/// Returns false for names not in GetAttributeNames.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;

			if (attributeName == "Year")
			{
				value = XmlConvert.ToInt32(attributeValue);

				return true;
			}

			if (attributeName == "HolidaysAsICal")
			{
				value = attributeValue;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Falls back to the base revision id when the holidays have no recorded revision.
		/// </summary>
		public override long GetLastRevisionId(YearlyHolidays entity, ImportContext context)
		{
			YearlyHolidaysRevision revision = entity.GetLastRevision(context.NHibernateSession);

			if (revision != null)
			{
				return revision.YearlyHolidaysRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// When a non-default import runs with NoDeletions, holidays already deleted on the target
		/// project are registered up front, identified by id and revision point only.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.Default && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.NoDeletions)
			{
				foreach (YearlyHolidaysRevision revision in YearlyHolidaysRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(YearlyHolidays), revision.YearlyHolidaysId, string.Empty, string.Empty, string.Empty, revision.YearlyHolidaysRevisionPointId);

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
			yield return "Year";
			yield return "HolidaysAsICal";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		public override void ResetRequiredReferences(YearlyHolidays entity, ImportContext context)
		{
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
