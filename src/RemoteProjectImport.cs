/*
 * Imports and merges `RemoteProject` entities from XML, with a name, a remote project GUID and one
 * optional `ServiceAuthentication` reference. `GetAttributes` and `GetReferences` normalise the
 * raw XML values into dictionaries. `UpdateAttributes` and `CheckEqualityOnAttributes` then write
 * or compare those values under the same ignore rules. The reference is resolved through the
 * authentication importer's old-id-to-new-entity lookup, and is deferred through the context when
 * that entity has not been imported yet. Revision records in the NHibernate session drive the
 * modification check, the last revision id and the deleted-entity scan in `Initialize`.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The entity has no child collections and no file streams, so the overrides for those do
    /// nothing or report equality.
    /// </summary>
    public class RemoteProjectImport : EntityImportBase<RemoteProject, ImportContext>
    {
        #region ImportBase Members

        /// <summary>
        /// Returns `MissingReferences` when the referenced authentication has no new counterpart
        /// yet, so the entity can be retried once it exists. When the reference key is absent,
        /// `newReferencedInstance` stays null and the link is cleared.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(RemoteProject entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            RemoteServiceEndpointAuthentication newReferencedInstance = null;
            if (references.ContainsKey("ServiceAuthentication"))
            {
                string serviceAuthenticationOldId = references["ServiceAuthentication"];

                // On an invalid reference this returns `Ok` without touching
                // `entity.ServiceAuthentication`, so any existing link stays as it was.
                if (!CheckReferenceIsValid(entity, entityId, oldId, serviceAuthenticationOldId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Ok;
                }

                newReferencedInstance = context.RemoteServiceEndpointAuthenticationImportInstance.QueryNewEntityForOldId(serviceAuthenticationOldId, context);
                if (newReferencedInstance == null)
                {
                    // Records this entity as waiting on the authentication's old id, along with
                    // its parent and reader position, so it can be imported later.
                    context.AddDependentUnsavedEntity(serviceAuthenticationOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.MissingReferences;
                }
                else
                {
                    // Clears any waiting record left by an earlier deferred attempt, now that the
                    // reference resolves.
                    context.RemoveDependentUnsavedEntityIfExists(serviceAuthenticationOldId, oldId, parentEntity, xmlReader);
                }
            }

            entity.ServiceAuthentication = newReferencedInstance;

            return RequiredReferencesState.Ok;
        }

        /// <summary>
        /// Each attribute is written only when `ExecuteAttributeMerge` allows it given the ignore
        /// list. A missing value resets the property to its default (empty string or `Guid.Empty`),
        /// matching the defaults `GetAttributes` fills in.
        /// </summary>
        public override void UpdateAttributes(RemoteProject entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    entity.Name = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("RemoteProjectUuid", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("RemoteProjectUuid"))
                {
                    // `XmlConvert.ToGuid` throws `FormatException` on a malformed value, which
                    // aborts the update partway through, after `Name` may already have been set.
                    entity.RemoteProjectUuid = XmlConvert.ToGuid(attributes["RemoteProjectUuid"]);
                }
                else
                {
                    entity.RemoteProjectUuid = Guid.Empty;
                }
            }
        }

        public override void ReadFileStreamReference(RemoteProject entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(RemoteProject entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(RemoteProject entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Elements outside the configured entities namespace are skipped. Elements inside it must
        /// carry a type name, or an `ImportException` is thrown. Since there are no child
        /// collections, every local name, including the collection element, returns `Continue`.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Continue;
            }

            if (GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            switch (xmlReader.LocalName)
            {
                case XmlTokens.CollectionElement:
                default:
                    return ChildMergeState.Continue;
            }
        }

        /// <summary>
        /// The parent is attached only when the property name is `RemoteProjectReferences` and the
        /// parent is a `Project`. Every other combination leaves the entity unchanged without an
        /// error.
        /// </summary>
        public override void SetParent(RemoteProject entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            switch (parentChildPropertyName)
            {
                case "RemoteProjectReferences":
                    if (parent is Project)
                    {
                        entity.Project = (Project)parent;
                        return;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Enables the `Uuid`/`Ouid`/`Cuid` setters and getters below, which convert between the
        /// GUID properties and their `XmlConvert` string form.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(RemoteProject entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(RemoteProject entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(RemoteProject entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(RemoteProject entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(RemoteProject entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(RemoteProject entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(RemoteProject entity, bool value, ImportContext context)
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
        /// Looks up the revision recorded at the merge replication point. If the entity's current
        /// `Version` is higher, it changed after that point. For example, `EntityVersion` 3 against
        /// `Version` 5 returns true, while having no revision at that point returns false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(RemoteProject entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            RemoteProjectRevision revisionForReplicationPoint = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            // if entity in tx exists in this revision and it has been changed there
            // changes need to be merged in any case because others might already have changed the same attribute
            if (revisionForReplicationPoint != null && revisionForReplicationPoint.EntityVersion < entity.Version)
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// Uses the same ignore list and defaults as `UpdateAttributes` and returns false at the
        /// first difference. For example, an entity whose `Name` is `""` matches XML with no `Name`
        /// attribute.
        /// </summary>
        public override bool CheckEqualityOnAttributes(RemoteProject entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Name"))
                {
                    if (entity.Name != attributes["Name"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Name != string.Empty)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("RemoteProjectUuid", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("RemoteProjectUuid"))
                {
                    // Compares parsed GUIDs rather than strings, so differences in letter case
                    // within the XML value do not count as a change.
                    if (entity.RemoteProjectUuid != XmlConvert.ToGuid(attributes["RemoteProjectUuid"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.RemoteProjectUuid != Guid.Empty)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Yields `NotEqual` when only one side has an authentication or the resolved ids differ.
        /// Yields `ConflictsExist` when the referenced authentication has no new counterpart yet,
        /// so equality cannot be decided.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(RemoteProject entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ServiceAuthentication"))
            {
                if (entity.ServiceAuthentication == null)
                {
                    return ComparisionState.NotEqual;
                }

                string locServiceAuthenticationOldId = references["ServiceAuthentication"];

                // A null old id stored under the key skips the id comparison, so the result is
                // `Equal` as long as the entity has any authentication.
                if (locServiceAuthenticationOldId != null)
                {
                    RemoteServiceEndpointAuthentication newInstance = context.RemoteServiceEndpointAuthenticationImportInstance.QueryNewEntityForOldId(locServiceAuthenticationOldId, context);
                    if (newInstance == null)
                    {
                        return ComparisionState.ConflictsExist;
                    }

                    if (entity.ServiceAuthentication.Id != newInstance.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if (entity.ServiceAuthentication != null)
                {
                    return ComparisionState.NotEqual;
                }
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// `RemoteProject` has no file streams, so this check and `CheckEqualityOnFileStreams`
        /// always report equality.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(RemoteProject entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(RemoteProject entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Ensures both keys are always present, which lets later steps treat a missing XML
        /// attribute as its default. XML attributes other than `Name` and `RemoteProjectUuid` are
        /// dropped.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("Name"))
            {
                attributes.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                attributes.Add("Name", string.Empty);
            }
            if (xmlAttributes.ContainsKey("RemoteProjectUuid"))
            {
                attributes.Add("RemoteProjectUuid", xmlAttributes["RemoteProjectUuid"]);
            }
            else
            {
                // Stored as a string so that every dictionary value stays in XML form.
                // `UpdateAttributes` parses it back to `Guid.Empty`.
                attributes.Add("RemoteProjectUuid", XmlConvert.ToString(Guid.Empty));
            }

            return attributes;
        }

        /// <summary>
        /// Unlike attributes, no default is added. The absence of `ServiceAuthentication` is what
        /// tells `UpdateRequiredReferences` and `CheckEqualityOnReferences` that there is no link.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("ServiceAuthentication"))
            {
                references.Add("ServiceAuthentication", xmlReferences["ServiceAuthentication"]);
            }

            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Converts a raw string to its typed value for the two known attributes. Any other name
        /// returns false with `value` left null.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "RemoteProjectUuid")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the revision point id of the latest revision and falls back to the base
        /// implementation when the entity has none.
        /// </summary>
        public override long GetLastRevisionId(RemoteProject entity, ImportContext context)
        {
            RemoteProjectRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.RemoteProjectRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Runs only for merge-style import modes with `AsConfigured` conflict resolution. It
        /// registers every `RemoteProject` deleted in the target project as a deleted entity, keyed
        /// by its id and revision point, so the merge can account for those deletions.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            // Find missed deleted entities of current merge and apply them the correct replicationPoint as importInformation
            if (context.Configuration.ImportMode != ImportMode.Import &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.AsConfigured)
            {              
                // The typed null selects the `RemoteProject` overload of the extension method. No
                // instance is needed because the query is driven by the session and the target
                // project `Uuid`.
                var deletedEntitiesInTarget = RemoteProjectRevisionExtension.GetDeletedEntities((RemoteProject)null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedEntityInTarget in deletedEntitiesInTarget)
                {
                    // The `uuid`, `ouid` and `cuid` are passed as empty strings, so the identifier
                    // relies on the entity id and the revision point id.
                    EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(RemoteProject), deletedEntityInTarget.RemoteProjectId, string.Empty, string.Empty, string.Empty, deletedEntityInTarget.RemoteProjectRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }        
        }

        /// <summary>
        /// These names must match the keys used in `GetReferences`, just as the attribute names
        /// below must match those in `GetAttributes`.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "ServiceAuthentication";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Name";
            yield return "RemoteProjectUuid";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Clears the required reference. `UpdateRequiredReferences` sets it again once the
        /// authentication can be resolved.
        /// </summary>
        public override void ResetRequiredReferences(RemoteProject entity, ImportContext context)
        {
            entity.ServiceAuthentication = null;
        }

        /// <summary>
        /// Adds nothing beyond the base implementation, because `GetAttributes` already supplies
        /// defaults for both attributes.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        #endregion
    }
}
