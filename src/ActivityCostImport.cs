/*
 * Imports ActivityCost entities from XML into the target store and merges them with what is
 * already there. Attributes arrive as a string dictionary and are converted with XmlConvert, or
 * with the context's enum converter for PaymentDueKind. CostCategory and ProjectUser are resolved
 * by looking up the entity already imported for each old id. CostCategory is handled as a required
 * reference that can defer the whole entity, while ProjectUser is filled in afterwards or recorded
 * as missing. The equality checks follow the same defaults as the update methods so a merge can
 * tell whether incoming data differs, and revision lookups tell whether the target changed since a
 * replication point.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
/// <summary>
/// Importer for ActivityCost. It has no child collections, file streams or XMI child elements, so
/// those overrides do nothing or return fixed answers.
/// </summary>
public class ActivityCostImport: EntityImportBase<ActivityCost, ImportContext>
	{
	
		/// <summary>
		/// Sets CostCategory before the entity can be saved. It returns Deferred while the
		/// referenced category has no imported counterpart yet, so the caller must retry once that
		/// category is saved.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(ActivityCost entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			CostCategory reference_CostCategory = null;
			if (references.ContainsKey("CostCategory"))
			{
				string costCategoryOldId = references["CostCategory"];
				// An invalid reference ends with Completed without assigning CostCategory, so the
				// entity keeps whatever category it already had.
				if (!CheckReferenceIsValid(entity, entityId, oldId, costCategoryOldId, parentEntity, references, context))
				{
					return RequiredReferencesState.Completed;
				}
				reference_CostCategory = context.CostCategoryImportInstance.QueryNewEntityForOldId(costCategoryOldId, context);
				if (reference_CostCategory == null)
				{
					// Records this entity as waiting on the category's old id, together with the
					// reader position and parent details, so it can be resumed when the category
					// arrives.
					context.AddDependentUnsavedEntity(costCategoryOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.Deferred;
				}
				// Once the category resolves, any earlier waiting record for this pair is dropped
				// so the entity is not processed again.
				context.RemoveDependentUnsavedEntityIfExists(costCategoryOldId, oldId, parentEntity, xmlReader);
			}
			// When the reference dictionary has no CostCategory key, this clears the category to
			// null.
			entity.CostCategory = reference_CostCategory;	
		
			return RequiredReferencesState.Completed;
		
		}
		/// <summary>
		/// Copies each attribute onto the entity unless it is listed as ignored. An absent
		/// attribute resets the property to its default (null, 0 or PaymentDueKind 0) rather than
		/// leaving the old value in place.
		/// </summary>
		public override void UpdateAttributes(ActivityCost entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Ignored attributes keep their current target values untouched.
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			
			if (ExecuteAttributeMerge("Name", attributesToIgnore))
			{
				if (attributes.ContainsKey("Name"))
				{
					entity.Name = attributes["Name"];
				}
				else
				{
					entity.Name = null;
				}
			}
			
			if (ExecuteAttributeMerge("PlannedCosts", attributesToIgnore))
			{
				if (attributes.ContainsKey("PlannedCosts"))
				{
					// XmlConvert parses with the invariant XML format, so "1250.5" becomes 1250.5.
					// A value such as "1.250,5" throws instead of being read loosely.
					entity.PlannedCosts = XmlConvert.ToDouble(attributes["PlannedCosts"]);
				}
				else
				{
					entity.PlannedCosts = 0;
				}
			}
			
			if (ExecuteAttributeMerge("ActualCosts", attributesToIgnore))
			{
				if (attributes.ContainsKey("ActualCosts"))
				{
					entity.ActualCosts = XmlConvert.ToDouble(attributes["ActualCosts"]);
				}
				else
				{
					entity.ActualCosts = 0;
				}
			}
			
			if (ExecuteAttributeMerge("RegistrationDate", attributesToIgnore))
			{
				if (attributes.ContainsKey("RegistrationDate"))
				{
					// Parsed in UTC mode, so an offset such as "+02:00" is converted to UTC before
					// it is stored.
					entity.RegistrationDate = XmlConvert.ToDateTime(attributes["RegistrationDate"], XmlDateTimeSerializationMode.Utc);
				}
				else
				{
					entity.RegistrationDate = null;
				}
			}
			
			if (ExecuteAttributeMerge("PaymentDue", attributesToIgnore))
			{
				if (attributes.ContainsKey("PaymentDue"))
				{
					entity.PaymentDue = context.XmlEnumConvert.ToEnum<PaymentDueKind>(attributes["PaymentDue"]);
				}
				else
				{
					entity.PaymentDue = (PaymentDueKind)0;
				}
			}
			
		}
		public override void ReadFileStreamReference(ActivityCost entity, XmlReader reader, ImportContext context)
		{
		}
		
		public override void UpdateFileStream(ActivityCost entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			
		}
		/// <summary>
		/// Assigns only ProjectUser here. CostCategory is set earlier through
		/// UpdateRequiredReferences.
		/// </summary>
		public override void UpdateReferences(ActivityCost entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		
			if (references.ContainsKey("ProjectUser"))
			{
				string referenceOldIdProjectUser = references["ProjectUser"];
				// A present key with a null old id leaves ProjectUser unchanged.
				if (referenceOldIdProjectUser != null)
				{
					Entities.ProjectUser targetProjectUser = context.ProjectUserImportInstance.QueryNewEntityForOldId(referenceOldIdProjectUser, context);
					if (targetProjectUser != null)
					{
						entity.ProjectUser = targetProjectUser;
					}
					else
					{
						// Not yet imported: the missing target is recorded for later resolution
						// and ProjectUser stays as it was for now.
						context.AddMissingReferenceAttribute(referenceOldIdProjectUser, entity, oldId, "ProjectUser");
					}
				}
			}
		else if (removeReferences)
			{
				// Reached only when ProjectUser is absent and the caller asked for absent
				// references to be removed.
				entity.ProjectUser = null;
			}
		}
		
		/// <summary>
		/// Skips elements from a foreign namespace and throws when an entity element has no type
		/// name. Any other child is skipped too, since ActivityCost declares no child collections.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Skip;
			}
			
			string entityName = GetEntityTypeName(xmlReader);
			if (entityName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			
      		return ChildMergeState.Skip;
		}
		
		public override void SetParent(ActivityCost entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// Only an Activity parent reached through its "ActivityCosts" collection sets the back
			// reference. Any other parent is silently ignored.
			if (parent is Activity && parentChildPropertyName == "ActivityCosts")
			{ 
				entity.Activity = (Activity)parent; 
				return;
			}
		}
		
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}
		
		public override void SetUuid(ActivityCost entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws a FormatException on a malformed uuid. The same applies to
			// the Ouid and Cuid setters below.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}
		
		public override string GetUuid(ActivityCost entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}
		
		public override void SetOuid(ActivityCost entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}
		
		public override string GetOuid(ActivityCost entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}
		
		public override void SetCuid(ActivityCost entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}
		
		public override string GetCuid(ActivityCost entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		
		public override void SetIsStub(ActivityCost entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}
		
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}
		
		/// <summary>
		/// Reports a change on the target when a revision exists at the merge replication point and
		/// its EntityVersion is below the current Version. For example, 3 &lt; 5 gives true. With
		/// no revision at that point it reports no change.
		/// </summary>
		public override bool CheckForModificationsOnTarget(ActivityCost entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			ActivityCostRevision revisionAtMergeRP = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			
			if (revisionAtMergeRP != null && revisionAtMergeRP.EntityVersion < entity.Version)
				{ return true; }

			return false;
		}
		
		/// <summary>
		/// Follows UpdateAttributes case by case, with the same ignore list and the same defaults
		/// for absent attributes. It returns false at the first difference.
		/// </summary>
		public override bool CheckEqualityOnAttributes(ActivityCost entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			
			if (ExecuteAttributeMerge("Name", attributesToIgnore))
			{
				if (attributes.ContainsKey("Name"))
				{
					if (entity.Name != attributes["Name"])
					{ return false; }
				}
				else
				{
					if (entity.Name != null)
					{ return false; }
				}
			}
			
			if (ExecuteAttributeMerge("PlannedCosts", attributesToIgnore))
			{
				if (attributes.ContainsKey("PlannedCosts"))
				{
					// Exact double comparison, so 0.1 + 0.2 stored against "0.3" counts as
					// different.
					if (entity.PlannedCosts != XmlConvert.ToDouble(attributes["PlannedCosts"]))
					{ return false; }
				}
				else
				{
					if (entity.PlannedCosts != 0)
					{ return false; }
				}
			}
			
			if (ExecuteAttributeMerge("ActualCosts", attributesToIgnore))
			{
				if (attributes.ContainsKey("ActualCosts"))
				{
					if (entity.ActualCosts != XmlConvert.ToDouble(attributes["ActualCosts"]))
					{ return false; }
				}
				else
				{
					if (entity.ActualCosts != 0)
					{ return false; }
				}
			}
			
			if (ExecuteAttributeMerge("RegistrationDate", attributesToIgnore))
			{
				if (attributes.ContainsKey("RegistrationDate"))
				{
					if (entity.RegistrationDate != XmlConvert.ToDateTime(attributes["RegistrationDate"], XmlDateTimeSerializationMode.Utc))
					{ return false; }
				}
				else
				{
					if (entity.RegistrationDate != null)
					{ return false; }
				}
			}
			
			if (ExecuteAttributeMerge("PaymentDue", attributesToIgnore))
			{
				if (attributes.ContainsKey("PaymentDue"))
				{
					if (entity.PaymentDue != context.XmlEnumConvert.ToEnum<PaymentDueKind>(attributes["PaymentDue"]))
					{ return false; }
				}
				else
				{
					if (entity.PaymentDue != (PaymentDueKind)0)
					{ return false; }
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Compares both references by the Id of the resolved target. It returns Undecidable when a
		/// referenced entity has not been imported yet, because equality cannot be known then.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(ActivityCost entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("CostCategory"))
			{
				// A present key with no category on the entity is NotEqual even before the old id
				// is checked for null.
				if (entity.CostCategory == null)
				{ return ComparisionState.NotEqual; }
				string costCategoryOldId = references["CostCategory"];
				// A null old id under a present key counts as equal once the entity has some
				// category.
				if (costCategoryOldId != null)
				{
					CostCategory costCategory = context.CostCategoryImportInstance.QueryNewEntityForOldId(costCategoryOldId, context);
					if (costCategory == null)
					{
						return ComparisionState.Undecidable;
					}
					
					if (entity.CostCategory.Id != costCategory.Id)
					{ return ComparisionState.NotEqual; }
				}
			}
			else
			{
				if (entity.CostCategory != null)
				{ return ComparisionState.NotEqual; }
			}
			
			if (references.ContainsKey("ProjectUser"))
			{
				if (entity.ProjectUser == null)
				{ return ComparisionState.NotEqual; }
				string projectUserOldId = references["ProjectUser"];
				if (projectUserOldId != null)
				{
					ProjectUser projectUser = context.ProjectUserImportInstance.QueryNewEntityForOldId(projectUserOldId, context);
					if (projectUser == null)
					{
						return ComparisionState.Undecidable;
					}
					
					if (entity.ProjectUser.Id != projectUser.Id)
					{ return ComparisionState.NotEqual; }
				}
			}
			else
			{
				if (entity.ProjectUser != null)
				{ return ComparisionState.NotEqual; }
			}
			
			
			return ComparisionState.Equal;
		}
		
		public override ComparisionState PerformPreliminaryFileStreamCheck(ActivityCost entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}
		
		public override bool CheckEqualityOnFileStreams(ActivityCost entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}
		
		/// <summary>
		/// Builds the attributes to keep, filling string defaults for PlannedCosts, ActualCosts and
		/// PaymentDue. Name and RegistrationDate are left out when absent, so later updates treat
		/// them as null.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributesToSave = new Dictionary<string, string>();
			
			if (xmlAttributes.ContainsKey("Name"))
			{
				attributesToSave.Add("Name", xmlAttributes["Name"]);
			}
			if (xmlAttributes.ContainsKey("PlannedCosts"))
			{
				attributesToSave.Add("PlannedCosts", xmlAttributes["PlannedCosts"]);
			}
			else
			{
				// XmlConvert.ToString(0.0) yields "0", which parses back to 0 in UpdateAttributes.
				attributesToSave.Add("PlannedCosts", XmlConvert.ToString((double)0));
			}
			if (xmlAttributes.ContainsKey("ActualCosts"))
			{
				attributesToSave.Add("ActualCosts", xmlAttributes["ActualCosts"]);
			}
			else
			{
				attributesToSave.Add("ActualCosts", XmlConvert.ToString((double)0));
			}
			if (xmlAttributes.ContainsKey("RegistrationDate"))
			{
				attributesToSave.Add("RegistrationDate", xmlAttributes["RegistrationDate"]);
			}
			if (xmlAttributes.ContainsKey("PaymentDue"))
			{
				attributesToSave.Add("PaymentDue", xmlAttributes["PaymentDue"]);
			}
			else
			{
				attributesToSave.Add("PaymentDue", context.XmlEnumConvert.ToString((PaymentDueKind)0));
			}
			
			return attributesToSave; 
		}
		
		/// <summary>
		/// Keeps only the two known reference names. Other keys in the XML references are dropped.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> oldReferenceIds = new Dictionary<string, string>();
			if (xmlReferences.ContainsKey("CostCategory"))
			{
				oldReferenceIds.Add("CostCategory", xmlReferences["CostCategory"]);
			}
			if (xmlReferences.ContainsKey("ProjectUser"))
			{
				oldReferenceIds.Add("ProjectUser", xmlReferences["ProjectUser"]);
			}
			
			return oldReferenceIds;
		}
		
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			
		}
		
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			
		}
		
		/// <summary>
		/// Converts a single named attribute value with the same parsing as UpdateAttributes. It
		/// returns false with a null value for unknown names.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			if (attributeName == "Name")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "PlannedCosts")
			{
				value = XmlConvert.ToDouble(attributeValue);
				return true;
			}
			if (attributeName == "ActualCosts")
			{
				value = XmlConvert.ToDouble(attributeValue);
				return true;
			}
			if (attributeName == "RegistrationDate")
			{
				value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
				return true;
			}
			if (attributeName == "PaymentDue")
			{
				value = context.XmlEnumConvert.ToEnum<PaymentDueKind>(attributeValue);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Uses the revision point of the latest ActivityCost revision, falling back to the base
		/// result when the entity has no revisions.
		/// </summary>
		public override long GetLastRevisionId(ActivityCost entity, ImportContext context)
		{
			ActivityCostRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.ActivityCostRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}
		
		/// <summary>
		/// Runs only for non-CheckIn imports with manual conflict resolution. It registers every
		/// deleted ActivityCost revision for the target project in the import information, with
		/// empty uuid, ouid and cuid strings.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.CheckIn && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Manual)
			{
				IEnumerable<ActivityCostRevision> deletedEntities = ActivityCostRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (ActivityCostRevision deletedEntity in deletedEntities)
				{
					EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(ActivityCost), deletedEntity.ActivityCostId, string.Empty, string.Empty, string.Empty, deletedEntity.ActivityCostRevisionPointId);
					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}
		
		/// <summary>
		/// These names must match the keys read in GetReferences and the equality checks.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			yield return "CostCategory";
			yield return "ProjectUser";
		}
	
		/// <summary>
		/// These names must match the keys handled in GetAttributes, UpdateAttributes and
		/// TryGetValue.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "Name";
			yield return "PlannedCosts";
			yield return "ActualCosts";
			yield return "RegistrationDate";
			yield return "PaymentDue";
		}
		
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			List<string> singleChildCollectionNames = new List<string>();
			return singleChildCollectionNames;
		}
		
		/// <summary>
		/// Clears only CostCategory, the one reference that UpdateRequiredReferences sets.
		/// </summary>
		public override void ResetRequiredReferences(ActivityCost entity, ImportContext context)
		{
			entity.CostCategory = null;
		}
		
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
