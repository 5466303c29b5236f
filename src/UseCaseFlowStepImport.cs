/*
 * Imports use case flow step entities from parsed XML by handling three attributes of their own
 * (StepDescription, StepNumber, StepPosition) and handing almost every other import step to
 * context.IElementImportInstance. UpdateAttributes, CheckEqualityOnAttributes and GetAttributes
 * share the same defaults: a missing description means null, and a missing number or position
 * means 0 (written as "0" in GetAttributes). Both UpdateAttributes and CheckEqualityOnAttributes
 * skip the attributes named by GetAttributesToIgnoreByUpdate, so an update and the equality check
 * agree on which fields count. The revision data read through context.NHibernateSession drives
 * three things: the modification check against a replication point, the last revision id, and the
 * list of deleted steps that Initialize records in context.ImportInformation.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Import processor for the <see cref="UseCaseFlowStep"/> entity type
    /// </summary>
    /// <exclude/>
    public class UseCaseFlowStepImport
        : EntityImportBase<UseCaseFlowStep, ImportContext>
    {
        /// <summary>
        /// Updates required references from the parsed xml
        /// </summary>
        /// <exclude/>
        public override RequiredReferencesState UpdateRequiredReferences(UseCaseFlowStep entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
                    // The shared instance handles the required references. Only a Failed result
                    // stops here and is passed on to the caller.
                    if (context.IElementImportInstance.UpdateRequiredReferences(
                        entity, entityId, oldId, parentEntity, parentChildPropertyName, references, 
                        xmlReader, elementImportMode, context) ==
                        RequiredReferencesState.Failed)
                    {
                        return RequiredReferencesState.Failed;
                    }
            
            // Every result from the delegate other than Failed is reported as Handled, so callers
            // never see any other state from this type.
            return RequiredReferencesState.Handled;
        }

        /// <summary>
        /// Updates the entities id and attributes from the parsed xml
        /// </summary>
        /// <exclude/>
        public override void UpdateAttributes(UseCaseFlowStep entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Shared attributes are applied first, so the three step attributes set below are
            // written after whatever the shared instance sets.
            context.IElementImportInstance.UpdateAttributes(
                                entity, attributes, context);
                        // The ignore list is fetched once and used for all three attributes.
                        // CheckEqualityOnAttributes builds it the same way, so an attribute
                        // skipped here is also skipped when comparing.
                        IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            
            // The attribute is merged only when ExecuteAttributeMerge allows it for the current
            // ignore list. Otherwise the stored value is left untouched, even if the XML carries a
            // different one.
            if (ExecuteAttributeMerge("StepDescription", attributesToIgnore))
            {
               if (attributes.ContainsKey("StepDescription"))
               {
                   entity.StepDescription = attributes["StepDescription"];
               }
               else
               {
                   // A missing attribute clears the stored description instead of keeping it, so
                   // the imported XML fully decides this value.
                   entity.StepDescription = null;
               }
            }
            
            if (ExecuteAttributeMerge("StepNumber", attributesToIgnore))
            {
               if (attributes.ContainsKey("StepNumber"))
               {
                   // XmlConvert.ToInt64 parses an XML Schema long, e.g. "12" gives 12. Text that
                   // is not a number or does not fit in a long throws, and the exception leaves
                   // the attributes set above already changed on the entity.
                   entity.StepNumber = XmlConvert.ToInt64(attributes["StepNumber"]);
               }
               else
               {
                   // A missing step number becomes 0. This matches the "0" that GetAttributes adds
                   // and the 0 that CheckEqualityOnAttributes expects.
                   entity.StepNumber = 0;
               }
            }
            
            if (ExecuteAttributeMerge("StepPosition", attributesToIgnore))
            {
               if (attributes.ContainsKey("StepPosition"))
               {
                   // Parsed with the same XmlConvert rules as StepNumber, so bad text throws at
                   // this point.
                   entity.StepPosition = XmlConvert.ToInt64(attributes["StepPosition"]);
               }
               else
               {
                   // A missing position becomes 0, the same default as StepNumber.
                   entity.StepPosition = 0;
               }
            }
        }

        /// <summary>
        /// Reads the the &lt;FileStream&gt; reference from the parsed xml
        /// /// <exclude/>
        /// </summary>
        public override void ReadFileStreamReference(UseCaseFlowStep entity, XmlReader reader, ImportContext context)
        {
            // File stream handling belongs entirely to the shared instance; flow steps add nothing
            // of their own here.
            context.IElementImportInstance.ReadFileStreamReference(
                        entity, reader, context);
        }

        /// <summary>
        /// Updates the the &lt;FileStream&gt; reference from the parsed xml
        /// </summary>
        /// <exclude/>
        public override void UpdateFileStream(UseCaseFlowStep entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Updates the references
        /// </summary>
        /// <exclude/>
        public override void UpdateReferences(UseCaseFlowStep entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context) 
        {
            // References, including their removal when removeReferences is set, are handled only
            // by the shared instance.
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Merges a child element from the parsed xml
        /// </summary>
        /// <exclude/>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {

                    // The shared instance gets the first chance to take the child element.
                    ChildMergeState result = context.IElementImportInstance.MergeChildElement(
                        xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
                    // Both a failure and a successful merge by the delegate end the method at
                    // once, so the namespace check below runs only when the delegate did not merge
                    // the element.
                    if (result == ChildMergeState.Failed || result == ChildMergeState.Merged)
                    {
                        return result;
                    }
                    
            // Only elements in the configured entities namespace are checked any further. Elements
            // from any other namespace fall through to NotMerged.
            if (xmlReader.NamespaceURI == context.Configuration.EntitiesNamespace)
            {
                string xmiType = GetEntityTypeName(xmlReader);
            
                if (xmiType == null)
                {
                    // An entity-namespace child without a type name stops the whole import with an
                    // ImportException, rather than being skipped.
                    throw new ImportException("Child entity must provide a type name.");
                }
            
                switch(xmlReader.LocalName)
                {
                }
            }
            
            // Reported when the delegate did not merge the element and no exception was raised.
            return ChildMergeState.NotMerged;
        } 
        
        /// <summary>
        /// Sets the parent object
        /// </summary>
        /// <exclude/>
        public override void SetParent(UseCaseFlowStep entity, object parent,
            string parentChildPropertyName, ImportContext context)
        {
            // The parent link and its property name are set entirely by the shared instance.
            context.IElementImportInstance.SetParent(entity, parent,
                parentChildPropertyName, context);
        }

        /// <summary>
        /// Gets a value indicating whether the supports unique identifiers
        /// </summary>
        /// <exclude/>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Whether unique identifiers are supported is decided by the shared instance alone.
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the Uuid
        /// </summary>
        /// <exclude/>
        public override void SetUuid(UseCaseFlowStep entity, string uuid, ImportContext context)
        {
            // The uuid, ouid and cuid setters and getters below all pass straight to the shared
            // instance, which holds how these identifiers are stored.
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the uuid
        /// </summary>
        /// <exclude/>
        public override string GetUuid(UseCaseFlowStep entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the Ouid
        /// </summary>
        /// <exclude/>
        public override void SetOuid(UseCaseFlowStep entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the ouid
        /// </summary>
        /// <exclude/>
        public override string GetOuid(UseCaseFlowStep entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the Cuid
        /// </summary>
        /// <exclude/>
        public override void SetCuid(UseCaseFlowStep entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the cuid
        /// </summary>
        /// <exclude/>
        public override string GetCuid(UseCaseFlowStep entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the IsStub property
        /// </summary>
        /// <exclude/>
        public override void SetIsStub(UseCaseFlowStep entity, bool value, ImportContext context)
        {
            // The stub flag is also kept by the shared instance.
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Gets a value indicating whether the element name is an element of the xmi element
        /// /// <exclude/>
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {

            // This type adds no XMI child element names of its own, so the answer is the
            // delegate's answer.
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Checks whether modifications on the merge target exist
        /// </summary>
        /// <exclude/>
        public override bool CheckForModificationsOnTarget(UseCaseFlowStep entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision stored for the merge replication point's id through the
            // NHibernate session.
            UseCaseFlowStepRevision revision = entity.GetRevisionByRevisionPointId(
                        context.NHibernateSession, mergeReplicationPoint.Id);
            
            // The target counts as modified only when a revision exists at that point and its
            // version is older than the entity's current version. For example, revision version 3
            // against entity version 5 gives true, while equal versions or no revision give false.
            if((revision != null) && (revision.EntityVersion < entity.Version))
            {
                return true;
            }
            
            return false;
        } 

        /// <summary>
        /// Checks equality of the entity and the parsed xml on the defined attributes
        /// </summary>
        /// <exclude/>
        public override bool CheckEqualityOnAttributes(UseCaseFlowStep entity, Dictionary<string, string> attributes, ImportContext context)
        {
            
            // Built the same way as in UpdateAttributes, so ignored attributes never make an
            // entity look different.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            
            if (ExecuteAttributeMerge("StepDescription", attributesToIgnore))
            {
               if (attributes.ContainsKey("StepDescription"))
               {
                   // String != compares values, so "Step A" equals "Step A". A null description
                   // differs from an empty attribute value "".
                   if (entity.StepDescription != attributes["StepDescription"])
                   {
                       return false;
                   }
               }
               else 
               {
                   // A missing attribute matches only a null description, mirroring
                   // UpdateAttributes, which clears the description in that case.
                   if (entity.StepDescription != null) 
                   {
                       return false;
                   }
               }
            }
            
            if (ExecuteAttributeMerge("StepNumber", attributesToIgnore))
            {
               if (attributes.ContainsKey("StepNumber"))
               {
                   // Compared as numbers after parsing, so "007" matches a stored 7. Text that
                   // will not parse throws instead of returning false.
                   if (entity.StepNumber != XmlConvert.ToInt64(attributes["StepNumber"]))
                   {
                       return false;
                   }
               }
               else 
               {
                   // A missing number matches only 0, the default UpdateAttributes would write.
                   if (entity.StepNumber != 0) 
                   {
                       return false;
                   }
               }
            }
            
            if (ExecuteAttributeMerge("StepPosition", attributesToIgnore))
            {
               if (attributes.ContainsKey("StepPosition"))
               {
                   if (entity.StepPosition != XmlConvert.ToInt64(attributes["StepPosition"]))
                   {
                       return false;
                   }
               }
               else 
               {
                   // A missing position matches only 0, like StepNumber.
                   if (entity.StepPosition != 0) 
                   {
                       return false;
                   }
               }
            }
            
            // Shared attributes are compared last. The first difference in any step attribute
            // above has already returned false.
            if(!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }            
            
            return true;
        }

        /// <summary>
        /// Checks equality of the entity and the parsed xml on the defined references
        /// </summary>
        /// <exclude/>
        public override ComparisionState CheckEqualityOnReferences(UseCaseFlowStep entity, Dictionary<string, string> references, ImportContext context)
        {
            
                    // The shared instance decides how references compare; flow steps have no
                    // references of their own.
                    ComparisionState entityExtensionState = context.IElementImportInstance.CheckEqualityOnReferences(
                        entity, references, context);
                    if (entityExtensionState != ComparisionState.Different)
                    {
                        // Any result other than Different is passed on unchanged, and the line
                        // below also yields Different, so the caller always receives the
                        // delegate's value.
                        return entityExtensionState;
                    }
                    
            return ComparisionState.Different;
        }

        /// <summary>
        /// Performs and preliminary FileStreamComparison. 
        /// If there is a difference the merge will not perform, so save some
        /// useless comparisions.
        /// </summary>
        /// <exclude/>
        public override ComparisionState PerformPreliminaryFileStreamCheck(UseCaseFlowStep entity, XmlReader reader, ImportContext context)
        {
                    // The preliminary file stream check is the shared instance's alone; whichever
                    // branch runs, its value is what is returned.
                    ComparisionState entityExtensionState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(
                        entity, reader, context);
                    if (entityExtensionState != ComparisionState.Different)
                    {
                        return entityExtensionState;
                    }
                    
            return ComparisionState.Different;    
        }
        
        /// <summary>
        /// Performs and checks the equality of file streams
        /// </summary>
        /// <exclude/>
        public override bool CheckEqualityOnFileStreams(UseCaseFlowStep entity, string fileStreamColumnName, XmlReader reader, ImportContext context) 
        {
            // The result is exactly the delegate's equality answer for the named file stream
            // column.
            if(!context.IElementImportInstance.CheckEqualityOnFileStreams(
                entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Checks equality of the entity and the parsed xml on the defined attributes
        /// </summary>
        /// <exclude/>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
           // A fresh dictionary is built, so the caller's xmlAttributes is never changed.
           Dictionary<string, string> combinedAttributes = new Dictionary<string, string>();
           Dictionary<string, string> entityAttributes = context.IElementImportInstance.GetAttributes(
                    xmlAttributes, context);
               
           foreach(var item in entityAttributes)
           {
               // Dictionary.Add throws on a duplicate key. If the delegate's result already held
               // one of the three step attribute names, an Add below would throw.
               combinedAttributes.Add(item.Key, item.Value);
           }

           if (xmlAttributes.ContainsKey("StepDescription"))
           {
                // The description is copied only when present, with no default. Its absence is
                // kept, and UpdateAttributes turns that into null.
                combinedAttributes.Add("StepDescription", xmlAttributes["StepDescription"]);
           }
           if (xmlAttributes.ContainsKey("StepNumber"))
           {
                combinedAttributes.Add("StepNumber", xmlAttributes["StepNumber"]);
           }
           else
           {
                // XmlConvert.ToString(0) yields "0", so StepNumber is always in the result. For
                // example, XML without StepNumber gives "StepNumber" → "0".
                combinedAttributes.Add("StepNumber", XmlConvert.ToString(0));
           }
           if (xmlAttributes.ContainsKey("StepPosition"))
           {
                combinedAttributes.Add("StepPosition", xmlAttributes["StepPosition"]);
           }
           else
           {
                // StepPosition gets the same "0" default, so both numeric attributes are always
                // present in the result.
                combinedAttributes.Add("StepPosition", XmlConvert.ToString(0));
           }

            return combinedAttributes;
        }

        /// <summary>
        /// Checks equality of the entity and the parsed xml on the defined references
        /// </summary>
        /// <exclude/>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Only the delegate's references are returned, copied into a new dictionary so the
            // delegate's own instance is not handed out.
            Dictionary<string, string> combinedReferences = new Dictionary<string, string>();
                    Dictionary<string, string> entityReferences = context.IElementImportInstance.GetReferences(
                        xmlReferences, context);
                    
                    foreach(var item in entityReferences)
                    {
                        combinedReferences.Add(item.Key, item.Value);
                    }

            return combinedReferences;
        }

        /// <summary>
        /// Reads all child entities based on the type of the element
        /// </summary>
        /// <exclude/>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Reading child entities is left entirely to the shared instance.
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Removes all child entities
        /// </summary>
        /// <exclude/>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Child removal, tied to the given replication point, is done entirely by the shared
            // instance.
            context.IElementImportInstance.RemoveChildren(
                        entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Tries to get the type converted value of the given attribute
        /// </summary>
        /// <exclude/>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // An out parameter must be assigned on every path. Null stands until a branch below
            // sets it or the delegate overwrites it.
            value = null;
            
            if (attributeName == "StepDescription")
            {
                // The description needs no conversion, so the raw string is returned as is.
                value = attributeValue;
                return true;
            }
            
            if (attributeName == "StepNumber")
            {
                // Parse errors throw here rather than making the method return false.
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            
            if (attributeName == "StepPosition")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            
            // Any name other than the three step attributes goes to the shared instance, and its
            // out value becomes this method's value.
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            
            return false;
        }
       
        /// <summary>
        /// Gets the last revisionId for the merge target.
        /// </summary>
        /// <exclude/>
        public override long GetLastRevisionId(UseCaseFlowStep entity, ImportContext context)
        {
                    // The most recent revision of the step is loaded through the NHibernate
                    // session.
                    UseCaseFlowStepRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
                    if(lastRevision != null)
                    {
                        // Returns the revision's revision point id, not an id of the revision row
                        // itself.
                        return lastRevision.UseCaseFlowStepRevisionPointId;
                    }
                    
            // With no revision for this step, the base class supplies the value.
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initialize any information needed during the import.
        /// </summary>
        /// <exclude/>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted steps are collected only when the import is not in Add mode and conflicts
            // use the Standard resolution mode.
            if(context.Configuration.ImportMode != ImportMode.Add &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Standard)
            {
                // Queries the deleted step revisions for the target project's uuid, with null as
                // the first argument.
                IList<UseCaseFlowStepRevision> deletedEntities = 
                    UseCaseFlowStepRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach(UseCaseFlowStepRevision deletion in deletedEntities)
                {
                    // Each identifier is built from the UseCaseFlowStep type, the deleted step's
                    // id and its revision point id, with empty strings for the three string
                    // arguments.
                    EntityRevisionImportIdentifier identifier =
                        new EntityRevisionImportIdentifier(typeof(UseCaseFlowStep), deletion.UseCaseFlowStepId, string.Empty, string.Empty, string.Empty, deletion.UseCaseFlowStepRevisionPointId);
                    // Each deletion is recorded in context.ImportInformation, where the rest of
                    // the import can read it through that same context.
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }
        
        /// <summary>
        /// Gets all reference names (needed for merge of saved query results)
        /// 
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This is an iterator, so the delegate is called only when the sequence is enumerated,
            // not when this method is called.
            foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return item;
            }
        }
        
        
        /// <summary>
        /// Gets all attribute names (needed for merge of saved query results)
        /// 
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The step's own three attribute names come first, followed by the delegate's names,
            // in this fixed order.
            yield return "StepDescription";
            yield return "StepNumber";
            yield return "StepPosition";
            
            foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return item;
            }
            
            yield break;
        }
        
        
        /// <summary>
        /// Gets all single child collection names. (needed for merge of saved query results)
        /// 
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Flow steps add no single child collections; only the delegate's names are yielded,
            // and only when the sequence is enumerated.
            foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return item;
            }
        }
        
        /// <summary>
        /// Resets the outstanding required references for the given element.
        /// 
        /// </summary>
        public override void ResetRequiredReferences(UseCaseFlowStep entity, ImportContext context)
        {
            // Outstanding required references are reset only through the shared instance.
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Ensures that the attribute is recorded when importing from a DXL which derives from another DXL
        /// </summary>
        /// <exclude/>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Only the base behaviour runs; this type adds no attribute of its own here.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
