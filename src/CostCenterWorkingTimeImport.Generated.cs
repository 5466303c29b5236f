/*
 * Imports CostCenterWorkingTime entities, which carry four attributes (Date, WorkingTime,
 * InternalCosts, ExternalCosts), a required User reference and a parent CostCenter. GetAttributes
 * normalises the raw XML attributes and fills in "0" for a missing WorkingTime, InternalCosts or
 * ExternalCosts. UpdateAttributes then parses them onto the entity, and CheckEqualityOnAttributes
 * compares them against it; both skip attributes that GetAttributesToIgnoreByUpdate excludes. The
 * User reference is copied by GetReferences, resolved by UpdateRequiredReferences and compared by
 * CheckEqualityOnReferences. Revision lookups through the NHibernate session drive the conflict
 * checks and the deleted-entity list that Initialize builds.
 */
#pragma warning disable 1591
#pragma warning disable 1573

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System;
	using System.Xml;
	using System.Collections.Generic;

	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

	public partial class CostCenterWorkingTimeImport : EntityImportBase<CostCenterWorkingTime, ImportContext>
	{
		#region Required References

		#region User

		/// <summary>
		/// Resolves the User reference by its old id. With no User key, the entity's User is
		/// cleared and Complete is returned. If the User cannot be found yet, the element is
		/// registered as a dependent unsaved entity with its reader and parent data, Missing is
		/// returned, and entity.User is not assigned.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(CostCenterWorkingTime entity, object entityId, string oldId, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			User user = null;

			if (references.ContainsKey("User"))
			{
				string referenceId = references["User"];

				// A rejected reference returns Complete and leaves entity.User as it was.
				if (!CheckReferenceIsValid(entity, entityId, oldId, referenceId, parentEntity, references, context))
				{
					return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Complete;
				}

				// A null result means no User mapped from this old id is available yet.
				user = context.UserImportInstance.QueryNewEntityForOldId(referenceId, context);
				if (user == null)
				{
					context.AddDependentUnsavedEntity(referenceId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Missing;
				}

				// Drops any earlier registration of this element as waiting on the User, now that
				// the User has been found.
				context.RemoveDependentUnsavedEntityIfExists(referenceId, oldId, parentEntity, xmlReader);
			}
			// Still null when the file has no User key, which clears an existing reference.
			entity.User = user;

			return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Complete;
		}

		#endregion
		#endregion

		#region Attributes

		/// <summary>
		/// Writes each attribute only when ExecuteAttributeMerge allows it against the ignore list.
		/// A missing Date leaves the entity's Date unchanged, while a missing WorkingTime,
		/// InternalCosts or ExternalCosts resets that value to zero. For example, attributes
		/// holding only WorkingTime "480" set WorkingTime to 480 and both costs to 0.
		/// </summary>
		public override void UpdateAttributes(CostCenterWorkingTime entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> attributesThatShouldBeIgnored = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("Date", attributesThatShouldBeIgnored))
			{
				if (attributes.ContainsKey("Date"))
				{
					// Parsed in Utc mode; CheckEqualityOnAttributes and TryGetValue use the same
					// mode, so their values line up with what is stored here.
					entity.Date = XmlConvert.ToDateTime(attributes["Date"], XmlDateTimeSerializationMode.Utc);
				}
			}

			if (ExecuteAttributeMerge("WorkingTime", attributesThatShouldBeIgnored))
			{
				if (attributes.ContainsKey("WorkingTime"))
				{
					// XmlConvert.ToInt64 throws for text that is not an integer or lies outside
					// the long range.
					entity.WorkingTime = XmlConvert.ToInt64(attributes["WorkingTime"]);
				}
				else
				{
					entity.WorkingTime = (Int64)0;
				}
			}

			if (ExecuteAttributeMerge("InternalCosts", attributesThatShouldBeIgnored))
			{
				if (attributes.ContainsKey("InternalCosts"))
				{
					entity.InternalCosts = XmlConvert.ToDouble(attributes["InternalCosts"]);
				}
				else
				{
					entity.InternalCosts = 0;
				}
			}

			if (ExecuteAttributeMerge("ExternalCosts", attributesThatShouldBeIgnored))
			{
				if (attributes.ContainsKey("ExternalCosts"))
				{
					entity.ExternalCosts = XmlConvert.ToDouble(attributes["ExternalCosts"]);
				}
				else
				{
					entity.ExternalCosts = 0;
				}
			}
		}

		#endregion

		#region FileStreams

		#region FileStream References

		public override void ReadFileStreamReference(CostCenterWorkingTime entity, XmlReader reader, ImportContext context)
		{
		}

		#endregion

		#region FileStream Updates

		public override void UpdateFileStream(CostCenterWorkingTime entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		#endregion
		#endregion

		#region References

		#region References On The File

		public override void UpdateReferences(CostCenterWorkingTime entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		#endregion
		#endregion

		#region Child Entities

		/// <summary>
		/// No child collections are imported. Elements outside the configured entities namespace
		/// are skipped, elements inside it without a type name throw ImportException, and all
		/// others are skipped as well.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Skipped;
			}

			string entityTypeName = GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				throw new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportException("Child entity must provide a type name.");
			}

			return ChildMergeState.Skipped;
		}

		/// <summary>
		/// Links the entity only when it arrives under a CostCenter's CostCenterWorkingTimes
		/// collection; any other parent or property name is ignored.
		/// </summary>
		public override void SetParent(CostCenterWorkingTime entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			if (parent is CostCenter && parentChildPropertyName == "CostCenterWorkingTimes")
			{
				entity.CostCenter = (CostCenter)parent;
			}
		}
		#endregion

		#region Conflict Resolution
		#region Xmi Attributes

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// XmlConvert.ToGuid throws a FormatException for a string that is not a GUID, as do the
		/// Ouid and Cuid setters below.
		/// </summary>
		public override void SetUuid(CostCenterWorkingTime entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(CostCenterWorkingTime entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(CostCenterWorkingTime entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(CostCenterWorkingTime entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(CostCenterWorkingTime entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(CostCenterWorkingTime entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(CostCenterWorkingTime entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}
		#endregion

		#region Merge Conflict Resolution By Target Modification

		/// <summary>
		/// Returns true only when a revision exists at the merge replication point and its
		/// EntityVersion is below the current Version, for example 2 against 4. Without such a
		/// revision, the result is false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(CostCenterWorkingTime entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			var lastRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (lastRevision != null && lastRevision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		#endregion
		#endregion
		#region Comparision

		/// <summary>
		/// Mirrors UpdateAttributes and returns false at the first allowed attribute whose file
		/// value differs from the entity. A missing WorkingTime or cost counts as 0, just as
		/// UpdateAttributes would store it. A missing Date is not compared, since UpdateAttributes
		/// would leave Date unchanged. For example, an entity with WorkingTime 480 against a file
		/// without WorkingTime gives false.
		/// </summary>
		public override bool CheckEqualityOnAttributes(CostCenterWorkingTime entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> attributesThatShouldBeIgnored = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("Date", attributesThatShouldBeIgnored))
			{
				if (attributes.ContainsKey("Date") && entity.Date != XmlConvert.ToDateTime(attributes["Date"], XmlDateTimeSerializationMode.Utc))
				{
					return false;
				}
			}

			if (ExecuteAttributeMerge("WorkingTime", attributesThatShouldBeIgnored))
			{
				if (attributes.ContainsKey("WorkingTime"))
				{
					if (entity.WorkingTime != XmlConvert.ToInt64(attributes["WorkingTime"]))
					{
						return false;
					}
				}
				else if (entity.WorkingTime != (Int64)0)
				{
						return false;
				}
			}

			if (ExecuteAttributeMerge("InternalCosts", attributesThatShouldBeIgnored))
			{
				if (attributes.ContainsKey("InternalCosts"))
				{
					if (entity.InternalCosts != XmlConvert.ToDouble(attributes["InternalCosts"]))
					{
						return false;
					}
				}
				else if (entity.InternalCosts != 0)
				{
						return false;
				}
			}

			if (ExecuteAttributeMerge("ExternalCosts", attributesThatShouldBeIgnored))
			{
				if (attributes.ContainsKey("ExternalCosts"))
				{
					if (entity.ExternalCosts != XmlConvert.ToDouble(attributes["ExternalCosts"]))
					{
						return false;
					}
				}
				else if (entity.ExternalCosts != 0)
				{
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Compares the User reference without changing the entity. A key against a null User, or
		/// no key against a set User, is NotEqual. An old id whose User cannot be found yet gives
		/// Undecidable, because the target id is unknown; otherwise the database ids decide. A key
		/// holding null yields Equal.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(CostCenterWorkingTime entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("User"))
			{
				if (entity.User == null)
				{
					return ComparisionState.NotEqual;
				}

				string referenceId = references["User"];
				if (referenceId != null)
				{
					User user = context.UserImportInstance.QueryNewEntityForOldId(referenceId, context);
					if (user == null)
					{
						return ComparisionState.Undecidable;
					}

					if (entity.User.Id != user.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else if (entity.User != null)
			{
				return ComparisionState.NotEqual;
			}

			return ComparisionState.Equal;
		}
		#endregion
		#region FileStreams

		public override ComparisionState PerformPreliminaryFileStreamCheck(CostCenterWorkingTime entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(CostCenterWorkingTime entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		#endregion

		#region Helpers

		#region Attribute Preparation

		/// <summary>
		/// Builds the attribute dictionary that the methods above read. Date is copied only when
		/// present, other names are dropped, and the three numeric attributes are always present in
		/// the result, defaulting to "0".
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();

			if (xmlAttributes.ContainsKey("Date"))
			{
				attributes.Add("Date", xmlAttributes["Date"]);
			}

			if (xmlAttributes.ContainsKey("WorkingTime"))
			{
				attributes.Add("WorkingTime", xmlAttributes["WorkingTime"]);
			}
			else
			{
				attributes.Add("WorkingTime", XmlConvert.ToString((Int64)0));
			}

			if (xmlAttributes.ContainsKey("InternalCosts"))
			{
				attributes.Add("InternalCosts", xmlAttributes["InternalCosts"]);
			}
			else
			{
				attributes.Add("InternalCosts", XmlConvert.ToString(0));
			}

			if (xmlAttributes.ContainsKey("ExternalCosts"))
			{
				attributes.Add("ExternalCosts", xmlAttributes["ExternalCosts"]);
			}
			else
			{
				attributes.Add("ExternalCosts", XmlConvert.ToString(0));
			}

			return attributes;
		}

		#endregion
		#region Reference Preparation

		/// <summary>
		/// Keeps only the User entry of the raw XML references.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> referenceIds = new Dictionary<string, string>();

			if (xmlReferences.ContainsKey("User"))
			{
				referenceIds.Add("User", xmlReferences["User"]);
			}

			return referenceIds;
		}
		#endregion
		#region Child Entity Helper

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		#endregion
		#region Remove Helper

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		#endregion
		#region Get Value Helper

		/// <summary>
		/// Converts one attribute string with the same XmlConvert calls that UpdateAttributes uses,
		/// so a malformed value throws here rather than returning false. Any other attribute name
		/// returns false with value null.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;

			if (attributeName == "Date")
			{
				value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
				return true;
			}

			if (attributeName == "WorkingTime")
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}

			if (attributeName == "InternalCosts")
			{
				value = XmlConvert.ToDouble(attributeValue);
				return true;
			}

			if (attributeName == "ExternalCosts")
			{
				value = XmlConvert.ToDouble(attributeValue);
				return true;
			}

			return false;
		}

		#endregion

		/// <summary>
		/// Returns the revision point id of the newest revision, or the base result when the entity
		/// has no revision.
		/// </summary>
		public override long GetLastRevisionId(CostCenterWorkingTime entity, ImportContext context)
		{
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.CostCenterWorkingTimeRevisionPointId;
			}
			else
			{
				return base.GetLastRevisionId(entity, context);
			}
		}

		/// <summary>
		/// Runs only when the import mode is not Update and conflicts overwrite the target entity.
		/// It then records each deleted CostCenterWorkingTime revision of the target project in
		/// ImportInformation as a deleted entity, keyed by type, entity id and revision point id,
		/// with the string fields left empty.
		/// </summary>
		public override void Initialize(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.Update && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.OverwriteTargetEntity)
			{
				// The null cast only picks the CostCenterWorkingTime overload of the extension
				// method.
				IEnumerable<CostCenterWorkingTimeRevision> deletedEntities = CostCenterWorkingTimeRevisionExtension.GetDeletedEntities((CostCenterWorkingTime)null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var deletedEntity in deletedEntities)
				{
					EntityRevisionImportIdentifier deletedEntityIdentifier = new EntityRevisionImportIdentifier(typeof(CostCenterWorkingTime), deletedEntity.CostCenterWorkingTimeId, String.Empty, String.Empty, string.Empty, deletedEntity.CostCenterWorkingTimeRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
				}
			}
		}

		#region Meta Data

		public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			yield return "User";
		}

		/// <summary>
		/// Yields the four attribute names in the same order as the blocks in UpdateAttributes and
		/// GetAttributes.
		/// </summary>
		public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "Date";
			yield return "WorkingTime";
			yield return "InternalCosts";
			yield return "ExternalCosts";
		}

		public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		#endregion
		#region Meta Data Helper

		/// <summary>
		/// Clears the only required reference, undoing the assignment made in
		/// UpdateRequiredReferences.
		/// </summary>
		public override void ResetRequiredReferences(CostCenterWorkingTime entity, ImportContext context)
		{
			entity.User = null;
		}

		#endregion
		#region Helper

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		#endregion

		#endregion
	}
}
#pragma warning restore 1591
#pragma warning restore 1573
