/*
 * Maps XML import data onto ChatProjectGroup entities, which carry one plain attribute,
 * ProjectGroupName, and one reference, ProjectGroup. GetAttributes and GetReferences cut the raw
 * XML dictionaries down to those two keys. CheckEqualityOnAttributes and CheckEqualityOnReferences
 * decide whether a stored entity already matches, and UpdateAttributes and UpdateReferences write
 * the values onto it. A reference id from the file is turned into the matching imported
 * ProjectGroup through context.ProjectGroupImportInstance. The entity has no child elements, file
 * streams or required references, so those overrides do nothing or report success.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ChatProjectGroupImport : EntityImportBase<ChatProjectGroup, ImportContext>
    {
        /// <summary>
        /// Returns Ok without looking at any reference, so nothing here ever holds back creation of
        /// the entity.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ChatProjectGroup entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<String, String> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Ok;
        }
        public override void UpdateAttributes(ChatProjectGroup entity, Dictionary<String, String> attributes, ImportContext context)
        {
            // Any attribute name in this list is left untouched by the merge below.
            IList<string> attributesToIgnoreInMerge = GetAttributesToIgnoreByUpdate(entity, context);
            // A missing key sets the name to null instead of keeping the old value. Example: an
            // entity named "A" imported with attributes {} ends with ProjectGroupName null.
            if (ExecuteAttributeMerge("ProjectGroupName", attributesToIgnoreInMerge)) { if (attributes.ContainsKey("ProjectGroupName"))  entity.ProjectGroupName = attributes["ProjectGroupName"]; else  entity.ProjectGroupName = null;}
        }
        public override void ReadFileStreamReference(ChatProjectGroup entity, System.Xml.XmlReader reader, ImportContext context)
        {
        }
        public override void UpdateFileStream(ChatProjectGroup entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
        }
        public override void UpdateReferences(ChatProjectGroup entity, String oldId, Dictionary<String, String> references, bool removeReferences, ImportContext context)
        {
            // There are three cases. A present key with a non-null id is resolved or recorded as
            // missing. A present key holding null changes nothing. An absent key clears the
            // reference, but only when removeReferences is true.
            if (references.ContainsKey("ProjectGroup")) 
            {
                string oldRef = references["ProjectGroup"];
                if (oldRef != null)
                {
                    // Turns the id used in the import file into the ProjectGroup created for it
                    // during this import.
                    ProjectGroup refProjectGroup = context.ProjectGroupImportInstance.QueryNewEntityForOldId(oldRef, context);
                    if (refProjectGroup != null) 
                    {
                        entity.ProjectGroup = refProjectGroup;
                    }
                    else 
                    {
                        // If that ProjectGroup is not imported yet, the entity, its old id and the
                        // property name are recorded on the context, and ProjectGroup keeps its
                        // current value.
                        context.AddMissingReferenceAttribute(oldRef, entity, oldId, "ProjectGroup");
                    }
                }
            }
            else if (removeReferences) entity.ProjectGroup = null;
        }
        public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, String xmiId, String uuid, String ouid, String cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Only elements in the configured entities namespace are checked, and they must name a
            // type or an ImportException is thrown. Every element that does not throw returns Ok
            // without any child being created.
            if (xmlReader.NamespaceURI == context.Configuration.EntitiesNamespace)
            {
                String typeName = GetEntityTypeName(xmlReader);
                if (typeName == null)
                {
                    throw new ImportException("Child entity must provide a type name.");
                }
            }
            return ChildMergeState.Ok;
        }
        public override void SetParent(ChatProjectGroup entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Chat is set only for a Chat parent under "ChatProjectGroups"; any other parent or
            // property name is silently ignored.
            if (parent is Chat && parentChildPropertyName == "ChatProjectGroups") entity.Chat = (Chat)parent;
        }
        /// <summary>
        /// Returning true makes the Uuid, Ouid and Cuid accessors below part of the import.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context) { return true; }
        public override void SetUuid(ChatProjectGroup entity, String uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException for text that is not a Guid; the Ouid and
            // Cuid setters behave the same way.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }
        public override String GetUuid(ChatProjectGroup entity, ImportContext context)
        {
            // Gives the Guid in the dashed text form that XmlConvert.ToGuid reads back.
            return XmlConvert.ToString(entity.Uuid);
        }
        public override void SetOuid(ChatProjectGroup entity, String ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }
        public override String GetOuid(ChatProjectGroup entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        public override void SetCuid(ChatProjectGroup entity, String cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }
        public override String GetCuid(ChatProjectGroup entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
        public override void SetIsStub(ChatProjectGroup entity, bool value, ImportContext context) { entity.Stub = value; }
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // No element name is treated as an XMI child of this entity.
            return false;}
        public override bool CheckEqualityOnAttributes(ChatProjectGroup entity, Dictionary<String, String> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreInMerge = GetAttributesToIgnoreByUpdate(entity, context);
            // Follows the same rules as UpdateAttributes: a missing key matches only a null name,
            // and an ignored attribute always counts as equal. Example: with the name "A",
            // {ProjectGroupName:"A"} returns true and {} returns false.
            if (ExecuteAttributeMerge("ProjectGroupName", attributesToIgnoreInMerge)) { if (attributes.ContainsKey("ProjectGroupName")) {if (entity.ProjectGroupName != attributes["ProjectGroupName"]) return false;} else if (entity.ProjectGroupName != null) return false;}
            return true;
        }
        public override ComparisionState CheckEqualityOnReferences(ChatProjectGroup entity, Dictionary<String, String> references, ImportContext context)
        {
            if (references.ContainsKey("ProjectGroup")) 
            { 
                // A reference key in the file with no ProjectGroup on the entity is NotEqual, even
                // when the key holds null.
                if (entity.ProjectGroup == null) return ComparisionState.NotEqual;
                string oldRef = references["ProjectGroup"];
                if (oldRef != null) 
                {
                    ProjectGroup refProjectGroup = context.ProjectGroupImportInstance.QueryNewEntityForOldId(oldRef, context);
                    // The target has not been imported yet, so the two cannot be compared until
                    // ids are resolved.
                    if (refProjectGroup == null) return ComparisionState.NeedsIdResolution;
                    // The two ProjectGroups are compared by Id, not by object identity.
                    if (entity.ProjectGroup.Id != refProjectGroup.Id) return ComparisionState.NotEqual;
                }
            }
            else if (entity.ProjectGroup != null) return ComparisionState.NotEqual;
            // This is also reached when the key holds null while the entity has a ProjectGroup,
            // and that case counts as Equal.
            return ComparisionState.Equal;
        }
        public override ComparisionState PerformPreliminaryFileStreamCheck(ChatProjectGroup entity, System.Xml.XmlReader reader, ImportContext context)
        {
            // The entity has no file streams, so this check always passes.
            return ComparisionState.Equal;
        }
        public override bool CheckEqualityOnFileStreams(ChatProjectGroup entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            return true;
        }
        public override Dictionary<String, String> GetAttributes(Dictionary<String, String> xmlAttributes, ImportContext context)
        {
            Dictionary<String, String> attributes = new Dictionary<String, String>();
            // Every other XML attribute is dropped here, so the later methods only ever see this
            // one key.
            if (xmlAttributes.ContainsKey("ProjectGroupName")) attributes.Add("ProjectGroupName", xmlAttributes["ProjectGroupName"]);
            return attributes;
        }
        public override Dictionary<String, String> GetReferences(Dictionary<String, String> xmlReferences, ImportContext context)
        {
            Dictionary<String, String> references = new Dictionary<String, String>();
            // The value is copied even when it is null; UpdateReferences and
            // CheckEqualityOnReferences both handle a null id.
            if (xmlReferences.ContainsKey("ProjectGroup")) references.Add("ProjectGroup", xmlReferences["ProjectGroup"]);
            return references;
        }
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            // The name is returned as the raw string. Any other attribute name gives false with
            // value left null.
            if (attributeName == "ProjectGroupName") { value = attributeValue; return true; }
            return false;
        }
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The name is produced lazily through yield on each enumeration.
            yield return "ProjectGroup";
        }
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "ProjectGroupName";
        }
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Returns a new empty list on each call, because the entity has no single-child
            // collections.
            return new List<string>();
        }
        public override void ResetRequiredReferences(ChatProjectGroup entity, ImportContext context)
        {
        }
        public override void EnsureAttributeExists(Dictionary<String, String> attributes, ImportContext context)
        {
            // Only hands on to the base class and adds no attributes of its own.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
