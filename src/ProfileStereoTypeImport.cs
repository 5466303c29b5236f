/*
 * Imports ProfileStereoType entities from XML through the EntityImportBase hooks. The entity has
 * no attributes of its own. Its one reference, "StereoType", is filtered in by GetReferences.
 * UpdateRequiredReferences resolves it to an IStereoType through
 * context.IStereoTypeImportInstance, and CheckEqualityOnReferences compares it with the stereotype
 * the entity already holds. While the stereotype cannot yet be resolved, the element is recorded
 * as a dependent unsaved entity and Missing is returned, so it has to be handled again later.
 * SetParent links the entity to a Profile, and Initialize registers deleted revisions when a merge
 * uses manual conflict resolution.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ProfileStereoTypeImport : EntityImportBase<ProfileStereoType, ImportContext>
    {
        /// <summary>
        /// Returns Set both when the reference resolves and when there is no "StereoType"
        /// reference, and Missing only when the referenced stereotype cannot be found yet.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ProfileStereoType entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Stays null when the references lack "StereoType", so in that case the assignment
            // below clears any stereotype the entity had.
            IStereoType stereoType = null;
            if (references.ContainsKey("StereoType"))
            {
                string stereoTypeId = references["StereoType"];
                
                // When the reference is rejected, the method returns Set without touching
                // entity.StereoType, so the entity keeps its current value.
                if (!CheckReferenceIsValid(entity, entityId, oldId, stereoTypeId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Set;
                }
                
                // The ID in the references is the one from the source data; it is mapped to an
                // entity through the stereotype importer, and a null result counts as not
                // available yet.
                stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeId, context);
                
                if (stereoType == null)
                {
                    // The dependency is stored together with the reader and the import mode, and
                    // entity.StereoType is left unchanged, because the reference cannot be set at
                    // this point.
                    context.AddDependentUnsavedEntity(stereoTypeId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Missing;
                }
                else
                {
                	// Once the stereotype resolves, any dependency recorded for this element by an
                	// earlier Missing result is dropped.
                	context.RemoveDependentUnsavedEntityIfExists(stereoTypeId, oldId, parentEntity, xmlReader);
                }
            }
            
            entity.StereoType = stereoType;
			
            return RequiredReferencesState.Set;
        }

        /// <summary>
        /// There are no attributes to write, which fits GetAttributes returning an empty dictionary
        /// and CheckEqualityOnAttributes always returning true.
        /// </summary>
        public override void UpdateAttributes(ProfileStereoType entity, Dictionary<string, string> attributes, ImportContext context)
        {
  
        }
        
        /// <summary>
        /// The entity has no file-stream data, so this reader hook and UpdateFileStream below do
        /// nothing.
        /// </summary>
        public override void ReadFileStreamReference(ProfileStereoType entity, XmlReader reader, ImportContext context)
        {
        }
        
        public override void UpdateFileStream(ProfileStereoType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return;
        }

        /// <summary>
        /// Nothing happens here because the only reference is set in UpdateRequiredReferences.
        /// </summary>
        public override void UpdateReferences(ProfileStereoType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }
        
        /// <summary>
        /// The entity has no child types. Elements outside the entities namespace are rejected, an
        /// element inside it must name a type or an ImportException is thrown, and even a named
        /// type ends as WrongEntity.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.WrongEntity;
            }
            var typeName = GetEntityTypeName(xmlReader);
            if (typeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            
            return ChildMergeState.WrongEntity;
        }
        
        public override void SetParent(ProfileStereoType entity, object parent, string parentChildPropertyName, ImportContext context)
        {
				// Any other parent type or property name is ignored silently and leaves
				// entity.Profile as it is.
				if (parent is Profile && parentChildPropertyName == "ProfileStereoTypes")
				{
					entity.Profile = (Profile)parent;
				}
            			
        }
        
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        
        /// <summary>
        /// XmlConvert.ToGuid throws a FormatException on text that is not a valid GUID; the same
        /// holds for the Ouid and Cuid setters.
        /// </summary>
        public override void SetUuid(ProfileStereoType entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(ProfileStereoType entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        
        public override void SetOuid(ProfileStereoType entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ProfileStereoType entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        
        public override void SetCuid(ProfileStereoType entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ProfileStereoType entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ProfileStereoType entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }
        
        /// <summary>
        /// No local name is treated as an XMI child element of this entity.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }
		
        /// <summary>
        /// Reports a change on the target when the entity's version has moved past the version
        /// stored in its revision at the merge replication point. For example, revision
        /// EntityVersion 3 with entity.Version 5 gives true. When no such revision exists, the
        /// result is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ProfileStereoType entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			
			if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }
              
            return false;
        }	

        public override bool CheckEqualityOnAttributes(ProfileStereoType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Returns NotEqual when exactly one side has a stereotype or the IDs differ, and Unknown
        /// when the referenced stereotype cannot be resolved yet. A reference key whose value is
        /// null falls through to Equal.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ProfileStereoType entity, Dictionary<string, string> references, ImportContext context)
        {
			if (references.ContainsKey("StereoType"))
			{
                if (entity.StereoType == null)
                {
                    return ComparisionState.NotEqual; 
                }
                else
                {
                    string stereoTypeId = references["StereoType"];
                    if (stereoTypeId != null)
                    {
                        var stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeId, context);
                        if (stereoType == null)
                        {
                            return ComparisionState.Unknown;
                        }
                        else
                        {
                            if (entity.StereoType.Id != stereoType.Id)
                            {
                                return ComparisionState.NotEqual;
                            }
                        }
                    }
                }
			}
            else
            {
                if (entity.StereoType != null)
                {
                    return ComparisionState.NotEqual;
                }
            }
			
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ProfileStereoType entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(ProfileStereoType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }
		
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Only the "StereoType" key is copied, so any other key in the XML references is dropped.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            
			if (xmlReferences.ContainsKey("StereoType"))
            {
                references.Add("StereoType", xmlReferences["StereoType"]);
            }
            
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

            return false;
        }

        /// <summary>
        /// Uses the revision point of the entity's last revision and falls back to the base
        /// implementation when the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(ProfileStereoType entity, ImportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ProfileStereoTypeRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Runs only for merges that are not SimpleImport and use manual conflict resolution. Each
        /// deleted entity of the target project is registered with its ID and revision point, and
        /// empty strings are passed for the other identifier arguments.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.SimpleImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Manual)
            {
				var deletedEntities = ProfileStereoTypeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (var ser in deletedEntities)
                {
                    EntityRevisionImportIdentifier deletedId = new EntityRevisionImportIdentifier(typeof(ProfileStereoType), ser.ProfileStereoTypeId, string.Empty, string.Empty, string.Empty, ser.ProfileStereoTypeRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedId);
                }
            }
        }

        /// <summary>
        /// Yields the single reference name that GetReferences keeps.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "StereoType";
        }
        
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }
        
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Clears the one required reference that UpdateRequiredReferences sets.
        /// </summary>
        public override void ResetRequiredReferences(ProfileStereoType entity, ImportContext context)
        {
            entity.StereoType = null;
			
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
                
            base.EnsureAttributeExists(attributes, context);
            
        }
    }
}
