/*
 * Imports ProfileViewTypeExtension entities from XML through the overridable hooks of
 * EntityImportBase. Its single attribute is ExtensionUuid. GetAttributes guarantees the key, using
 * the XML form of Guid.Empty when it is absent, and UpdateAttributes, CheckEqualityOnAttributes
 * and TryGetValue then write, compare and convert it. Writing and comparing both respect the
 * ignore list from GetAttributesToIgnoreByUpdate. References, children and file streams are not
 * supported, so those hooks return empty results or fixed states, or do nothing. Revision lookups
 * through the NHibernate session feed the modification check, the last revision id and the
 * deleted-entity list that Initialize registers.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ProfileViewTypeExtensionImport : EntityImportBase<ProfileViewTypeExtension, ImportContext>
    {
        /// <summary>
        /// Returns ResolveAddLater regardless of its arguments; GetReferenceNames declares no
        /// references for this entity.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ProfileViewTypeExtension entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.ResolveAddLater;
        }

        public override void UpdateAttributes(ProfileViewTypeExtension entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Fetches the ignore list once. ExecuteAttributeMerge then decides whether
            // ExtensionUuid may be written.
            IList<string> executeIgnoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);
                        
            if (ExecuteAttributeMerge("ExtensionUuid", executeIgnoreAttributes))
            {
                if (attributes.ContainsKey("ExtensionUuid"))
                {
                    // A value that is not a valid Guid makes XmlConvert.ToGuid throw
                    // FormatException, which ends the update.
                    entity.ExtensionUuid = XmlConvert.ToGuid(attributes["ExtensionUuid"]);
                }
                else
                {
                    // An absent attribute sets Guid.Empty, matching the default from
                    // GetAttributes, so an earlier value is cleared.
                    entity.ExtensionUuid = Guid.Empty;
                }
            }
            
        }

        /// <summary>
        /// The entity has no file stream, so reading or updating one leaves it unchanged.
        /// </summary>
        public override void ReadFileStreamReference(ProfileViewTypeExtension entity, XmlReader reader, ImportContext context)
        {
          
        }

        public override void UpdateFileStream(ProfileViewTypeExtension entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
           
        }

        /// <summary>
        /// No references exist to update or remove.
        /// </summary>
        public override void UpdateReferences(ProfileViewTypeExtension entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
           
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements from any other namespace are skipped before a type name is required.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Ignore;
            }

            // A child in the entities namespace without a type name aborts the import with
            // ImportException. A child with a type name is still ignored.
            string childTypeName = GetEntityTypeName(xmlReader);
            
            if (childTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.Ignore;
        }

        public override void SetParent(ProfileViewTypeExtension entity, object parent, string parentChildPropertyName, ImportContext context)
        {
             // The parent is assigned only for a ProfileComponent under exactly this property
             // name. Otherwise ProfileComponent keeps its value and no error is raised.
             if (parent is ProfileComponent && parentChildPropertyName == "ProfileViewTypeExtensions")
             {
                  entity.ProfileComponent = (ProfileComponent)parent;
             }
            
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Reports that Uuid, Ouid and Cuid are taken through the accessor pairs below.
            return true;
        }

        public override void SetUuid(ProfileViewTypeExtension entity, string uuid, ImportContext context)
        {
            // Setters parse with XmlConvert.ToGuid and throw on malformed input. Getters format
            // the Guid the same way, so the values round-trip.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(ProfileViewTypeExtension entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ProfileViewTypeExtension entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ProfileViewTypeExtension entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ProfileViewTypeExtension entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ProfileViewTypeExtension entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ProfileViewTypeExtension entity, bool value, ImportContext context)
        {
             entity.Stub = value;
        }

         public override bool IsXmiChildElement(string localName, ImportContext context)
        {

            return false;
        }

        public override bool CheckForModificationsOnTarget(ProfileViewTypeExtension entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Finds the target's revision stored at the merge replication point.
            ProfileViewTypeExtensionRevision revisionOnTarget = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            
            // The entity is modified on the target only if that revision exists and has a lower
            // EntityVersion. For example, 2 against Version 4 gives true, while 4 against 4 or no
            // revision gives false.
            if (revisionOnTarget != null && revisionOnTarget.EntityVersion < entity.Version)
            {
                return true;
            } 

            return false;
        }

        public override bool CheckEqualityOnAttributes(ProfileViewTypeExtension entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same ignore list and default as UpdateAttributes, so skipped attributes
            // never cause a mismatch.
            IList<string> executeIgnoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);
                        
            if (ExecuteAttributeMerge("ExtensionUuid", executeIgnoreAttributes))
            {
                if (attributes.ContainsKey("ExtensionUuid"))
                {
                    if (entity.ExtensionUuid != XmlConvert.ToGuid(attributes["ExtensionUuid"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ExtensionUuid != Guid.Empty)
                    {
                        return false;
                    }
                }
            }
            
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(ProfileViewTypeExtension entity, Dictionary<string, string> references, ImportContext context)
        {
            // Returns NotEqual without reading the dictionary.
            return ComparisionState.NotEqual;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ProfileViewTypeExtension entity, XmlReader reader, ImportContext context)
        {
            // The preliminary check says NotEqual while the full stream check says equal; neither
            // reads the reader.
            return ComparisionState.NotEqual;
        }

        public override bool CheckEqualityOnFileStreams(ProfileViewTypeExtension entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Only ExtensionUuid is copied and every other XML attribute is dropped. When it is
            // missing, the XML string of Guid.Empty is stored, so later lookups always find the
            // key.
            Dictionary<string, string> result = new Dictionary<string, string>();
            
                            if (xmlAttributes.ContainsKey("ExtensionUuid"))
            {
                 result.Add("ExtensionUuid", xmlAttributes["ExtensionUuid"]);
            }
            else
            {
                 result.Add("ExtensionUuid", XmlConvert.ToString(Guid.Empty));
            }
            
            return result;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Always returns an empty dictionary, whatever the XML held.
            return new Dictionary<string, string>();
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
           
        }
        
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Other attribute names leave value null and return false. ExtensionUuid is parsed as
            // a Guid and throws if malformed.
            value = null;
            
            
            if (attributeName == "ExtensionUuid")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            
            return false;
        }

        public override long GetLastRevisionId(ProfileViewTypeExtension entity, ImportContext context)
        {
            // Returns the latest revision's point id, or the base result when there is no
            // revision.
            ProfileViewTypeExtensionRevision revision = entity.GetLastRevision(context.NHibernateSession);

            if (revision != null)
            {
                return revision.ProfileViewTypeExtensionRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

         public override void Initialize(ImportContextBase context)
        {
            // Deleted revisions are read only when the import mode is not Project and the conflict
            // resolution mode is None.
            if (context.Configuration.ImportMode != ImportMode.Project && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                var deletedRevisions = ProfileViewTypeExtensionRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                
                foreach (ProfileViewTypeExtensionRevision revision in deletedRevisions)
                {
                    // Registers the type, entity id and revision point id, leaving the three
                    // string identifiers empty.
                    var deletedEntity = new EntityRevisionImportIdentifier(typeof(ProfileViewTypeExtension), revision.ProfileViewTypeExtensionId, string.Empty, string.Empty, string.Empty, revision.ProfileViewTypeExtensionRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deletedEntity);
                }
            }
        }
        
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>();
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            
            // Yields the one attribute name this importer handles.
            yield return "ExtensionUuid";
            
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        public override void ResetRequiredReferences(ProfileViewTypeExtension entity, ImportContext context)
        {
            
        }

         public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Delegates entirely to the base implementation.
            base.EnsureAttributeExists(attributes, context);
            
        }

    }
}
