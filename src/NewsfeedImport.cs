/*
 * Imports newsfeeds from XML: four scalar attributes, no references, no file streams and one child
 * collection, "NewsfeedEntries". Attribute update, equality checking and preview share the same
 * rules: an attribute is handled only when ExecuteAttributeMerge allows it against the ignore
 * list, a missing boolean counts as false, and a missing timestamp leaves the entity unchanged.
 * Child elements are routed to the entry collection or reported as external types. Existing
 * children are registered by loading the newsfeed and listing its entries with their three unique
 * identifiers. A newsfeed's parent is set only from a DatabaseUser.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using log4net;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// <para>Import class for Newsfeeds</para>
	/// </summary>
	public class NewsfeedImport: EntityImportBase<Newsfeed, ImportContext>
	{
        #region Update

		public override RequiredReferencesState UpdateRequiredReferences(Newsfeed entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Newsfeeds hold no required references, so there is never anything left to resolve.
			return RequiredReferencesState.Complete;
		}

		public override void UpdateAttributes(Newsfeed entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The ignore list is fetched once, and each attribute below is checked against it
			// before it is touched.
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            // The else belongs to the inner if. When the merge is allowed but the attribute is
            // missing, the flag is reset to false. For example, a stored true with no
            // "SubscribeToNewsfeed" key becomes false. When the merge is not allowed, the flag is
            // left alone.
            if (ExecuteAttributeMerge("SubscribeToNewsfeed", attributesToIgnoreByUpdate))
                if (attributes.ContainsKey("SubscribeToNewsfeed"))
                    entity.SubscribeToNewsfeed = XmlConvert.ToBoolean(attributes["SubscribeToNewsfeed"]);
                else
                    entity.SubscribeToNewsfeed = false;   
            // Unlike the booleans, a missing timestamp keeps its current value. A present one is
            // parsed and converted to UTC.
            if (ExecuteAttributeMerge("LastRetrievalOfNewsfeed", attributesToIgnoreByUpdate) && attributes.ContainsKey("LastRetrievalOfNewsfeed"))
                    entity.LastRetrievalOfNewsfeed = XmlConvert.ToDateTime(attributes["LastRetrievalOfNewsfeed"], XmlDateTimeSerializationMode.Utc);
            if (ExecuteAttributeMerge("FirstRetrievalOfNewsfeed", attributesToIgnoreByUpdate) && attributes.ContainsKey("FirstRetrievalOfNewsfeed"))
                    entity.FirstRetrievalOfNewsfeed = XmlConvert.ToDateTime(attributes["FirstRetrievalOfNewsfeed"], XmlDateTimeSerializationMode.Utc);
            if (ExecuteAttributeMerge("ShowLatestUnseenEntryOnStartUp", attributesToIgnoreByUpdate))
                if (attributes.ContainsKey("ShowLatestUnseenEntryOnStartUp"))
                    entity.ShowLatestUnseenEntryOnStartUp = XmlConvert.ToBoolean(attributes["ShowLatestUnseenEntryOnStartUp"]);
                else
                    entity.ShowLatestUnseenEntryOnStartUp = false;   
        }

		public override void ReadFileStreamReference(Newsfeed entity, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateFileStream(Newsfeed entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateReferences(Newsfeed entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Elements outside the configured entities namespace are not handled here and are
			// reported as external.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.ExternalType;
			}

			string typeName = GetEntityTypeName(xmlReader);
			// A child element in the entities namespace that has no type name aborts the import.
			if (typeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			EntityImportIdentifier newsfeedEntriesEntityImportIdentifier = null;
			if (xmlReader.LocalName == "NewsfeedEntries")
			{
				// In CreateOnly mode no existing entry is matched, so the import identifier stays
				// null when passed to MergeOrCreateEntity.
				if (context.Configuration.ImportMode != ImportMode.CreateOnly)
				{
					MergeChildCollection(xmlReader, entityIdentifier, "NewsfeedEntries", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out newsfeedEntriesEntityImportIdentifier);
				}

				return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "NewsfeedEntries", newsfeedEntriesEntityImportIdentifier, context, parentImportMode);
			}
			// Elements with any other local name in the entities namespace are also treated as
			// external.
			return ChildMergeState.ExternalType;

		}

		public override void SetParent(Newsfeed entity, object parent, string parentChildPropertyName, ImportContext context)
		{			
			// Any other parent type or property name is ignored silently, leaving DatabaseUser
			// unchanged.
			if(parent is DatabaseUser && parentChildPropertyName == "Newsfeed")
			{
				entity.DatabaseUser = (DatabaseUser)parent;
			}
		}

		#endregion

		#region Helper

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(Newsfeed entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws FormatException on text that is not a GUID, and the same
			// holds for SetOuid and SetCuid.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(Newsfeed entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(Newsfeed entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(Newsfeed entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(Newsfeed entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(Newsfeed entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(Newsfeed entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			bool isXmiChildElement = false;

			// This name must match the one used in MergeChildElement, RemoveChildren and
			// ReadNewsfeedEntriesChild.
			if (localName == "NewsfeedEntries")
			{
				isXmiChildElement = true;
			}

			return isXmiChildElement;
		}
		#endregion

		#region Check Equality

		public override bool CheckEqualityOnAttributes(Newsfeed entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// These rules mirror UpdateAttributes, so an entity compares equal exactly when that
			// update would change none of these fields. For example, a missing
			// "SubscribeToNewsfeed" key with a stored true returns false, because the update would
			// reset the flag.
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("SubscribeToNewsfeed", attributesToIgnoreByUpdate))
                if (attributes.ContainsKey("SubscribeToNewsfeed"))
                {
                    if (entity.SubscribeToNewsfeed != XmlConvert.ToBoolean(attributes["SubscribeToNewsfeed"]))
                    {
                        return false;
                    }
                }
                else if (entity.SubscribeToNewsfeed != false)
                {
                    return false;
                }      
            // A missing timestamp never makes the entity unequal, matching the update that leaves
            // it unchanged. DateTime inequality compares ticks only and ignores Kind.
            if (ExecuteAttributeMerge("LastRetrievalOfNewsfeed", attributesToIgnoreByUpdate) && attributes.ContainsKey("LastRetrievalOfNewsfeed"))
            {
                    if (entity.LastRetrievalOfNewsfeed != XmlConvert.ToDateTime(attributes["LastRetrievalOfNewsfeed"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
            }
            if (ExecuteAttributeMerge("FirstRetrievalOfNewsfeed", attributesToIgnoreByUpdate) && attributes.ContainsKey("FirstRetrievalOfNewsfeed"))
            {
                    if (entity.FirstRetrievalOfNewsfeed != XmlConvert.ToDateTime(attributes["FirstRetrievalOfNewsfeed"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
            }
            if (ExecuteAttributeMerge("ShowLatestUnseenEntryOnStartUp", attributesToIgnoreByUpdate))
                if (attributes.ContainsKey("ShowLatestUnseenEntryOnStartUp"))
                {
                    if (entity.ShowLatestUnseenEntryOnStartUp != XmlConvert.ToBoolean(attributes["ShowLatestUnseenEntryOnStartUp"]))
                    {
                        return false;
                    }
                }
                else if (entity.ShowLatestUnseenEntryOnStartUp != false)
                {
                    return false;
                }      
			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(Newsfeed entity, Dictionary<string, string> references, ImportContext context)
		{
			// With no references and no file streams, these checks always report equality.
			return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(Newsfeed entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(Newsfeed entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		#endregion

		#region Preview

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// The ignore list is not consulted here. Missing booleans are filled with "false" from
			// XmlConvert.ToString(false), and missing timestamps are left out of the result.
			Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("SubscribeToNewsfeed"))
                attributes.Add("SubscribeToNewsfeed", xmlAttributes["SubscribeToNewsfeed"]);
            else
                attributes.Add("SubscribeToNewsfeed", XmlConvert.ToString(false));
            if (xmlAttributes.ContainsKey("LastRetrievalOfNewsfeed"))
                attributes.Add("LastRetrievalOfNewsfeed", xmlAttributes["LastRetrievalOfNewsfeed"]);
            if (xmlAttributes.ContainsKey("FirstRetrievalOfNewsfeed"))
                attributes.Add("FirstRetrievalOfNewsfeed", xmlAttributes["FirstRetrievalOfNewsfeed"]);
            if (xmlAttributes.ContainsKey("ShowLatestUnseenEntryOnStartUp"))
                attributes.Add("ShowLatestUnseenEntryOnStartUp", xmlAttributes["ShowLatestUnseenEntryOnStartUp"]);
            else
                attributes.Add("ShowLatestUnseenEntryOnStartUp", XmlConvert.ToString(false));                  
            return attributes;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// Newsfeeds have no references, so the result is always an empty dictionary.
			return new Dictionary<string, string>();
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			ReadNewsfeedEntriesChild(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			// Removal covers only the "NewsfeedEntries" collection.
			RemoveChildrenFromCollection("NewsfeedEntries", entityIdentifier, context, replicationPoint);
		}

     public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
     {
         // Unknown attribute names leave value null and return false. Malformed text for a known
         // name throws FormatException from XmlConvert.
         value = null;
             if (attributeName == "SubscribeToNewsfeed")
             {
                 value = XmlConvert.ToBoolean(attributeValue);
                 return true;
             }
             if (attributeName == "LastRetrievalOfNewsfeed")
             {
                 // Timestamps are parsed with Utc mode, the same way UpdateAttributes reads them.
                 value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                 return true;
             }
             if (attributeName == "FirstRetrievalOfNewsfeed")
             {
                 value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                 return true;
             }
             if (attributeName == "ShowLatestUnseenEntryOnStartUp")
             {
                 value = XmlConvert.ToBoolean(attributeValue);
                 return true;
             }
         return false;
     }

     public override IEnumerable<string> GetReferenceNames(ImportContext context)
     {
         return new List<string>();
     }

     public override IEnumerable<string> GetAttributeNames(ImportContext context)
     {
         // The names are yielded lazily in a fixed order and match the keys used by
         // UpdateAttributes, GetAttributes and TryGetValue.
         yield return "SubscribeToNewsfeed";
         yield return "LastRetrievalOfNewsfeed";
         yield return "FirstRetrievalOfNewsfeed";
         yield return "ShowLatestUnseenEntryOnStartUp";

     }

     public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
     {
         return new List<string>();
     }
		#endregion

		#region Merge Modifications

		public override void ResetRequiredReferences(Newsfeed entity, ImportContext context)
		{
		}

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // This only delegates to the base class and adds no newsfeed-specific defaults.
            base.EnsureAttributeExists(attributes, context);
        }

		#endregion

		#region Child

		private void ReadNewsfeedEntriesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// The newsfeed is reloaded by its id. The always-true filter keeps every entry.
			Newsfeed entityInstance = EntityManager.Load<Newsfeed>(entityIdentifier.Id, context);
			foreach (NewsfeedEntry newsfeedEntries in entityInstance.NewsfeedEntries.Where(childEntityInstance => true))
			{
				// Each entry is registered with its runtime type, identifier, Uuid, Ouid, Cuid and
				// deviance identifier, all taken from the entry importer on the context.
				context.ImportInformation.AddChildEntity(entityIdentifier, "NewsfeedEntries", new EntityImportIdentifier(newsfeedEntries.GetType(), EntityManager.GetIdentifier(newsfeedEntries, context), context.NewsfeedEntryImportInstance.GetUuid(newsfeedEntries, context), context.NewsfeedEntryImportInstance.GetOuid(newsfeedEntries, context), context.NewsfeedEntryImportInstance.GetCuid(newsfeedEntries, context), context.NewsfeedEntryImportInstance.GetDevianceEntityIdentifier(newsfeedEntries, context)));
			}
		}

		#endregion
	}



}
