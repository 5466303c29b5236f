/*
 * Imports XML-serialized AiAssistantThreadIdMapping entities by mapping a flat dictionary of six
 * scalar attributes onto the entity. GetAttributes first normalizes the raw XML attributes, then
 * CheckEqualityOnAttributes and UpdateAttributes apply the same per-attribute rules. Both consult
 * GetAttributesToIgnoreByUpdate and ExecuteAttributeMerge, so an ignored attribute is neither
 * compared nor written. The importer handles no references, child entities or file streams. Those
 * overrides return empty collections, Equal, true or NotSupported, or do nothing. Uuid, Ouid and
 * Cuid travel as XmlConvert-formatted GUID strings.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

	#region Using statements for partial class extensions

	#region Using statements for predefined extensions

                
    using System.Collections.Generic;
    using System.Xml;


	#endregion

	#region Using statements for user defined extensions


	#endregion

	#endregion

	/// <summary>
	/// Importer specialization for AiAssistantThreadIdMapping, driven through the EntityImportBase
	/// overrides with an ImportContext.
	/// </summary>
	public class AiAssistantThreadIdMappingImport : EntityImportBase<AiAssistantThreadIdMapping, ImportContext>
	{
		/// <summary>
		/// Returns Ok without reading anything, because no required references are declared for
		/// this entity here.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(AiAssistantThreadIdMapping entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			return RequiredReferencesState.Ok;
		}

		public override void UpdateAttributes(AiAssistantThreadIdMapping entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The ignore list is computed once and shared by every attribute block below;
			// ExecuteAttributeMerge decides per attribute name whether that block runs at all.
			IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

			if (base.ExecuteAttributeMerge("ContextElementUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("ContextElementUuid"))
				{
					// XmlConvert.ToGuid throws FormatException for a malformed value, so one bad
					// attribute aborts the whole update partway, leaving earlier attributes
					// already written.
					entity.ContextElementUuid = System.Xml.XmlConvert.ToGuid(attributes["ContextElementUuid"]);
				}
				else
				{
					// A missing attribute resets the property to Guid.Empty instead of keeping the
					// old value, matching the default GetAttributes inserts.
					entity.ContextElementUuid = System.Guid.Empty;
				}
			}
			if (base.ExecuteAttributeMerge("ApiAssistantThreadId", attributesToIgnore))
			{
				if (attributes.ContainsKey("ApiAssistantThreadId"))
				{
					entity.ApiAssistantThreadId = attributes["ApiAssistantThreadId"];
				}
				else
				{
					entity.ApiAssistantThreadId = (System.String)null;
				}
			}
			if (base.ExecuteAttributeMerge("LastThreadAccessDateTime", attributesToIgnore))
			{
				// Unlike the other attributes, there is no else branch: when
				// LastThreadAccessDateTime is absent the entity keeps its current value, and
				// CheckEqualityOnAttributes skips it the same way.
				if (attributes.ContainsKey("LastThreadAccessDateTime"))
				{
					// Utc mode converts to UTC, so a value of 10:00 with offset +02:00 is stored
					// as 08:00 with Kind Utc.
					entity.LastThreadAccessDateTime = System.Xml.XmlConvert.ToDateTime(attributes["LastThreadAccessDateTime"], System.Xml.XmlDateTimeSerializationMode.Utc);
				}
			}
			if (base.ExecuteAttributeMerge("AiAssistantId", attributesToIgnore))
			{
				if (attributes.ContainsKey("AiAssistantId"))
				{
					// ToInt64 throws FormatException on non-numeric text and OverflowException
					// beyond the long range.
					entity.AiAssistantId = System.Xml.XmlConvert.ToInt64(attributes["AiAssistantId"]);
				}
				else
				{
					// Absence maps to 0, the same default GetAttributes supplies as the string
					// "0".
					entity.AiAssistantId = 0;
				}
			}
			if (base.ExecuteAttributeMerge("DatabaseUserId", attributesToIgnore))
			{
				if (attributes.ContainsKey("DatabaseUserId"))
				{
					entity.DatabaseUserId = System.Xml.XmlConvert.ToInt64(attributes["DatabaseUserId"]);
				}
				else
				{
					entity.DatabaseUserId = 0;
				}
			}
			if (base.ExecuteAttributeMerge("LastResponseId", attributesToIgnore))
			{
				if (attributes.ContainsKey("LastResponseId"))
				{
					entity.LastResponseId = attributes["LastResponseId"];
				}
				else
				{
					// Absence clears the string to null rather than an empty string, which
					// CheckEqualityOnAttributes expects when it tests against null.
					entity.LastResponseId = (System.String)null;
				}
			}
		}

		public override void ReadFileStreamReference(AiAssistantThreadIdMapping entity, System.Xml.XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateFileStream(AiAssistantThreadIdMapping entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateReferences(AiAssistantThreadIdMapping entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		/// <summary>
		/// Decides how a nested XML element is merged; every path either returns NotSupported or
		/// throws, so no child is ever merged.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Elements from another namespace are rejected before the type-name check, so they
			// never raise an ImportException.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NotSupported;
			}
			
			if (this.GetEntityTypeName(xmlReader) == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			
			// Only a default case exists, so every local name falls through to NotSupported.
			switch (xmlReader.LocalName)
			{
				default:
					break;
			}
			
			return ChildMergeState.NotSupported;
		}

		public override void SetParent(AiAssistantThreadIdMapping entity, object parent, string parentChildPropertyName, ImportContext context)
		{
		}

		/// <summary>
		/// Returning true lets the base class use the Uuid, Ouid and Cuid accessors below to
		/// identify entities.
		/// </summary>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(AiAssistantThreadIdMapping entity, string uuid, ImportContext context)
		{
			// Throws FormatException on a malformed string; GetUuid performs the inverse
			// formatting with XmlConvert.ToString.
			entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(AiAssistantThreadIdMapping entity, ImportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(AiAssistantThreadIdMapping entity, string ouid, ImportContext context)
		{
			entity.Ouid = System.Xml.XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(AiAssistantThreadIdMapping entity, ImportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(AiAssistantThreadIdMapping entity, string cuid, ImportContext context)
		{
			entity.Cuid = System.Xml.XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(AiAssistantThreadIdMapping entity, ImportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Intentionally a no-op, so the stub flag passed in has no effect on this entity.
		/// </summary>
		public override void SetIsStub(AiAssistantThreadIdMapping entity, bool value, ImportContext context)
		{
		}

		/// <summary>
		/// No element name is treated as an XMI child of this entity.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}

		public override bool CheckEqualityOnAttributes(AiAssistantThreadIdMapping entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Mirrors UpdateAttributes branch for branch and returns false at the first
			// difference, so true means an update would leave every merged attribute unchanged.
			IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

			if (base.ExecuteAttributeMerge("ContextElementUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("ContextElementUuid"))
				{
					if (entity.ContextElementUuid != System.Xml.XmlConvert.ToGuid(attributes["ContextElementUuid"]))
					{
						return false;
					}
				}
				else
				{
					// With the attribute missing, equality holds only if the entity already holds
					// the reset value Guid.Empty.
					if (entity.ContextElementUuid != System.Guid.Empty)
					{
						return false;
					}
				}
			}
			if (base.ExecuteAttributeMerge("ApiAssistantThreadId", attributesToIgnore))
			{
				if (attributes.ContainsKey("ApiAssistantThreadId"))
				{
					// String != is an ordinal, case-sensitive comparison, and a null entity value
					// differs from any present attribute.
					if (entity.ApiAssistantThreadId != attributes["ApiAssistantThreadId"])
					{
						return false;
					}
				}
				else
				{
					if (entity.ApiAssistantThreadId != null)
					{
						return false;
					}
				}
			}
			if (base.ExecuteAttributeMerge("LastThreadAccessDateTime", attributesToIgnore))
			{
				if (attributes.ContainsKey("LastThreadAccessDateTime"))
				{
					// DateTime inequality compares ticks only and ignores Kind, so an entity value
					// with Kind Unspecified but the same ticks still counts as equal.
					if (entity.LastThreadAccessDateTime != System.Xml.XmlConvert.ToDateTime(attributes["LastThreadAccessDateTime"], System.Xml.XmlDateTimeSerializationMode.Utc))
					{
						return false;
					}
				}
			}
			if (base.ExecuteAttributeMerge("AiAssistantId", attributesToIgnore))
			{
				if (attributes.ContainsKey("AiAssistantId"))
				{
					if (entity.AiAssistantId != System.Xml.XmlConvert.ToInt64(attributes["AiAssistantId"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.AiAssistantId != 0)
					{
						return false;
					}
				}
			}
			if (base.ExecuteAttributeMerge("DatabaseUserId", attributesToIgnore))
			{
				if (attributes.ContainsKey("DatabaseUserId"))
				{
					if (entity.DatabaseUserId != System.Xml.XmlConvert.ToInt64(attributes["DatabaseUserId"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.DatabaseUserId != 0)
					{
						return false;
					}
				}
			}
			if (base.ExecuteAttributeMerge("LastResponseId", attributesToIgnore))
			{
				if (attributes.ContainsKey("LastResponseId"))
				{
					if (entity.LastResponseId != attributes["LastResponseId"])
					{
						return false;
					}
				}
				else
				{
					if (entity.LastResponseId != null)
					{
						return false;
					}
				}
			}
			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(AiAssistantThreadIdMapping entity, Dictionary<string, string> references, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(AiAssistantThreadIdMapping entity, System.Xml.XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(AiAssistantThreadIdMapping entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Builds a normalized dictionary containing only the six known attribute names; unknown
		/// attributes are dropped. GUID and integer attributes get defaults when absent, while the
		/// string and date attributes are copied only when present. Example: input holding just
		/// ApiAssistantThreadId "t" yields four entries: ContextElementUuid as formatted
		/// Guid.Empty, ApiAssistantThreadId "t", AiAssistantId "0" and DatabaseUserId "0".
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
            var result = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("ContextElementUuid"))
            {
                result.Add("ContextElementUuid", xmlAttributes["ContextElementUuid"]);
			}
			else
			{
				// Filling the default here keeps the later comparison and update consistent with
				// the Guid.Empty reset they apply for a missing key.
				result.Add("ContextElementUuid", System.Xml.XmlConvert.ToString(System.Guid.Empty));
			}
			if (xmlAttributes.ContainsKey("ApiAssistantThreadId"))
            {
                result.Add("ApiAssistantThreadId", xmlAttributes["ApiAssistantThreadId"]);
			}
			if (xmlAttributes.ContainsKey("LastThreadAccessDateTime"))
            {
                result.Add("LastThreadAccessDateTime", xmlAttributes["LastThreadAccessDateTime"]);
			}
			if (xmlAttributes.ContainsKey("AiAssistantId"))
            {
                result.Add("AiAssistantId", xmlAttributes["AiAssistantId"]);
			}
			else
			{
				// XmlConvert.ToString(0) yields "0", which ToInt64 reads back as 0.
				result.Add("AiAssistantId", System.Xml.XmlConvert.ToString(0));
			}
			if (xmlAttributes.ContainsKey("DatabaseUserId"))
            {
                result.Add("DatabaseUserId", xmlAttributes["DatabaseUserId"]);
			}
			else
			{
				result.Add("DatabaseUserId", System.Xml.XmlConvert.ToString(0));
			}
			if (xmlAttributes.ContainsKey("LastResponseId"))
            {
                result.Add("LastResponseId", xmlAttributes["LastResponseId"]);
			}
			return result;
		}

		/// <summary>
		/// Always a fresh empty dictionary, consistent with GetReferenceNames listing no names.
		/// </summary>
		public override  Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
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
		/// Converts one raw attribute string to the CLR type of the matching property. It returns
		/// false with value null for unknown names. Conversion failures throw rather than returning
		/// false.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;

			switch (attributeName)
			{
				case "ContextElementUuid":
					value = System.Xml.XmlConvert.ToGuid(attributeValue);
					return true;
				case "ApiAssistantThreadId":
					value = attributeValue;
					return true;
				// Uses the same Utc mode as UpdateAttributes, so values converted here compare
				// consistently with stored ones.
				case "LastThreadAccessDateTime":
					value = System.Xml.XmlConvert.ToDateTime(attributeValue, System.Xml.XmlDateTimeSerializationMode.Utc);
					return true;
				case "AiAssistantId":
					value = System.Xml.XmlConvert.ToInt64(attributeValue);
					return true;
				case "DatabaseUserId":
					value = System.Xml.XmlConvert.ToInt64(attributeValue);
					return true;
				case "LastResponseId":
					value = attributeValue;
					return true;
			}
			return false;
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
            return new List<String>();
        }

		/// <summary>
		/// A lazy iterator yielding the six attribute names in the same order the update and
		/// comparison methods process them.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "ContextElementUuid";
			yield return "ApiAssistantThreadId";
			yield return "LastThreadAccessDateTime";
			yield return "AiAssistantId";
			yield return "DatabaseUserId";
			yield return "LastResponseId";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
            return new List<String>();
        }

		public override void ResetRequiredReferences(AiAssistantThreadIdMapping entity, ImportContext context)
		{
		}

	    /// <summary>
	    /// Adds nothing to the base behaviour; it only forwards the call.
	    /// </summary>
	    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
	    {
	        base.EnsureAttributeExists(attributes, context);
	    }
	}
}
