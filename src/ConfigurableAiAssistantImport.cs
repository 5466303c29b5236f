/*
 * Imports ConfigurableAiAssistant entities from XMI-style XML by reading their attribute and
 * reference dictionaries, writing them onto the entity, and comparing them with an existing entity
 * when merging. Nearly every override forwards to context.IElementImportInstance before or after
 * handling this type's own fourteen attributes and seven references, so behaviour shared with that
 * importer lives there. GetAttributes and GetReferences build the dictionaries that
 * UpdateAttributes, CheckEqualityOnAttributes, UpdateReferences and CheckEqualityOnReferences then
 * consume, so all four must agree on key names and on defaults for absent values. References
 * arrive as old ids and are turned into target entities through QueryNewEntityForOldId on the
 * importer for the referenced type; any that cannot be resolved are recorded on the context. The
 * ConfiguredChainOfThought child collection is merged in MergeChildElement, listed in
 * ReadChildEntities and removed in RemoveChildren.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;


using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Type-specific importer for ConfigurableAiAssistant. It holds no fields; all state comes from
    /// the entity and the ImportContext passed into each call, and the Element importer reached
    /// through that context handles inherited members.
    /// </summary>
    public class ConfigurableAiAssistantImport : EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant, ImportContext>
    {
        /// <summary>
        /// The result is Incomplete only when the Element importer reports Incomplete; otherwise it
        /// is Complete. None of this type's seven references is treated as required here, so an
        /// unresolved one does not change this result and is instead handled later in
        /// UpdateReferences.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // All arguments go to the Element importer unchanged, including the XmlReader and the
            // import mode, so it can check the references it owns.
            var result = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            if (result == RequiredReferencesState.Incomplete)
            {
                return RequiredReferencesState.Incomplete; // parent result must be incomplete
            }
            // no required references for this type
            return RequiredReferencesState.Complete;
        }
        /// <summary>
        /// Copies the fourteen own attributes from the dictionary onto the entity after the Element
        /// importer has set its inherited ones. Each attribute is written only when
        /// ExecuteAttributeMerge allows it for the ignore set, so an ignored attribute keeps its
        /// current value. An allowed attribute that is absent is reset to a default rather than
        /// left alone: empty string for the type-name strings, false for the booleans, and null for
        /// the remaining strings.
        /// </summary>
        public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Inherited attributes are set first, so the own-attribute block below runs against an
            // entity whose base part is already updated.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // The ignore set is computed once and reused for all fourteen checks below.
            // CheckEqualityOnAttributes builds it the same way, so a value skipped here is also
            // skipped when checking equality.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            // Example: with the attribute allowed and the dictionary holding "X" under this key,
            // the property becomes "X". If the key is missing, the property becomes string.Empty
            // rather than null, matching the empty-string default that GetAttributes inserts for
            // this key.
            if (ExecuteAttributeMerge("ConfigurableAiAssistantTypeFullName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ConfigurableAiAssistantTypeFullName")) entity.ConfigurableAiAssistantTypeFullName = attributes["ConfigurableAiAssistantTypeFullName"];
                else entity.ConfigurableAiAssistantTypeFullName = string.Empty;
            }
            // Description has no default in GetAttributes, so a missing key reaches here and sets
            // the property to null.
            if (ExecuteAttributeMerge("Description", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Description")) entity.Description = attributes["Description"];
                else entity.Description = null;
            }
            // The three EntityOrWrapperTypeFullName attributes follow the same rule as the
            // assistant type name: a missing value becomes string.Empty, never null.
            if (ExecuteAttributeMerge("ContextEntityOrWrapperTypeFullName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ContextEntityOrWrapperTypeFullName")) entity.ContextEntityOrWrapperTypeFullName = attributes["ContextEntityOrWrapperTypeFullName"];
                else entity.ContextEntityOrWrapperTypeFullName = string.Empty;
            }
            if (ExecuteAttributeMerge("TargetEntityOrWrapperTypeFullName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TargetEntityOrWrapperTypeFullName")) entity.TargetEntityOrWrapperTypeFullName = attributes["TargetEntityOrWrapperTypeFullName"];
                else entity.TargetEntityOrWrapperTypeFullName = string.Empty;
            }
            if (ExecuteAttributeMerge("RShipEntityOrWrapperTypeFullName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("RShipEntityOrWrapperTypeFullName")) entity.RShipEntityOrWrapperTypeFullName = attributes["RShipEntityOrWrapperTypeFullName"];
                else entity.RShipEntityOrWrapperTypeFullName = string.Empty;
            }
            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", with surrounding
            // whitespace, and throws FormatException on anything else, so a malformed flag stops
            // this update part way through. GetAttributes supplies "false" when the flag is
            // missing from the XML.
            if (ExecuteAttributeMerge("AiAssistantStorageLocationCanBeChanged", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("AiAssistantStorageLocationCanBeChanged")) entity.AiAssistantStorageLocationCanBeChanged = XmlConvert.ToBoolean(attributes["AiAssistantStorageLocationCanBeChanged"]);
                else entity.AiAssistantStorageLocationCanBeChanged = false;
            }
            // ConfiguredInstruction and the later free-text attributes get no default in
            // GetAttributes. An absent key therefore clears the stored value to null.
            if (ExecuteAttributeMerge("ConfiguredInstruction", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ConfiguredInstruction")) entity.ConfiguredInstruction = attributes["ConfiguredInstruction"];
                else entity.ConfiguredInstruction = null;
            }
            // Parsed the same way as the storage-location flag. A missing key means false.
            if (ExecuteAttributeMerge("CanUserPromptsBeAppended", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("CanUserPromptsBeAppended")) entity.CanUserPromptsBeAppended = XmlConvert.ToBoolean(attributes["CanUserPromptsBeAppended"]);
                else entity.CanUserPromptsBeAppended = false;
            }
            // Plain string copy. Absent means null.
            if (ExecuteAttributeMerge("PropertiesToGenerateForTargetElements", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("PropertiesToGenerateForTargetElements")) entity.PropertiesToGenerateForTargetElements = attributes["PropertiesToGenerateForTargetElements"];
                else entity.PropertiesToGenerateForTargetElements = null;
            }
            // Plain string copy. Absent means null.
            if (ExecuteAttributeMerge("GenerationTargetLanguage", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("GenerationTargetLanguage")) entity.GenerationTargetLanguage = attributes["GenerationTargetLanguage"];
                else entity.GenerationTargetLanguage = null;
            }
            // Plain string copy. Absent means null.
            if (ExecuteAttributeMerge("AdditionalConfiguration", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("AdditionalConfiguration")) entity.AdditionalConfiguration = attributes["AdditionalConfiguration"];
                else entity.AdditionalConfiguration = null;
            }
            // Plain string copy. Absent means null, which clears any id already stored on the
            // entity.
            if (ExecuteAttributeMerge("ApiAssistantId", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ApiAssistantId")) entity.ApiAssistantId = attributes["ApiAssistantId"];
                else entity.ApiAssistantId = null;
            }
            // Plain string copy. Absent means null.
            if (ExecuteAttributeMerge("ContextElementDescriptionPropertyName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ContextElementDescriptionPropertyName")) entity.ContextElementDescriptionPropertyName = attributes["ContextElementDescriptionPropertyName"];
                else entity.ContextElementDescriptionPropertyName = null;
            }
            // Last of the fourteen attributes. CheckEqualityOnAttributes and TryGetValue must list
            // the same set of names for merges to stay consistent.
            if (ExecuteAttributeMerge("TargetElementDescriptionPropertyName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TargetElementDescriptionPropertyName")) entity.TargetElementDescriptionPropertyName = attributes["TargetElementDescriptionPropertyName"];
                else entity.TargetElementDescriptionPropertyName = null;
            }
        }
        /// <summary>
        /// This type adds no file-stream columns of its own, so reading file-stream references is
        /// left entirely to the Element importer.
        /// </summary>
        public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, System.Xml.XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }
        /// <summary>
        /// Only the Element importer's file streams exist for this type, so the named column is
        /// handled there.
        /// </summary>
        public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }
        /// <summary>
        /// Resolves each of the seven references from its old id to an entity in the target, after
        /// the Element importer has handled its own references. For each name there are four
        /// outcomes. If the key is present with an old id that resolves, the property is set. If it
        /// is present but unresolved, it is recorded as missing and the property is left unchanged.
        /// If it is present with a null value, nothing happens. If the key is absent, the property
        /// is cleared only when removeReferences is true.
        /// </summary>
        public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
            // The storage location is resolved through the Element importer, so its target is an
            // entity handled by that importer.
            if (references.ContainsKey("AiAssistantStorageLocation"))
            {
                var reference = references["AiAssistantStorageLocation"];
                if (reference != null)
                {
                    // QueryNewEntityForOldId maps the id found in the XML to the entity created or
                    // matched for it in this import. A null result means that entity is not
                    // available yet.
                    var reference_reference = context.IElementImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference != null)
                    {
                        entity.AiAssistantStorageLocation = reference_reference;
                    }
                    else
                    {
                        // Records the old id together with this entity, its old id and the
                        // property name, so the reference can be set once the target becomes
                        // known. The property keeps its previous value meanwhile.
                        context.AddMissingReferenceAttribute(reference, entity, oldId, "AiAssistantStorageLocation");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.AiAssistantStorageLocation = null;
            }
            // The three stereotype references are all resolved through the StereoType importer.
            // Each is handled independently, so one missing stereotype does not stop the others
            // being set.
            if (references.ContainsKey("TargetRshipStereoType"))
            {
                var reference = references["TargetRshipStereoType"];
                if (reference != null)
                {
                    var reference_reference = context.IStereoTypeImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference != null)
                    {
                        entity.TargetRshipStereoType = reference_reference;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(reference, entity, oldId, "TargetRshipStereoType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.TargetRshipStereoType = null;
            }
            // Same pattern as the previous stereotype reference, with its own property name for
            // the missing-reference record.
            if (references.ContainsKey("TargetElementStereoType"))
            {
                var reference = references["TargetElementStereoType"];
                if (reference != null)
                {
                    var reference_reference = context.IStereoTypeImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference != null)
                    {
                        entity.TargetElementStereoType = reference_reference;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(reference, entity, oldId, "TargetElementStereoType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.TargetElementStereoType = null;
            }
            // Same pattern as the previous stereotype reference, with its own property name for
            // the missing-reference record.
            if (references.ContainsKey("ContextElementStereoType"))
            {
                var reference = references["ContextElementStereoType"];
                if (reference != null)
                {
                    var reference_reference = context.IStereoTypeImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference != null)
                    {
                        entity.ContextElementStereoType = reference_reference;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(reference, entity, oldId, "ContextElementStereoType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContextElementStereoType = null;
            }
            // Both schema references, this one and ResponseSchema, are resolved through the
            // ExtensionSchema importer.
            if (references.ContainsKey("RequestContextSchema"))
            {
                var reference = references["RequestContextSchema"];
                if (reference != null)
                {
                    var reference_reference = context.ExtensionSchemaImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference != null)
                    {
                        entity.RequestContextSchema = reference_reference;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(reference, entity, oldId, "RequestContextSchema");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.RequestContextSchema = null;
            }
            // The initial state is resolved through the State importer. Apart from that, it
            // follows the same four outcomes as the other references.
            if (references.ContainsKey("InitialStateForTargetElements"))
            {
                var reference = references["InitialStateForTargetElements"];
                if (reference != null)
                {
                    var reference_reference = context.IStateImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference != null)
                    {
                        entity.InitialStateForTargetElements = reference_reference;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(reference, entity, oldId, "InitialStateForTargetElements");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.InitialStateForTargetElements = null;
            }
            // Second schema reference. Its missing-reference record uses its own name so the two
            // schemas are never confused.
            if (references.ContainsKey("ResponseSchema"))
            {
                var reference = references["ResponseSchema"];
                if (reference != null)
                {
                    var reference_reference = context.ExtensionSchemaImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference != null)
                    {
                        entity.ResponseSchema = reference_reference;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(reference, entity, oldId, "ResponseSchema");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ResponseSchema = null;
            }
        }
        /// <summary>
        /// Decides how a child XML element under an assistant is merged. The Element importer sees
        /// the element first and may end processing with Abort or Finish. Elements outside the
        /// entities namespace, and elements other than ConfiguredChainOfThought, are left for
        /// reading further down the tree. A ConfiguredChainOfThought element is merged into or
        /// created in that child collection.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            {
                // Any result other than Abort or Finish falls through, so this type's own children
                // are still checked after the Element importer has looked at the element.
                var childMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
                if (childMergeState == ChildMergeState.Abort || childMergeState == ChildMergeState.Finish)
                {
                    return childMergeState;
                }
            }
            // The namespace is compared with the configured entities namespace. Only elements in
            // that namespace can be this type's children.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.ReadNextChildInDepth;
            }
            // A child in the entities namespace without a type name cannot be mapped to an entity
            // class. The import is therefore aborted with ImportException instead of skipping the
            // element.
            var typeName = GetEntityTypeName(xmlReader);
            if (typeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            // Stays null in Create mode, because MergeChildCollection is not called there.
            EntityImportIdentifier newEntityIdentifier = null;
            if (xmlReader.LocalName == "ConfiguredChainOfThought")
            {
                // In Create mode no existing child is searched for. Otherwise MergeChildCollection
                // is given the chance to supply an identifier for an existing child through the
                // out parameter.
                if (context.Configuration.ImportMode != ImportMode.Create)
                {
                    MergeChildCollection(xmlReader, entityIdentifier, "ConfiguredChainOfThought", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out newEntityIdentifier);
                }
                // Receives the identifier found above, or null, together with the collection name,
                // the type name and the parent import mode.
                return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "ConfiguredChainOfThought", newEntityIdentifier, context, parentImportMode);
            }
            // Elements not handled by this type, including other names in the entities namespace,
            // continue the read one level deeper.
            return ChildMergeState.ReadNextChildInDepth; 
        }
        /// <summary>
        /// The parent link is stored by the Element importer; this type sets nothing of its own.
        /// </summary>
        public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }
        /// <summary>
        /// Whether uuid, ouid and cuid are used is decided entirely by the Element importer. The
        /// six uuid, ouid and cuid accessors below likewise forward to it.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }
        public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, string uuid, ImportContext context)
        { 
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }
        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, ImportContext context)
        { 
            return context.IElementImportInstance.GetUuid(entity, context);
        }
        public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, string ouid, ImportContext context)
        { 
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }
        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, ImportContext context)
        { 
            return context.IElementImportInstance.GetOuid(entity, context);
        }
        public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, string cuid, ImportContext context)
        { 
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }
        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, ImportContext context)
        { 
            return context.IElementImportInstance.GetCuid(entity, context);
        }
        /// <summary>
        /// The stub flag is kept through the Element importer.
        /// </summary>
        public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, bool value, ImportContext context)
        { 
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }
        /// <summary>
        /// Returns true for any child name the Element importer accepts, and otherwise only for
        /// "ConfiguredChainOfThought". The match is exact and case-sensitive, the same name
        /// MergeChildElement looks for.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            var result = false;
            if (localName == "ConfiguredChainOfThought")
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Reports whether the target entity changed after the given merge replication point.
        /// Example: if the revision stored for that point has EntityVersion 3 and the entity now
        /// has Version 5, the result is true. Equal versions give false, and so does a missing
        /// revision for that point.
        /// </summary>
        public override bool CheckForModificationsOnTarget(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision tied to the replication point's Id through the NHibernate
            // session on the context.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null)
            {
                if(revision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Mirror of UpdateAttributes. It returns false at the first allowed attribute whose stored
        /// value differs from the value UpdateAttributes would write, with the same defaults for
        /// absent keys. Ignored attributes are not compared. The Element importer's attribute check
        /// runs last, after all own attributes match, which is the reverse of the order in
        /// UpdateAttributes.
        /// </summary>
        public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            // An absent key counts as equal only if the property already holds string.Empty. A
            // property holding null would be reported as different.
            if (ExecuteAttributeMerge("ConfigurableAiAssistantTypeFullName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ConfigurableAiAssistantTypeFullName")) 
                {
                    // String != in C# compares contents ordinally, so values that differ only in
                    // letter case are reported as different.
                    if(entity.ConfigurableAiAssistantTypeFullName != attributes["ConfigurableAiAssistantTypeFullName"]) { return false; }
                }
                else { if(entity.ConfigurableAiAssistantTypeFullName != string.Empty) { return false; } }
            }
            // For this attribute an absent key matches only a null property, so an empty string on
            // the entity counts as different.
            if (ExecuteAttributeMerge("Description", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Description")) 
                {
                    if(entity.Description != attributes["Description"]) { return false; }
                }
                else { if(entity.Description != null) { return false; } }
            }
            if (ExecuteAttributeMerge("ContextEntityOrWrapperTypeFullName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ContextEntityOrWrapperTypeFullName")) 
                {
                    if(entity.ContextEntityOrWrapperTypeFullName != attributes["ContextEntityOrWrapperTypeFullName"]) { return false; }
                }
                else { if(entity.ContextEntityOrWrapperTypeFullName != string.Empty) { return false; } }
            }
            if (ExecuteAttributeMerge("TargetEntityOrWrapperTypeFullName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TargetEntityOrWrapperTypeFullName")) 
                {
                    if(entity.TargetEntityOrWrapperTypeFullName != attributes["TargetEntityOrWrapperTypeFullName"]) { return false; }
                }
                else { if(entity.TargetEntityOrWrapperTypeFullName != string.Empty) { return false; } }
            }
            if (ExecuteAttributeMerge("RShipEntityOrWrapperTypeFullName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("RShipEntityOrWrapperTypeFullName")) 
                {
                    if(entity.RShipEntityOrWrapperTypeFullName != attributes["RShipEntityOrWrapperTypeFullName"]) { return false; }
                }
                else { if(entity.RShipEntityOrWrapperTypeFullName != string.Empty) { return false; } }
            }
            // Parses the text the same way UpdateAttributes does, so a value that UpdateAttributes
            // would throw on also throws here.
            if (ExecuteAttributeMerge("AiAssistantStorageLocationCanBeChanged", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("AiAssistantStorageLocationCanBeChanged")) 
                {
                    if(entity.AiAssistantStorageLocationCanBeChanged != XmlConvert.ToBoolean(attributes["AiAssistantStorageLocationCanBeChanged"])) { return false; }
                }
                else { if(entity.AiAssistantStorageLocationCanBeChanged != false) { return false; } }
            }
            // Same null-default comparison as Description.
            if (ExecuteAttributeMerge("ConfiguredInstruction", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ConfiguredInstruction")) 
                {
                    if(entity.ConfiguredInstruction != attributes["ConfiguredInstruction"]) { return false; }
                }
                else { if(entity.ConfiguredInstruction != null) { return false; } }
            }
            // A missing flag compares equal only when the entity holds false.
            if (ExecuteAttributeMerge("CanUserPromptsBeAppended", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("CanUserPromptsBeAppended")) 
                {
                    if(entity.CanUserPromptsBeAppended != XmlConvert.ToBoolean(attributes["CanUserPromptsBeAppended"])) { return false; }
                }
                else { if(entity.CanUserPromptsBeAppended != false) { return false; } }
            }
            // Same null-default comparison as Description.
            if (ExecuteAttributeMerge("PropertiesToGenerateForTargetElements", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("PropertiesToGenerateForTargetElements")) 
                {
                    if(entity.PropertiesToGenerateForTargetElements != attributes["PropertiesToGenerateForTargetElements"]) { return false; }
                }
                else { if(entity.PropertiesToGenerateForTargetElements != null) { return false; } }
            }
            // Same null-default comparison as Description.
            if (ExecuteAttributeMerge("GenerationTargetLanguage", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("GenerationTargetLanguage")) 
                {
                    if(entity.GenerationTargetLanguage != attributes["GenerationTargetLanguage"]) { return false; }
                }
                else { if(entity.GenerationTargetLanguage != null) { return false; } }
            }
            // Same null-default comparison as Description.
            if (ExecuteAttributeMerge("AdditionalConfiguration", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("AdditionalConfiguration")) 
                {
                    if(entity.AdditionalConfiguration != attributes["AdditionalConfiguration"]) { return false; }
                }
                else { if(entity.AdditionalConfiguration != null) { return false; } }
            }
            // Same null-default comparison as Description.
            if (ExecuteAttributeMerge("ApiAssistantId", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ApiAssistantId")) 
                {
                    if(entity.ApiAssistantId != attributes["ApiAssistantId"]) { return false; }
                }
                else { if(entity.ApiAssistantId != null) { return false; } }
            }
            // Same null-default comparison as Description.
            if (ExecuteAttributeMerge("ContextElementDescriptionPropertyName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ContextElementDescriptionPropertyName")) 
                {
                    if(entity.ContextElementDescriptionPropertyName != attributes["ContextElementDescriptionPropertyName"]) { return false; }
                }
                else { if(entity.ContextElementDescriptionPropertyName != null) { return false; } }
            }
            // Same null-default comparison as Description.
            if (ExecuteAttributeMerge("TargetElementDescriptionPropertyName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TargetElementDescriptionPropertyName")) 
                {
                    if(entity.TargetElementDescriptionPropertyName != attributes["TargetElementDescriptionPropertyName"]) { return false; }
                }
                else { if(entity.TargetElementDescriptionPropertyName != null) { return false; } }
            }
            // Inherited attributes can still make the result false after all of this type's
            // attributes have matched.
            if (context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false) 
            { 
                return false; 
            }
            return true;
        }
        /// <summary>
        /// Compares the seven references with the entity's current links and stops at the first one
        /// that is not Equal. A present key with an unset property, a differing Id, or a set
        /// property without a key gives Unequal. A present key whose old id cannot yet be resolved
        /// gives Deviated. A present key with a null value passes whenever the property is set. The
        /// Element importer's references are compared only after all seven own references pass.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, Dictionary<string, string> references, ImportContext context)
        {
            // Example: if the XML names a storage location that resolves to an entity with Id 42
            // and the entity links to Id 42, this check passes. A link to Id 7 gives Unequal, and
            // an unresolvable id gives Deviated.
            if (references.ContainsKey("AiAssistantStorageLocation"))
            {
                // The null check comes before the id lookup, so a missing link reports Unequal
                // even when the old id could not be resolved.
                if (entity.AiAssistantStorageLocation == null) {  return ComparisionState.Unequal; }
                var reference = references["AiAssistantStorageLocation"];
                if (reference != null)
                {
                    var reference_reference = context.IElementImportInstance.QueryNewEntityForOldId(reference, context);
                    // Deviated is returned before any Id comparison because there is no target
                    // entity to compare against.
                    if (reference_reference == null) { return ComparisionState.Deviated; }
                    if (entity.AiAssistantStorageLocation.Id != reference_reference.Id) 
                    { 
                        return ComparisionState.Unequal; 
                    } 
                }
            }
            else { if (entity.AiAssistantStorageLocation != null) { return ComparisionState.Unequal; }   } 
            // Each stereotype reference uses the StereoType importer for lookup, matching
            // UpdateReferences.
            if (references.ContainsKey("TargetRshipStereoType"))
            {
                if (entity.TargetRshipStereoType == null) {  return ComparisionState.Unequal; }
                var reference = references["TargetRshipStereoType"];
                if (reference != null)
                {
                    var reference_reference = context.IStereoTypeImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference == null) { return ComparisionState.Deviated; }
                    if (entity.TargetRshipStereoType.Id != reference_reference.Id) 
                    { 
                        return ComparisionState.Unequal; 
                    } 
                }
            }
            else { if (entity.TargetRshipStereoType != null) { return ComparisionState.Unequal; }   } 
            // Same four outcomes as the previous reference.
            if (references.ContainsKey("TargetElementStereoType"))
            {
                if (entity.TargetElementStereoType == null) {  return ComparisionState.Unequal; }
                var reference = references["TargetElementStereoType"];
                if (reference != null)
                {
                    var reference_reference = context.IStereoTypeImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference == null) { return ComparisionState.Deviated; }
                    if (entity.TargetElementStereoType.Id != reference_reference.Id) 
                    { 
                        return ComparisionState.Unequal; 
                    } 
                }
            }
            else { if (entity.TargetElementStereoType != null) { return ComparisionState.Unequal; }   } 
            // Same four outcomes as the previous reference.
            if (references.ContainsKey("ContextElementStereoType"))
            {
                if (entity.ContextElementStereoType == null) {  return ComparisionState.Unequal; }
                var reference = references["ContextElementStereoType"];
                if (reference != null)
                {
                    var reference_reference = context.IStereoTypeImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference == null) { return ComparisionState.Deviated; }
                    if (entity.ContextElementStereoType.Id != reference_reference.Id) 
                    { 
                        return ComparisionState.Unequal; 
                    } 
                }
            }
            else { if (entity.ContextElementStereoType != null) { return ComparisionState.Unequal; }   } 
            // Looked up through the ExtensionSchema importer, as in UpdateReferences.
            if (references.ContainsKey("RequestContextSchema"))
            {
                if (entity.RequestContextSchema == null) {  return ComparisionState.Unequal; }
                var reference = references["RequestContextSchema"];
                if (reference != null)
                {
                    var reference_reference = context.ExtensionSchemaImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference == null) { return ComparisionState.Deviated; }
                    if (entity.RequestContextSchema.Id != reference_reference.Id) 
                    { 
                        return ComparisionState.Unequal; 
                    } 
                }
            }
            else { if (entity.RequestContextSchema != null) { return ComparisionState.Unequal; }   } 
            // Looked up through the State importer, as in UpdateReferences.
            if (references.ContainsKey("InitialStateForTargetElements"))
            {
                if (entity.InitialStateForTargetElements == null) {  return ComparisionState.Unequal; }
                var reference = references["InitialStateForTargetElements"];
                if (reference != null)
                {
                    var reference_reference = context.IStateImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference == null) { return ComparisionState.Deviated; }
                    if (entity.InitialStateForTargetElements.Id != reference_reference.Id) 
                    { 
                        return ComparisionState.Unequal; 
                    } 
                }
            }
            else { if (entity.InitialStateForTargetElements != null) { return ComparisionState.Unequal; }   } 
            // Last own reference. After this, only inherited references can change the result.
            if (references.ContainsKey("ResponseSchema"))
            {
                if (entity.ResponseSchema == null) {  return ComparisionState.Unequal; }
                var reference = references["ResponseSchema"];
                if (reference != null)
                {
                    var reference_reference = context.ExtensionSchemaImportInstance.QueryNewEntityForOldId(reference, context);
                    if (reference_reference == null) { return ComparisionState.Deviated; }
                    if (entity.ResponseSchema.Id != reference_reference.Id) 
                    { 
                        return ComparisionState.Unequal; 
                    } 
                }
            }
            else { if (entity.ResponseSchema != null) { return ComparisionState.Unequal; }   } 

            // Whatever the Element importer reports is passed through unchanged, including
            // Deviated.
            var result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.Equal) { return result; }
            return ComparisionState.Equal;
        }
        /// <summary>
        /// This type has no file streams of its own. Any result other than Equal comes from the
        /// Element importer and is passed through unchanged.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, System.Xml.XmlReader reader, ImportContext context)
        {
            var globalResult = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if(globalResult != ComparisionState.Equal)
            {
                return globalResult;
            }
            return ComparisionState.Equal;
        }
        /// <summary>
        /// Returns the Element importer's answer for the named column, because this type adds no
        /// file-stream columns.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            if(context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the attribute dictionary that UpdateAttributes and CheckEqualityOnAttributes
        /// consume. It starts with the Element importer's entries and adds this type's.
        /// Dictionary.Add throws ArgumentException on a duplicate key, so an inherited entry with
        /// one of these names would abort the call.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var result = new Dictionary<string, string>();
            // Inherited entries are copied first, one by one, into a new dictionary, so the
            // caller's xmlAttributes is never changed.
            foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(attribute.Key, attribute.Value);
            }
            // The five type-name and flag attributes always get an entry, using a default when the
            // XML lacks them. The nine free-text attributes get an entry only when present, which
            // is why UpdateAttributes resets those to null.
            if (xmlAttributes.ContainsKey("ConfigurableAiAssistantTypeFullName"))
            {
                result.Add("ConfigurableAiAssistantTypeFullName", xmlAttributes["ConfigurableAiAssistantTypeFullName"]);
            }
            else
            {
                result.Add("ConfigurableAiAssistantTypeFullName", string.Empty);
            }
            // No default is added here. A missing Description remains missing, and
            // UpdateAttributes then writes null.
            if (xmlAttributes.ContainsKey("Description"))
            {
                result.Add("Description", xmlAttributes["Description"]);
            }
            if (xmlAttributes.ContainsKey("ContextEntityOrWrapperTypeFullName"))
            {
                result.Add("ContextEntityOrWrapperTypeFullName", xmlAttributes["ContextEntityOrWrapperTypeFullName"]);
            }
            else
            {
                result.Add("ContextEntityOrWrapperTypeFullName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("TargetEntityOrWrapperTypeFullName"))
            {
                result.Add("TargetEntityOrWrapperTypeFullName", xmlAttributes["TargetEntityOrWrapperTypeFullName"]);
            }
            else
            {
                result.Add("TargetEntityOrWrapperTypeFullName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("RShipEntityOrWrapperTypeFullName"))
            {
                result.Add("RShipEntityOrWrapperTypeFullName", xmlAttributes["RShipEntityOrWrapperTypeFullName"]);
            }
            else
            {
                result.Add("RShipEntityOrWrapperTypeFullName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("AiAssistantStorageLocationCanBeChanged"))
            {
                result.Add("AiAssistantStorageLocationCanBeChanged", xmlAttributes["AiAssistantStorageLocationCanBeChanged"]);
            }
            else
            {
                // XmlConvert.ToString(false) gives "false", which XmlConvert.ToBoolean later reads
                // back as false.
                result.Add("AiAssistantStorageLocationCanBeChanged", XmlConvert.ToString(false));
            }
            // Copied only if present.
            if (xmlAttributes.ContainsKey("ConfiguredInstruction"))
            {
                result.Add("ConfiguredInstruction", xmlAttributes["ConfiguredInstruction"]);
            }
            if (xmlAttributes.ContainsKey("CanUserPromptsBeAppended"))
            {
                result.Add("CanUserPromptsBeAppended", xmlAttributes["CanUserPromptsBeAppended"]);
            }
            else
            {
                // Same "false" default as the storage-location flag.
                result.Add("CanUserPromptsBeAppended", XmlConvert.ToString(false));
            }
            // The remaining free-text attributes below are copied only if present.
            if (xmlAttributes.ContainsKey("PropertiesToGenerateForTargetElements"))
            {
                result.Add("PropertiesToGenerateForTargetElements", xmlAttributes["PropertiesToGenerateForTargetElements"]);
            }
            if (xmlAttributes.ContainsKey("GenerationTargetLanguage"))
            {
                result.Add("GenerationTargetLanguage", xmlAttributes["GenerationTargetLanguage"]);
            }
            if (xmlAttributes.ContainsKey("AdditionalConfiguration"))
            {
                result.Add("AdditionalConfiguration", xmlAttributes["AdditionalConfiguration"]);
            }
            if (xmlAttributes.ContainsKey("ApiAssistantId"))
            {
                result.Add("ApiAssistantId", xmlAttributes["ApiAssistantId"]);
            }
            if (xmlAttributes.ContainsKey("ContextElementDescriptionPropertyName"))
            {
                result.Add("ContextElementDescriptionPropertyName", xmlAttributes["ContextElementDescriptionPropertyName"]);
            }
            if (xmlAttributes.ContainsKey("TargetElementDescriptionPropertyName"))
            {
                result.Add("TargetElementDescriptionPropertyName", xmlAttributes["TargetElementDescriptionPropertyName"]);
            }
            return result;
        }
        /// <summary>
        /// Builds the reference dictionary by copying the Element importer's entries and then those
        /// of the seven own references found in the XML. A reference missing from the XML gets no
        /// key. UpdateReferences treats that as "clear when removing", and
        /// CheckEqualityOnReferences treats it as "must be unset". Duplicate names make
        /// Dictionary.Add throw.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var result = new Dictionary<string, string>();
            foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(reference.Key, reference.Value);
            }
            // The value is copied as it stands, so a null value stays null. UpdateReferences then
            // leaves the property untouched, and the equality check does not compare it.
            if (xmlReferences.ContainsKey("AiAssistantStorageLocation"))
            {
                result.Add("AiAssistantStorageLocation", xmlReferences["AiAssistantStorageLocation"]);
            }
            if (xmlReferences.ContainsKey("TargetRshipStereoType"))
            {
                result.Add("TargetRshipStereoType", xmlReferences["TargetRshipStereoType"]);
            }
            if (xmlReferences.ContainsKey("TargetElementStereoType"))
            {
                result.Add("TargetElementStereoType", xmlReferences["TargetElementStereoType"]);
            }
            if (xmlReferences.ContainsKey("ContextElementStereoType"))
            {
                result.Add("ContextElementStereoType", xmlReferences["ContextElementStereoType"]);
            }
            if (xmlReferences.ContainsKey("RequestContextSchema"))
            {
                result.Add("RequestContextSchema", xmlReferences["RequestContextSchema"]);
            }
            if (xmlReferences.ContainsKey("InitialStateForTargetElements"))
            {
                result.Add("InitialStateForTargetElements", xmlReferences["InitialStateForTargetElements"]);
            }
            if (xmlReferences.ContainsKey("ResponseSchema"))
            {
                result.Add("ResponseSchema", xmlReferences["ResponseSchema"]);
            }
            return result;
        }
        /// <summary>
        /// Registers the existing children for the given entity. The Element importer's children
        /// come first, then this type's ConfiguredChainOfThought entries.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
            ReadConfiguredChainOfThoughtChild(entityIdentifier, context);
        }
        /// <summary>
        /// Removes this type's ConfiguredChainOfThought children first and the Element importer's
        /// children afterwards, the reverse of the order in ReadChildEntities. Both steps receive
        /// the same replication point.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            RemoveChildrenFromCollection("ConfiguredChainOfThought", entityIdentifier, context, replicationPoint);
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }
        /// <summary>
        /// Turns the text value of a known attribute into its typed value. Twelve attributes return
        /// the string unchanged, and the two flags return a parsed bool. Any other name goes to the
        /// Element importer. The result is false, with value left at null, only when neither
        /// recognises the name.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Assigned first because an out parameter must be set on every path, including those
            // that return false.
            value = null;
            if (attributeName == "ConfigurableAiAssistantTypeFullName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "Description")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "ContextEntityOrWrapperTypeFullName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "TargetEntityOrWrapperTypeFullName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "RShipEntityOrWrapperTypeFullName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "AiAssistantStorageLocationCanBeChanged")
            {
                // May throw FormatException for text other than the accepted boolean forms.
                // Nothing here catches it.
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "ConfiguredInstruction")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "CanUserPromptsBeAppended")
            {
                // Parsed the same way as the storage-location flag.
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "PropertiesToGenerateForTargetElements")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "GenerationTargetLanguage")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "AdditionalConfiguration")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "ApiAssistantId")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "ContextElementDescriptionPropertyName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "TargetElementDescriptionPropertyName")
            {
                value = attributeValue;
                return true;
            }
            // Inherited attribute names are tried last, so an own attribute with the same name
            // would take precedence.
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the revision point id from the entity's last revision. If no revision is found,
        /// the base implementation decides the id.
        /// </summary>
        public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, ImportContext context)
        {
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.ConfigurableAiAssistantRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Runs only when the import mode is not Create and conflicts resolve with TargetWins. It
        /// then adds every deleted ConfigurableAiAssistant recorded for the target project to
        /// ImportInformation as a deleted entity. In any other mode or conflict setting it does
        /// nothing.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.TargetWins)
            {
                // Deleted entities are read through the NHibernate session on the context and
                // filtered by the target project's uuid.
                var deletedItems = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ConfigurableAiAssistantRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach(var deletedItem in deletedItems)
                {
                    // The identifier carries the entity type, the deleted entity's id and the
                    // revision point id. The three uuid-style fields are empty strings rather than
                    // null.
                    var item = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant), deletedItem.ConfigurableAiAssistantId, string.Empty, string.Empty, string.Empty, deletedItem.ConfigurableAiAssistantRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(item);
                }
            }
        }
        /// <summary>
        /// Yields the Element importer's reference names first and then this type's seven. The
        /// sequence is produced lazily, so the inherited names are fetched only when enumeration
        /// starts.
        /// </summary>
        public override IEnumerable<String> GetReferenceNames(ImportContext context)
        {
            {
                var referenceNames = context.IElementImportInstance.GetReferenceNames(context);
                foreach(var referenceName in referenceNames)
                {
                    yield return referenceName;
                }
            }
            yield return "AiAssistantStorageLocation";
            yield return "TargetRshipStereoType";
            yield return "TargetElementStereoType";
            yield return "ContextElementStereoType";
            yield return "RequestContextSchema";
            yield return "InitialStateForTargetElements";
            yield return "ResponseSchema";
        }
        /// <summary>
        /// Yields this type's fourteen attribute names first and the inherited ones afterwards, the
        /// reverse of the order used for reference names. The list matches the names handled in
        /// UpdateAttributes and TryGetValue.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "ConfigurableAiAssistantTypeFullName";
            yield return "Description";
            yield return "ContextEntityOrWrapperTypeFullName";
            yield return "TargetEntityOrWrapperTypeFullName";
            yield return "RShipEntityOrWrapperTypeFullName";
            yield return "AiAssistantStorageLocationCanBeChanged";
            yield return "ConfiguredInstruction";
            yield return "CanUserPromptsBeAppended";
            yield return "PropertiesToGenerateForTargetElements";
            yield return "GenerationTargetLanguage";
            yield return "AdditionalConfiguration";
            yield return "ApiAssistantId";
            yield return "ContextElementDescriptionPropertyName";
            yield return "TargetElementDescriptionPropertyName";
            {
                var attributeNames = context.IElementImportInstance.GetAttributeNames(context);
                foreach(var attributeName in attributeNames)
                {
                    yield return attributeName;
                }
            }
        }
        /// <summary>
        /// Adds no names of its own and passes on only the Element importer's single child
        /// collections. ConfiguredChainOfThought is not reported here.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            {
                var childCollectionNames = context.IElementImportInstance.GetSingleChildCollectionNames(context);
                foreach(var childCollectionName in childCollectionNames)
                {
                    yield return childCollectionName;
                }
            }
        }
        /// <summary>
        /// No own references are required, as UpdateRequiredReferences shows, so only the Element
        /// importer resets anything.
        /// </summary>
        public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }
        /// <summary>
        /// Adds nothing to the base check. Defaults for missing attributes come from GetAttributes
        /// instead.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        // Child read methods
        private void ReadConfiguredChainOfThoughtChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Loads the assistant by the identifier's Id so that its ConfiguredChainOfThought
            // collection can be enumerated.
            var entity = EntityManager.Load<Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant>(entityIdentifier.Id, context);
            
            // The filter accepts every child, so every element of the collection is registered.
            Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistantPrompt, bool> childFilterFunction = (childEntityInstance) =>
            {
                return true; 
            };
            // Enumerates the loaded collection, registering children in the order the collection
            // returns them.
            foreach (var childEntityInstance in entity.ConfiguredChainOfThought.Where(childFilterFunction))
            {
                // Each prompt is registered under the parent's identifier and the collection name.
                // Its type, id, uuid, ouid, cuid and deviance identifier come from EntityManager
                // and from the ConfigurableAiAssistantPrompt importer, not from the Element
                // importer.
                context.ImportInformation.AddChildEntity(entityIdentifier, "ConfiguredChainOfThought",
                    new EntityImportIdentifier(
                        childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.ConfigurableAiAssistantPromptImportInstance.GetUuid(childEntityInstance, context),
                        context.ConfigurableAiAssistantPromptImportInstance.GetOuid(childEntityInstance, context),
                        context.ConfigurableAiAssistantPromptImportInstance.GetCuid(childEntityInstance, context),
                        context.ConfigurableAiAssistantPromptImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }
    }
}
