/*
 * Imports ChatMessage entities from XML by wrapping the importer held in
 * context.MessageImportInstance, which handles the inherited Message part of each entity. Most
 * methods only forward to that importer. The ChatMessage-specific data is one attribute,
 * SendByUserFullName, and one reference, SendByUser, which is resolved through
 * context.DatabaseUserImportInstance. A Chat can also act as the parent. Where both parts are
 * involved, the order is fixed per method: some run the Message importer first and add the
 * ChatMessage data after it, while the equality checks compare the ChatMessage data first.
 */
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The generic arguments bind the shared import base to the ChatMessage entity type and this
    /// component's ImportContext, so every override below receives a typed entity and context.
    /// </summary>
    public  class ChatMessageImport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, object entityId, string oldId,
            EntityIdentifier parentEntity, string parentChildPropertyName,
            Dictionary<string, string> references, XmlReader xmlReader,
            ElementImportMode elementImportMode, ImportContext context)
        {
            // Every result from the Message importer except NothingChanged is reported as
            // UpdateSuccessful, so any other state it returns is not passed on to the caller.
            var result = context.MessageImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            if (result == RequiredReferencesState.NothingChanged) return RequiredReferencesState.NothingChanged;
            return RequiredReferencesState.UpdateSuccessful;
        }
        public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, Dictionary<string, String> attributes, ImportContext context)
        {
            // The Message attributes are applied first. SendByUserFullName is then merged only if
            // it is not in the ignore list for this entity.
            context.MessageImportInstance.UpdateAttributes(entity, attributes, context);
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("SendByUserFullName", attributesToIgnoreByUpdate))
            {
                // A missing key clears the property to null rather than keeping the current value,
                // so the imported attribute set is treated as complete.
                if (attributes.ContainsKey("SendByUserFullName")) entity.SendByUserFullName = attributes["SendByUserFullName"];
                else entity.SendByUserFullName = null;
            }
        }

        public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, XmlReader reader, ImportContext context)
        {
            context.MessageImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.MessageImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity,string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // The inherited references are resolved first. SendByUser is then mapped from its old
            // id to an entity already created by the user importer.
            context.MessageImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
            if (references.ContainsKey("SendByUser"))
            {
                string sendByUserOldId = references["SendByUser"];
                // A SendByUser key whose value is null leaves the current SendByUser untouched,
                // which is different from a missing key.
                if (sendByUserOldId != null)
                {
                    var sendByUser = context.DatabaseUserImportInstance.QueryNewEntityForOldId(sendByUserOldId, context);
                    // If no user has been imported for that old id yet, the unresolved link is
                    // recorded on the context with the old id, the entity, its own old id and the
                    // property name, instead of failing.
                    if (sendByUser != null) entity.SendByUser = sendByUser;
                    else context.AddMissingReferenceAttribute(sendByUserOldId, entity, oldId, "SendByUser");
                }
            }
            else if (removeReferences)
            {
            	// Cleared only when the caller asks for references to be removed and the XML
            	// carries no SendByUser key.
            	entity.SendByUser = null;
            }
        }


        /// <summary>
        /// Any state other than Unknown from the base importer is final; Unknown falls through to
        /// the ChatMessage checks.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState state = context.MessageImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (state != ChildMergeState.Unknown) return state;

            // An element outside the configured entities namespace is reported as a new element
            // without any type check.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) return ChildMergeState.NewElement; 

            string systemType = GetEntityTypeName(xmlReader);
            // Within the entities namespace, a child must carry a type name. Without one, the
            // import stops with an ImportException.
            if (systemType == null) throw new ImportException("Child entity must provide a type name.");

            // This class adds no child collections of its own, so any typed entity child that the
            // Message importer did not claim counts as a new element.
            return ChildMergeState.NewElement;
        }

        public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Only a Chat reached through the ChatMessages property sets the Chat link. Any other
            // parent or property name goes to the Message importer.
            if (parent is Chat && parentChildPropertyName == "ChatMessages") entity.Chat = (Ixtevo.Objectif.Components.EntityComponent.Entities.Chat) parent;
            else context.MessageImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // The identifier and stub methods below forward unchanged, so uuid, ouid and cuid
            // handling is exactly that of the Message importer.
            return context.MessageImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, string uuid, ImportContext context)
        {
            context.MessageImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, ImportContext context)
        {
            return context.MessageImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, string ouid, ImportContext context)
        {
            context.MessageImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, ImportContext context)
        {
            return context.MessageImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, string cuid, ImportContext context)
        {
            context.MessageImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, ImportContext context)
        {
            return context.MessageImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, bool value, ImportContext context)
        {
            context.MessageImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // No ChatMessage-specific child element names exist, so the answer comes from the
            // Message importer alone.
            if (context.MessageImportInstance.IsXmiChildElement(localName, context)) return true;

            return false;
        }

        public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // SendByUserFullName is compared first and returns false as soon as it differs. The
            // Message comparison runs only if it matches or is ignored.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("SendByUserFullName", attributesToIgnoreByUpdate))
            {
            	if (attributes.ContainsKey("SendByUserFullName"))
            	{
            		if (entity.SendByUserFullName != attributes["SendByUserFullName"]) return false;
            	}
            	else
            	{
            		// A missing key matches only an entity whose SendByUserFullName is null. This
            		// mirrors the clearing rule in UpdateAttributes.
            		if (entity.SendByUserFullName != null) return false;
            	}
            }

            if (!context.MessageImportInstance.CheckEqualityOnAttributes(entity, attributes, context)) return false;
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, Dictionary<string, string> references, ImportContext context)
        {
            // SendByUser is compared before the inherited references. A present key with no user
            // on the entity is NotEqual.
            if (references.ContainsKey("SendByUser"))
            {
                if (entity.SendByUser == null) return ComparisionState.NotEqual;
                string sendByUserOldId = references["SendByUser"];
                // A null old id skips the comparison, so an entity with any user is treated as
                // equal on this reference.
                if (sendByUserOldId != null)
                {
                    var sendByUser = context.DatabaseUserImportInstance.QueryNewEntityForOldId(sendByUserOldId, context);
                    // If the old id cannot yet be mapped to an imported user, the result is
                    // CannotQueryEntity rather than NotEqual. The entities are then compared by
                    // Id, not by reference.
                    if (sendByUser == null) return ComparisionState.CannotQueryEntity;
                    if (entity.SendByUser.Id != sendByUser.Id) return ComparisionState.NotEqual;
                }
            }
            else if (entity.SendByUser != null) return ComparisionState.NotEqual;

            ComparisionState result = context.MessageImportInstance.CheckEqualityOnReferences(entity, references, context);
            // Any non-Equal result from the Message importer, such as CannotQueryEntity, is
            // returned as is.
            if (result != ComparisionState.Equal) return result;

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, XmlReader reader, ImportContext context)
        {
            // File streams belong to the Message part only, so this check and the two stream
            // methods simply forward.
            ComparisionState result = context.MessageImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (result != ComparisionState.Equal) return result;

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.MessageImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)) return false;

            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The Message attributes are copied into a new dictionary so that SendByUserFullName
            // can be added without changing the dictionary the Message importer returned.
            var attributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> keyValuePair in context.MessageImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(keyValuePair.Key, keyValuePair.Value);
            }

            // Dictionary.Add throws ArgumentException if the Message importer had already returned
            // a SendByUserFullName key.
            if (xmlAttributes.ContainsKey("SendByUserFullName")) attributes.Add("SendByUserFullName", xmlAttributes["SendByUserFullName"]);
            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Built the same way as GetAttributes: the Message references come first, then
            // SendByUser is added only when the XML supplies it.
            var references = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> keyValuePair in context.MessageImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(keyValuePair.Key, keyValuePair.Value);
            }

            if (xmlReferences.ContainsKey("SendByUser")) references.Add("SendByUser", xmlReferences["SendByUser"]);
            return references;
        }
        
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.MessageImportInstance.ReadChildEntities(entityIdentifier, context); 
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.MessageImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out value starts as null so it is set on every path. SendByUserFullName is
            // returned as the raw string without conversion.
            value = null; 
            if (attributeName == "SendByUserFullName")
            {
                value = attributeValue; 
                return true;
            }
            // For any other name, the Message importer sets the out value and decides whether the
            // name is known.
            if (context.MessageImportInstance.TryGetValue(attributeName, attributeValue, context, out value)) return true;

            return false;
         }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The Message reference names are yielded first and SendByUser last. Because the
            // method is an iterator, the Message importer is only queried when the sequence is
            // enumerated.
            foreach (string referenceName in context.MessageImportInstance.GetReferenceNames(context)) yield return referenceName;
            yield return "SendByUser";
        }        

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // In contrast to GetReferenceNames, the ChatMessage attribute name comes before the
            // Message attribute names.
            yield return "SendByUserFullName";
            foreach (string attributeName in context.MessageImportInstance.GetAttributeNames(context)) yield return attributeName;
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // No single-child collections are added for ChatMessage.
            foreach (var childCollectionName in context.MessageImportInstance.GetSingleChildCollectionNames(context)) yield return childCollectionName;
        }
        
        public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ChatMessage entity, ImportContext context)
        {
            // SendByUser is not reset here. Only the Message importer's required references are
            // reset.
            context.MessageImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // This only calls the shared base implementation and adds no check for
            // SendByUserFullName.
            base.EnsureAttributeExists(attributes, context);
         }
    }
}
