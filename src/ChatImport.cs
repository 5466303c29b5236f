/*
 * Maps imported XML data onto a Chat entity and merges its three child collections,
 * ChatProjectGroups, ChatUsers and ChatMessages. Raw attributes first pass through GetAttributes,
 * which keeps only the four known names and fills defaults for the two flags. UpdateAttributes and
 * CheckEqualityOnAttributes then read them against the same ignore list, so the comparison and the
 * write cover the same fields. Child XML elements are routed to the base class merge helpers, and
 * the stored children are listed or removed through ImportContext. References, file streams and
 * parent links are not handled: those overrides are empty or report a match.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;
	using log4net;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

	/// <summary>
	/// Import handler for Chat; ImportContext carries the configuration, the per-type import
	/// instances of the children and the collected ImportInformation.
	/// </summary>
	public class ChatImport : EntityImportBase<Chat, ImportContext>
	{
		/// <summary>
		/// Chat reads no references, so it is reported Complete at once and never waits for other
		/// entities.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(Chat entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			return RequiredReferencesState.Complete;
		}
		
		public override void UpdateAttributes(Chat entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Each attribute is written only when ExecuteAttributeMerge allows it for this ignore
			// list. A mergeable attribute that is missing from the dictionary is cleared (null or
			// false) rather than kept.
			var attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
			
			if (this.ExecuteAttributeMerge("Name", attributesToIgnore))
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

			if (this.ExecuteAttributeMerge("ChatIcon", attributesToIgnore))
			{
				if (attributes.ContainsKey("ChatIcon"))
				{
					// The icon is carried as Base64 text. Malformed text makes
					// Convert.FromBase64String throw FormatException, and Name has already been
					// assigned by then.
					entity.ChatIcon = Convert.FromBase64String(attributes["ChatIcon"]);
				}
				else
				{
					entity.ChatIcon = null;
				}
			}

			if (this.ExecuteAttributeMerge("IsGroupChat", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsGroupChat"))
				{
					// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" after trimming
					// whitespace, so "1" yields true; any other text throws FormatException.
					entity.IsGroupChat = XmlConvert.ToBoolean(attributes["IsGroupChat"]);
				}
				else
				{
					// False is also the value GetAttributes fills in, so a missing flag and an
					// explicit "false" give the same result.
					entity.IsGroupChat = false;
				}
			}

			if (this.ExecuteAttributeMerge("IsSystemChat", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsSystemChat"))
				{
					entity.IsSystemChat = XmlConvert.ToBoolean(attributes["IsSystemChat"]);
				}
				else
				{
					entity.IsSystemChat = false;
				}
			}
		}

		public override void ReadFileStreamReference(Chat entity, XmlReader reader, ImportContext context)
		{
		}
		
		public override void UpdateFileStream(Chat entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}
		
		public override void UpdateReferences(Chat entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{

		}
		
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Elements outside the configured entities namespace are skipped and reported as
			// handled.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Processed;
			}

			var entityTypeName = this.GetEntityTypeName(xmlReader);

			// This check runs before the switch, so an entities-namespace child without a type
			// name throws even when its local name is not one of the collections.
			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			// Stays null in Create mode because the lookup below is skipped, so
			// MergeOrCreateEntity receives no duplicate information.
			EntityImportIdentifier duplicatedEntityInformation = null;

			switch (xmlReader.LocalName)
			{
				case "ChatProjectGroups":
                    // Outside Create mode the element is first matched against the existing
                    // collection, which can report a duplicate through the out parameter.
                    if (context.Configuration.ImportMode != ImportMode.Create)
                    {
    					this.MergeChildCollection(xmlReader, entityIdentifier, "ChatProjectGroups", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out duplicatedEntityInformation);
                    }
					return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ChatProjectGroups", duplicatedEntityInformation, context, parentImportMode);

				case "ChatUsers":
                    if (context.Configuration.ImportMode != ImportMode.Create)
                    {
    					this.MergeChildCollection(xmlReader, entityIdentifier, "ChatUsers", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out duplicatedEntityInformation);
                    }
					return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ChatUsers", duplicatedEntityInformation, context, parentImportMode);

				case "ChatMessages":
                    if (context.Configuration.ImportMode != ImportMode.Create)
                    {
    					this.MergeChildCollection(xmlReader, entityIdentifier, "ChatMessages", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out duplicatedEntityInformation);
                    }
					return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ChatMessages", duplicatedEntityInformation, context, parentImportMode);

			}

			// Unknown local names in the entities namespace are ignored without error.
			return ChildMergeState.Processed;
		}

		public override void SetParent(Chat entity, object parent, string parentChildPropertyName, ImportContext context)
		{
		}
		
		/// <summary>
		/// Returning true brings the Uuid, Ouid and Cuid accessors below into use.
		/// </summary>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}
		
		public override void SetUuid(Chat entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws FormatException on text that is not a Guid. The getters
			// write the value back in XmlConvert's Guid form, so a value round-trips through set
			// and get.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}
		
		public override string GetUuid(Chat entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}
		
		public override void SetOuid(Chat entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}
		
		public override string GetOuid(Chat entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}
		
		public override void SetCuid(Chat entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}
		
		public override string GetCuid(Chat entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		
		public override void SetIsStub(Chat entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}
		
		/// <summary>
		/// Lists the same three names that MergeChildElement switches on.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			var result = false;
			switch (localName)
			{
				case "ChatProjectGroups":
					result = true;
					break;
				case "ChatUsers":
					result = true;
					break;
				case "ChatMessages":
					result = true;
					break;
			}
			return result;
		}
		
		public override bool CheckEqualityOnAttributes(Chat entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Applies the same rules as UpdateAttributes and returns false at the first
			// difference. A missing attribute must match null or false, so an entity that
			// UpdateAttributes just wrote compares equal.
			var attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
			
			if (this.ExecuteAttributeMerge("Name", attributesToIgnore))
			{
				if (attributes.ContainsKey("Name"))
				{
					if (entity.Name != attributes["Name"])
					{
						return false;
					}
				} else
				{
					if (entity.Name != null)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("ChatIcon", attributesToIgnore))
			{
				if (attributes.ContainsKey("ChatIcon"))
				{
					// Arrays are compared by content, because a freshly decoded array is never the
					// same reference. A null icon against a present attribute counts as a
					// mismatch.
					if (entity.ChatIcon == null || !entity.ChatIcon.SequenceEqual(Convert.FromBase64String(attributes["ChatIcon"])))
					{
						return false;
					}
				} else
				{
					if (entity.ChatIcon != null)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("IsGroupChat", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsGroupChat"))
				{
					if (entity.IsGroupChat != XmlConvert.ToBoolean(attributes["IsGroupChat"]))
					{
						return false;
					}
				} else
				{
					if (entity.IsGroupChat != false)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("IsSystemChat", attributesToIgnore))
			{
				if (attributes.ContainsKey("IsSystemChat"))
				{
					if (entity.IsSystemChat != XmlConvert.ToBoolean(attributes["IsSystemChat"]))
					{
						return false;
					}
				} else
				{
					if (entity.IsSystemChat != false)
					{
						return false;
					}
				}
			}

			return true;
		}
		
		/// <summary>
		/// Chat has no references, so there is nothing to compare.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(Chat entity, Dictionary<string, string> references, ImportContext context)
		{
			
			return ComparisionState.Match;
		}
		
		/// <summary>
		/// Chat has no file stream columns, so both file stream checks always report a match.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(Chat entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Match;
		}
		
		public override bool CheckEqualityOnFileStreams(Chat entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}
		
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// Only the four known attributes are copied and any other key is dropped. Name and
			// ChatIcon stay absent when missing, while the flags default to
			// XmlConvert.ToString(false), which is "false". Example: {Name:"A", Foo:"x"} becomes
			// {Name:"A", IsGroupChat:"false", IsSystemChat:"false"}.
			var result = new Dictionary<string, string>();
			if (xmlAttributes.ContainsKey("Name"))
			{
				result.Add("Name", xmlAttributes["Name"]);
			}

			if (xmlAttributes.ContainsKey("ChatIcon"))
			{
				result.Add("ChatIcon", xmlAttributes["ChatIcon"]);
			}

			if (xmlAttributes.ContainsKey("IsGroupChat"))
			{
				result.Add("IsGroupChat", xmlAttributes["IsGroupChat"]);
			} else
			{
				result.Add("IsGroupChat", XmlConvert.ToString(false));
			}

			if (xmlAttributes.ContainsKey("IsSystemChat"))
			{
				result.Add("IsSystemChat", xmlAttributes["IsSystemChat"]);
			} else
			{
				result.Add("IsSystemChat", XmlConvert.ToString(false));
			}

			return result;
		}
		
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var result = new Dictionary<string, string>();
			return result;
		}
		
		/// <summary>
		/// Registers the children already stored for this chat, one collection at a time. Each
		/// helper loads the Chat on its own.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			this.ReadChatProjectGroupsChild(entityIdentifier, context);
			this.ReadChatUsersChild(entityIdentifier, context);
			this.ReadChatMessagesChild(entityIdentifier, context);
		}
		
		/// <summary>
		/// Removes stored children from each collection, taking the replication point into account,
		/// in the same order used for reading.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			this.RemoveChildrenFromCollection("ChatProjectGroups", entityIdentifier, context, replicationPoint);
			this.RemoveChildrenFromCollection("ChatUsers", entityIdentifier, context, replicationPoint);
			this.RemoveChildrenFromCollection("ChatMessages", entityIdentifier, context, replicationPoint);
		}

        /// <summary>
        /// Converts one attribute to its typed value with the same conversions UpdateAttributes
        /// uses. Bad Base64 or boolean text throws instead of returning false; only an unknown name
        /// returns false with a null value.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "ChatIcon")
            {
                value = Convert.FromBase64String(attributeValue);
                return true;
            }

            if (attributeName == "IsGroupChat")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if (attributeName == "IsSystemChat")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

			value = null;
			return false;
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// Empty, matching GetReferences and UpdateRequiredReferences.
			return new List<string> { };
		}

		/// <summary>
		/// Lazily yields the attribute names in the same order they are handled elsewhere.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "Name";
			yield return "ChatIcon";
			yield return "IsGroupChat";
			yield return "IsSystemChat";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			// No single child collections; all three children are handled as multi-element
			// collections.
			return new List<string> { };
		}

		public override void ResetRequiredReferences(Chat entity, ImportContext context)
		{
		}

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds nothing to the base behaviour.
            base.EnsureAttributeExists(attributes, context);
        }

		private void ReadChatProjectGroupsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<Chat>(entityIdentifier.Id, context);
			// The predicate accepts every child, so all stored ChatProjectGroups are registered.
			foreach (var childEntityInstance in entity.ChatProjectGroups.Where(childEntityInstance =>
			{
				return true;
			}))
			{
				// Each entry holds the runtime type, the stored identifier, the three unique ids
				// and the deviance identifier, read through the child type's import instance from
				// the context.
				context.ImportInformation.AddChildEntity(entityIdentifier, "ChatProjectGroups", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ChatProjectGroupImportInstance.GetUuid(childEntityInstance, context), context.ChatProjectGroupImportInstance.GetOuid(childEntityInstance, context), context.ChatProjectGroupImportInstance.GetCuid(childEntityInstance, context), context.ChatProjectGroupImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}

		private void ReadChatUsersChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<Chat>(entityIdentifier.Id, context);
			foreach (var childEntityInstance in entity.ChatUsers.Where(childEntityInstance =>
			{
				return true;
			}))
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "ChatUsers", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ChatUserImportInstance.GetUuid(childEntityInstance, context), context.ChatUserImportInstance.GetOuid(childEntityInstance, context), context.ChatUserImportInstance.GetCuid(childEntityInstance, context), context.ChatUserImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}

		private void ReadChatMessagesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<Chat>(entityIdentifier.Id, context);
			// As with the other collections, every stored message is registered with no filtering.
			foreach (var childEntityInstance in entity.ChatMessages.Where(childEntityInstance =>
			{
				return true;
			}))
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "ChatMessages", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ChatMessageImportInstance.GetUuid(childEntityInstance, context), context.ChatMessageImportInstance.GetOuid(childEntityInstance, context), context.ChatMessageImportInstance.GetCuid(childEntityInstance, context), context.ChatMessageImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}
	}
}
