/*
 * Maps an imported element's XML attributes onto a RemoteServiceAuthentication entity and compares
 * them with it, as the type-specific handler in the generic EntityImportBase pipeline. Six string
 * attributes share one rule across GetAttributes, UpdateAttributes and CheckEqualityOnAttributes:
 * a missing attribute counts as the empty string. Each per-attribute step is gated by
 * ExecuteAttributeMerge against GetAttributesToIgnoreByUpdate. The entity has no references, child
 * collections or file streams, so those hooks return empty or completed results. Revisions read
 * through the NHibernate session drive conflict detection, the last revision id and the deleted
 * entities registered in Initialize.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using NHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    ///   Provides import functionality for the class <see cref="RemoteServiceAuthentication"/>.
    /// </summary>
    public class RemoteServiceAuthenticationImport : EntityImportBase<RemoteServiceAuthentication, ImportContext>
    {
        /// <summary>
        /// The entity has no required references, so nothing is resolved and Completed is returned
        /// straight away, whatever the reader, import mode or reference map hold.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(RemoteServiceAuthentication entity, object entityId, String oldId, EntityIdentifier parentEntity, String parentChildPropertyName, Dictionary<String, String> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Completed;
        }

        public override void UpdateAttributes(RemoteServiceAuthentication entity, Dictionary<String, String> attributes, ImportContext context)
        {
            // Fetched once per call. Each attribute block below writes its property only when
            // ExecuteAttributeMerge accepts that attribute name against this list, so an ignored
            // attribute keeps its current value.
            IList<String> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                // A missing Name attribute clears the property to an empty string rather than
                // keeping the old value. For example, an element without Name turns "Api" into "".
                // The five blocks below repeat this rule for their own attribute, which keeps this
                // method consistent with the empty-string defaults in GetAttributes.
                if (attributes.ContainsKey("Name"))
                {
                  entity.Name = attributes["Name"];
                }
                else
                {
                  entity.Name = "";
                }
            }

            if (this.ExecuteAttributeMerge("ServiceUrl", attributesToIgnore))
            {
                if (attributes.ContainsKey("ServiceUrl"))
                {
                  entity.ServiceUrl = attributes["ServiceUrl"];
                }
                else
                {
                  entity.ServiceUrl = "";
                }
            }

            if (this.ExecuteAttributeMerge("ClientId", attributesToIgnore))
            {
                if (attributes.ContainsKey("ClientId"))
                {
                  entity.ClientId = attributes["ClientId"];
                }
                else
                {
                  entity.ClientId = "";
                }
            }

            if (this.ExecuteAttributeMerge("ClientSecret", attributesToIgnore))
            {
                if (attributes.ContainsKey("ClientSecret"))
                {
                  entity.ClientSecret = attributes["ClientSecret"];
                }
                else
                {
                  entity.ClientSecret = "";
                }
            }

            if (this.ExecuteAttributeMerge("AccessToken", attributesToIgnore))
            {
                if (attributes.ContainsKey("AccessToken"))
                {
                  entity.AccessToken = attributes["AccessToken"];
                }
                else
                {
                  entity.AccessToken = "";
                }
            }

            if (this.ExecuteAttributeMerge("RefreshToken", attributesToIgnore))
            {
                if (attributes.ContainsKey("RefreshToken"))
                {
                  entity.RefreshToken = attributes["RefreshToken"];
                }
                else
                {
                  entity.RefreshToken = "";
                }
            }

        }

        /// <summary>
        /// No file stream columns exist on this entity, so there is nothing to read here and
        /// nothing to write in UpdateFileStream.
        /// </summary>
        public override void ReadFileStreamReference(RemoteServiceAuthentication entity, XmlReader reader, ImportContext context)
        {
        }


        public override void UpdateFileStream(RemoteServiceAuthentication entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// The entity holds no references, so there is nothing to rewrite or remove, whatever
        /// removeReferences is.
        /// </summary>
        public override void UpdateReferences(RemoteServiceAuthentication entity, String oldId, Dictionary<String, String> references, Boolean removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Declines every child element. Elements from foreign namespaces are handed on at once.
        /// Elements in the entities namespace are checked only for a type name before NotPerformed
        /// is returned as well.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, String xmiId, String uuid, String ouid, String cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // if this element is not part of the Entities Namespace, do not merge it here, forward the decision to the inheritance tree.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) 
            {
                return ChildMergeState.NotPerformed;
            }

            // No child type is merged here, yet an entities-namespace element without a type name
            // is still treated as malformed and aborts the import with an ImportException.
            string childEntityTypeName = GetEntityTypeName(xmlReader);
            if (childEntityTypeName == null) throw new ImportException("Child entity must provide a type name.");

            return ChildMergeState.NotPerformed;
        }

        public override void SetParent(RemoteServiceAuthentication entity, object parent, String parentChildPropertyName, ImportContext context)
        {
            // The parent is linked only when it is a Project and the property name is its
            // RemoteServiceAuthentications collection. Any other parent or property name leaves
            // Project as it was, without an error.
            if (parent is Project && 
                parentChildPropertyName == "RemoteServiceAuthentications")
            {
                entity.Project = (Project)parent;
            }

        }

        /// <summary>
        /// Returning true declares that the Uuid, Ouid and Cuid accessor pairs below are available
        /// for this type.
        /// </summary>
        public override Boolean SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(RemoteServiceAuthentication entity, String uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException for text that is not a GUID, so a
            // malformed identifier stops the import here. The getters use XmlConvert.ToString, so
            // each Set/Get pair round-trips; the same holds for Ouid and Cuid.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override String GetUuid(RemoteServiceAuthentication entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(RemoteServiceAuthentication entity, String ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override String GetOuid(RemoteServiceAuthentication entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(RemoteServiceAuthentication entity, String cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override String GetCuid(RemoteServiceAuthentication entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(RemoteServiceAuthentication entity, Boolean value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override Boolean IsXmiChildElement(String localName, ImportContext context)
        {
            // No local name is recognised as an XMI child element for this type.
            return false;
        }


        public override Boolean CheckForModificationsOnTarget(RemoteServiceAuthentication entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision recorded for this entity at the merge replication point. The
            // target counts as modified only when that revision exists and its EntityVersion is
            // lower than the current Version. For example, revision version 3 against entity
            // version 5 returns true, while equal versions or a missing revision return false.
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RemoteServiceAuthenticationRevision revision = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RemoteServiceAuthenticationRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }


            return false;
        }

        public override Boolean CheckEqualityOnAttributes(RemoteServiceAuthentication entity, Dictionary<String, String> attributes, ImportContext context)
        {
            // Mirrors UpdateAttributes, with the same ignore list and the same empty-string
            // default. So this returns true exactly when UpdateAttributes would leave every
            // non-ignored attribute unchanged, and it stops with false at the first difference.
            IList<String> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge("Name", attributesToIgnore))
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
                    // A missing attribute matches only an empty property. A null property also
                    // counts as different here, since null != "" in C#.
                    if (entity.Name != "")
                    {
                        return false;
                    }
                }
            }

            if (this.ExecuteAttributeMerge("ServiceUrl", attributesToIgnore))
            {
                if (attributes.ContainsKey("ServiceUrl"))
                {
                    if (entity.ServiceUrl != attributes["ServiceUrl"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ServiceUrl != "")
                    {
                        return false;
                    }
                }
            }

            if (this.ExecuteAttributeMerge("ClientId", attributesToIgnore))
            {
                if (attributes.ContainsKey("ClientId"))
                {
                    if (entity.ClientId != attributes["ClientId"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ClientId != "")
                    {
                        return false;
                    }
                }
            }

            if (this.ExecuteAttributeMerge("ClientSecret", attributesToIgnore))
            {
                if (attributes.ContainsKey("ClientSecret"))
                {
                    if (entity.ClientSecret != attributes["ClientSecret"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ClientSecret != "")
                    {
                        return false;
                    }
                }
            }

            if (this.ExecuteAttributeMerge("AccessToken", attributesToIgnore))
            {
                if (attributes.ContainsKey("AccessToken"))
                {
                    if (entity.AccessToken != attributes["AccessToken"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.AccessToken != "")
                    {
                        return false;
                    }
                }
            }

            if (this.ExecuteAttributeMerge("RefreshToken", attributesToIgnore))
            {
                if (attributes.ContainsKey("RefreshToken"))
                {
                    if (entity.RefreshToken != attributes["RefreshToken"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.RefreshToken != "")
                    {
                        return false;
                    }
                }
            }

            // Reached only when every attribute that is not ignored matched, or when all six are
            // ignored.
            return true;
        }

        /// <summary>
        /// No references and no file streams exist, so this check and the two file stream checks
        /// below report success without inspecting their inputs.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(RemoteServiceAuthentication entity, Dictionary<String, String> references, ImportContext context)
        {
            return ComparisionState.Completed;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(RemoteServiceAuthentication entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Completed;
        }

        public override Boolean CheckEqualityOnFileStreams(RemoteServiceAuthentication entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<String, String> GetAttributes(Dictionary<String, String> xmlAttributes, ImportContext context)
        {
            // Normalises the raw XML attribute map so the result always holds exactly these six
            // keys, with "" for any that are missing. Any other key in xmlAttributes is dropped.
            // Add cannot collide because each key is added once to a fresh dictionary.
            Dictionary<String, String> result = new Dictionary<String, String>();

            if (xmlAttributes.ContainsKey("Name"))
                result.Add("Name", xmlAttributes["Name"]);
            else
                result.Add("Name", "");

            if (xmlAttributes.ContainsKey("ServiceUrl"))
                result.Add("ServiceUrl", xmlAttributes["ServiceUrl"]);
            else
                result.Add("ServiceUrl", "");

            if (xmlAttributes.ContainsKey("ClientId"))
                result.Add("ClientId", xmlAttributes["ClientId"]);
            else
                result.Add("ClientId", "");

            if (xmlAttributes.ContainsKey("ClientSecret"))
                result.Add("ClientSecret", xmlAttributes["ClientSecret"]);
            else
                result.Add("ClientSecret", "");

            if (xmlAttributes.ContainsKey("AccessToken"))
                result.Add("AccessToken", xmlAttributes["AccessToken"]);
            else
                result.Add("AccessToken", "");

            if (xmlAttributes.ContainsKey("RefreshToken"))
                result.Add("RefreshToken", xmlAttributes["RefreshToken"]);
            else
                result.Add("RefreshToken", "");

            return result;
        }

        /// <summary>
        /// No references are tracked, so an empty map is returned whatever xmlReferences contains.
        /// </summary>
        public override Dictionary<String, String> GetReferences(Dictionary<String, String> xmlReferences, ImportContext context)
        {
            Dictionary<String, String> result = new Dictionary<String, String>();

            return result;
        }

        /// <summary>
        /// There are no child entities to read, and RemoveChildren below has no children to remove.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// All six attributes are plain strings, so the raw text is passed through without
        /// conversion. An unknown name leaves value null and returns false, signalling that this
        /// handler does not own the attribute.
        /// </summary>
        public override Boolean TryGetValue(String attributeName, String attributeValue, ImportContext context, out Object value)
        {
            value = null;

            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "ServiceUrl")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "ClientId")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "ClientSecret")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "AccessToken")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "RefreshToken")
            {
                value = attributeValue;
                return true;
            }

            return false;
        }

        public override long GetLastRevisionId(RemoteServiceAuthentication entity, ImportContext context) 
        {
            // Prefers the revision point id of the entity's last revision. When the entity has no
            // revision yet, the base class supplies the id.
            Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RemoteServiceAuthenticationRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.RemoteServiceAuthenticationRevisionPointId;
            }
            
            return base.GetLastRevisionId(entity, context);
        }
        
        public override void Initialize(ImportContextBase context)
        {
            // Runs only for imports that are not merges and that resolve conflicts with
            // MasterWins. In that case every deleted revision of this type in the target project
            // is registered with ImportInformation.
            if (context.Configuration.ImportMode != ImportMode.Merge &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.MasterWins)
            {
                foreach(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RemoteServiceAuthenticationRevision deletedEntityRevision in EntityComponent.EntityRevisions.RemoteServiceAuthenticationRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // The identifier carries the deleted entity's id and revision point id. Its
                    // three string slots are passed as empty strings.
                    EntityRevisionImportIdentifier entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.RemoteServiceAuthentication), deletedEntityRevision.RemoteServiceAuthenticationId, string.Empty, string.Empty, string.Empty, deletedEntityRevision.RemoteServiceAuthenticationRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
                }
            }
        }
        
        /// <summary>
        /// No reference names exist, and GetSingleChildCollectionNames below likewise returns an
        /// empty list.
        /// </summary>
        public override IEnumerable<String> GetReferenceNames(ImportContext context)
        {
            return new List<String>();
        }

        public override IEnumerable<String> GetAttributeNames(ImportContext context)
        {
            // The same six names, in the same order, handled by GetAttributes, UpdateAttributes,
            // CheckEqualityOnAttributes and TryGetValue. Adding an attribute means updating all
            // five places together.
            yield return "Name";
            yield return "ServiceUrl";
            yield return "ClientId";
            yield return "ClientSecret";
            yield return "AccessToken";
            yield return "RefreshToken";
        }

        public override IEnumerable<String> GetSingleChildCollectionNames(ImportContext context)
        {
            List<String> collection = new List<String>();

            return collection;
        }

        /// <summary>
        /// There are no required references to reset.
        /// </summary>
        public override void ResetRequiredReferences(RemoteServiceAuthentication entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<String, String> attributes, ImportContext context)
        {
            // Adds nothing of its own and keeps the base behaviour unchanged.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
