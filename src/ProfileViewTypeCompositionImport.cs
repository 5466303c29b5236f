/*
 * Imports ProfileViewTypeComposition entities from XML by overriding the hooks of the generic
 * EntityImportBase. CompositionUuid is the only attribute handled. GetAttributes normalises it,
 * filling in the XML form of Guid.Empty when it is absent, and UpdateAttributes,
 * CheckEqualityOnAttributes and TryGetValue then write, compare and convert it. Writing and
 * comparing both respect the ignore list from GetAttributesToIgnoreByUpdate. The entity has no
 * references, child collections or file streams, so those hooks return empty collections or fixed
 * states, or do nothing. Revisions read through the NHibernate session drive the modification
 * check, the last revision id and the list of deleted entities registered in Initialize.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ProfileViewTypeCompositionImport : EntityImportBase<ProfileViewTypeComposition, ImportContext>
    {
        /// <summary>
        /// Ignores every argument and returns ResolveAddLater; the entity has no reference names of
        /// its own, as GetReferenceNames returns an empty list.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ProfileViewTypeComposition entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.ResolveAddLater;
        }

        public override void UpdateAttributes(ProfileViewTypeComposition entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore list is fetched once, and ExecuteAttributeMerge decides by attribute name
            // whether CompositionUuid may be written at all.
            IList<string> executeIgnoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);
                        
            if (ExecuteAttributeMerge("CompositionUuid", executeIgnoreAttributes))
            {
                if (attributes.ContainsKey("CompositionUuid"))
                {
                    // XmlConvert.ToGuid throws FormatException on a string that is not a Guid, so
                    // a malformed value stops the update here.
                    entity.CompositionUuid = XmlConvert.ToGuid(attributes["CompositionUuid"]);
                }
                else
                {
                    // A missing attribute resets the value to Guid.Empty, the same default
                    // GetAttributes supplies, so importing an element without it clears an earlier
                    // value.
                    entity.CompositionUuid = Guid.Empty;
                }
            }
            
        }

        /// <summary>
        /// The entity has no file stream, so reading or updating a stream leaves it unchanged.
        /// </summary>
        public override void ReadFileStreamReference(ProfileViewTypeComposition entity, XmlReader reader, ImportContext context)
        {
          
        }

        public override void UpdateFileStream(ProfileViewTypeComposition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
           
        }

        /// <summary>
        /// No references exist to update or remove.
        /// </summary>
        public override void UpdateReferences(ProfileViewTypeComposition entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
           
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the configured entities namespace are skipped before any type name
            // is read.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Ignore;
            }

            // A child in the entities namespace must name its type or the import fails with
            // ImportException. Even a typed child is then ignored, since this entity accepts no
            // children.
            string childTypeName = GetEntityTypeName(xmlReader);
            
            if (childTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.Ignore;
        }

        public override void SetParent(ProfileViewTypeComposition entity, object parent, string parentChildPropertyName, ImportContext context)
        {
             // The parent is set only when it is a ProfileComponent and the property name matches
             // exactly. Any other combination leaves ProfileComponent as it was, without an error.
             if (parent is ProfileComponent && parentChildPropertyName == "ProfileViewTypeCompositions")
             {
                  entity.ProfileComponent = (ProfileComponent)parent;
             }
            
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Reports that the entity takes the Uuid, Ouid and Cuid handled by the setter and
            // getter pairs below.
            return true;
        }

        public override void SetUuid(ProfileViewTypeComposition entity, string uuid, ImportContext context)
        {
            // Each setter parses with XmlConvert.ToGuid, which throws on a malformed string. Each
            // getter writes the Guid back in the same XML form, so a set followed by a get returns
            // an equivalent string.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(ProfileViewTypeComposition entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ProfileViewTypeComposition entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ProfileViewTypeComposition entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ProfileViewTypeComposition entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ProfileViewTypeComposition entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ProfileViewTypeComposition entity, bool value, ImportContext context)
        {
             entity.Stub = value;
        }

         public override bool IsXmiChildElement(string localName, ImportContext context)
        {

            return false;
        }

        public override bool CheckForModificationsOnTarget(ProfileViewTypeComposition entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Reads the target's revision recorded at the merge replication point.
            ProfileViewTypeCompositionRevision revisionOnTarget = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            
            // The target counts as modified only when that revision exists and is older than the
            // entity. For example, revision EntityVersion 3 against entity Version 5 gives true,
            // equal versions give false, and a missing revision gives false.
            if (revisionOnTarget != null && revisionOnTarget.EntityVersion < entity.Version)
            {
                return true;
            } 

            return false;
        }

        public override bool CheckEqualityOnAttributes(ProfileViewTypeComposition entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Mirrors UpdateAttributes: the same ignore list and the same Guid.Empty default. An
            // attribute that UpdateAttributes would not write therefore never makes the entity
            // unequal.
            IList<string> executeIgnoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);
                        
            if (ExecuteAttributeMerge("CompositionUuid", executeIgnoreAttributes))
            {
                if (attributes.ContainsKey("CompositionUuid"))
                {
                    if (entity.CompositionUuid != XmlConvert.ToGuid(attributes["CompositionUuid"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CompositionUuid != Guid.Empty)
                    {
                        return false;
                    }
                }
            }
            
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(ProfileViewTypeComposition entity, Dictionary<string, string> references, ImportContext context)
        {
            // Returns NotEqual without reading the dictionary.
            return ComparisionState.NotEqual;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ProfileViewTypeComposition entity, XmlReader reader, ImportContext context)
        {
            // The preliminary stream check reports NotEqual, while the full stream check below
            // reports equal; neither reads the reader.
            return ComparisionState.NotEqual;
        }

        public override bool CheckEqualityOnFileStreams(ProfileViewTypeComposition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Builds a new dictionary holding only CompositionUuid and drops every other XML
            // attribute. The key is always present afterwards, because an absent value becomes the
            // XML string of Guid.Empty.
            Dictionary<string, string> result = new Dictionary<string, string>();
            
                            if (xmlAttributes.ContainsKey("CompositionUuid"))
            {
                 result.Add("CompositionUuid", xmlAttributes["CompositionUuid"]);
            }
            else
            {
                 result.Add("CompositionUuid", XmlConvert.ToString(Guid.Empty));
            }
            
            return result;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // No references are passed on, whatever the XML held.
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
            // value stays null and the result is false for any name other than CompositionUuid.
            // That name is converted to a Guid, which throws on a malformed value.
            value = null;
            
            
            if (attributeName == "CompositionUuid")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            
            return false;
        }

        public override long GetLastRevisionId(ProfileViewTypeComposition entity, ImportContext context)
        {
            // Uses the revision point id of the latest revision, and falls back to the base result
            // when the entity has no revision.
            ProfileViewTypeCompositionRevision revision = entity.GetLastRevision(context.NHibernateSession);

            if (revision != null)
            {
                return revision.ProfileViewTypeCompositionRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

         public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only outside Project import mode and only when the
            // conflict resolution mode is None.
            if (context.Configuration.ImportMode != ImportMode.Project && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                var deletedRevisions = ProfileViewTypeCompositionRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                
                foreach (ProfileViewTypeCompositionRevision revision in deletedRevisions)
                {
                    // The identifier carries the type, the entity id and the revision point id,
                    // with empty strings for the three string identifiers.
                    var deletedEntity = new EntityRevisionImportIdentifier(typeof(ProfileViewTypeComposition), revision.ProfileViewTypeCompositionId, string.Empty, string.Empty, string.Empty, revision.ProfileViewTypeCompositionRevisionPointId);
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
            
            // An iterator that yields the single attribute name handled by this importer.
            yield return "CompositionUuid";
            
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        public override void ResetRequiredReferences(ProfileViewTypeComposition entity, ImportContext context)
        {
            
        }

         public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds nothing beyond the base behaviour.
            base.EnsureAttributeExists(attributes, context);
            
        }

    }
}
