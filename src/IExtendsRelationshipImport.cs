/*
 * Imports IExtendsRelationship entities from XML by layering one text attribute, "Note", and one
 * required reference, "ExtendedUseCase", on top of the shared element handler at
 * context.IElementImportInstance. Nearly every override first hands the call to that handler, then
 * applies or compares its own member, so the base element's data is always processed too. Required
 * references resolve in passes: when the target use case has not been imported yet, the entity is
 * recorded as a dependent and InProgress is returned so the import can retry later. Equality
 * checks, revision lookups and truncation setup use the NHibernate session held by the context.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate.Util;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class IExtendsRelationshipImport : EntityImportBase<IExtendsRelationship, ImportContext>
    {


        /// <summary>
        /// Resolves the ExtendedUseCase reference from an old XML id to the newly imported use
        /// case. Base references are resolved first; while they are still pending, InProgress is
        /// returned so nothing is assigned from a half-finished state.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IExtendsRelationship entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName,  Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if(context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.InProgress)
            {
                return RequiredReferencesState.InProgress;
            }
        
            // Stays null when the references carry no ExtendedUseCase key, so the assignment below
            // clears any earlier value.
            IUseCase extendedUseCasePropertySetInstance = null;
            

            	

            if(references.ContainsKey("ExtendedUseCase"))
            {
            var extendedUseCaseId = references["ExtendedUseCase"];
            // An invalid reference ends with Completed and leaves ExtendedUseCase untouched rather
            // than blocking the import.
            if(!CheckReferenceIsValid(entity, entityId, oldId, extendedUseCaseId, parentEntity, references, context))
            {
            return RequiredReferencesState.Completed;
            }
            extendedUseCasePropertySetInstance = context.IUseCaseImportInstance.QueryNewEntityForOldId(extendedUseCaseId, context);
            // The use case has not been created yet, so this entity is recorded as depending on it
            // and InProgress asks for a later retry.
            if(extendedUseCasePropertySetInstance == null)
            {
                  context.AddDependentUnsavedEntity(extendedUseCaseId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                  return RequiredReferencesState.InProgress;
            }
            // Once resolved, any dependency recorded on an earlier pass is dropped so it is not
            // retried again.
            context.RemoveDependentUnsavedEntityIfExists(extendedUseCaseId, oldId, parentEntity, xmlReader);
            }
                entity.ExtendedUseCase = extendedUseCasePropertySetInstance;

            return RequiredReferencesState.Completed;
        }

        /// <summary>
        /// Copies Note onto the entity after the base attributes, unless
        /// GetAttributesToIgnoreByUpdate rules Note out through ExecuteAttributeMerge. A Note that
        /// is absent from the input is written as null rather than kept.
        /// </summary>
        public override void UpdateAttributes(IExtendsRelationship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            var mergeAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            if(ExecuteAttributeMerge("Note", mergeAttributes))
            {
			if(attributes.ContainsKey("Note"))
			{
 			 entity.Note = attributes["Note"];
			}
			else
			{
			 entity.Note = null;
			}
            }




        }

        public override void ReadFileStreamReference(IExtendsRelationship entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);

        }

        public override void UpdateFileStream(IExtendsRelationship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(IExtendsRelationship entity, string oldId, Dictionary<string, string> references,bool removeReferences, ImportContext context)
        {
			context.IElementImportInstance.UpdateReferences(entity, oldId, references,removeReferences, context);
        }

        /// <summary>
        /// Runs the base merge first and passes on InProgress or FailedDependendBeforeParent
        /// unchanged. Elements outside the entities namespace are finished at once, and an entity
        /// element must name its type. No child collections of this type's own are merged here.
        /// </summary>
        public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var localMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            
            if(localMergeState == ChildMergeState.InProgress || localMergeState == ChildMergeState.FailedDependendBeforeParent)
            {
             return localMergeState;
            }

            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Completed;
            }

            var childEntityType = GetEntityTypeName(xmlReader);
            if (childEntityType == null)
            {
                // An entity child whose type cannot be read cannot be routed to an importer, so
                // the import stops here.
                throw new ImportException("Child entity must provide a type name.");
            }


			return ChildMergeState.Completed;
        }

        public override void SetParent(IExtendsRelationship entity, object parent, string parentChildPropertyName, ImportContext context) 
		{
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IExtendsRelationship entity, string uuid, ImportContext context)
        {
           context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IExtendsRelationship entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IExtendsRelationship entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IExtendsRelationship entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IExtendsRelationship entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IExtendsRelationship entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IExtendsRelationship entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Gives the same answer as the base handler, since this type adds no XMI child element
        /// names.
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
		/// Reports a change on the target when a revision exists at the merge replication point and
		/// its EntityVersion is lower than the entity's current Version. For example, revision
		/// version 3 and entity version 5 gives true. No revision at that point gives false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(IExtendsRelationship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			var revisionOnTargetSystem = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if(revisionOnTargetSystem != null)
			{
				if(revisionOnTargetSystem.EntityVersion < entity.Version)
				{
					return true;
				}
			}
			return false;
        }

        /// <summary>
        /// Checks Note with the same ignore rule UpdateAttributes uses, so only attributes that
        /// would be written are compared. A missing Note key counts as equal only when the entity's
        /// Note is null. Base attributes are checked afterwards.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IExtendsRelationship entity, Dictionary<string, string> attributes, ImportContext context)
		{
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if(ExecuteAttributeMerge("Note", attributesToIgnore))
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
	   
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
			return false; 
			}
			return true;
        }
		
        /// <summary>
        /// Compares the stored ExtendedUseCase with the one the references name, by Id of the newly
        /// imported use case. A present key against a null reference, or an absent key against a
        /// set reference, is ChangedEquality. Base references are compared only when this one
        /// matches.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IExtendsRelationship entity, Dictionary<string, string> references, ImportContext context)
		{
				if(references.ContainsKey("ExtendedUseCase"))
				{
					if(entity.ExtendedUseCase == null)
					{
					return ComparisionState.ChangedEquality;
					}
                 var refValue = references["ExtendedUseCase"];
				 // A key with a null value skips the comparison and falls through to the base
				 // check.
				 if(refValue != null)
				 {
				 var refEntity = context.IUseCaseImportInstance.QueryNewEntityForOldId(refValue, context);
				 if(refEntity == null)
				 {
                  // The named use case has not been imported yet, so equality cannot be decided
                  // before that dependency exists.
                  return ComparisionState.FailedDependendBeforeParent;
				 }
				 else{
				  if(entity.ExtendedUseCase.Id != refEntity.Id)
				  {
				   return ComparisionState.ChangedEquality;
				  }
				 }
				 }
				}
				else
				{
					if(entity.ExtendedUseCase != null)
					{
					 return ComparisionState.ChangedEquality;
					}
				}
            
            var baseState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if(baseState != ComparisionState.Equal)
            {
             return baseState;
            }
            
			return ComparisionState.Equal;
		}

        /// <summary>
        /// Has no file streams of its own, so the result is whatever the base check returns.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IExtendsRelationship entity, XmlReader reader, ImportContext context)
        {
                            
		    var baseCheckState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if(baseCheckState != ComparisionState.Equal)
            {
			return baseCheckState;
			}
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(IExtendsRelationship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
			return false;
			}
            return true;
        }

        /// <summary>
        /// Builds a new dictionary from the base attributes plus Note. Dictionary.Add throws
        /// ArgumentException on a repeated key, so the base set must not already contain Note.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
             
            var returnDictionary = new Dictionary<string, string>();
            
            foreach(var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                returnDictionary.Add(attribute.Key, attribute.Value);
            }

            
            if (xmlAttributes.ContainsKey("Note"))
            {
                returnDictionary.Add("Note", xmlAttributes["Note"]);
            }

                return returnDictionary;
        }

        /// <summary>
        /// Same pattern as GetAttributes: the base references are copied first, then
        /// ExtendedUseCase is added when the XML carries it.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var returnDictionary = new Dictionary<string, string>();
			foreach(var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                returnDictionary.Add(reference.Key, reference.Value);
            }

            if (xmlReferences.ContainsKey("ExtendedUseCase"))
            {
                returnDictionary.Add("ExtendedUseCase", xmlReferences["ExtendedUseCase"]);
            }

				return returnDictionary;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Note maps straight to its raw string with no conversion. Any other name goes to the base
        /// handler. The out value is set to null first because an out parameter must be assigned on
        /// every path.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            
            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }

            if (context.IElementImportInstance.TryGetValue(attributeName,attributeValue, context, out value))
            {
            return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the revision point id of the entity's latest revision, and falls back to the
        /// base lookup when the entity has no revision yet.
        /// </summary>
        public override long GetLastRevisionId(IExtendsRelationship entity, ImportContext context)
        {
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
				if (lastRevision != null)
				{
					return lastRevision.IExtendsRelationshipRevisionPointId;
				}
            
            return base.GetLastRevisionId(entity, context);
        }

		/// <summary>
		/// Runs only for imports that are not in Create mode and that use TruncateOnTargetSystem
		/// conflict resolution. Each deleted revision of this type in the target project is
		/// registered as a deleted entity, carrying its entity id and revision point id.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
            if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.TruncateOnTargetSystem)
            {
                var deletedRevisions = IExtendsRelationshipRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedRevision in deletedRevisions)
                {
                    var deletedEntity = new EntityRevisionImportIdentifier(typeof(IExtendsRelationship), deletedRevision.IExtendsRelationshipId, string.Empty, string.Empty, string.Empty, deletedRevision.IExtendsRelationshipRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedEntity);
                }
            }
        }

        /// <summary>
        /// Yields lazily: the base names come first, then ExtendedUseCase. The base handler is only
        /// asked when a caller enumerates the result.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach(var refName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return refName;
            }
			yield return "ExtendedUseCase";
        }

        /// <summary>
        /// Unlike the reference names, Note is yielded before the base attribute names.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Note";
            foreach(var attrName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return attrName;
            }
        }

        /// <summary>
        /// Adds no single-child collections, so only the base names are passed through.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach(var colName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return colName;
            }
        }

        /// <summary>
        /// Clears ExtendedUseCase after the base reset, so a later UpdateRequiredReferences pass
        /// resolves it again.
        /// </summary>
        public override void ResetRequiredReferences(IExtendsRelationship entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
			
			entity.ExtendedUseCase = null;
		}
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
