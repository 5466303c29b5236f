using System;
using System.Collections.Generic;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for the <see cref="ControlFlow"/>
    /// </summary>
    public class ControlFlowImport : EntityImportBase<ControlFlow, ImportContext>
    {
        /// <summary>
        /// Updates the given entity's extern references.
        /// </summary>
        /// <remarks>
        /// Will return <see cref="RequiredReferencesState.ReferencesNotFulfilled"/> if a required reference is not yet available, <see cref="RequiredReferencesState.ReferencesFulfilled"/> otherwise
        /// </remarks>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="entityId">
        /// The id of the entity
        /// </param>
        /// <param name="oldId">
        /// The old id
        /// </param>
        /// <param name="parentEntity">
        /// The parent
        /// </param>
        /// <param name="parentChildPropertyName">
        /// The parent child property name
        /// </param>
        /// <param name="references">
        /// References from other entities
        /// </param>
        /// <param name="xmlReader">
        /// The xml source
        /// </param>
        /// <param name="elementImportMode">
        /// The parent element import mode
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// The required references state
        /// </returns>
        public override RequiredReferencesState UpdateRequiredReferences(ControlFlow entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        { 
            // The inherited element references are resolved first; if any of them is still
            // missing, the source activity is not looked at on this pass.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.ReferencesNotFulfilled)
            {
                return RequiredReferencesState.ReferencesNotFulfilled;
            }
            
            Activity SourceActivity = null;
            if (references.ContainsKey("SourceActivity"))
            {
                string SourceActivityRef = references["SourceActivity"];
                // An invalid source-activity reference does not hold the import back: the method
                // reports the references as fulfilled and returns before SourceActivity is
                // assigned, so the entity keeps whatever source activity it had.
                if (!CheckReferenceIsValid(entity, entityId, oldId, SourceActivityRef, parentEntity, references, context))
                {
                    return RequiredReferencesState.ReferencesFulfilled;
                }
                // The reference holds the old id from the exchange file, so it is mapped to the
                // activity created for that old id during this import; null means that activity
                // has not been saved yet.
                SourceActivity = context.ActivityImportInstance.QueryNewEntityForOldId(SourceActivityRef, context);
                
                if (SourceActivity == null)
                {
                    // Registers this control flow as waiting on the unsaved activity, keyed by the
                    // activity's old id, together with the reader and import mode, so the element
                    // can be imported again once the activity exists.
                    context.AddDependentUnsavedEntity(SourceActivityRef, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    // Returning ReferencesNotFulfilled here defers the entity instead of saving it
                    // with an empty source activity.
                    return RequiredReferencesState.ReferencesNotFulfilled;
                }
                else
                    context.RemoveDependentUnsavedEntityIfExists(SourceActivityRef, oldId, parentEntity, xmlReader);
            }
             // Without a SourceActivity key this assigns null, so a reference that is absent from
             // the file removes an existing source activity.
             entity.SourceActivity = SourceActivity;
            return RequiredReferencesState.ReferencesFulfilled;
        }
        /// <summary>
        /// Sets the attributes of the given entity.
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="attributes">
        /// The attributes
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        public override void UpdateAttributes(ControlFlow entity, Dictionary<string, string> attributes, ImportContext context)
        { 
           // Inherited element attributes are written before the control flow's own attributes.
           context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            
            // Attributes listed here keep their target value; every other attribute is
            // overwritten, either from the file or with its default.
            var ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("RelationshipType", ignoredAttributes))
            {
                if (attributes.ContainsKey("RelationshipType"))
                {
                    entity.RelationshipType = context.XmlEnumConvert.ToEnum<ControlFlowRelationshipType>(attributes["RelationshipType"]);
                }
                else
                {
                    // A missing attribute is reset to the enum default rather than left unchanged,
                    // which matches the defaults GetAttributes fills in and
                    // CheckEqualityOnAttributes compares against.
                    entity.RelationshipType = default(ControlFlowRelationshipType);
                }
            }
            if (ExecuteAttributeMerge("IsLoopBack", ignoredAttributes))
            {
                if (attributes.ContainsKey("IsLoopBack"))
                {
                    entity.IsLoopBack = XmlConvert.ToBoolean(attributes["IsLoopBack"]);
                }
                else
                {
                    entity.IsLoopBack = false;
                }
            }
            if (ExecuteAttributeMerge("DelayDuration", ignoredAttributes))
            {
                if (attributes.ContainsKey("DelayDuration"))
                {
                    // XmlConvert.ToInt64 throws on text that is not a valid 64-bit integer, so a
                    // malformed value stops the attribute update instead of being replaced by
                    // zero.
                    entity.DelayDuration = XmlConvert.ToInt64(attributes["DelayDuration"]);
                }
                else
                {
                    entity.DelayDuration = 0L;
                }
            }
            if (ExecuteAttributeMerge("DelayDurationUnit", ignoredAttributes))
            {
                if (attributes.ContainsKey("DelayDurationUnit"))
                {
                    entity.DelayDurationUnit = context.XmlEnumConvert.ToEnum<TimeUnit>(attributes["DelayDurationUnit"]);
                }
                else
                {
                    entity.DelayDurationUnit = default(TimeUnit);
                }
            }
        }
        /// <summary>
        /// If the current xml element is supposed to be a file stream element, this method will be called in order to read the reference attribute
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="reader">
        /// The xml source
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        public override void ReadFileStreamReference(ControlFlow entity, XmlReader reader, ImportContext context)
        { 
           context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }
        /// <summary>
        /// Updates the given file stream column
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="fileStreamColumnName">
        /// The file stream column name
        /// </param>
        /// <param name="reader">
        /// The xml source
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        public override void UpdateFileStream(ControlFlow entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        { 
           context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }
        /// <summary>
        /// Updates the entity's references
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="oldId">
        /// The old id
        /// </param>
        /// <param name="references">
        /// The references of the entity
        /// </param>
        /// <param name="removeReferences">
        /// Whether references are to be removed
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        public override void UpdateReferences(ControlFlow entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        { 
           context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }
        /// <summary>
        /// If the requested element is supposed to be a child element of the given element, this method should be used to import this child entity into the specified element.
        /// </summary>
        /// <param name="xmlReader">
        /// The xml source
        /// </param>
        /// <param name="entityIdentifier">
        /// The entity identifier
        /// </param>
        /// <param name="xmiId">
        /// Used to identify as old id of the child entity
        /// </param>
        /// <param name="uuid">
        /// The uuid
        /// </param>
        /// <param name="ouid">
        /// The ouid
        /// </param>
        /// <param name="cuid">
        /// The cuid
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <param name="parentImportMode">
        /// The import mode used to import the parent entity
        /// </param>
        /// <returns>
        /// The child merge state
        /// </returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The inherited element importer gets the first chance at the child; if it merged the
            // child or failed, that result is final.
            ChildMergeState returnValue = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (returnValue == ChildMergeState.ChildMerged || returnValue == ChildMergeState.Failed)
            {
                return returnValue;
            }
            
            // Elements outside the configured entities namespace are never children of a control
            // flow.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotAChild;
            }
            var type = GetEntityTypeName(xmlReader);
            // An element in the entities namespace without a type name is treated as malformed
            // input and aborts the import.
            if (type == null)
                throw new ImportException("Child entity must provide a type name.");
          
            // Once the inherited checks are past, every remaining element is reported as not a
            // child, because a control flow defines no child collections of its own.
            return ChildMergeState.NotAChild;
        }
        /// <summary>
        /// Sets the parent to the entity.
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="parent">
        /// The parent
        /// </param>
        /// <param name="parentChildPropertyName">
        /// The parent child property name
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        public override void SetParent(ControlFlow entity, object parent, string parentChildPropertyName, ImportContext context)
        { 
           context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }
        /// <summary>
        /// Indicates whether current target supports uuids
        /// </summary>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// True is supported, false otherwise
        /// </returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
           return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }
        /// <summary>
        /// Sets the uuid of the given entity
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="uuid">
        /// The uuid
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        public override void SetUuid(ControlFlow entity, string uuid, ImportContext context)
        { 
           context.IElementImportInstance.SetUuid(entity, uuid, context);
        }
        /// <summary>
        /// Gets the uuid of the given entity
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// The uuid as string
        /// </returns>
        public override string GetUuid(ControlFlow entity, ImportContext context)
        {
           return context.IElementImportInstance.GetUuid(entity, context);
        }
        /// <summary>
        /// Sets the ouid of the given entity
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="ouid">
        /// The ouid
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        public override void SetOuid(ControlFlow entity, string ouid, ImportContext context)
        { 
           context.IElementImportInstance.SetOuid(entity, ouid, context);
        }
        /// <summary>
        /// Gets the ouid of the given entity
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// The ouid as string
        /// </returns>
        public override string GetOuid(ControlFlow entity, ImportContext context)
        {
           return context.IElementImportInstance.GetOuid(entity, context);
        }
        /// <summary>
        /// Sets the cuid of the given entity
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="cuid">
        /// The cuid
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        public override void SetCuid(ControlFlow entity, string cuid, ImportContext context)
        { 
           context.IElementImportInstance.SetCuid(entity, cuid, context);
        }
        /// <summary>
        /// Gets the cuid of the given entity
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// The cuid as string
        /// </returns>
        public override string GetCuid(ControlFlow entity, ImportContext context)
        {
           return context.IElementImportInstance.GetCuid(entity, context);
        }
        /// <summary>
        /// Sets the stub property of the given entity
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="value">
        /// Value
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        public override void SetIsStub(ControlFlow entity, bool value, ImportContext context)
        {
           context.IElementImportInstance.SetIsStub(entity, value, context);
        }
        /// <summary>
        /// Checks if given local name belongs to an xmi child element of this entity
        /// </summary>
        /// <param name="localName">
        /// The local name
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// True if it does, false otherwise
        /// </returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context)) 
                return true;
            return false;
        }
        public override bool CheckForModificationsOnTarget(ControlFlow entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            ControlFlowRevision primaryRevisionOfRevisionPoint = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // The target counts as modified when the revision recorded at the merge replication
            // point has a lower version than the current entity. If no revision exists at that
            // point, the result is false.
            if (primaryRevisionOfRevisionPoint != null && primaryRevisionOfRevisionPoint.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks whether attributes of the given entity are equal to the given attributes. Override this method to customize the checks.
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="attributes">
        /// The xml attributes
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// True if equal, false otherwise
        /// </returns>
        public override bool CheckEqualityOnAttributes(ControlFlow entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The comparison skips the same ignored attributes as UpdateAttributes, so that an
            // attribute that would not be written does not count as a difference.
            var ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("RelationshipType", ignoredAttributes))
            {
                if (attributes.ContainsKey("RelationshipType"))
                {
                    // The order is fixed: the control flow's own attributes are compared first,
                    // and the inherited element attributes are checked only if all of them match.
                    if (entity.RelationshipType != context.XmlEnumConvert.ToEnum<ControlFlowRelationshipType>(attributes["RelationshipType"]))
                    {
                        return false;
                    }
                }
                else if (entity.RelationshipType != default(ControlFlowRelationshipType))
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("IsLoopBack", ignoredAttributes))
            {
                if (attributes.ContainsKey("IsLoopBack"))
                {
                    if (entity.IsLoopBack != XmlConvert.ToBoolean(attributes["IsLoopBack"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsLoopBack == true)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("DelayDuration", ignoredAttributes))
            {
                if (attributes.ContainsKey("DelayDuration"))
                {
                    if (entity.DelayDuration != XmlConvert.ToInt64(attributes["DelayDuration"]))
                    {
                        return false;
                    }
                }
                else if (entity.DelayDuration != 0L)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("DelayDurationUnit", ignoredAttributes))
            {
                if (attributes.ContainsKey("DelayDurationUnit"))
                {
                    if (entity.DelayDurationUnit != context.XmlEnumConvert.ToEnum<TimeUnit>(attributes["DelayDurationUnit"]))
                    {
                        return false;
                    }
                }
                else if (entity.DelayDurationUnit != default(TimeUnit))
                {
                    return false;
                }
            }

            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;
            return true;
        }
        /// <summary>
        /// Checks whether references of the given entity are equal to the given references by matching the respective entities
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="references">
        /// The references
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// True if equal, false otherwise
        /// </returns>
        public override ComparisionState CheckEqualityOnReferences(ControlFlow entity, Dictionary<string, string> references, ImportContext context)
        {
            // A SourceActivity key whose value is null is only checked for the entity having some
            // source activity; the actual activity is not compared.
            if (references.ContainsKey("SourceActivity"))
            {
                if (entity.SourceActivity == null)
                    return ComparisionState.Different;
                
                var reference = references["SourceActivity"];
                if (reference != null)
                {
                    var actualEntity=context.ActivityImportInstance.QueryNewEntityForOldId(reference, context);
                    // If the referenced activity has not been imported yet, the two cannot be
                    // compared. NotComparable is returned instead of Different, so this case is
                    // not reported as a change.
                    if (actualEntity == null)
                    {
                        return ComparisionState.NotComparable;
                    }
                    
                    // The activities are compared by database id, after the file's old id has been
                    // mapped to the activity created in the target.
                    if(entity.SourceActivity.Id!=actualEntity.Id)
                        return ComparisionState.Different;
                }
            }
            else if (entity.SourceActivity!=null)
            {
                return ComparisionState.Different;
            }            
               
            
            // The inherited references are compared only after the source activity has matched,
            // and any result other than Equal is passed on unchanged.
            var resultOfCheckEqualityOnReferences = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (resultOfCheckEqualityOnReferences != ComparisionState.Equal) 
                return resultOfCheckEqualityOnReferences;
            return ComparisionState.Equal;
        }
        /// <summary>
        /// Tries a preliminary comparison by checking only specific file stream(s)
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="reader">
        /// The xml reader
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// The comparision state
        /// </returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ControlFlow entity, XmlReader reader, ImportContext context)
        {
            var resultOfPerformPreliminaryFileStreamCheck = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (resultOfPerformPreliminaryFileStreamCheck != ComparisionState.Equal)
                return resultOfPerformPreliminaryFileStreamCheck;
            return ComparisionState.Equal;
        }
        /// <summary>
        /// Checks whether file streams of the given entity is different to the xml file stream of the source
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="fileStreamColumnName">
        /// Column name of the file stream as string
        /// </param>
        /// <param name="reader">
        /// The xml source
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// True if equal, false otherwise
        /// </returns>
        public override bool CheckEqualityOnFileStreams(ControlFlow entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;
            return true;
        }
        /// <summary>
        /// Gets the attributes that belongs to this instance
        /// </summary>
        /// <param name="xmlAttributes">
        /// All available attributes
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// The attributes
        /// </returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var ret = new Dictionary<string, string>();
            // Inherited attributes are copied first. Dictionary.Add throws on a duplicate key, so
            // an inherited attribute with one of the four names below would abort this method.
            foreach (KeyValuePair<string, string> attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                ret.Add(attribute.Key, attribute.Value);
            }
            
            // Each attribute missing from the file is filled with its default written as XML text,
            // so later comparisons and updates always find all four keys.
            if (xmlAttributes.ContainsKey("RelationshipType"))
            {
                ret.Add("RelationshipType", xmlAttributes["RelationshipType"]);
            }
            else
            {
                ret.Add("RelationshipType", context.XmlEnumConvert.ToString(default(ControlFlowRelationshipType)));
            }
            if (xmlAttributes.ContainsKey("IsLoopBack"))
            {
                ret.Add("IsLoopBack", xmlAttributes["IsLoopBack"]);
            }
            else
            {
                ret.Add("IsLoopBack", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("DelayDuration"))
            {
                ret.Add("DelayDuration", xmlAttributes["DelayDuration"]);
            }
            else
            {
                // The integer 0 is written as the text "0", which XmlConvert.ToInt64 reads back as
                // 0L.
                ret.Add("DelayDuration", XmlConvert.ToString(0));
            }
            if (xmlAttributes.ContainsKey("DelayDurationUnit"))
            {
                ret.Add("DelayDurationUnit", xmlAttributes["DelayDurationUnit"]);
            }
            else
            {
                ret.Add("DelayDurationUnit", context.XmlEnumConvert.ToString(default(TimeUnit)));
            }

            return ret;
        }
        /// <summary>
        /// Gets the references that belongs to this instance
        /// </summary>
        /// <param name="xmlReferences">
        /// All available references
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// The references
        /// </returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var ret = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                ret.Add(reference.Key, reference.Value);
            }

            // Unlike the attributes, a missing SourceActivity is not filled in, because the
            // absence of the key is what means "no source activity" to the reference methods.
            if (xmlReferences.ContainsKey("SourceActivity"))
            {
                ret.Add("SourceActivity", xmlReferences["SourceActivity"]);
            }
            return ret;
        }
        
        /// <summary>
        /// Reads all child entities of the current entity and import them
        /// </summary>
        /// <param name="entityIdentifier">
        /// The entity identifier
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
         
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }
        /// <summary>
        /// Removes all child entities of the given entity
        /// </summary>
        /// <param name="entityIdentifier">
        /// The entity identifier
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <param name="replicationPoint">
        /// The replication point
        /// </param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
           context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }
        /// <summary>
        /// A special method used by the DbCopy to convert types of attributes
        /// </summary>
        /// <param name="attributeName">
        /// The attribute name
        /// </param>
        /// <param name="attributeValue">
        /// The attribute value
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <param name="value">
        /// (out) The converted value
        /// </param>
        /// <returns>
        /// True if the value was converted, false otherwise
        /// </returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Only the four control flow attributes are converted here. Any other name goes to the
            // inherited element importer, which fills in value and the result.
            value = null;
            if (attributeName == "RelationshipType")
            {
                value = context.XmlEnumConvert.ToEnum<ControlFlowRelationshipType>(attributeValue);
                return true;
            }
            if (attributeName == "IsLoopBack")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "DelayDuration")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "DelayDurationUnit")
            {
                value = context.XmlEnumConvert.ToEnum<TimeUnit>(attributeValue);
                return true;
            }

            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;
            return false;
        }
        /// <summary>
        /// Gets the id of the last revision of the target entity. Used for merge comparison.
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// The id of the last revision
        /// </returns>
        public override long GetLastRevisionId(ControlFlow entity, ImportContext context)
        {
            // The revision point id of the latest revision is used for merge comparison. If the
            // entity has no revision, the base class supplies the id.
            ControlFlowRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ControlFlowRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }
        /// <summary>
        /// Initializes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted control flows are recorded only when merging into an existing project with
            // entity-level conflict resolution; a creation import has nothing to compare deletions
            // against.
            if (context.Configuration.ImportMode != ImportMode.CreationImport)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Entity)
                {
                    var deletedEntities = ControlFlowRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                    foreach (ControlFlowRevision deletedEntity in deletedEntities)
                    {
                        // The three uid slots are left as empty strings, so a deleted flow is
                        // identified only by its type, its control flow id and the revision point
                        // at which it was deleted.
                        EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(ControlFlow), deletedEntity.ControlFlowId, string.Empty, string.Empty, string.Empty, deletedEntity.ControlFlowRevisionPointId);
                        context.ImportInformation.AddDeletedEntity(identifier);
                    }
                }


            }
        }
        /// <summary>
        /// Returns all possible reference names of this instance
        /// </summary>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// All possible reference names
        /// </returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach(var referenceName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return referenceName;
            }
            // SourceActivity is listed after the inherited reference names.
            yield return "SourceActivity";
        }
        /// <summary>
        /// Returns all possible attribute names of this instance
        /// </summary>
        /// <param name="context">
        /// The context
        /// </param>
        /// <returns>
        /// All possible attribute names
        /// </returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The control flow's own attribute names come before the inherited ones, the reverse
            // of the order in GetReferenceNames.
            yield return "RelationshipType";
            yield return "IsLoopBack";
            yield return "DelayDuration";
            yield return "DelayDurationUnit";
         
            foreach(var attributeName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return attributeName;
            }
        }
        /// <summary>
        /// Gets all names of the single child collections
        /// </summary>
        /// <param name="context">
        /// The import context
        /// </param>
        /// <returns>
        /// All single child collection names
        /// </returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach(var single in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return single;
            }
        }
        /// <summary>
        /// Resets all extern references of the given entity if necessary
        /// </summary>
        /// <param name="entity">
        /// The entity
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        public override void ResetRequiredReferences(ControlFlow entity, ImportContext context)
        { 
           context.IElementImportInstance.ResetRequiredReferences(entity, context);
            
            // The inherited references are reset first; the source activity is then always
            // cleared, whatever value it held before.
            entity.SourceActivity = null;
            
        }
        /// <summary>
        /// Ensures that a default value is set for each attribute that is not exported if no default is fetched from the database
        /// </summary>
        /// <param name="attributes">
        /// The attributes
        /// </param>
        /// <param name="context">
        /// The context
        /// </param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
