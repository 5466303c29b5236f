/*
 * Imports Calendar entities from XML into the entity store as the Calendar-specific part of a
 * generic import that EntityImportBase drives through these overrides. Five scalar attributes
 * share one set of names and defaults across UpdateAttributes, CheckEqualityOnAttributes,
 * GetAttributes and TryGetValue: unit Hours, type Deviation, working time 0, and null dates.
 * WorkingWeekdays is the only child collection; MergeChildElement, IsXmiChildElement,
 * ReadChildEntities and RemoveChildren all use that name. References and file streams are empty or
 * report equivalence. Revision lookups through the NHibernate session are used to detect changes
 * on the target and to record deleted calendars.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class CalendarImport : EntityImportBase<Calendar, ImportContext>
	{
		/// <summary>
		/// Always returns Skip, because Calendar has no references to resolve; GetReferenceNames
		/// and GetReferences are empty as well.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(Calendar entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			return RequiredReferencesState.Skip;
		}

		public override void UpdateAttributes(Calendar entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// ExecuteAttributeMerge checks each name against this list, so listed attributes keep
			// their current value on the entity.
			var ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("AvailableWorkingTimeUnit", ignoreAttributes))
			{
				// A missing attribute resets the value to its default instead of keeping it: an
				// element without AvailableWorkingTimeUnit sets Hours even if the entity held a
				// different unit.
				if (attributes.ContainsKey("AvailableWorkingTimeUnit"))
				{
					entity.AvailableWorkingTimeUnit = context.XmlEnumConvert.ToEnum<TimeUnit>(attributes["AvailableWorkingTimeUnit"]);
				}
				else
				{
					entity.AvailableWorkingTimeUnit = TimeUnit.Hours;
				}
			}

			if (ExecuteAttributeMerge("CalendarType", ignoreAttributes))
			{
				if (attributes.ContainsKey("CalendarType"))
				{
					entity.CalendarType = context.XmlEnumConvert.ToEnum<CalendarType>(attributes["CalendarType"]);
				}
				else
				{
					entity.CalendarType = CalendarType.Deviation;
				}
			}

			if (ExecuteAttributeMerge("AvailableWorkingTime", ignoreAttributes))
			{
				if (attributes.ContainsKey("AvailableWorkingTime"))
				{
					// XmlConvert.ToInt64 throws on text that is not an integer or that is outside
					// the Int64 range, which aborts the update.
					entity.AvailableWorkingTime = XmlConvert.ToInt64(attributes["AvailableWorkingTime"]);
				}
				else
				{
					entity.AvailableWorkingTime = 0;
				}
			}

			if (ExecuteAttributeMerge("ValidFromDate", ignoreAttributes))
			{
				if (attributes.ContainsKey("ValidFromDate"))
				{
					// The Utc mode converts the parsed value to UTC, so values with an offset are
					// stored as UTC.
					entity.ValidFromDate = XmlConvert.ToDateTime(attributes["ValidFromDate"], XmlDateTimeSerializationMode.Utc);
				}
				else
				{
					// A missing date clears the stored value.
					entity.ValidFromDate = null;
				}
			}

			if (ExecuteAttributeMerge("ValidToDate", ignoreAttributes))
			{
				if (attributes.ContainsKey("ValidToDate"))
				{
					entity.ValidToDate = XmlConvert.ToDateTime(attributes["ValidToDate"], XmlDateTimeSerializationMode.Utc);
				}
				else
				{
					entity.ValidToDate = null;
				}
			}
		}

		public override void ReadFileStreamReference(Calendar entity, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateFileStream(Calendar entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateReferences(Calendar entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Elements from any other namespace are skipped before any type name is read.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Skip;
			}

			var childEntityType = GetEntityTypeName(xmlReader);

			if (childEntityType == null)
			{
				// An element in the entities namespace that has no type name stops the import
				// instead of being skipped.
				throw new ImportException("Child entity must provide a type name.");
			}

			EntityImportIdentifier childEntityIdentifier = null;

			switch (xmlReader.LocalName)
			{
				case "WorkingWeekdays":
					{
						// Merge child collection if needed.
						if (context.Configuration.ImportMode != ImportMode.Default)
						{
							this.MergeChildCollection(xmlReader, entityIdentifier, "WorkingWeekdays", childEntityType, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childEntityIdentifier);
						}

						// Merge or create child entity.
						return this.MergeOrCreateEntity(xmlReader, childEntityType, entityIdentifier, "WorkingWeekdays", childEntityIdentifier, context, parentImportMode);
					}
			}

			// Element names other than WorkingWeekdays are skipped.
			return ChildMergeState.Skip;
		}

		public override void SetParent(Calendar entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// The checks run in order and the first match is assigned; any other parent type or
			// property name leaves the entity unchanged.
			if (parent is User && parentChildPropertyName == "Calendars")
			{
				entity.User = (User)parent;
			}
			else if (parent is ProjectUser && parentChildPropertyName == "Calendars")
			{
				entity.ProjectUser = (ProjectUser)parent;
			}
			else if (parent is ResourcePoolUser && parentChildPropertyName == "Calendars")
			{
				entity.ResourcePoolUser = (ResourcePoolUser)parent;
			}
			else if (parent is Project && parentChildPropertyName == "Calendars")
			{
				entity.Project = (Project)parent;
			}
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(Calendar entity, String uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws on text that is not a valid GUID; SetOuid and SetCuid parse
			// the same way.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override String GetUuid(Calendar entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(Calendar entity, String ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override String GetOuid(Calendar entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(Calendar entity, String cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override String GetCuid(Calendar entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(Calendar entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}


		/// <summary>
		/// Must name the same elements that MergeChildElement handles, which is only
		/// WorkingWeekdays.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			bool result = false;

			switch (localName)
			{
				case "WorkingWeekdays":
					{
						result = true;

						break;
					}
			}

			return result;
		}

		public override bool CheckForModificationsOnTarget(Calendar entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Looks up the revision that was recorded at the given replication point.
			CalendarRevision calendarRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

			// An older revision version means the entity changed after that point: revision
			// version 3 with entity version 5 gives true. If there is no revision, the result is
			// false.
			if (calendarRevision != null && calendarRevision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Uses the same defaults as UpdateAttributes, so it returns true exactly when
		/// UpdateAttributes would store the values the entity already holds; it returns false at
		/// the first difference.
		/// </summary>
		public override bool CheckEqualityOnAttributes(Calendar entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("AvailableWorkingTimeUnit", ignoreAttributes))
			{
				if (attributes.ContainsKey("AvailableWorkingTimeUnit"))
				{
					if (entity.AvailableWorkingTimeUnit != context.XmlEnumConvert.ToEnum<TimeUnit>(attributes["AvailableWorkingTimeUnit"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.AvailableWorkingTimeUnit != TimeUnit.Hours)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("CalendarType", ignoreAttributes))
			{
				if (attributes.ContainsKey("CalendarType"))
				{
					if (entity.CalendarType != context.XmlEnumConvert.ToEnum<CalendarType>(attributes["CalendarType"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.CalendarType != CalendarType.Deviation)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("AvailableWorkingTime", ignoreAttributes))
			{
				if (attributes.ContainsKey("AvailableWorkingTime"))
				{
					if (entity.AvailableWorkingTime != XmlConvert.ToInt64(attributes["AvailableWorkingTime"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.AvailableWorkingTime != 0)
					{
						return false;
					}
				}
			}

			// Shared by both date checks below.
			DateTime? time;
			DateTime dt;

			if (ExecuteAttributeMerge("ValidFromDate", ignoreAttributes))
			{
				if (attributes.ContainsKey("ValidFromDate"))
				{
					time = entity.ValidFromDate;
					dt = XmlConvert.ToDateTime(attributes["ValidFromDate"], XmlDateTimeSerializationMode.Utc);

					// An entity date of null never equals a date given in the XML, so that case
					// returns false.
					if (time.HasValue ? (time.GetValueOrDefault() != dt) : true)
					{
						return false;
					}
				}
				else
				{
					time = entity.ValidFromDate;

					// With no date in the XML, any stored date counts as a difference, because
					// UpdateAttributes would clear it.
					if (time.HasValue)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("ValidToDate", ignoreAttributes))
			{
				if (attributes.ContainsKey("ValidToDate"))
				{
					time = entity.ValidToDate;
					dt = XmlConvert.ToDateTime(attributes["ValidToDate"], XmlDateTimeSerializationMode.Utc);

					if (time.HasValue ? (time.GetValueOrDefault() != dt) : true)
					{
						return false;
					}
				}
				else
				{
					time = entity.ValidToDate;

					if (time.HasValue)
					{
						return false;
					}
				}
			}
			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(Calendar entity, Dictionary<string, string> references, ImportContext context)
		{
			return ComparisionState.Equivalent;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(Calendar entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equivalent;
		}

		public override bool CheckEqualityOnFileStreams(Calendar entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Fills in defaults for the three non-date attributes and leaves out a date that is
		/// absent. For example, an element that has only CalendarType yields three entries: the
		/// given type, the Hours unit and "0".
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();

			if (xmlAttributes.ContainsKey("AvailableWorkingTimeUnit"))
			{
				result.Add("AvailableWorkingTimeUnit", xmlAttributes["AvailableWorkingTimeUnit"]);
			}
			else
			{
				result.Add("AvailableWorkingTimeUnit", context.XmlEnumConvert.ToString(TimeUnit.Hours));
			}

			if (xmlAttributes.ContainsKey("CalendarType"))
			{
				result.Add("CalendarType", xmlAttributes["CalendarType"]);
			}
			else
			{
				result.Add("CalendarType", context.XmlEnumConvert.ToString(CalendarType.Deviation));
			}

			if (xmlAttributes.ContainsKey("AvailableWorkingTime"))
			{
				result.Add("AvailableWorkingTime", xmlAttributes["AvailableWorkingTime"]);
			}
			else
			{
				result.Add("AvailableWorkingTime", XmlConvert.ToString(0L));
			}

			// Absent dates get no entry; UpdateAttributes and CheckEqualityOnAttributes treat a
			// missing key as null.
			if (xmlAttributes.ContainsKey("ValidFromDate"))
			{
				result.Add("ValidFromDate", xmlAttributes["ValidFromDate"]);
			}

			if (xmlAttributes.ContainsKey("ValidToDate"))
			{
				result.Add("ValidToDate", xmlAttributes["ValidToDate"]);
			}

			return result;
		}

		/// <summary>
		/// Always empty, because Calendar declares no references.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			return new Dictionary<string, string>();
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// WorkingWeekdays is the only child collection to register.
			this.ReadWorkingWeekdaysChild(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			// Removes children only from the WorkingWeekdays collection, using the given
			// replication point.
			this.RemoveChildrenFromCollection("WorkingWeekdays", entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Converts a raw string for one of the five attribute names into its typed value. Unknown
		/// names return false with value null, and unparsable text throws instead of returning
		/// false.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;

			if (attributeName == "AvailableWorkingTimeUnit")
			{
				value = context.XmlEnumConvert.ToEnum<TimeUnit>(attributeValue);

				return true;
			}

			if (attributeName == "CalendarType")
			{
				value = context.XmlEnumConvert.ToEnum<CalendarType>(attributeValue);

				return true;
			}

			if (attributeName == "AvailableWorkingTime")
			{
				value = XmlConvert.ToInt64(attributeValue);

				return true;
			}

			if (attributeName == "ValidFromDate")
			{
				value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);

				return true;
			}

			if (attributeName == "ValidToDate")
			{
				value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);

				return true;
			}

			return false;
		}

		public override long GetLastRevisionId(Calendar entity, ImportContext context)
		{
			// Uses the revision point of the latest calendar revision and falls back to the base
			// result when the calendar has no revision.
			CalendarRevision revision = entity.GetLastRevision(context.NHibernateSession);

			if (revision != null)
			{
				return revision.CalendarRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			// Runs only in a non-default import mode combined with NoDeletions conflict
			// resolution; otherwise nothing is recorded.
			if (context.Configuration.ImportMode != ImportMode.Default && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.NoDeletions)
			{
				foreach (CalendarRevision revision in CalendarRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// Deleted calendars are identified by id and revision point only; the uuid,
					// ouid and cuid are left empty.
					EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(Calendar), revision.CalendarId, string.Empty, string.Empty, string.Empty, revision.CalendarRevisionPointId);

					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			return new List<string>();
		}

		/// <summary>
		/// Lists the attributes in the same order that UpdateAttributes and GetAttributes process
		/// them.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "AvailableWorkingTimeUnit";
			yield return "CalendarType";
			yield return "AvailableWorkingTime";
			yield return "ValidFromDate";
			yield return "ValidToDate";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		public override void ResetRequiredReferences(Calendar entity, ImportContext context)
		{
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Adds no Calendar-specific handling to the base check.
			base.EnsureAttributeExists(attributes, context);
		}

		/// <summary>
		/// Loads the calendar and registers every existing WorkingWeekday under it, with
		/// identifiers taken from the context's WorkingWeekday importer.
		/// </summary>
		private void ReadWorkingWeekdaysChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var parent = EntityManager.Load<Calendar>(entityIdentifier.Id, context);

			// The predicate keeps every element, so all weekdays are registered.
			var collection = parent.WorkingWeekdays.Where(childEntityInstance => true);

			foreach (var childEntityInstance in collection)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "WorkingWeekdays", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.WorkingWeekdayImportInstance.GetUuid(childEntityInstance, context), context.WorkingWeekdayImportInstance.GetOuid(childEntityInstance, context), context.WorkingWeekdayImportInstance.GetCuid(childEntityInstance, context), context.WorkingWeekdayImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}
	}
}
