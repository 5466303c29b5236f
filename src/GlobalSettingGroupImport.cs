/*
 * Imports GlobalSettingGroup entities from XMI-style XML into the entity store, handling only the
 * Name and Description attributes and no references or file streams. The import base class drives
 * the flow: GetAttributes filters the raw XML attributes, CheckEqualityOnAttributes decides
 * whether they differ from the stored entity, and UpdateAttributes writes them. MergeChildElement
 * recurses into groups nested under a "GlobalSettingGroups" element, and SetParent links each
 * child to its parent group. Uuid, Ouid and Cuid round-trip as XmlConvert GUID strings. Revision
 * data read through the NHibernate session detects changes on the target since a merge point, and
 * Initialize records deleted groups for user conflict resolution.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    public class GlobalSettingGroupImport : EntityImportBase<GlobalSettingGroup, ImportContext>
    {
        /// <summary>
        /// Groups have no required references, so every call reports them as processed without
        /// reading the XML reader or the references dictionary.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(GlobalSettingGroup entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Processed;

        }

        public override void UpdateAttributes(GlobalSettingGroup entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Each attribute below is written only when ExecuteAttributeMerge allows it against
            // this skip list for the entity and context.
            var attributesToSkip = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Name", attributesToSkip))
            {
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    // A missing attribute clears the value instead of keeping it, so a merged
                    // attribute always mirrors the import dictionary; for example, a dictionary
                    // without "Name" sets entity.Name to null.
                    entity.Name = default(string);
                }
            }

            if (ExecuteAttributeMerge("Description", attributesToSkip))
            {
                if (attributes.ContainsKey("Description"))
                {
                    entity.Description = attributes["Description"];
                }
                else
                {
                    entity.Description = default(string);
                }
            }

        }

        /// <summary>
        /// Groups have no file-stream columns or references, so this hook and the next two do
        /// nothing.
        /// </summary>
        public override void ReadFileStreamReference(GlobalSettingGroup entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(GlobalSettingGroup entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(GlobalSettingGroup entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements in other namespaces are not generated children; returning early leaves them
            // for the caller to handle.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NoGeneratedChildElement;
            }

            var type = GetEntityTypeName(xmlReader);
            // Without a type name the child cannot be matched or created, so the import fails here
            // rather than guessing.
            if (type == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            EntityImportIdentifier matchedChild = null;
            if (xmlReader.LocalName == "GlobalSettingGroups")
            {
                // In Create mode no existing child is looked up and matchedChild stays null, so
                // MergeOrCreateEntity gets no match; in other modes MergeChildCollection may set
                // matchedChild to an existing child found by the given ids.
                if (context.Configuration.ImportMode != ImportMode.Create)
                {
                    MergeChildCollection(xmlReader, entityIdentifier, "GlobalSettingGroups", type, xmiId, uuid, ouid, cuid, context, parentImportMode, out matchedChild);
                }
                return MergeOrCreateEntity(xmlReader, type, entityIdentifier, "GlobalSettingGroups", matchedChild, context, parentImportMode);
            }
            return ChildMergeState.NoGeneratedChildElement;
        }

        public override void SetParent(GlobalSettingGroup entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Only a group nested in another group's "GlobalSettingGroups" collection gets a
            // parent; any other parent or property name is ignored without error.
            if (parent is GlobalSettingGroup && parentChildPropertyName == "GlobalSettingGroups")
            {
                entity.ParentGlobalSettingGroup = (GlobalSettingGroup)parent;
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(GlobalSettingGroup entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException on a malformed string; GetUuid produces
            // the same format, so values written by the getter read back unchanged. Ouid and Cuid
            // below follow the same pattern.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(GlobalSettingGroup entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(GlobalSettingGroup entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(GlobalSettingGroup entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(GlobalSettingGroup entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(GlobalSettingGroup entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(GlobalSettingGroup entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            bool isChildElementName = false;
            // "GlobalSettingGroups" is the only child element name this importer recognises,
            // matching MergeChildElement.
            if (localName == "GlobalSettingGroups")
            {
                isChildElementName = true;
            }

            return isChildElementName;
        }

        public override bool CheckForModificationsOnTarget(GlobalSettingGroup entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var rev = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // A revision at the merge replication point with a lower EntityVersion means the
            // target changed after that point; for example, revision version 3 and entity version
            // 5 returns true. With no revision at that point the result is false.
            if (rev != null && rev.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(GlobalSettingGroup entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same skip list and null rule as UpdateAttributes, so true means
            // UpdateAttributes would change none of the merged attributes; a missing attribute
            // counts as equal only while the entity value is null.
            var attributesToSkip = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Name", attributesToSkip))
            {
                if (attributes.ContainsKey("Name"))
                {
                    if (entity.Name != attributes["Name"])
                    {
                        return false;
                    }
                }
                else if (entity.Name != default(string))
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("Description", attributesToSkip))
            {
                if (attributes.ContainsKey("Description"))
                {
                    if (entity.Description != attributes["Description"])
                    {
                        return false;
                    }
                }
                else if (entity.Description != default(string))
                {
                    return false;
                }
            }

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(GlobalSettingGroup entity, Dictionary<string, string> references, ImportContext context)
        {
            // With no references or file streams, this check and the next two always report
            // equality.
            return ComparisionState.AreEqual;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(GlobalSettingGroup entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.AreEqual;
        }

        public override bool CheckEqualityOnFileStreams(GlobalSettingGroup entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Only Name and Description are kept and other XML attributes are dropped. A key
            // missing from the XML stays missing here, which makes UpdateAttributes null that
            // property later.
            var attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("Name"))
            {
                attributes.Add("Name", xmlAttributes["Name"]);
            }

            if (xmlAttributes.ContainsKey("Description"))
            {
                attributes.Add("Description", xmlAttributes["Description"]);
            }


            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();
            return references;
        }

        #region ReadChildEntities

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Groups have a single child collection, so reading children is just reading nested
            // groups.
            ReadGlobalSettingGroupsChild(entityIdentifier, context);
        }

        #endregion ReadChildEntities

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Child removal is delegated to the base helper for the one "GlobalSettingGroups"
            // collection, scoped by the given replication point.
            RemoveChildrenFromCollection("GlobalSettingGroups", entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Both attributes are strings, so the value passes through unchanged; any other name
            // returns false with a null value.
            value = null;
            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "Description")
            {
                value = attributeValue;
                return true;
            }

            return false;
        }

        public override long GetLastRevisionId(GlobalSettingGroup entity, ImportContext context)
        {
            var rev = entity.GetLastRevision(context.NHibernateSession);
            if (rev != null)
            {
                // Uses the group's own revision point id when a revision exists; otherwise the
                // base class supplies the value.
                return rev.GlobalSettingGroupRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted groups are gathered only when existing entities may be merged and the user
            // resolves conflicts. Each becomes an EntityRevisionImportIdentifier with empty uuid,
            // ouid and cuid plus its revision point id.
            if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UserDecides)
            {
                var deletedEntities = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.GlobalSettingGroupRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var rev in deletedEntities)
                {
                    var deletedEntityImportIdentifier = new EntityRevisionImportIdentifier(typeof(GlobalSettingGroup), rev.GlobalSettingGroupId, string.Empty, string.Empty, string.Empty, rev.GlobalSettingGroupRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedEntityImportIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            var list = new List<string>();
            return list;
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Yields attribute names in a fixed order, matching the two attributes handled by
            // GetAttributes and TryGetValue.
            yield return "Name";
            yield return "Description";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Groups have no single-child collections, so the list is always empty.
            var singleChildCollectionNames = new List<string>();

            return singleChildCollectionNames;
        }


        public override void ResetRequiredReferences(GlobalSettingGroup entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds no checks of its own and only delegates to the base implementation.
            base.EnsureAttributeExists(attributes, context);
        }
        private void ReadGlobalSettingGroupsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Loads the parent group and registers every nested group as a child; the filter
            // accepts all entries.
            var entityInstance = EntityManager.Load<GlobalSettingGroup>(entityIdentifier.Id, context);
            Func<GlobalSettingGroup, bool> filter = childEntityInstance => true;
            foreach (var childEntity in entityInstance.GlobalSettingGroups.Where(filter))
            {
                // Child identifiers come from the shared GlobalSettingGroupImportInstance on the
                // context rather than from this instance, together with the deviance identifier
                // from that same instance.
                context.ImportInformation.AddChildEntity(entityIdentifier, "GlobalSettingGroups", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.GlobalSettingGroupImportInstance.GetUuid(childEntity, context), context.GlobalSettingGroupImportInstance.GetOuid(childEntity, context), context.GlobalSettingGroupImportInstance.GetCuid(childEntity, context), context.GlobalSettingGroupImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
            }
        }
    }
}
