/*
 * Imports NewsfeedEntry entities from XMI attribute dictionaries: seven value attributes are read,
 * compared and applied, while references, file streams and child elements are not handled.
 * GetAttributes normalizes the incoming XML attributes by filling defaults for each missing one
 * except PublicationDate. CheckEqualityOnAttributes decides whether an existing entity already
 * matches, and UpdateAttributes writes the values. Both skip any attribute excluded by
 * GetAttributesToIgnoreByUpdate and treat a missing attribute as the persistence default, so they
 * mirror each other. SetParent links the entry only to a Newsfeed reached through NewsfeedEntries.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	
	/// <summary>
	/// Provides capability to import a NewsfeedEntry entity.
	///  </summary>
	public class NewsfeedEntryImport : EntityImportBase<NewsfeedEntry, ImportContext> {
		#region Fields

		
		#endregion
		#region Import

		/// <summary>
		/// Entries have no required references, so reference processing is reported as not needed.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(NewsfeedEntry entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context) {
			return RequiredReferencesState.ProcessingNotRequired;
		}
				
		/// <summary>
		/// Each attribute is applied only when ExecuteAttributeMerge allows it against the ignore
		/// list. A missing attribute resets the field to its default instead of keeping the old
		/// value, so a dictionary without Title clears Title to an empty string.
		/// </summary>
		public override void UpdateAttributes(NewsfeedEntry entity, Dictionary<string, string> attributes, ImportContext context) {
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if(ExecuteAttributeMerge("NewsfeedPostId", attributesToIgnoreByUpdate)) {
				if(attributes.ContainsKey("NewsfeedPostId")) {
					entity.NewsfeedPostId = attributes["NewsfeedPostId"];
				} else {
					// set the value to the default value defined in the persistence layer
					entity.NewsfeedPostId = string.Empty;
				}
			}
			if(ExecuteAttributeMerge("Title", attributesToIgnoreByUpdate)) {
				if(attributes.ContainsKey("Title")) {
					entity.Title = attributes["Title"];
				} else {
					// set the value to the default value defined in the persistence layer
					entity.Title = string.Empty;
				}
			}
			// PublicationDate has no default to fall back on, so when it is absent the current
			// value is kept. The text is parsed as an XML date in UTC mode, so a value carrying an
			// offset is converted to UTC.
			if(ExecuteAttributeMerge("PublicationDate", attributesToIgnoreByUpdate)) {
				if(attributes.ContainsKey("PublicationDate")) {
					entity.PublicationDate = XmlConvert.ToDateTime(attributes["PublicationDate"], XmlDateTimeSerializationMode.Utc);
				} 
				// skip default
			}
			if(ExecuteAttributeMerge("URL", attributesToIgnoreByUpdate)) {
				if(attributes.ContainsKey("URL")) {
					entity.URL = attributes["URL"];
				} else {
					// set the value to the default value defined in the persistence layer
					entity.URL = string.Empty;
				}
			}
			// XmlConvert.ToBoolean accepts the XML Schema forms true, false, 1 and 0, and throws
			// on anything else.
			if(ExecuteAttributeMerge("Seen", attributesToIgnoreByUpdate)) {
				if(attributes.ContainsKey("Seen")) {
					entity.Seen = XmlConvert.ToBoolean(attributes["Seen"]);
				} else {
					// set the value to the default value defined in the persistence layer
					entity.Seen = false;
				}
			}
			if(ExecuteAttributeMerge("Categories", attributesToIgnoreByUpdate)) {
				if(attributes.ContainsKey("Categories")) {
					entity.Categories = attributes["Categories"];
				} else {
					// set the value to the default value defined in the persistence layer
					entity.Categories = string.Empty;
				}
			}
			if(ExecuteAttributeMerge("Excerpt", attributesToIgnoreByUpdate)) {
				if(attributes.ContainsKey("Excerpt")) {
					entity.Excerpt = attributes["Excerpt"];
				} else {
					// set the value to the default value defined in the persistence layer
					entity.Excerpt = string.Empty;
				}
			}
			}
		
		/// <summary>
		/// Entries carry no file streams or references, so these hooks do nothing.
		/// </summary>
		public override void ReadFileStreamReference(NewsfeedEntry entity, XmlReader reader, ImportContext context) {
		}

		public override void UpdateFileStream(NewsfeedEntry entity, string fileStreamColumnName, XmlReader reader, ImportContext context) {
			
		}

		public override void UpdateReferences(NewsfeedEntry entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context) {
		}



		/// <summary>
		/// Elements outside the configured entities namespace are passed over as processed. Inside
		/// that namespace, a child without a type name raises ImportException. Any other child is
		/// also reported as processed without being imported.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode) {
			if(xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return ChildMergeState.XmiElementProcessed;
			string entityTypeName = GetEntityTypeName(xmlReader);
			if(entityTypeName == null) {
				throw new ImportException("Child entity must provide a type name.");
			}
			{
			return ChildMergeState.XmiElementProcessed;
			}

		}

		/// <summary>
		/// Any other parent type or property name is ignored, which leaves Newsfeed unchanged.
		/// </summary>
		public override void SetParent(NewsfeedEntry entity, object parent, string parentChildPropertyName, ImportContext context) {
			if(parent is Newsfeed && parentChildPropertyName == "NewsfeedEntries") {
				entity.Newsfeed = (Newsfeed) parent;
			}
		}
		
		#endregion
		

		#region Common
		
		public override bool SupportsUniqueIdentifiers(ImportContext context) {
			return true;
		}
			

		/// <summary>
		/// The Uuid, Ouid and Cuid are stored as Guids and exchanged as XML Guid strings.
		/// XmlConvert.ToGuid throws a FormatException on text that is not a Guid.
		/// </summary>
		public override void SetUuid(NewsfeedEntry entity, string uuid, ImportContext context) {
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(NewsfeedEntry entity, ImportContext context) {
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(NewsfeedEntry entity, string ouid, ImportContext context) {
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(NewsfeedEntry entity, ImportContext context) {
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(NewsfeedEntry entity, string cuid, ImportContext context) {
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(NewsfeedEntry entity, ImportContext context) {
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(NewsfeedEntry entity, bool value, ImportContext context) {
			entity.Stub = value; 
		}
		#endregion
				

		#region Compare/GetValue/Update

		/// <summary>
		/// No element name counts as an XMI child of an entry.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context) {
			return false;
		}
		/// <summary>
		/// Returns false at the first attribute that differs, comparing a missing attribute against
		/// the default that UpdateAttributes would write. For example, with no Seen attribute, an
		/// entity whose Seen is true is unequal, because an update would set it to false.
		/// </summary>
		public override bool CheckEqualityOnAttributes(NewsfeedEntry entity, Dictionary<string, string> attributes, ImportContext context) {
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if(ExecuteAttributeMerge("NewsfeedPostId", attributesToIgnore)) {
				if(attributes.ContainsKey("NewsfeedPostId")) {
					if(entity.NewsfeedPostId != attributes["NewsfeedPostId"]) {
						return false;
					}
				} else if(entity.NewsfeedPostId != string.Empty) {
					return false;
				}
			}
			if(ExecuteAttributeMerge("Title", attributesToIgnore)) {
				if(attributes.ContainsKey("Title")) {
					if(entity.Title != attributes["Title"]) {
						return false;
					}
				} else if(entity.Title != string.Empty) {
					return false;
				}
			}
			// A missing PublicationDate never causes a mismatch, matching UpdateAttributes, which
			// keeps the existing date in that case.
			if(ExecuteAttributeMerge("PublicationDate", attributesToIgnore)) {
				if(attributes.ContainsKey("PublicationDate") && entity.PublicationDate != XmlConvert.ToDateTime(attributes["PublicationDate"], XmlDateTimeSerializationMode.Utc)) {
					return false;
				} 
			}
			if(ExecuteAttributeMerge("URL", attributesToIgnore)) {
				if(attributes.ContainsKey("URL")) {
					if(entity.URL != attributes["URL"]) {
						return false;
					}
				} else if(entity.URL != string.Empty) {
					return false;
				}
			}
			if(ExecuteAttributeMerge("Seen", attributesToIgnore)) {
				if(attributes.ContainsKey("Seen")) {
					if(entity.Seen != XmlConvert.ToBoolean(attributes["Seen"])) {
						return false;
					}
				} else if(entity.Seen != false) {
					return false;
				}
			}
			if(ExecuteAttributeMerge("Categories", attributesToIgnore)) {
				if(attributes.ContainsKey("Categories")) {
					if(entity.Categories != attributes["Categories"]) {
						return false;
					}
				} else if(entity.Categories != string.Empty) {
					return false;
				}
			}
			if(ExecuteAttributeMerge("Excerpt", attributesToIgnore)) {
				if(attributes.ContainsKey("Excerpt")) {
					if(entity.Excerpt != attributes["Excerpt"]) {
						return false;
					}
				} else if(entity.Excerpt != string.Empty) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Entries have no references or file streams, so these checks always report equality.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(NewsfeedEntry entity, Dictionary<string, string> references, ImportContext context) {
			return ComparisionState.Equal;			
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(NewsfeedEntry entity, XmlReader reader, ImportContext context) {
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(NewsfeedEntry entity, string fileStreamColumnName, XmlReader reader, ImportContext context) {
			return true;
		}

		/// <summary>
		/// Builds a normalized copy with every name from GetAttributeNames, filling absent ones
		/// with their defaults; Seen defaults to the XML text of false. PublicationDate is left out
		/// when absent, so later lookups of it need ContainsKey.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context) {
			Dictionary<string, string> result = new Dictionary<string, string>();
						if(xmlAttributes.ContainsKey("NewsfeedPostId")) {
				result.Add("NewsfeedPostId", xmlAttributes["NewsfeedPostId"]);
			} else {
				result.Add("NewsfeedPostId", string.Empty);
			}
			if(xmlAttributes.ContainsKey("Title")) {
				result.Add("Title", xmlAttributes["Title"]);
			} else {
				result.Add("Title", string.Empty);
			}
			if(xmlAttributes.ContainsKey("PublicationDate")) {
				result.Add("PublicationDate", xmlAttributes["PublicationDate"]);
			} 
			if(xmlAttributes.ContainsKey("URL")) {
				result.Add("URL", xmlAttributes["URL"]);
			} else {
				result.Add("URL", string.Empty);
			}
			if(xmlAttributes.ContainsKey("Seen")) {
				result.Add("Seen", xmlAttributes["Seen"]);
			} else {
				result.Add("Seen", XmlConvert.ToString(false));
			}
			if(xmlAttributes.ContainsKey("Categories")) {
				result.Add("Categories", xmlAttributes["Categories"]);
			} else {
				result.Add("Categories", string.Empty);
			}
			if(xmlAttributes.ContainsKey("Excerpt")) {
				result.Add("Excerpt", xmlAttributes["Excerpt"]);
			} else {
				result.Add("Excerpt", string.Empty);
			}
			return result;
		}

		/// <summary>
		/// Always returns an empty dictionary, as entries have no references.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context) {
			Dictionary<string, string> result = new Dictionary<string, string>();
			
			return result;
		}

		/// <summary>
		/// No children to read or remove.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context) {
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint) {
		}

		/// <summary>
		/// Converts one attribute value to its typed form: strings pass through, PublicationDate
		/// becomes a UTC DateTime and Seen becomes a bool. Unknown names return false with value
		/// null. A malformed date or boolean throws from XmlConvert instead of returning false.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value) {
			value = null;
						if(attributeName == "NewsfeedPostId") {
				value = attributeValue;
				return true;
			}
			if(attributeName == "Title") {
				value = attributeValue;
				return true;
			}
			if(attributeName == "PublicationDate") {
				value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
				return true;
			}
			if(attributeName == "URL") {
				value = attributeValue;
				return true;
			}
			if(attributeName == "Seen") {
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if(attributeName == "Categories") {
				value = attributeValue;
				return true;
			}
			if(attributeName == "Excerpt") {
				value = attributeValue;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Entries declare no reference names and no single child collections.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context) {
			return new List<string>();
		}
		/// <summary>
		/// Yields the seven value attributes in the order the other methods handle them. Because
		/// this is an iterator, the names are produced anew on each enumeration.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context) {
			yield return "NewsfeedPostId";
			yield return "Title";
			yield return "PublicationDate";
			yield return "URL";
			yield return "Seen";
			yield return "Categories";
			yield return "Excerpt";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context) {
			return new List<string>();
		}

		public override void ResetRequiredReferences(NewsfeedEntry entity, ImportContext context) {
		}

		#endregion

		/// <summary>
		/// Defers entirely to the base implementation.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context) {
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
