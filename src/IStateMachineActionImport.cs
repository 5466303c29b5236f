/*
 * Imports IStateMachineAction entities by implementing the per-entity hooks of EntityImportBase
 * for ImportContext. It handles four attributes (InvokeType, Position, XmlConfiguration,
 * FullTypeName) and three references (Extension, AvailableDocumentTemplateForStereotype,
 * ConfigurableAiAssistant), and it has no child elements or file streams. GetAttributes and
 * GetReferences turn raw XML dictionaries into keyed dictionaries. UpdateAttributes and
 * UpdateReferences write those dictionaries onto an entity, and the CheckEquality methods compare
 * the same dictionaries against it. When an attribute is absent, GetAttributes, UpdateAttributes
 * and CheckEqualityOnAttributes all fall back to the same values (Unknown, 0, empty string), which
 * keeps writing and comparing consistent. Revision lookups go through the context's NHibernate
 * session, both to detect changes on the target and to list deleted entities at initialization.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

using System;
using System.Collections.Generic;

using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;


#pragma warning disable 612

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Holds no fields, so every hook works only from its arguments, the context and the entity.
    /// </summary>
    public class IStateMachineActionImport : EntityImportBase<IStateMachineAction, ImportContext>
    {   
        /// <summary>
        /// Returns Unknown for every input, without reading the XML reader or the references and
        /// without touching the entity.
        /// </summary>
        public override ExportImportBaseComponent.XmiExportImport.RequiredReferencesState UpdateRequiredReferences(IStateMachineAction entity, object entityId, string oldId, ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ExportImportBaseComponent.XmiExportImport.ElementImportMode elementImportMode, ImportContext context)
        {   
            return RequiredReferencesState.Unknown;
        }
        /// <summary>
        /// For each attribute, ExecuteAttributeMerge checks the name against the ignore list; when
        /// the attribute may be merged, the dictionary value is converted and stored. When the key
        /// is missing, the property is reset to its fallback rather than left as it was. For
        /// example, an entity with Position 7 and a dictionary without Position ends up with
        /// Position 0.
        /// </summary>
        public override void UpdateAttributes(IStateMachineAction entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Fetched once and reused for all four attribute checks below.
            IList<string> attributesNotToUpdate = GetAttributesToIgnoreByUpdate(entity, context);
    
            // If defined, the relevant property is set.
            if (ExecuteAttributeMerge("InvokeType", attributesNotToUpdate))
            {
                if (attributes.ContainsKey("InvokeType"))
                {
                    // Converted through the context's XmlEnumConvert, the same converter that
                    // GetAttributes and TryGetValue use for this enum.
                    entity.InvokeType = context.XmlEnumConvert.ToEnum<EntityEnums.InvokeType>(attributes["InvokeType"]);
                }
                else
                {
                    entity.InvokeType = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.InvokeType.Unknown;
                }
            }
            // If defined, the relevant property is set.
            if (ExecuteAttributeMerge("Position", attributesNotToUpdate))
            {
                if (attributes.ContainsKey("Position"))
                {
                    // XmlConvert.ToInt64 parses XML number text, so "42" becomes 42. Non-numeric
                    // text throws FormatException and values outside the long range throw
                    // OverflowException, after InvokeType has already been written.
                    entity.Position = XmlConvert.ToInt64(attributes["Position"]);
                }
                else
                {
                    entity.Position = 0;
                }
            }
            // If defined, the relevant property is set.
            if (ExecuteAttributeMerge("XmlConfiguration", attributesNotToUpdate))
            {
                if (attributes.ContainsKey("XmlConfiguration"))
                {
                    // Stored as the raw string, without parsing.
                    entity.XmlConfiguration = attributes["XmlConfiguration"];
                }
                else
                {
                    // Falls back to an empty string, not null; CheckEqualityOnAttributes compares
                    // against string.Empty in the same case.
                    entity.XmlConfiguration = string.Empty;
                }
            }
            // If defined, the relevant property is set.
            if (ExecuteAttributeMerge("FullTypeName", attributesNotToUpdate))
            {
                if (attributes.ContainsKey("FullTypeName"))
                {
                    entity.FullTypeName = attributes["FullTypeName"];
                }
                else
                {
                    entity.FullTypeName = string.Empty;
                }
            }
        }
        public override void ReadFileStreamReference(IStateMachineAction entity, XmlReader reader, ImportContext context)
        {
            
        }
        public override void UpdateFileStream(IStateMachineAction entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            
        }
        /// <summary>
        /// Each reference value is an old id from the source; the matching per-type import instance
        /// on the context turns it into an entity from this import. A resolved entity is assigned.
        /// An unresolved id is recorded through AddMissingReferenceAttribute with the entity, oldId
        /// and property name, and the property stays unchanged. A missing key clears the property
        /// only when removeReferences is true.
        /// </summary>
        public override void UpdateReferences(IStateMachineAction entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            if (references.ContainsKey("Extension"))
            {
                var buffer = references["Extension"];

                // A key that is present with a null value does nothing, even when removeReferences
                // is true.
                if (buffer != null)
                {
                    var entityInstance = context.ExtensionImportInstance.QueryNewEntityForOldId(buffer, context);

                    if (entityInstance != null)
                    {
                        entity.Extension = entityInstance;
                    }
                    else
                    {
                        // The property is not changed here; only the old id and the property name
                        // are recorded against the entity.
                        context.AddMissingReferenceAttribute(buffer, entity, oldId, "Extension");
                    }
                }
            }
            else if (removeReferences == true)
            {
                // Runs only when the key is absent and removal was requested; otherwise an absent
                // key keeps the current reference.
                entity.Extension = null;
            }
            // Same resolve, record or clear pattern as Extension, using the
            // AvailableDocumentTemplateForStereotype import instance.
            if (references.ContainsKey("AvailableDocumentTemplateForStereotype"))
            {
                var buffer = references["AvailableDocumentTemplateForStereotype"];

                if (buffer != null)
                {
                    var entityInstance = context.AvailableDocumentTemplateForStereotypeImportInstance.QueryNewEntityForOldId(buffer, context);

                    if (entityInstance != null)
                    {
                        entity.AvailableDocumentTemplateForStereotype = entityInstance;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(buffer, entity, oldId, "AvailableDocumentTemplateForStereotype");
                    }
                }
            }
            else if (removeReferences == true)
            {
                entity.AvailableDocumentTemplateForStereotype = null;
            }
            // Same pattern again, using the ConfigurableAiAssistant import instance.
            if (references.ContainsKey("ConfigurableAiAssistant"))
            {
                var buffer = references["ConfigurableAiAssistant"];

                if (buffer != null)
                {
                    var entityInstance = context.ConfigurableAiAssistantImportInstance.QueryNewEntityForOldId(buffer, context);

                    if (entityInstance != null)
                    {
                        entity.ConfigurableAiAssistant = entityInstance;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(buffer, entity, oldId, "ConfigurableAiAssistant");
                    }
                }
            }
            else if (removeReferences == true)
            {
                entity.ConfigurableAiAssistant = null;
            }
        }
        /// <summary>
        /// Returns Unknown for elements outside the configured entities namespace. Inside that
        /// namespace, an element without a type name throws ImportException. Because the switch has
        /// only a default branch, every element that passes the type-name check still returns
        /// Unknown, which matches IsXmiChildElement returning false.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Unknown;
            }
    
            var entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
    
            switch (xmlReader.LocalName)
            {
                default:
                    return ChildMergeState.Unknown;
            }
        }
    
        /// <summary>
        /// Both the parent's type and the property name "Actions" must match; ITransitionType is
        /// checked before IState. Any other combination leaves the entity unchanged and raises no
        /// error.
        /// </summary>
        public override void SetParent(IStateMachineAction entity, object parent, string parentChildPropertyName, ImportContext context)
        {   
            if (parent is ITransitionType && parentChildPropertyName == "Actions")
            {
                entity.ParentAsTransition = (ITransitionType)parent;
                return;
            }
            if (parent is IState && parentChildPropertyName == "Actions")
            {
                entity.ParentAsState = (IState)parent;
                return;
            }
        }
        /// <summary>
        /// Returns true, which tells the caller that the Uuid, Ouid and Cuid getters and setters
        /// below are in use.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {   
            return true;
        }
        public override void SetUuid(IStateMachineAction entity, string uuid, ImportContext context)
        {   
            // XmlConvert.ToGuid throws FormatException on malformed text; SetOuid and SetCuid
            // behave the same way.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }
        public override string GetUuid(IStateMachineAction entity, ImportContext context)
        {   
            // XmlConvert.ToString produces text that XmlConvert.ToGuid accepts, so GetUuid
            // followed by SetUuid gives back the same Guid; the same holds for Ouid and Cuid.
            return XmlConvert.ToString(entity.Uuid);
        }
        public override void SetOuid(IStateMachineAction entity, string ouid, ImportContext context)
        {   
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }
        public override string GetOuid(IStateMachineAction entity, ImportContext context)
        {   
            return XmlConvert.ToString(entity.Ouid);
        }
        public override void SetCuid(IStateMachineAction entity, string cuid, ImportContext context)
        {   
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }
        public override string GetCuid(IStateMachineAction entity, ImportContext context)
        {   
            return XmlConvert.ToString(entity.Cuid);
        }
        public override void SetIsStub(IStateMachineAction entity, bool value, ImportContext context)
        {   
            entity.Stub = value;
        }
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {   
            switch (localName)
            {
                default:
                    return false;
            }
        }
        /// <summary>
        /// Looks up the entity's revision at the merge replication point and reports a modification
        /// when that revision's version is older than the current one. For example, EntityVersion 3
        /// against Version 5 gives true. Equal versions, or no revision at that point, give false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IStateMachineAction entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {   
            var entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            
            if (entityRevision != null)
            {
                if (entityRevision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Mirrors UpdateAttributes with the same ignore list, conversions and fallbacks, and
        /// returns false at the first mismatch. Attributes that ExecuteAttributeMerge rejects do
        /// not affect the result. For example, an entity with Position 0 and a dictionary without
        /// Position compares 0 with 0 and matches.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IStateMachineAction entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesNotToUpdate = GetAttributesToIgnoreByUpdate(entity, context);
    
            // If defined, the relevant property is set.
            if (ExecuteAttributeMerge("InvokeType", attributesNotToUpdate))
            {
                if (attributes.ContainsKey("InvokeType"))
                {
                    if (entity.InvokeType != context.XmlEnumConvert.ToEnum<EntityEnums.InvokeType>(attributes["InvokeType"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.InvokeType != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.InvokeType.Unknown)
                    {
                        return false;
                    }
                }
            }
            // If defined, the relevant property is set.
            if (ExecuteAttributeMerge("Position", attributesNotToUpdate))
            {
                if (attributes.ContainsKey("Position"))
                {
                    // Values are compared after parsing, so "042" and "42" both match a Position
                    // of 42.
                    if (entity.Position != XmlConvert.ToInt64(attributes["Position"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Position != 0)
                    {
                        return false;
                    }
                }
            }
            // If defined, the relevant property is set.
            if (ExecuteAttributeMerge("XmlConfiguration", attributesNotToUpdate))
            {
                if (attributes.ContainsKey("XmlConfiguration"))
                {
                    // The C# string != operator compares ordinally and is case-sensitive, so text
                    // that differs only in letter case counts as a mismatch.
                    if (entity.XmlConfiguration != attributes["XmlConfiguration"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.XmlConfiguration != string.Empty)
                    {
                        return false;
                    }
                }
            }
            // If defined, the relevant property is set.
            if (ExecuteAttributeMerge("FullTypeName", attributesNotToUpdate))
            {
                if (attributes.ContainsKey("FullTypeName"))
                {
                    if (entity.FullTypeName != attributes["FullTypeName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.FullTypeName != string.Empty)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns NotEqual when one side has a reference the other lacks or the ids differ,
        /// Unknown when an old id cannot yet be resolved, and Equal otherwise. References are
        /// checked in a fixed order and the first non-Equal result is returned. As a result, an
        /// Unknown on Extension hides a NotEqual on a later reference.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IStateMachineAction entity, Dictionary<string, string> references, ImportContext context)
        {   
            if (references.ContainsKey("Extension"))
            {   
                // A present key with a null entity reference is NotEqual even when the key's value
                // is null. A null value paired with a set reference skips the id check and counts
                // as matching.
                if (entity.Extension == null)
                {   
                    return ComparisionState.NotEqual;
                }
                
                string buffer = references["Extension"];
    
                if (buffer != null)
                {
                    var entityInstance = context.ExtensionImportInstance.QueryNewEntityForOldId(buffer, context);
    
                    if (entityInstance == null)
                    {   
                        // Returns right away, so the later references are not compared.
                        return ComparisionState.Unknown;
                    }
    
                    // References are compared by Id, not by object identity.
                    if (entity.Extension.Id != entityInstance.Id)
                    {   
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            { 
                // An absent key requires the entity's reference to be null. UpdateReferences, by
                // contrast, clears the reference in this case only when removeReferences is true.
                if (entity.Extension != null)
                {   
                    return ComparisionState.NotEqual;
                }
            }

            if (references.ContainsKey("AvailableDocumentTemplateForStereotype"))
            {   
                if (entity.AvailableDocumentTemplateForStereotype == null)
                {   
                    return ComparisionState.NotEqual;
                }
                
                string buffer = references["AvailableDocumentTemplateForStereotype"];
    
                if (buffer != null)
                {
                    var entityInstance = context.AvailableDocumentTemplateForStereotypeImportInstance.QueryNewEntityForOldId(buffer, context);
    
                    if (entityInstance == null)
                    {   
                        return ComparisionState.Unknown;
                    }
    
                    if (entity.AvailableDocumentTemplateForStereotype.Id != entityInstance.Id)
                    {   
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            { 
                if (entity.AvailableDocumentTemplateForStereotype != null)
                {   
                    return ComparisionState.NotEqual;
                }
            }

            if (references.ContainsKey("ConfigurableAiAssistant"))
            {   
                if (entity.ConfigurableAiAssistant == null)
                {   
                    return ComparisionState.NotEqual;
                }
                
                string buffer = references["ConfigurableAiAssistant"];
    
                if (buffer != null)
                {
                    var entityInstance = context.ConfigurableAiAssistantImportInstance.QueryNewEntityForOldId(buffer, context);
    
                    if (entityInstance == null)
                    {   
                        return ComparisionState.Unknown;
                    }
    
                    if (entity.ConfigurableAiAssistant.Id != entityInstance.Id)
                    {   
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            { 
                if (entity.ConfigurableAiAssistant != null)
                {   
                    return ComparisionState.NotEqual;
                }
            }
            return ComparisionState.Equal;
        }
        
        /// <summary>
        /// Always returns Equal, so file streams never cause a difference for this entity.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IStateMachineAction entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }
        public override bool CheckEqualityOnFileStreams(IStateMachineAction entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }
        /// <summary>
        /// Always returns all four keys: values present in the input are copied and missing ones
        /// get fallbacks, while unrelated input keys are dropped. For example, {"Position":"5"}
        /// yields InvokeType as Unknown text from XmlEnumConvert, Position "5", and an empty
        /// XmlConfiguration and FullTypeName.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var result = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("InvokeType"))
            {
                result.Add("InvokeType", xmlAttributes["InvokeType"]);
            }
            else
            {
                result.Add("InvokeType", context.XmlEnumConvert.ToString(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.InvokeType.Unknown));
            }

            if (xmlAttributes.ContainsKey("Position"))
            {
                result.Add("Position", xmlAttributes["Position"]);
            }
            else
            {
                // The cast selects the Int64 overload, which yields "0".
                result.Add("Position", XmlConvert.ToString((long)0));
            }

            if (xmlAttributes.ContainsKey("XmlConfiguration"))
            {
                result.Add("XmlConfiguration", xmlAttributes["XmlConfiguration"]);
            }
            else
            {
                result.Add("XmlConfiguration", string.Empty);
            }

            if (xmlAttributes.ContainsKey("FullTypeName"))
            {
                result.Add("FullTypeName", xmlAttributes["FullTypeName"]);
            }
            else
            {
                result.Add("FullTypeName", string.Empty);
            }

            return result;
        }
    
        /// <summary>
        /// Copies only the keys that are present and adds no defaults. An absent key is therefore
        /// passed on, and UpdateReferences and CheckEqualityOnReferences treat it as "clear" or
        /// "must be null".
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var result = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("Extension"))
            {
                result.Add("Extension", xmlReferences["Extension"]);
            }

            if (xmlReferences.ContainsKey("AvailableDocumentTemplateForStereotype"))
            {
                result.Add("AvailableDocumentTemplateForStereotype", xmlReferences["AvailableDocumentTemplateForStereotype"]);
            }

            if (xmlReferences.ContainsKey("ConfigurableAiAssistant"))
            {
                result.Add("ConfigurableAiAssistant", xmlReferences["ConfigurableAiAssistant"]);
            }

            return result;
        }
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            
        }
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            
        }
        /// <summary>
        /// Converts a single named attribute with the same conversions used elsewhere and returns
        /// false with a null value for any other name. Conversion exceptions are not caught, so bad
        /// Position text throws instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out Object value)
        {
            value = null;

            switch (attributeName)
            {
                case "InvokeType":
                    value = context.XmlEnumConvert.ToEnum<EntityEnums.InvokeType>(attributeValue);
                    return true;

                case "Position":
                    value = XmlConvert.ToInt64(attributeValue);
                    return true;

                case "XmlConfiguration":
                    value = attributeValue;
                    return true;

                case "FullTypeName":
                    value = attributeValue;
                    return true;
            }
            return false;
        }
    
        public override long GetLastRevisionId(IStateMachineAction entity, ImportContext context)
        {
            var entityRevision = entity.GetLastRevision(context.NHibernateSession);

            // Returns the revision point id of the newest revision; when the entity has no
            // revision, the base class supplies the value.
            if (entityRevision != null) { return entityRevision.IStateMachineActionRevisionPointId; }
    
            return base.GetLastRevisionId(entity, context);
        }
        
        /// <summary>
        /// Runs only when an import mode is set and conflict resolution is None. It then registers
        /// every deleted IStateMachineAction of the target project with ImportInformation as a
        /// deleted entity.
        /// </summary>
        public override void Initialize(ExportImportBaseComponent.XmiExportImport.ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.None && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                var deletedEntities = IStateMachineActionRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
        
                foreach(var entity in deletedEntities)
                { 
                    // Built from the deleted entity's id and its revision point id, with the three
                    // string parts left empty.
                    var entityId = new EntityRevisionImportIdentifier(typeof(IStateMachineAction), entity.IStateMachineActionId, string.Empty, string.Empty, string.Empty, entity.IStateMachineActionRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityId);
                }
            }
        }
        /// <summary>
        /// These names must match the string keys used in GetReferences, UpdateReferences and
        /// CheckEqualityOnReferences; renaming one in a single place breaks the others.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "Extension";
            yield return "AvailableDocumentTemplateForStereotype";
            yield return "ConfigurableAiAssistant";
        }
        /// <summary>
        /// Lists the same four names, in the same order, that GetAttributes, UpdateAttributes and
        /// TryGetValue handle.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "InvokeType";
            yield return "Position";
            yield return "XmlConfiguration";
            yield return "FullTypeName";
        }
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Returns a new empty list on each call, so callers can change it without affecting
            // later calls.
            return new List<string>();
        }
        public override void ResetRequiredReferences(IStateMachineAction entity, ImportContext context)
        {
    
        }
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Only delegates to the base implementation and adds no attribute defaults of its own.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
#pragma warning restore 612
