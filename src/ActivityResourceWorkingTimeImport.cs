/*
 * Imports ActivityResourceWorkingTime entities from XML: four scalar attributes (the Int64 values
 * OffsetFromStart, OffsetFromFinish and PlannedWorkingTime, and the TimeUnit
 * PlannedWorkingTimeUnit) and one required reference, Activity. Most overrides first hand the call
 * to context.IElementImportInstance and then deal with these five members, or only pass the call
 * through. GetAttributes and GetReferences build the dictionaries that UpdateAttributes,
 * CheckEqualityOnAttributes, UpdateRequiredReferences and CheckEqualityOnReferences then read.
 * Activity ids are mapped to target entities through context.ActivityImportInstance, and an
 * unresolved one marks this entity as a dependent that is not yet saved. Revision lookups through
 * the NHibernate session back the modification check, the last revision id and the collection of
 * deleted entities in Initialize.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport 
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  
    
       /// <summary>
       /// This class contains the code to import an instance of type ActivityResourceWorkingTime.
       /// </summary>
       public  class ActivityResourceWorkingTimeImport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime, ImportContext>
       {

       
       
           #region IEntityImport Members

		   /// <summary>
		   /// Resolves the Activity reference after the delegate has handled its own required
		   /// references. Returns AllResolved when the reference is absent, rejected by
		   /// CheckReferenceIsValid, or mapped to an existing entity. Returns Failed when the
		   /// delegate fails or the referenced Activity has not been imported yet.
		   /// </summary>
		   public override RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context) 
		   {
               // Only Failed stops the method here. Any other state from the delegate is dropped,
               // and the result then depends only on the Activity handling below.
               if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Failed)
               { 
                    return RequiredReferencesState.Failed;
               }
               #region Instance Activity

                // Starts as null so that when no "Activity" key exists, the assignment below
                // clears the entity's Activity instead of keeping an earlier value.
                Ixtevo.Objectif.Components.EntityComponent.Entities.Activity _Activity = null;

                if (references.ContainsKey("Activity"))
                {
                    string referencedId = references["Activity"];
                    // A rejected id returns AllResolved without assigning anything, so
                    // entity.Activity keeps whatever value it had before this call.
                    if (!CheckReferenceIsValid(entity, entityId, oldId, referencedId, parentEntity, references, context))
                    {
                        return RequiredReferencesState.AllResolved;
                    }
                          
                    // Maps the id used in the import file to the entity created in the target.
                    // Null means that Activity has not been imported yet.
                    _Activity = context.ActivityImportInstance.QueryNewEntityForOldId(referencedId, context);
                    
                    if (_Activity == null)
                    {
                        // Records that the entity identified by oldId depends on the unsaved
                        // referencedId, together with its parent, import mode and reader.
                        // Returning Failed here leaves entity.Activity untouched.
                        context.AddDependentUnsavedEntity(referencedId, oldId, parentEntity,parentChildPropertyName, elementImportMode, xmlReader);
                        return RequiredReferencesState.Failed;
                    }
                    else
                    {
                        // After a successful lookup, any dependency recorded earlier for this id
                        // pair is dropped, so the entity no longer shows as waiting on
                        // referencedId.
                        context.RemoveDependentUnsavedEntityIfExists(referencedId, oldId, parentEntity, xmlReader);
                    }
                }

                // Reached with null when the references hold no "Activity" key, which clears the
                // link.
                entity.Activity = _Activity;
                #endregion

                return RequiredReferencesState.AllResolved;
		   }

		   /// <summary>
		   /// Applies the delegate's attributes first, then this type's four. Each is written only
		   /// when ExecuteAttributeMerge allows it for the list from GetAttributesToIgnoreByUpdate.
		   /// An allowed attribute that is missing from the dictionary is reset to its default
		   /// instead of being left as it was, e.g. a missing OffsetFromFinish sets 0.
		   /// </summary>
		   public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, Dictionary<string, string> attributes, ImportContext context) 
		   {
               context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

               var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);


               if (ExecuteAttributeMerge("OffsetFromStart", attributesToIgnore))
               {
                    if (attributes.ContainsKey("OffsetFromStart"))
                    {
                         // XmlConvert.ToInt64 throws FormatException for non-integer text such as
                         // "12.5" and OverflowException outside the Int64 range. The text "-3600"
                         // becomes -3600.
                         entity.OffsetFromStart = System.Xml.XmlConvert.ToInt64(attributes["OffsetFromStart"]);
                    }
                    else
                    {
                         entity.OffsetFromStart = default(Int64);
                    }
               }
               if (ExecuteAttributeMerge("OffsetFromFinish", attributesToIgnore))
               {
                    if (attributes.ContainsKey("OffsetFromFinish"))
                    {
                         entity.OffsetFromFinish = System.Xml.XmlConvert.ToInt64(attributes["OffsetFromFinish"]);
                    }
                    else
                    {
                         entity.OffsetFromFinish = default(Int64);
                    }
               }
               if (ExecuteAttributeMerge("PlannedWorkingTimeUnit", attributesToIgnore))
               {
                    if (attributes.ContainsKey("PlannedWorkingTimeUnit"))
                    {
                         // Enum text is converted by context.XmlEnumConvert. The same converter is
                         // used by CheckEqualityOnAttributes, GetAttributes and TryGetValue, so
                         // all four read the value the same way.
                         entity.PlannedWorkingTimeUnit = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit>(attributes["PlannedWorkingTimeUnit"]);
                    }
                    else
                    {
                         // default(TimeUnit) is the TimeUnit value 0.
                         entity.PlannedWorkingTimeUnit = default(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit);
                    }
               }
               if (ExecuteAttributeMerge("PlannedWorkingTime", attributesToIgnore))
               {
                    if (attributes.ContainsKey("PlannedWorkingTime"))
                    {
                         entity.PlannedWorkingTime = System.Xml.XmlConvert.ToInt64(attributes["PlannedWorkingTime"]);
                    }
                    else
                    {
                         entity.PlannedWorkingTime = default(Int64);
                    }
               }
		   }

		   public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, XmlReader reader, ImportContext context) 
		   {
               context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
               
          }

          public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, string fileStreamColumnName, XmlReader reader, ImportContext context) 
		   {
               context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
               

          }

          /// <summary>
          /// Only delegates. The Activity link is set in UpdateRequiredReferences and cleared in
          /// ResetRequiredReferences, not here.
          /// </summary>
          public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context) 
		   {
               context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
                            
          }
           /// <summary>
           /// The delegate gets the first chance at the child element, and Consumed or Failed is
           /// returned unchanged. Otherwise, elements outside the configured entities namespace are
           /// Unsupported, and elements inside it must carry a type name or an ImportException is
           /// thrown.
           /// </summary>
           public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
           {
                var returnValue =  context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
                if(returnValue == ChildMergeState.Consumed || returnValue == ChildMergeState.Failed)
                {
                    return returnValue;
                }

                if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                {
                    return ChildMergeState.Unsupported;
                }

                var entityTypeName = GetEntityTypeName(xmlReader);
                // A child in the entities namespace without a type name aborts the import with an
                // exception instead of being skipped.
                if (entityTypeName == null)
                {
                   throw new ImportException("Child entity must provide a type name.");
                }

                

                
                  // No child type is matched here, so every named child that the delegate did not
                  // take ends as Unsupported.
                  return ChildMergeState.Unsupported;


           }
          public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, object parent, string parentChildPropertyName, ImportContext context) 
		   {
               context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
               

          }

          /// <summary>
          /// The unique-identifier support check and the uuid, ouid, cuid and stub-flag accessors
          /// below only pass through to the delegate, and this type adds nothing to them.
          /// </summary>
          public override bool SupportsUniqueIdentifiers(ImportContext context)
		   {
               return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
          }

          public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, string uuid, ImportContext context) 
		   {
               context.IElementImportInstance.SetUuid(entity, uuid, context);
          }
		
          public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, ImportContext context) 
		   {
               return context.IElementImportInstance.GetUuid(entity, context);
          }

          public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, string ouid, ImportContext context) 
		   {
               context.IElementImportInstance.SetOuid(entity, ouid, context);
          }
		
          public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, ImportContext context) 
		   {
               return context.IElementImportInstance.GetOuid(entity, context);
          }
          public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, string cuid, ImportContext context)
          {
               context.IElementImportInstance.SetCuid(entity, cuid, context);
          }

          public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, ImportContext context)
          {
               return context.IElementImportInstance.GetCuid(entity, context);
          }

          public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, bool value, ImportContext context) 
		   {
               context.IElementImportInstance.SetIsStub(entity, value, context);
          }
		
          /// <summary>
          /// Returns the delegate's answer unchanged. This type adds no XMI child element names.
          /// </summary>
          public override bool IsXmiChildElement(string localName, ImportContext context)
		   {
               if (context.IElementImportInstance.IsXmiChildElement(localName, context))
               {
                    return true;
               }
               
               return false;
          }
           /// <summary>
           /// Looks up the entity's revision recorded at the merge replication point. Returns true
           /// only if such a revision exists and its EntityVersion is below the entity's current
           /// Version. Example: EntityVersion 3 and Version 5 give true; no revision, or
           /// EntityVersion 5 with Version 5, gives false.
           /// </summary>
           public override bool CheckForModificationsOnTarget(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
           {
                var lastTargetModificationRevision = ActivityResourceWorkingTimeRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);

                if (lastTargetModificationRevision != null)
                {
                    if (lastTargetModificationRevision.EntityVersion < entity.Version)
                    {
                        return true;
                    }
                }

                return false;

           }

           /// <summary>
           /// Mirrors UpdateAttributes, using the same ignore list, the same parsing and the same
           /// default for a missing attribute, and returns false at the first difference. Example:
           /// entity PlannedWorkingTime 480 with attribute "480" matches; with "240", or with the
           /// attribute absent, it returns false.
           /// </summary>
           public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, Dictionary<string, string> attributes, ImportContext context)
		   {
               var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);


               if (ExecuteAttributeMerge("OffsetFromStart", attributesToIgnore))
               {
                    if (attributes.ContainsKey("OffsetFromStart"))
                    {
                         // Parsing here throws on malformed text just as UpdateAttributes does, so
                         // a bad value ends the comparison with an exception, not with false.
                         if (entity.OffsetFromStart != System.Xml.XmlConvert.ToInt64(attributes["OffsetFromStart"]))
                         {
                              return false;
                         }
                    }
                    else if (entity.OffsetFromStart != default(Int64))
                    {
                         return false;
                    }
               }
               if (ExecuteAttributeMerge("OffsetFromFinish", attributesToIgnore))
               {
                    if (attributes.ContainsKey("OffsetFromFinish"))
                    {
                         if (entity.OffsetFromFinish != System.Xml.XmlConvert.ToInt64(attributes["OffsetFromFinish"]))
                         {
                              return false;
                         }
                    }
                    else if (entity.OffsetFromFinish != default(Int64))
                    {
                         return false;
                    }
               }
               if (ExecuteAttributeMerge("PlannedWorkingTimeUnit", attributesToIgnore))
               {
                    if (attributes.ContainsKey("PlannedWorkingTimeUnit"))
                    {
                         if (entity.PlannedWorkingTimeUnit != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit>(attributes["PlannedWorkingTimeUnit"]))
                         {
                              return false;
                         }
                    }
                    else if (entity.PlannedWorkingTimeUnit != default(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit))
                    {
                         return false;
                    }
               }
               if (ExecuteAttributeMerge("PlannedWorkingTime", attributesToIgnore))
               {
                    if (attributes.ContainsKey("PlannedWorkingTime"))
                    {
                         if (entity.PlannedWorkingTime != System.Xml.XmlConvert.ToInt64(attributes["PlannedWorkingTime"]))
                         {
                              return false;
                         }
                    }
                    else if (entity.PlannedWorkingTime != default(Int64))
                    {
                         return false;
                    }
               }
               // The delegate's attributes are compared only after all four of this type's
               // attributes matched, the reverse of the order used in UpdateAttributes.
               if (context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
               {
                    return false;
               }
              
              
              return true;
          }


          /// <summary>
          /// Yields Equal, NotEqual or Indefinite. For Activity: a key present while the entity has
          /// none gives NotEqual; a target not yet imported gives Indefinite, since nothing can be
          /// compared; a different Id gives NotEqual; and a missing key while the entity has an
          /// Activity gives NotEqual.
          /// </summary>
          public override ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, Dictionary<string, string> references, ImportContext context) 
		   {
               ComparisionState comparisonResult;
               #region check instance Activity

               if (references.ContainsKey("Activity"))
               {
                    if (entity.Activity == null)
                    {
                         return ComparisionState.NotEqual;
                    }
                    var referencedId = references["Activity"];
                    switch (referencedId)
                    {
                         // A null id under the "Activity" key is accepted without comparison. By
                         // this point entity.Activity is known to be non-null, so any linked
                         // Activity passes.
                         case null:
                              break;
                         default:
                              var entityToCompare = context.ActivityImportInstance.QueryNewEntityForOldId(referencedId, context);
                              if (entityToCompare == null)
                              {
                                   return ComparisionState.Indefinite;
                              }
                              // Compares the Id values of the linked Activity and the mapped one.
                              if (entity.Activity.Id != entityToCompare.Id)
                              {
                                   return ComparisionState.NotEqual;
                              }
                              break;
                    }
               }
               else if(entity.Activity != null)
               {
                    return ComparisionState.NotEqual;
               }

     #endregion

               // The Activity check runs before the delegate's, and any non-Equal result from the
               // delegate, Indefinite included, is returned unchanged.
               comparisonResult = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
               if (comparisonResult != ComparisionState.Equal)
               {
                    return comparisonResult;
               }
               return ComparisionState.Equal;
          } 


		   /// <summary>
		   /// Passes the delegate's result through: both return paths give the same value the
		   /// delegate produced.
		   /// </summary>
		   public override ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, XmlReader reader, ImportContext context)
		   {
               var returnValue = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
               if (returnValue!= ComparisionState.Equal)
               {
                    return returnValue;
               }
               return ComparisionState.Equal;
          }

          /// <summary>
          /// Returns the delegate's result unchanged. This type adds no file-stream comparison of
          /// its own.
          /// </summary>
          public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, string fileStreamColumnName, XmlReader reader, ImportContext context) 
		   {
               if (context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
               {
                    return false;
               }
           
               return true;
          }

          /// <summary>
          /// Builds a new dictionary from the delegate's attributes plus this type's four, which
          /// are always added. A missing attribute gets its default in text form, e.g. an absent
          /// OffsetFromStart becomes "0". Dictionary.Add throws ArgumentException if the delegate
          /// already returned one of these four names.
          /// </summary>
          public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context) 
		   {
               var attributes = new Dictionary<string, string>();
               
               foreach (var item in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
               {
                    attributes.Add(item.Key, item.Value);
               }
               
               if (xmlAttributes.ContainsKey("OffsetFromStart"))
               {
                    attributes.Add("OffsetFromStart", xmlAttributes["OffsetFromStart"]);
               }
               else
               {
                    // Because the four keys are always filled here, the ContainsKey else branches
                    // in UpdateAttributes and CheckEqualityOnAttributes only apply to dictionaries
                    // built some other way.
                    attributes.Add("OffsetFromStart", System.Xml.XmlConvert.ToString(default(Int64)));
               }
               if (xmlAttributes.ContainsKey("OffsetFromFinish"))
               {
                    attributes.Add("OffsetFromFinish", xmlAttributes["OffsetFromFinish"]);
               }
               else
               {
                    attributes.Add("OffsetFromFinish", System.Xml.XmlConvert.ToString(default(Int64)));
               }
               if (xmlAttributes.ContainsKey("PlannedWorkingTimeUnit"))
               {
                    attributes.Add("PlannedWorkingTimeUnit", xmlAttributes["PlannedWorkingTimeUnit"]);
               }
               else
               {
                    // The default enum text is produced by the same XmlEnumConvert that
                    // UpdateAttributes reads it back with.
                    attributes.Add("PlannedWorkingTimeUnit", context.XmlEnumConvert.ToString(default(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit)));
               }
               if (xmlAttributes.ContainsKey("PlannedWorkingTime"))
               {
                    attributes.Add("PlannedWorkingTime", xmlAttributes["PlannedWorkingTime"]);
               }
               else
               {
                    attributes.Add("PlannedWorkingTime", System.Xml.XmlConvert.ToString(default(Int64)));
               }

               return attributes;
          }

          /// <summary>
          /// Unlike GetAttributes, a missing Activity gets no default entry. That absence is what
          /// UpdateRequiredReferences and CheckEqualityOnReferences treat as "no Activity". Add
          /// throws if the delegate already returned an "Activity" key.
          /// </summary>
          public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context) 
		   {
               var references = new Dictionary<string, string>();
               
               foreach (var item in context.IElementImportInstance.GetReferences(xmlReferences, context))
               {
                    references.Add(item.Key, item.Value);
               }
               
               
               if (xmlReferences.ContainsKey("Activity"))
               {
                    references.Add("Activity", xmlReferences["Activity"]);
               }

               
               return references;
          }

          public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		   {
               context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
          }

          /// <summary>
          /// Only delegates. This type removes no children of its own here.
          /// </summary>
          public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		   {
               context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
          }


          /// <summary>
          /// Converts one attribute value by name. This type's four names are checked first and
          /// never reach the delegate; any other name goes to the delegate, and false means neither
          /// knows it. Example: ("PlannedWorkingTime", "480") sets value to the boxed long 480 and
          /// returns true. Malformed text throws instead of returning false.
          /// </summary>
          public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		   {
               // An out parameter must be assigned on every path. When the delegate is asked,
               // value holds whatever the delegate assigned, even if it returns false.
               value = null;
               if (attributeName == "OffsetFromStart")
               {
                    value = System.Xml.XmlConvert.ToInt64(attributeValue);
                    return true;
               }
               
               if (attributeName == "OffsetFromFinish")
               {
                    value = System.Xml.XmlConvert.ToInt64(attributeValue);
                    return true;
               }
               
               if (attributeName == "PlannedWorkingTimeUnit")
               {
                    value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit>(attributeValue);
                    return true;
               }
               
               if (attributeName == "PlannedWorkingTime")
               {
                    value = System.Xml.XmlConvert.ToInt64(attributeValue);
                    return true;
               }
               
               if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value) == true)
               {
                    return true;
               }
               return false;
          } 

          /// <summary>
          /// Returns the revision point id of the entity's latest revision, or the base class's
          /// result when the entity has no revision.
          /// </summary>
          public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime entity, ImportContext context)
		   {
               var lastRevision = ActivityResourceWorkingTimeRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

               if (lastRevision != null)
               {
                    return lastRevision.ActivityResourceWorkingTimeRevisionPointId;
               }

               return base.GetLastRevisionId(entity, context);
          }

          /// <summary>
          /// Acts only when the import is not a replication and conflicts are resolved manually. It
          /// registers every deleted revision of this type in the target project with
          /// ImportInformation.
          /// </summary>
          public override void Initialize(ImportContextBase context)
		   {	    
		       if (context.Configuration.ImportMode != ImportMode.Replication && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ManualResolutionForConflicts)
               {
                    var deletedRevisions = ActivityResourceWorkingTimeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                    foreach (var deletedRevision in deletedRevisions)
                    {
                         // Only the type, the entity id and the revision point id are filled; the
                         // three string fields are left empty.
                         var identifier = new EntityRevisionImportIdentifier(typeof(ActivityResourceWorkingTime), deletedRevision.ActivityResourceWorkingTimeId, String.Empty, String.Empty, String.Empty, deletedRevision.ActivityResourceWorkingTimeRevisionPointId);
                         context.ImportInformation.AddDeletedEntity(identifier);
                    }
                    
               }
          }

          /// <summary>
          /// Yields the delegate's names first and "Activity" last. As an iterator, it does not
          /// call the delegate until the sequence is enumerated.
          /// </summary>
          public override IEnumerable<string> GetReferenceNames(ImportContext context)
		   {
               foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
               {
                    yield return item;
               }
               
               yield return "Activity";
          }

          /// <summary>
          /// Yields this type's four names before the delegate's, the reverse of the order in
          /// GetReferenceNames. Enumeration is deferred in the same way.
          /// </summary>
          public override IEnumerable<string> GetAttributeNames(ImportContext context)
		   {
               yield return "OffsetFromStart";
               yield return "OffsetFromFinish";
               yield return "PlannedWorkingTimeUnit";
               yield return "PlannedWorkingTime";
               foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
               {
                    yield return item;
               }
               
          }

          /// <summary>
          /// Only the delegate's single-child collection names are returned; this type adds none.
          /// </summary>
          public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		   {
               foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
               {
                    yield return item;
               }
               
          }

#endregion

          /// <summary>
          /// Counterpart of UpdateRequiredReferences. It resets the delegate's required references
          /// and then clears the Activity link.
          /// </summary>
          public override void ResetRequiredReferences(ActivityResourceWorkingTime entity, ImportContext context)
		   {
		       context.IElementImportInstance.ResetRequiredReferences(entity, context);
               entity.Activity = null;

          }

          /// <summary>
          /// Only calls the base implementation. This type's four attributes are defaulted in
          /// GetAttributes instead.
          /// </summary>
          public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		   {
				base.EnsureAttributeExists(attributes, context);
          }
        
}
       
}
#pragma warning restore 1591
