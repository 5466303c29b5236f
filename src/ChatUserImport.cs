/*
 * Maps ChatUser entities to and from string dictionaries taken from XML during an import, covering
 * five attributes (a UTC date, two strings, a Base64 photo and a boolean) and one DatabaseUser
 * reference. GetAttributes and GetReferences narrow the raw XML dictionaries to those known names.
 * UpdateAttributes and UpdateReferences then write the values onto the entity, while
 * CheckEqualityOnAttributes and CheckEqualityOnReferences compare the same values without changing
 * anything. Both attribute paths follow the same rule for each name: a present key is parsed, an
 * absent key means null (or false for HasChatDeleted), and names that the ignore set rules out are
 * skipped. The reference is resolved by old id through the context's DatabaseUser importer, and
 * the entity is attached to a parent only when that parent is a Chat reached through "ChatUsers".
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Handles the import and export of the instances of type ChatUser.
    /// </summary>
    public class ChatUserImport : EntityImportBase<ChatUser, ImportContext>
    {
        /// <inheritdoc/>
        public override RequiredReferencesState UpdateRequiredReferences(ChatUser entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Returns Set for every ChatUser without looking at any argument, so no required
            // references are ever reported as pending.
            return RequiredReferencesState.Set;
        }

        /// <inheritdoc/>
        public override void UpdateAttributes(ChatUser entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore set is fetched once and reused for all five names.
            // CheckEqualityOnAttributes fetches it the same way, so any name skipped here is also
            // skipped when comparing.
            var ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            // The property changes only when ExecuteAttributeMerge returns true for the name;
            // otherwise the entity keeps its current value.
            if (ExecuteAttributeMerge("ChatClearedDate", ignoredAttributes))
            {
                if (attributes.ContainsKey("ChatClearedDate"))
                {
                    // Parsed as UTC. A malformed date makes XmlConvert throw FormatException, and
                    // no later attribute is applied.
                    entity.ChatClearedDate = XmlConvert.ToDateTime(attributes["ChatClearedDate"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    // An absent key clears the date instead of keeping it, so every merged name is
                    // replaced, not patched.
                    entity.ChatClearedDate = null;
                }
            }

            if (ExecuteAttributeMerge("DatabaseUserFullName", ignoredAttributes))
            {
                if (attributes.ContainsKey("DatabaseUserFullName"))
                {
                    entity.DatabaseUserFullName = attributes["DatabaseUserFullName"];
                }
                else
                {
                    entity.DatabaseUserFullName = null;
                }
            }

            if (ExecuteAttributeMerge("DatabaseUserInitials", ignoredAttributes))
            {
                if (attributes.ContainsKey("DatabaseUserInitials"))
                {
                    entity.DatabaseUserInitials = attributes["DatabaseUserInitials"];
                }
                else
                {
                    entity.DatabaseUserInitials = null;
                }
            }

            if (ExecuteAttributeMerge("Photo", ignoredAttributes))
            {
                if (attributes.ContainsKey("Photo"))
                {
                    // Decoded from Base64 into a new byte array. Invalid Base64 throws
                    // FormatException after the properties above have already been changed.
                    entity.Photo = Convert.FromBase64String(attributes["Photo"]);
                }
                else
                {
                    entity.Photo = null;
                }
            }

            if (ExecuteAttributeMerge("HasChatDeleted", ignoredAttributes))
            {
                if (attributes.ContainsKey("HasChatDeleted"))
                {
                    entity.HasChatDeleted = XmlConvert.ToBoolean(attributes["HasChatDeleted"]);
                }
                else
                {
                    // Absent means false. GetAttributes always inserts HasChatDeleted, so this
                    // branch runs only for dictionaries that did not come from GetAttributes.
                    entity.HasChatDeleted = false;
                }
            }
        }

        /// <inheritdoc/>
        public override void ReadFileStreamReference(ChatUser entity, XmlReader reader, ImportContext context)
        {
        }

        /// <inheritdoc/>
        public override void UpdateFileStream(ChatUser entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <inheritdoc/>
        public override void UpdateReferences(ChatUser entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // A present key whose value is null leaves the link unchanged. A missing key clears
            // the link only when removeReferences is true; otherwise the existing DatabaseUser is
            // kept.
            if (references.ContainsKey("DatabaseUser"))
            {
                var DatabaseUserOldId = references["DatabaseUser"];

                if (DatabaseUserOldId != null)
                {
                    // Translates the exported id into the entity that the DatabaseUser importer
                    // created for it in this context.
                    var DatabaseUser = context.DatabaseUserImportInstance.QueryNewEntityForOldId(DatabaseUserOldId, context);

                    if (DatabaseUser != null)
                    {
                        entity.DatabaseUser = DatabaseUser;
                    }
                    else
                    {
                        // An id that cannot be resolved yet is recorded on the context with this
                        // entity's old id and the property name. The current link stays untouched.
                        context.AddMissingReferenceAttribute(DatabaseUserOldId, entity, oldId, "DatabaseUser");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.DatabaseUser = null;
            }
        }

        /// <inheritdoc/>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the configured entities namespace are reported as completed without
            // any further checks.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Completed;
            }

            var entityName = GetEntityTypeName(xmlReader);
            if (entityName == null)
            {
                // A child in the entities namespace must carry a type name, and an ImportException
                // is thrown when it has none.
                throw new ImportException("Child entity must provide a type name.");
            }

            // A named child is accepted, but nothing is merged for it, because ChatUser reads no
            // child entities.
            return ChildMergeState.Completed;
        }

        #region IImport Members

        /// <inheritdoc/>
        public override void SetParent(ChatUser entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Both conditions must hold. A Chat passed under any other property name, or a parent
            // of any other type, leaves Chat unchanged.
            if (parent is Ixtevo.Objectif.Components.EntityComponent.Entities.Chat && parentChildPropertyName == "ChatUsers")
            {
                entity.Chat = (Ixtevo.Objectif.Components.EntityComponent.Entities.Chat)parent;
            }
        }

        /// <inheritdoc/>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        #region IUniqueIdentifiers Members

        /// <inheritdoc/>
        public override void SetUuid(ChatUser entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException for a string that is not a GUID. GetUuid
            // writes the value back in the same XML form, so the two round-trip.
            entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
        }

        /// <inheritdoc/>
        public override string GetUuid(ChatUser entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }
        /// <inheritdoc/>
        public override void SetOuid(ChatUser entity, string ouid, ImportContext context)
        {
            // Same parsing and failure behaviour as SetUuid, applied to Ouid.
            entity.Ouid = System.Xml.XmlConvert.ToGuid(ouid);
        }

        /// <inheritdoc/>
        public override string GetOuid(ChatUser entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }
        /// <inheritdoc/>
        public override void SetCuid(ChatUser entity, string cuid, ImportContext context)
        {
            // Same parsing and failure behaviour as SetUuid, applied to Cuid.
            entity.Cuid = System.Xml.XmlConvert.ToGuid(cuid);
        }

        /// <inheritdoc/>
        public override string GetCuid(ChatUser entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }
        #endregion

        #region IStub Members

        /// <inheritdoc/>
        public override void SetIsStub(ChatUser entity, bool value, ImportContext context)
        {
            // Copies the flag straight onto the entity's Stub property.
            entity.Stub = value;
        }
        #endregion

        #endregion

        #region IExport Members

        /// <inheritdoc/>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // No element name counts as an XMI child for this type.
            return false;
        }

        /// <inheritdoc/>
        public override bool CheckEqualityOnAttributes(ChatUser entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Walks the same names in the same order as UpdateAttributes and returns false at the
            // first difference. A true result means that applying the attributes would change none
            // of the merged names.
            var ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("ChatClearedDate", ignoredAttributes))
            {
                if (attributes.ContainsKey("ChatClearedDate"))
                {
                    // Compares a nullable value with a parsed DateTime, so a null entity date
                    // against a present key counts as a difference. DateTime equality checks ticks
                    // and ignores Kind.
                    if (entity.ChatClearedDate != XmlConvert.ToDateTime(attributes["ChatClearedDate"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
                else if (entity.ChatClearedDate != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("DatabaseUserFullName", ignoredAttributes))
            {
                if (attributes.ContainsKey("DatabaseUserFullName"))
                {
                    // Uses ordinal string equality, so an empty string and null count as
                    // different.
                    if (entity.DatabaseUserFullName != attributes["DatabaseUserFullName"])
                    {
                        return false;
                    }
                }
                else if (entity.DatabaseUserFullName != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("DatabaseUserInitials", ignoredAttributes))
            {
                if (attributes.ContainsKey("DatabaseUserInitials"))
                {
                    if (entity.DatabaseUserInitials != attributes["DatabaseUserInitials"])
                    {
                        return false;
                    }
                }
                else if (entity.DatabaseUserInitials != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("Photo", ignoredAttributes))
            {
                if (attributes.ContainsKey("Photo"))
                {
                    // Compares content with SequenceEqual rather than by reference. For example, a
                    // stored photo {1,2} equals an attribute that decodes to {1,2}. A null photo
                    // against a present key counts as a difference.
                    if (entity.Photo == null || !entity.Photo.SequenceEqual(Convert.FromBase64String(attributes["Photo"])))
                    {
                        return false;
                    }
                }
                else if (entity.Photo != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("HasChatDeleted", ignoredAttributes))
            {
                if (attributes.ContainsKey("HasChatDeleted"))
                {
                    if (entity.HasChatDeleted != XmlConvert.ToBoolean(attributes["HasChatDeleted"]))
                    {
                        return false;
                    }
                }
                else if (entity.HasChatDeleted)
                {
                    return false;
                }
            }
            return true;
        }

        /// <inheritdoc/>
        public override ComparisionState CheckEqualityOnReferences(ChatUser entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("DatabaseUser"))
            {
                // This check runs before the value's null check, so a present key with a null
                // value still gives NotEqual when the entity has no link.
                if (entity.DatabaseUser == null)
                {
                    return ComparisionState.NotEqual;
                }
                var DatabaseUserOldId = references["DatabaseUser"];

                if (DatabaseUserOldId != null)
                {
                    var DatabaseUser = context.DatabaseUserImportInstance.QueryNewEntityForOldId(DatabaseUserOldId, context);

                    if (DatabaseUser == null)
                    {
                        // The target has not been imported yet, so the result is Incomplete rather
                        // than a verdict either way.
                        return ComparisionState.Incomplete;
                    }
                    // Compares by Id rather than by object reference, so different instances of
                    // the same row count as equal.
                    if (entity.DatabaseUser.Id != DatabaseUser.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else if (entity.DatabaseUser != null)
            {
                // A link on the entity with no key gives NotEqual, even though UpdateReferences
                // keeps the link when removeReferences is false.
                return ComparisionState.NotEqual;
            }
            return ComparisionState.Equal;
        }

        /// <inheritdoc/>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ChatUser entity, XmlReader reader, ImportContext context)
        {
            // ChatUser has no file streams, so the preliminary check always passes.
            return ComparisionState.Equal;
        }

        /// <inheritdoc/>
        public override bool CheckEqualityOnFileStreams(ChatUser entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // No file stream column exists to compare, so every column is reported equal.
            return true;
        }

        /// <inheritdoc/>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Copies only the five known names and leaves their values unparsed. Any other
            // attribute is dropped.
            var result = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("ChatClearedDate"))
            {
                result.Add("ChatClearedDate", xmlAttributes["ChatClearedDate"]);
            }

            if (xmlAttributes.ContainsKey("DatabaseUserFullName"))
            {
                result.Add("DatabaseUserFullName", xmlAttributes["DatabaseUserFullName"]);
            }

            if (xmlAttributes.ContainsKey("DatabaseUserInitials"))
            {
                result.Add("DatabaseUserInitials", xmlAttributes["DatabaseUserInitials"]);
            }

            if (xmlAttributes.ContainsKey("Photo"))
            {
                result.Add("Photo", xmlAttributes["Photo"]);
            }

            if (xmlAttributes.ContainsKey("HasChatDeleted"))
            {
                result.Add("HasChatDeleted", xmlAttributes["HasChatDeleted"]);
            }
            else
            {
                // Inserts "false" (the output of XmlConvert.ToString(false)), so HasChatDeleted is
                // always present in the result.
                result.Add("HasChatDeleted", System.Xml.XmlConvert.ToString(false));
            }
            return result;
        }

        /// <inheritdoc/>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Keeps only DatabaseUser. An absent key stays absent, which UpdateReferences reads as
            // "remove or keep" depending on removeReferences.
            var result = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("DatabaseUser"))
            {
                result.Add("DatabaseUser", xmlReferences["DatabaseUser"]);
            }

            return result;
        }

        /// <inheritdoc/>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        /// <inheritdoc/>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <inheritdoc/>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Unknown names leave value null and return false.
            value = null;
            if (attributeName == "ChatClearedDate")
            {
                // A malformed value throws instead of returning false. The boolean result only
                // reports whether the name is known.
                value = XmlConvert.ToDateTime(attributeValue, System.Xml.XmlDateTimeSerializationMode.Utc);
                return true;
            }

            if (attributeName == "DatabaseUserFullName")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "DatabaseUserInitials")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "Photo")
            {
                // Invalid Base64 throws FormatException in the same way.
                value = Convert.FromBase64String(attributeValue);
                return true;
            }

            if (attributeName == "HasChatDeleted")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This is the single reference name, the same key read by GetReferences,
            // UpdateReferences and CheckEqualityOnReferences.
            yield return "DatabaseUser";
        }

        /// <inheritdoc/>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Yields the same five names, in the same order, that GetAttributes and TryGetValue
            // handle.
            yield return "ChatClearedDate";
            yield return "DatabaseUserFullName";
            yield return "DatabaseUserInitials";
            yield return "Photo";
            yield return "HasChatDeleted";
        }

        /// <inheritdoc/>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Returns a new empty list on each call, because ChatUser has no single-child
            // collections.
            return new List<string>();
        }
        #endregion

        /// <inheritdoc/>
        public override void ResetRequiredReferences(ChatUser entity, ImportContext context)
        {
        }

        /// <inheritdoc/>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Passes the call unchanged to the base implementation and adds no names of its own.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
