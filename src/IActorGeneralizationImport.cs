/*
 * Imports IActorGeneralization entities from XML during an import or merge, handing most steps to
 * the context's element importer (context.IElementImportInstance) and adding its own handling for
 * the "Note" attribute and the "GeneralizedActor" reference. GetAttributes and GetReferences pick
 * those values out of the raw XML dictionaries. The CheckEquality methods compare them with an
 * existing entity, and UpdateAttributes and UpdateRequiredReferences write them onto it. Resolving
 * GeneralizedActor depends on the actor importer having already mapped the old actor id to a new
 * entity; until then the entity is registered as dependent and reported as Failed. Initialize
 * records deleted entities only for non-default import modes with automatic conflict resolution.
 */
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;

    /// <summary>
    /// Each override either forwards to the element importer held by the context or combines that
    /// importer's result with the two members specific to this type.
    /// </summary>
    public class IActorGeneralizationImport: EntityImportBase<IActorGeneralization, ImportContext>
    {
        #region EntityImportBase

        /// <summary>
        /// Runs the element-level required-reference step first and stops with Failed if that step
        /// fails, so GeneralizedActor is only resolved once the inherited references are in place.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(
            IActorGeneralization entity, object entityId, string oldId, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName,
            Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
        
                                                       
    if(context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Failed)
    {
        return RequiredReferencesState.Failed;
    }

    
            IActor generalizedActor = null;
            if(references.ContainsKey("GeneralizedActor"))
            {
                string generalizedActorId = references["GeneralizedActor"];
                
                // An invalid reference returns Success early, before the assignment below, so the
                // entity keeps whatever GeneralizedActor it already had.
                if(!this.CheckReferenceIsValid(entity, entityId, oldId, generalizedActorId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Success;
                }
                
                // The old id from the XML is mapped to the entity already created for it by the
                // actor importer; null means that actor has not been imported yet.
                generalizedActor = context.IActorImportInstance.QueryNewEntityForOldId(generalizedActorId, context);
                if(generalizedActor == null)
                {
                    // Registers this entity as waiting on the unresolved actor id, and Failed
                    // tells the caller its required references are not yet satisfied.
                    context.AddDependentUnsavedEntity(generalizedActorId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Failed;
                }
                else
                {
                    // Once the actor resolves, any earlier dependency entry for this pair is
                    // removed.
                    context.RemoveDependentUnsavedEntityIfExists(generalizedActorId, oldId, parentEntity, xmlReader);
                }
            }
            // When the references have no "GeneralizedActor" key, generalizedActor is still null
            // here, so an existing link on the entity is cleared rather than kept.
            entity.GeneralizedActor = generalizedActor;
        
            return RequiredReferencesState.Success;
        }

        public override void UpdateAttributes(IActorGeneralization entity, Dictionary<string, string> attributes, ImportContext context)
        {
    context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
    
    context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
    
            // ExecuteAttributeMerge decides from the ignore list whether Note takes part in this
            // update; if it does not, Note is left untouched.
            var ignoredAttributeNames = GetAttributesToIgnoreByUpdate(entity, context);
        
            if(this.ExecuteAttributeMerge("Note", ignoredAttributeNames))
            {
                if(attributes.ContainsKey("Note"))
                {
                    entity.Note = attributes["Note"];
                }
                else
                {
                    // A missing "Note" key is read as an empty value, so the entity's Note is set
                    // to null instead of keeping its old text.
                    entity.Note = null;
                }
            }
        }

        /// <summary>
        /// File-stream reading, updating and general reference updates add nothing for this type
        /// and go straight to the element importer.
        /// </summary>
        public override void ReadFileStreamReference(IActorGeneralization entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IActorGeneralization entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(IActorGeneralization entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }
        
        /// <summary>
        /// Only Failure and Success from the element importer are final; any other state means the
        /// element-level child kinds did not claim the XML element, and the checks below run.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
                 
    var mergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
    if(mergeState == ChildMergeState.Failure || mergeState == ChildMergeState.Success)
    {
        return mergeState;
    }
        
            // Elements outside the configured entities namespace are never child entities here, so
            // they are reported as NotFound.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
    {
        return ChildMergeState.NotFound;
    }
    
    // A child in the entities namespace must carry a type name, otherwise the import stops with an
    // ImportException.
    var entityType = GetEntityTypeName(xmlReader);
    if (entityType == null)
    {
        throw new ImportException("Child entity must provide a type name.");
    }
        
            // Even a well-formed child ends as NotFound, because this type handles no child kinds
            // of its own beyond those of the element importer.
            return ChildMergeState.NotFound;
        }
        
        /// <summary>
        /// Parent linking, identifier support and the uuid, ouid, cuid and stub values are all
        /// stored and read through the element importer.
        /// </summary>
        public override void SetParent(IActorGeneralization entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IActorGeneralization entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IActorGeneralization entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IActorGeneralization entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IActorGeneralization entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IActorGeneralization entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IActorGeneralization entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IActorGeneralization entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Only element-level child names count, since this type defines no XMI child elements of
        /// its own.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            
    if(context.IElementImportInstance.IsXmiChildElement(localName, context))
    {
        return true;
    }
    
            return false;
        }

        /// <summary>
        /// The target counts as modified when its current version is newer than the version stored
        /// at the merge replication point; for example EntityVersion 3 with entity.Version 5
        /// returns true, and no revision at that point returns false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IActorGeneralization entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
    
    var entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
    if(entityRevision != null && entityRevision.EntityVersion < entity.Version)
    {
        return true;
    }
    
    return false;
        
        }

        /// <summary>
        /// Note is compared first, and only when it is merged; a missing "Note" key matches only a
        /// null Note, so an empty string on the entity counts as different.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IActorGeneralization entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var ignoredAttributeNames = GetAttributesToIgnoreByUpdate(entity, context);
        
            if(this.ExecuteAttributeMerge("Note", ignoredAttributeNames))
            {
                if(attributes.ContainsKey("Note"))
                {
                    if(entity.Note != attributes["Note"])
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.Note != null)
                    {
                        return false;
                    }
                }
            }
            
    // After Note matches, the element-level attributes must also match for the result to be true.
    if(context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
    {
        return false;
    }
    
    
            return true;
        }

        /// <summary>
        /// A "GeneralizedActor" key in the references while the entity has no actor makes the
        /// references Unequal at once.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IActorGeneralization entity, Dictionary<string, string> references, ImportContext context)
        {
            if(references.ContainsKey("GeneralizedActor"))
            {
                if(entity.GeneralizedActor == null)
                {
                    return ComparisionState.Unequal;
                }
                
                var generalizedActorId = references["GeneralizedActor"];
                // A null id under the key skips the comparison, so the result then rests on the
                // element-level check below.
                if(generalizedActorId != null)
                {
                    var generalizedActor = context.IActorImportInstance.QueryNewEntityForOldId(generalizedActorId, context);
                    if(generalizedActor == null)
                    {
                        // Unknown is returned when the old id has no imported actor yet, because
                        // equality cannot be decided before that actor exists.
                        return ComparisionState.Unknown;
                    }
                    else
                    {
                        // Actors are compared by Id, not by object reference, so a freshly loaded
                        // copy of the same actor still counts as equal.
                        if(entity.GeneralizedActor.Id != generalizedActor.Id)
                        {
                            return ComparisionState.Unequal;
                        }
                    }
                }
            }
            else
            {
                // No reference in the XML but an actor on the entity means the XML removes the
                // link, which counts as Unequal.
                if(entity.GeneralizedActor != null)
                {
                    return ComparisionState.Unequal;
                }
            }
            
    
    // Any non-Equal element-level result (Unequal or Unknown) is passed through unchanged.
    var superImplementationResult = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
    if(superImplementationResult != ComparisionState.Equal)
    {
        return superImplementationResult;
    }
    
    
            return ComparisionState.Equal;
        }

        /// <summary>
        /// This type adds no file-stream checks, so only the element importer's preliminary result
        /// matters.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IActorGeneralization entity, XmlReader reader, ImportContext context)
        {
    var superImplementationResult = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
    if(superImplementationResult != ComparisionState.Equal)
    {
        return superImplementationResult;
    }
    
            return ComparisionState.Equal;
        }

        /// <summary>
        /// File streams are equal exactly when the element importer says they are.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(IActorGeneralization entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            bool superImplementationResult = context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context);
    if(superImplementationResult == false)
    {
        return false;
    }
    
            return true;
        }

        /// <summary>
        /// Element-level attributes are copied first and Note is added after them; Dictionary.Add
        /// throws ArgumentException if the element result already holds a "Note" key.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributeValues =  new Dictionary<string, string>();
            
    var superImplementationResult = context.IElementImportInstance.GetAttributes(xmlAttributes, context);
    foreach (var item in superImplementationResult)
    {
        attributeValues.Add(item.Key, item.Value);
    }
        
            if(xmlAttributes.ContainsKey("Note"))
            {
                attributeValues.Add("Note", xmlAttributes["Note"]);
            }
            
            return attributeValues;
            
        }

        /// <summary>
        /// Built the same way as GetAttributes: element-level references first, then
        /// "GeneralizedActor" only when the XML supplies it, with the same duplicate-key rule.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> referenceValues =  new Dictionary<string, string>();
            
    var superImplementationResult = context.IElementImportInstance.GetReferences(xmlReferences, context);
    foreach (var item in superImplementationResult)
    {
        referenceValues.Add(item.Key, item.Value);
    }

            if(xmlReferences.ContainsKey("GeneralizedActor"))
            {
                referenceValues.Add("GeneralizedActor", xmlReferences["GeneralizedActor"]);
            }
            
            return referenceValues;
        }

        /// <summary>
        /// Child reading and removal are handled only at element level, since this type has no
        /// children of its own.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
                    
    context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
                
    context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
    
        }

        /// <summary>
        /// Note is returned as the raw attribute string with no conversion; all other names go to
        /// the element importer, and false means neither side knows the name.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
    value = null;
    if(attributeName == "Note")
    {
        value = attributeValue;
        return true;
    }
    
    if(context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context,out value))
    {
        return true;
    }
    
            return false;
        }

        /// <summary>
        /// Uses the revision point id of the entity's last revision, and falls back to the base
        /// implementation when the entity has no revision yet.
        /// </summary>
        public override long GetLastRevisionId(IActorGeneralization entity, ImportContext context)
        {
    var revision = entity.GetLastRevision(context.NHibernateSession);
    if(revision != null)
    {
        return revision.IActorGeneralizationRevisionPointId;
    }
    
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Nothing happens in the default import mode or with manual conflict resolution; otherwise
        /// every deleted IActorGeneralization revision in the target project is registered as a
        /// deleted entity.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if(context.Configuration.ImportMode != ImportMode.Default)
            {
                if(context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Automatic)
                {
                    var deletedEntities = IActorGeneralizationRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                    foreach(var deletedEntity in deletedEntities)
                    {
                        // The identifier carries the entity id and the revision point id from the
                        // deleted revision, with empty strings for its three string arguments.
                        var entityImportIdentifier = new EntityRevisionImportIdentifier(typeof(IActorGeneralization), deletedEntity.IActorGeneralizationId, string.Empty, string.Empty, string.Empty, deletedEntity.IActorGeneralizationRevisionPointId);
                        context.ImportInformation.AddDeletedEntity(entityImportIdentifier);
                    }
                }
            }
        }

        /// <summary>
        /// Element-level reference names are yielded first, then "GeneralizedActor".
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
    foreach(var name in context.IElementImportInstance.GetReferenceNames(context))
    {
        yield return name;
    }
    
            yield return "GeneralizedActor";
        }

        /// <summary>
        /// "Note" is yielded before the element-level attribute names.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Note";
    foreach(var name in context.IElementImportInstance.GetAttributeNames(context))
    {
        yield return name;
    }
    
            yield break;
        }

        /// <summary>
        /// Only element-level single-child collections exist for this type.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
    foreach(var name in context.IElementImportInstance.GetSingleChildCollectionNames(context))
    {
        yield return name;
    }
    
            yield break;
        }

        /// <summary>
        /// Clears the reference that UpdateRequiredReferences sets, after the element-level reset.
        /// </summary>
        public override void ResetRequiredReferences(IActorGeneralization entity, ImportContext context)
        {
    context.IElementImportInstance.ResetRequiredReferences(entity, context);
    
            entity.GeneralizedActor = null;
        }

        /// <summary>
        /// This step goes to the base class, not the element importer, and adds no check of its own
        /// for Note.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
    base.EnsureAttributeExists(attributes, context);
    
        }
        
        #endregion
    }
}
