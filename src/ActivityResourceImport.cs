/*
 * Imports ActivityResource entities from XML into an NHibernate-backed model by overriding each
 * import step of EntityImportBase. Almost every step first hands the entity to
 * context.IElementImportInstance, a shared handler for inherited members, and then deals with the
 * nine ActivityResource attributes and four references itself. Attribute text is parsed with
 * XmlConvert or context.XmlEnumConvert, and a missing attribute stands for the type's default
 * value. References arrive as old ids and are mapped to already imported entities through the
 * per-type import instances held in the context. The equality checks follow the same rules as the
 * update methods, so a merge can tell whether the target already matches the incoming element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Holds no state of its own: everything it reads or writes goes through the entity, the XML
	/// reader or the ImportContext passed to each call.
	/// </summary>
	public class ActivityResourceImport : EntityImportBase<ActivityResource, ImportContext>
	{
		/// <summary>
		/// The shared handler decides alone; ActivityResource adds no required references. Only
		/// Incomplete is passed on, and every other state the handler returns is reported as
		/// Complete.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(ActivityResource entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			var result = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
			if (result == RequiredReferencesState.Incomplete)
				return RequiredReferencesState.Incomplete;
			
			return RequiredReferencesState.Complete;
		}

		/// <summary>
		/// The shared handler's attributes are applied first, then the nine own ones, each only if
		/// ExecuteAttributeMerge allows it against the ignore list. An allowed attribute absent
		/// from the dictionary resets the property to its default rather than keeping the old
		/// value; for example, with no "PlannedWorkingTime" key and the name not ignored,
		/// PlannedWorkingTime becomes 0.
		/// </summary>
		public override void UpdateAttributes(ActivityResource entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
			var ignoredAttributeNames = GetAttributesToIgnoreByUpdate(entity, context);
			
			if (ExecuteAttributeMerge("PlannedWorkingTimeUnit", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("PlannedWorkingTimeUnit")) 
				{
					// Enum text goes through the context's XmlEnumConvert, so the accepted
					// spellings are whatever that converter maps to TimeUnit.
					entity.PlannedWorkingTimeUnit = context.XmlEnumConvert.ToEnum<TimeUnit>((attributes["PlannedWorkingTimeUnit"]));
				}
				else 
				{
					entity.PlannedWorkingTimeUnit = default(TimeUnit);
				}
			}
			
			if (ExecuteAttributeMerge("PlannedWorkingTime", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("PlannedWorkingTime")) 
				{
					// XmlConvert.ToInt64 throws on text such as "12.5" or a number beyond the long
					// range; the exception leaves the attributes handled before it already written
					// to the entity.
					entity.PlannedWorkingTime = XmlConvert.ToInt64(attributes["PlannedWorkingTime"]);
				}
				else 
				{
					entity.PlannedWorkingTime = default(Int64);
				}
			}
			
			if (ExecuteAttributeMerge("TotalPlannedWorkingTime", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("TotalPlannedWorkingTime")) 
				{
					entity.TotalPlannedWorkingTime = XmlConvert.ToInt64(attributes["TotalPlannedWorkingTime"]);
				}
				else 
				{
					entity.TotalPlannedWorkingTime = default(Int64);
				}
			}
			
			if (ExecuteAttributeMerge("RemainingWorkingTimeUnit", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("RemainingWorkingTimeUnit")) 
				{
					entity.RemainingWorkingTimeUnit = context.XmlEnumConvert.ToEnum<TimeUnit>((attributes["RemainingWorkingTimeUnit"]));
				}
				else 
				{
					entity.RemainingWorkingTimeUnit = default(TimeUnit);
				}
			}
			
			if (ExecuteAttributeMerge("RemainingWorkingTime", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("RemainingWorkingTime")) 
				{
					entity.RemainingWorkingTime = XmlConvert.ToInt64(attributes["RemainingWorkingTime"]);
				}
				else 
				{
					entity.RemainingWorkingTime = default(Int64);
				}
			}
			
			if (ExecuteAttributeMerge("PlannedWorkingTimeOnFirstDay", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("PlannedWorkingTimeOnFirstDay")) 
				{
					entity.PlannedWorkingTimeOnFirstDay = XmlConvert.ToInt64(attributes["PlannedWorkingTimeOnFirstDay"]);
				}
				else 
				{
					entity.PlannedWorkingTimeOnFirstDay = default(Int64);
				}
			}
			
			if (ExecuteAttributeMerge("PlannedWorkingTimeOnLastDay", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("PlannedWorkingTimeOnLastDay")) 
				{
					entity.PlannedWorkingTimeOnLastDay = XmlConvert.ToInt64(attributes["PlannedWorkingTimeOnLastDay"]);
				}
				else 
				{
					entity.PlannedWorkingTimeOnLastDay = default(Int64);
				}
			}
			
			if (ExecuteAttributeMerge("TotalInternalPersonalPlannedCosts", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("TotalInternalPersonalPlannedCosts")) 
				{
					entity.TotalInternalPersonalPlannedCosts = XmlConvert.ToDouble(attributes["TotalInternalPersonalPlannedCosts"]);
				}
				else 
				{
					entity.TotalInternalPersonalPlannedCosts = default(Double);
				}
			}
			
			if (ExecuteAttributeMerge("TotalExternalPersonalPlannedCosts", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("TotalExternalPersonalPlannedCosts")) 
				{
					entity.TotalExternalPersonalPlannedCosts = XmlConvert.ToDouble(attributes["TotalExternalPersonalPlannedCosts"]);
				}
				else 
				{
					entity.TotalExternalPersonalPlannedCosts = default(Double);
				}
			}
			
		}

		/// <summary>
		/// ActivityResource has no file stream columns of its own, so both file stream steps rely
		/// wholly on the shared handler.
		/// </summary>
		public override void ReadFileStreamReference(ActivityResource entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(ActivityResource entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		/// <summary>
		/// Each of the four references follows one pattern. If the key is present with an id, the
		/// old id is mapped to the newly imported entity. If the key is present but its value is
		/// null, the property is left as it is. If the key is absent, the property is cleared only
		/// when removeReferences is true.
		/// </summary>
		public override void UpdateReferences(ActivityResource entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
			if (references.ContainsKey("ProjectGroup"))
			{
				var referencedId = references["ProjectGroup"];
				if (referencedId != null)
				{
					var newItem = context.ProjectGroupImportInstance.QueryNewEntityForOldId(referencedId, context);
					// When the referenced entity has not been imported yet, the property keeps its
					// current value and the gap is recorded through AddMissingReferenceAttribute
					// under this entity, its old id and the reference name.
					if (newItem != null) 
						entity.ProjectGroup = newItem;
					else 
						context.AddMissingReferenceAttribute(referencedId, entity, oldId, "ProjectGroup");
				}
			}
			else if (removeReferences)
			{
				entity.ProjectGroup = null;
			}
			if (references.ContainsKey("ProjectUser"))
			{
				var referencedId = references["ProjectUser"];
				if (referencedId != null)
				{
					var newItem = context.ProjectUserImportInstance.QueryNewEntityForOldId(referencedId, context);
					if (newItem != null) 
						entity.ProjectUser = newItem;
					else 
						context.AddMissingReferenceAttribute(referencedId, entity, oldId, "ProjectUser");
				}
			}
			else if (removeReferences)
			{
				entity.ProjectUser = null;
			}
			if (references.ContainsKey("ResourceRequest"))
			{
				var referencedId = references["ResourceRequest"];
				if (referencedId != null)
				{
					var newItem = context.ResourceRequestImportInstance.QueryNewEntityForOldId(referencedId, context);
					if (newItem != null) 
						entity.ResourceRequest = newItem;
					else 
						context.AddMissingReferenceAttribute(referencedId, entity, oldId, "ResourceRequest");
				}
			}
			else if (removeReferences)
			{
				entity.ResourceRequest = null;
			}
			if (references.ContainsKey("Project"))
			{
				var referencedId = references["Project"];
				if (referencedId != null)
				{
					var newItem = context.ProjectImportInstance.QueryNewEntityForOldId(referencedId, context);
					if (newItem != null) 
						entity.Project = newItem;
					else 
						context.AddMissingReferenceAttribute(referencedId, entity, oldId, "Project");
				}
			}
			else if (removeReferences)
			{
				entity.Project = null;
			}
		}

		/// <summary>
		/// Complete and Inconsistent from the shared handler end the merge at once. Elements
		/// outside the configured entities namespace are left to the caller as NoComplete. An
		/// element inside it must carry a type name or an ImportException is thrown; because
		/// ActivityResource adds no child collections, a typed child still ends as NoComplete.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			var result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (result == ChildMergeState.Complete || result == ChildMergeState.Inconsistent)
				return result;
			
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NoComplete;
			}
			
			var childEntityTypeName = GetEntityTypeName(xmlReader);
			if (childEntityTypeName == null)
				throw new ImportException("Child entity must provide a type name.");
			
			return ChildMergeState.NoComplete;
		}

		/// <summary>
		/// Parent assignment and the uuid, ouid and cuid accessors below all delegate unchanged, so
		/// identifier support is exactly that of the shared handler.
		/// </summary>
		public override void SetParent(ActivityResource entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(ActivityResource entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(ActivityResource entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(ActivityResource entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(ActivityResource entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(ActivityResource entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(ActivityResource entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(ActivityResource entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		/// <summary>
		/// Only child element names known to the shared handler count; ActivityResource adds none.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
				return true;
			
			return false;
		}

		/// <summary>
		/// Looks up the revision stored for the merge replication point and reports a change on the
		/// target when the entity's version has moved past it. For example, a revision with
		/// EntityVersion 3 and an entity at Version 5 gives true. With no such revision, the result
		/// is false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(ActivityResource entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revision != null && revision.EntityVersion < entity.Version)
				return true;
			
			return false; 
		}

		/// <summary>
		/// Uses the same ignore list and default rules as UpdateAttributes, and returns false at
		/// the first mismatch. An absent attribute matches only when the property still holds its
		/// default, for example PlannedWorkingTime equal to 0.
		/// </summary>
		public override bool CheckEqualityOnAttributes(ActivityResource entity, Dictionary<string, string> attributes, ImportContext context)
		{			
			var ignoredAttributeNames = GetAttributesToIgnoreByUpdate(entity, context);
			
			if (ExecuteAttributeMerge("PlannedWorkingTimeUnit", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("PlannedWorkingTimeUnit")) 
				{
					// The incoming text is parsed the same way UpdateAttributes parses it, so a
					// value that would be written unchanged compares equal here.
					if (entity.PlannedWorkingTimeUnit != context.XmlEnumConvert.ToEnum<TimeUnit>((attributes["PlannedWorkingTimeUnit"])))
						return false;
				}
				else 
				{
					if (entity.PlannedWorkingTimeUnit != default(TimeUnit))
						return false;
				}
			}
			
			if (ExecuteAttributeMerge("PlannedWorkingTime", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("PlannedWorkingTime")) 
				{
					if (entity.PlannedWorkingTime != XmlConvert.ToInt64(attributes["PlannedWorkingTime"]))
						return false;
				}
				else 
				{
					if (entity.PlannedWorkingTime != default(Int64))
						return false;
				}
			}
			
			if (ExecuteAttributeMerge("TotalPlannedWorkingTime", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("TotalPlannedWorkingTime")) 
				{
					if (entity.TotalPlannedWorkingTime != XmlConvert.ToInt64(attributes["TotalPlannedWorkingTime"]))
						return false;
				}
				else 
				{
					if (entity.TotalPlannedWorkingTime != default(Int64))
						return false;
				}
			}
			
			if (ExecuteAttributeMerge("RemainingWorkingTimeUnit", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("RemainingWorkingTimeUnit")) 
				{
					if (entity.RemainingWorkingTimeUnit != context.XmlEnumConvert.ToEnum<TimeUnit>((attributes["RemainingWorkingTimeUnit"])))
						return false;
				}
				else 
				{
					if (entity.RemainingWorkingTimeUnit != default(TimeUnit))
						return false;
				}
			}
			
			if (ExecuteAttributeMerge("RemainingWorkingTime", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("RemainingWorkingTime")) 
				{
					if (entity.RemainingWorkingTime != XmlConvert.ToInt64(attributes["RemainingWorkingTime"]))
						return false;
				}
				else 
				{
					if (entity.RemainingWorkingTime != default(Int64))
						return false;
				}
			}
			
			if (ExecuteAttributeMerge("PlannedWorkingTimeOnFirstDay", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("PlannedWorkingTimeOnFirstDay")) 
				{
					if (entity.PlannedWorkingTimeOnFirstDay != XmlConvert.ToInt64(attributes["PlannedWorkingTimeOnFirstDay"]))
						return false;
				}
				else 
				{
					if (entity.PlannedWorkingTimeOnFirstDay != default(Int64))
						return false;
				}
			}
			
			if (ExecuteAttributeMerge("PlannedWorkingTimeOnLastDay", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("PlannedWorkingTimeOnLastDay")) 
				{
					if (entity.PlannedWorkingTimeOnLastDay != XmlConvert.ToInt64(attributes["PlannedWorkingTimeOnLastDay"]))
						return false;
				}
				else 
				{
					if (entity.PlannedWorkingTimeOnLastDay != default(Int64))
						return false;
				}
			}
			
			if (ExecuteAttributeMerge("TotalInternalPersonalPlannedCosts", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("TotalInternalPersonalPlannedCosts")) 
				{
					// Costs are compared as doubles with exact inequality, so "10.0" and "10"
					// match while any rounding difference does not.
					if (entity.TotalInternalPersonalPlannedCosts != XmlConvert.ToDouble(attributes["TotalInternalPersonalPlannedCosts"]))
						return false;
				}
				else 
				{
					if (entity.TotalInternalPersonalPlannedCosts != default(Double))
						return false;
				}
			}
			
			if (ExecuteAttributeMerge("TotalExternalPersonalPlannedCosts", ignoredAttributeNames)) 
			{
				if (attributes.ContainsKey("TotalExternalPersonalPlannedCosts")) 
				{
					if (entity.TotalExternalPersonalPlannedCosts != XmlConvert.ToDouble(attributes["TotalExternalPersonalPlannedCosts"]))
						return false;
				}
				else 
				{
					if (entity.TotalExternalPersonalPlannedCosts != default(Double))
						return false;
				}
			}
			
			// The shared handler's attributes are checked last, unlike UpdateAttributes where they
			// are applied first, so it runs only when all nine own attributes match.
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				return false;
			
			return true;
		}

		/// <summary>
		/// References are checked in a fixed order and the first decisive result wins. A present
		/// key with no entity set is NotEqual even if its id is null. A present key with a null id
		/// and an entity set is not compared further. An old id that cannot yet be mapped gives
		/// Inconclusive. An absent key with an entity set is NotEqual. Resolved entities are
		/// compared by Id.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(ActivityResource entity, Dictionary<string, string> references, ImportContext context)
		{
			ComparisionState result;
			if (references.ContainsKey("ProjectGroup"))
			{
				if (entity.ProjectGroup == null)
					return ComparisionState.NotEqual;
				var referencedId = references["ProjectGroup"];
				if (referencedId != null)
				{
					var newItem = context.ProjectGroupImportInstance.QueryNewEntityForOldId(referencedId, context);
					if (newItem == null)
						return ComparisionState.Inconclusive;
					// For example, if ProjectGroup differs by Id, NotEqual is returned before
					// Project is looked at, even if Project could not be mapped.
					if (entity.ProjectGroup.Id != newItem.Id)
						return ComparisionState.NotEqual;
				}
			}
			else if (entity.ProjectGroup != null)
				return ComparisionState.NotEqual;
			if (references.ContainsKey("ProjectUser"))
			{
				if (entity.ProjectUser == null)
					return ComparisionState.NotEqual;
				var referencedId = references["ProjectUser"];
				if (referencedId != null)
				{
					var newItem = context.ProjectUserImportInstance.QueryNewEntityForOldId(referencedId, context);
					if (newItem == null)
						return ComparisionState.Inconclusive;
					if (entity.ProjectUser.Id != newItem.Id)
						return ComparisionState.NotEqual;
				}
			}
			else if (entity.ProjectUser != null)
				return ComparisionState.NotEqual;
			if (references.ContainsKey("ResourceRequest"))
			{
				if (entity.ResourceRequest == null)
					return ComparisionState.NotEqual;
				var referencedId = references["ResourceRequest"];
				if (referencedId != null)
				{
					var newItem = context.ResourceRequestImportInstance.QueryNewEntityForOldId(referencedId, context);
					if (newItem == null)
						return ComparisionState.Inconclusive;
					if (entity.ResourceRequest.Id != newItem.Id)
						return ComparisionState.NotEqual;
				}
			}
			else if (entity.ResourceRequest != null)
				return ComparisionState.NotEqual;
			if (references.ContainsKey("Project"))
			{
				if (entity.Project == null)
					return ComparisionState.NotEqual;
				var referencedId = references["Project"];
				if (referencedId != null)
				{
					var newItem = context.ProjectImportInstance.QueryNewEntityForOldId(referencedId, context);
					if (newItem == null)
						return ComparisionState.Inconclusive;
					if (entity.Project.Id != newItem.Id)
						return ComparisionState.NotEqual;
				}
			}
			else if (entity.Project != null)
				return ComparisionState.NotEqual;
			
			// The shared references are compared only after all four own ones match, and any state
			// other than Equal from the handler is returned unchanged.
			result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (result != ComparisionState.Equal)
				return result;
			
			return ComparisionState.Equal;
		}

		/// <summary>
		/// ActivityResource has no file streams of its own, so the preliminary check and the stream
		/// comparison below are exactly the shared handler's results.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(ActivityResource entity, XmlReader reader, ImportContext context)
		{
			var result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (result != ComparisionState.Equal)
				return result;
			
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(ActivityResource entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{		
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;
			
			return true;
		}

		/// <summary>
		/// Builds a normalized attribute dictionary: the shared handler's entries are copied, then
		/// each of the nine own names is added from the XML or, if absent, as the string form of
		/// its default. Dictionary.Add throws ArgumentException if the shared handler already
		/// returned one of these names.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			var result = new Dictionary<string, string>();
			foreach (var kvp in context.IElementImportInstance.GetAttributes(xmlAttributes, context)) 
			{
				result.Add(kvp.Key, kvp.Value);
			}
			
			if (xmlAttributes.ContainsKey("PlannedWorkingTimeUnit")) 
			{
				result.Add("PlannedWorkingTimeUnit", xmlAttributes["PlannedWorkingTimeUnit"]);
			}
			else 
			{
				// The default TimeUnit is written through XmlEnumConvert.ToString, so
				// UpdateAttributes can read it back through XmlEnumConvert.ToEnum.
				result.Add("PlannedWorkingTimeUnit", context.XmlEnumConvert.ToString(default(TimeUnit)));
			}
			
			if (xmlAttributes.ContainsKey("PlannedWorkingTime")) 
			{
				result.Add("PlannedWorkingTime", xmlAttributes["PlannedWorkingTime"]);
			}
			else 
			{
				// XmlConvert.ToString of default(Int64) is "0", so a missing PlannedWorkingTime
				// becomes the text "0".
				result.Add("PlannedWorkingTime", XmlConvert.ToString(default(Int64)));
			}
			
			if (xmlAttributes.ContainsKey("TotalPlannedWorkingTime")) 
			{
				result.Add("TotalPlannedWorkingTime", xmlAttributes["TotalPlannedWorkingTime"]);
			}
			else 
			{
				result.Add("TotalPlannedWorkingTime", XmlConvert.ToString(default(Int64)));
			}
			
			if (xmlAttributes.ContainsKey("RemainingWorkingTimeUnit")) 
			{
				result.Add("RemainingWorkingTimeUnit", xmlAttributes["RemainingWorkingTimeUnit"]);
			}
			else 
			{
				result.Add("RemainingWorkingTimeUnit", context.XmlEnumConvert.ToString(default(TimeUnit)));
			}
			
			if (xmlAttributes.ContainsKey("RemainingWorkingTime")) 
			{
				result.Add("RemainingWorkingTime", xmlAttributes["RemainingWorkingTime"]);
			}
			else 
			{
				result.Add("RemainingWorkingTime", XmlConvert.ToString(default(Int64)));
			}
			
			if (xmlAttributes.ContainsKey("PlannedWorkingTimeOnFirstDay")) 
			{
				result.Add("PlannedWorkingTimeOnFirstDay", xmlAttributes["PlannedWorkingTimeOnFirstDay"]);
			}
			else 
			{
				result.Add("PlannedWorkingTimeOnFirstDay", XmlConvert.ToString(default(Int64)));
			}
			
			if (xmlAttributes.ContainsKey("PlannedWorkingTimeOnLastDay")) 
			{
				result.Add("PlannedWorkingTimeOnLastDay", xmlAttributes["PlannedWorkingTimeOnLastDay"]);
			}
			else 
			{
				result.Add("PlannedWorkingTimeOnLastDay", XmlConvert.ToString(default(Int64)));
			}
			
			if (xmlAttributes.ContainsKey("TotalInternalPersonalPlannedCosts")) 
			{
				result.Add("TotalInternalPersonalPlannedCosts", xmlAttributes["TotalInternalPersonalPlannedCosts"]);
			}
			else 
			{
				result.Add("TotalInternalPersonalPlannedCosts", XmlConvert.ToString(default(Double)));
			}
			
			if (xmlAttributes.ContainsKey("TotalExternalPersonalPlannedCosts")) 
			{
				result.Add("TotalExternalPersonalPlannedCosts", xmlAttributes["TotalExternalPersonalPlannedCosts"]);
			}
			else 
			{
				result.Add("TotalExternalPersonalPlannedCosts", XmlConvert.ToString(default(Double)));
			}
			
			return result;
		}

		/// <summary>
		/// Unlike attributes, absent references get no default entry. That keeps the absent case
		/// distinct, because UpdateReferences clears a property only when its key is missing. A
		/// present key is copied even when its value is null.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var result = new Dictionary<string, string>();
			foreach (var kvp in context.IElementImportInstance.GetReferences(xmlReferences, context)) 
			{
				result.Add(kvp.Key, kvp.Value);
			}
			
			if (xmlReferences.ContainsKey("ProjectGroup")) 
			{
				result.Add("ProjectGroup", xmlReferences["ProjectGroup"]);
			}
			if (xmlReferences.ContainsKey("ProjectUser")) 
			{
				result.Add("ProjectUser", xmlReferences["ProjectUser"]);
			}
			if (xmlReferences.ContainsKey("ResourceRequest")) 
			{
				result.Add("ResourceRequest", xmlReferences["ResourceRequest"]);
			}
			if (xmlReferences.ContainsKey("Project")) 
			{
				result.Add("Project", xmlReferences["Project"]);
			}
			return result;
		}

		/// <summary>
		/// ActivityResource reads no child entities of its own; only the shared handler's children
		/// are processed.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);

		}

		/// <summary>
		/// Child removal for the replication point is left entirely to the shared handler.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Converts one attribute's text to a boxed typed value: the own names are checked first,
		/// and any other name is passed to the shared handler. For example, ("PlannedWorkingTime",
		/// "42") gives a boxed long 42. A name neither knows returns false with value null, while
		/// badly formed text throws instead of returning false.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// The out parameter must be assigned on every path, including the final false return.
			value = null;
			
			if (attributeName == "PlannedWorkingTimeUnit") 
			{
				value = context.XmlEnumConvert.ToEnum<TimeUnit>((attributeValue));
				return true;
			}
			if (attributeName == "PlannedWorkingTime") 
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (attributeName == "TotalPlannedWorkingTime") 
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (attributeName == "RemainingWorkingTimeUnit") 
			{
				value = context.XmlEnumConvert.ToEnum<TimeUnit>((attributeValue));
				return true;
			}
			if (attributeName == "RemainingWorkingTime") 
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (attributeName == "PlannedWorkingTimeOnFirstDay") 
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (attributeName == "PlannedWorkingTimeOnLastDay") 
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (attributeName == "TotalInternalPersonalPlannedCosts") 
			{
				value = XmlConvert.ToDouble(attributeValue);
				return true;
			}
			if (attributeName == "TotalExternalPersonalPlannedCosts") 
			{
				value = XmlConvert.ToDouble(attributeValue);
				return true;
			}
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value)) 
				return true;
			
			return false;
		}

		/// <summary>
		/// Returns the revision point id of the entity's latest revision, and falls back to the
		/// base implementation when the entity has no revision yet.
		/// </summary>
		public override long GetLastRevisionId(ActivityResource entity, ImportContext context)
		{
			var revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
				return revision.ActivityResourceRevisionPointId;

			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Runs only outside Restore mode and with Default conflict resolution. It collects the
		/// deleted ActivityResource revisions for the target project and registers each one in
		/// ImportInformation as a deleted entity.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.Restore && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Default) 
			{
				var deletedRevisions = ActivityResourceRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var revision in deletedRevisions) 
				{
					// Only the entity type, the deleted entity's id and its revision point id are
					// filled; the three string identifiers are left empty.
					var deleteInformation = new EntityRevisionImportIdentifier(typeof(ActivityResource), revision.ActivityResourceId, String.Empty, String.Empty, String.Empty, revision.ActivityResourceRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deleteInformation);
				}
			}
		}

		/// <summary>
		/// These are lazy iterators: the shared handler is queried only when enumeration reaches
		/// it. Reference names come shared first, then the four own ones.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (var i in context.IElementImportInstance.GetReferenceNames(context))
				yield return i;
			
			yield return "ProjectGroup";
			yield return "ProjectUser";
			yield return "ResourceRequest";
			yield return "Project";

		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// Attribute names use the opposite order: the nine own names come first and the shared
			// handler's names follow.
			yield return "PlannedWorkingTimeUnit";
			yield return "PlannedWorkingTime";
			yield return "TotalPlannedWorkingTime";
			yield return "RemainingWorkingTimeUnit";
			yield return "RemainingWorkingTime";
			yield return "PlannedWorkingTimeOnFirstDay";
			yield return "PlannedWorkingTimeOnLastDay";
			yield return "TotalInternalPersonalPlannedCosts";
			yield return "TotalExternalPersonalPlannedCosts";
			foreach (var i in context.IElementImportInstance.GetAttributeNames(context))
				yield return i;
		}

		/// <summary>
		/// ActivityResource adds no single child collections, so only the shared handler's names
		/// are listed.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (var i in context.IElementImportInstance.GetSingleChildCollectionNames(context))
				yield return i;
		}

		/// <summary>
		/// ActivityResource has no required references of its own to reset.
		/// </summary>
		public override void ResetRequiredReferences(ActivityResource entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
			
		}

		/// <summary>
		/// Adds nothing to the base check; the nine own attributes need no entry of their own
		/// because GetAttributes already supplies defaults for them.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		/// <summary>
		/// Creation or merge is refused only in a diagram import whose parent XmiId is among the
		/// pattern context ids. In every other case it is allowed, whatever the reader, child
		/// identifier or parent import mode.
		/// </summary>
		public override bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode)
		{
			if (contextBase.Configuration.ImportType == ImportType.DiagramImport && contextBase.PatternContextXmiIds.Contains(parentIdentifier.XmiId))
				return false;
			
			return true;
		}
	}
}
