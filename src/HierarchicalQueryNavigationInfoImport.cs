/*
 * Imports HierarchicalQueryNavigationInfo entities from XMI and compares them with existing ones
 * during a merge. GetAttributes and GetReferences reduce the raw XML values to four known
 * attributes and the single TargetQuery reference. UpdateAttributes and UpdateRequiredReferences
 * write those values onto the entity, while CheckEqualityOnAttributes and
 * CheckEqualityOnReferences test the same fields with the same defaults. TargetQuery is resolved
 * through the context's HierarchicalQuery importer by old id, and an unresolved id makes the
 * entity wait as a dependent. Revisions read through the NHibernate session drive conflict
 * detection and the deleted-entity list built in Initialize.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate.Util;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class HierarchicalQueryNavigationInfoImport : EntityImportBase<HierarchicalQueryNavigationInfo, ImportContext>
    {
        /// <summary>
        /// Maps the exported TargetQuery id to the query created by this import. When the reference
        /// key is absent, newTargetQuery stays null, so any existing TargetQuery link is cleared.
        /// When the id is resolved, any earlier dependency record is removed and Loaded is
        /// returned. When the query has not been imported yet, the dependency is recorded and
        /// Unavailable is returned.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(HierarchicalQueryNavigationInfo entity, object entityId, string oldId, EntityIdentifier parentEntity, 
            string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            HierarchicalQuery newTargetQuery = null;
            if (references.ContainsKey("TargetQuery"))
            {
                string oldTargetQuerytId = references["TargetQuery"];
                // An id rejected by CheckReferenceIsValid returns Loaded early, leaving
                // entity.TargetQuery exactly as it was.
                if (!CheckReferenceIsValid(entity, entityId, oldId, oldTargetQuerytId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Loaded;
                }

                newTargetQuery = context.HierarchicalQueryImportInstance.QueryNewEntityForOldId(oldTargetQuerytId, context);
                if (newTargetQuery == null)
                {
                    // Records that this element (oldId) depends on the unresolved query id. The
                    // parent, property name, import mode and reader are passed along with both
                    // ids.
                    context.AddDependentUnsavedEntity(oldTargetQuerytId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Unavailable;
                }
                // The query has now resolved, so any dependency recorded for this id pair on an
                // earlier pass is dropped.
                context.RemoveDependentUnsavedEntityIfExists(oldTargetQuerytId, oldId, parentEntity, xmlReader);
            }
            // Reached with null only when the TargetQuery key is missing, which removes the
            // reference from the entity.
            entity.TargetQuery = newTargetQuery;
            return RequiredReferencesState.Loaded;
        }

        /// <summary>
        /// Each attribute is written only when ExecuteAttributeMerge allows it against the ignore
        /// list from GetAttributesToIgnoreByUpdate. A missing attribute resets the property:
        /// NavigationPath becomes an empty string and the other three become null. These are the
        /// same defaults that GetAttributes and CheckEqualityOnAttributes use.
        /// </summary>
        public override void UpdateAttributes(HierarchicalQueryNavigationInfo entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("NavigationPath", attributesToIgnore))
            {
                if (attributes.ContainsKey("NavigationPath"))
                    entity.NavigationPath = attributes["NavigationPath"];
                else
                    entity.NavigationPath = string.Empty;
            }
            if (ExecuteAttributeMerge("SourceArtifactPropertyName", attributesToIgnore))
            {
                if (attributes.ContainsKey("SourceArtifactPropertyName"))
                    entity.SourceArtifactPropertyName = attributes["SourceArtifactPropertyName"];
                else
                    entity.SourceArtifactPropertyName = null;
            }
            // Color is parsed with XmlConvert.ToInt64, so "16711680" becomes 16711680. A
            // non-integer string throws a FormatException, and a value outside the long range
            // throws an OverflowException.
            if (ExecuteAttributeMerge("Color", attributesToIgnore))
            {
                if (attributes.ContainsKey("Color"))
                    entity.Color = XmlConvert.ToInt64(attributes["Color"]);
                else
                    entity.Color = null;
            }
            if (ExecuteAttributeMerge("WhereConditions", attributesToIgnore))
            {
                if (attributes.ContainsKey("WhereConditions"))
                    entity.WhereConditions = attributes["WhereConditions"];
                else
                    entity.WhereConditions = null;
            }
        }

        /// <summary>
        /// The entity has no file streams and no optional references, so these overrides do
        /// nothing.
        /// </summary>
        public override void ReadFileStreamReference(HierarchicalQueryNavigationInfo entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(HierarchicalQueryNavigationInfo entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(HierarchicalQueryNavigationInfo entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// An element outside the configured entities namespace is reported as Unknown. Inside that
        /// namespace, an element with no type name throws an ImportException. Even a typed element
        /// still yields Unknown, because this entity accepts no child elements.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.Unknown;


            string entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.Unknown; 
        }

        /// <summary>
        /// The entity is linked only when the parent is a HierarchicalQuery and the property is
        /// "QueryNavigationInfos". Any other parent or property name is silently ignored.
        /// </summary>
        public override void SetParent(HierarchicalQueryNavigationInfo entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is Entities.HierarchicalQuery && parentChildPropertyName == "QueryNavigationInfos")
                entity.HierarchicalQuery = (Entities.HierarchicalQuery)parent;
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// XmlConvert.ToGuid throws a FormatException for a string that is not a GUID. The matching
        /// Get methods format the value with XmlConvert.ToString, so each Set and Get pair
        /// round-trips.
        /// </summary>
        public override void SetUuid(HierarchicalQueryNavigationInfo entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(HierarchicalQueryNavigationInfo entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(HierarchicalQueryNavigationInfo entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(HierarchicalQueryNavigationInfo entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(HierarchicalQueryNavigationInfo entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(HierarchicalQueryNavigationInfo entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(HierarchicalQueryNavigationInfo entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }
        
        /// <summary>
        /// No local element name counts as an XMI child of this entity.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Looks up the revision recorded at the merge replication point. If the current Version is
        /// higher than that revision's EntityVersion, the target changed after that point; for
        /// example, a revision at 3 with an entity at 5 returns true. When no revision exists for
        /// the point, the result is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(HierarchicalQueryNavigationInfo entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            HierarchicalQueryNavigationInfoRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            //Check if the revision of the referenced point version is lower than the current version.
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;            
        }

        /// <summary>
        /// Mirrors UpdateAttributes field by field, using the same ignore list (held here in
        /// fieldsForMerge) and the same defaults. It returns false at the first difference, so true
        /// means UpdateAttributes would leave every merged field unchanged.
        /// </summary>
        public override bool CheckEqualityOnAttributes(HierarchicalQueryNavigationInfo entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> fieldsForMerge = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("NavigationPath", fieldsForMerge))
            {
                if (attributes.ContainsKey("NavigationPath"))
                {
                    if (entity.NavigationPath != attributes["NavigationPath"])
                        return false;
                }
                else
                {
                    if (entity.NavigationPath != string.Empty)
                        return false;
                }
            }
            if (ExecuteAttributeMerge("SourceArtifactPropertyName", fieldsForMerge))
            {
                if (attributes.ContainsKey("SourceArtifactPropertyName"))
                {
                    if (entity.SourceArtifactPropertyName != attributes["SourceArtifactPropertyName"])
                        return false;
                }
                else
                {
                    if (entity.SourceArtifactPropertyName != null)
                        return false;
                }
            }
            if (ExecuteAttributeMerge("Color", fieldsForMerge))
            {
                if (attributes.ContainsKey("Color"))
                {
                    // Color is a nullable long, so a null Color compared with a parsed value
                    // counts as different. A malformed string throws, just as it does in
                    // UpdateAttributes.
                    if (entity.Color != XmlConvert.ToInt64(attributes["Color"]))
                        return false;
                }
                else
                {
                    if (entity.Color != null)
                        return false;
                }
            }
            if (ExecuteAttributeMerge("WhereConditions", fieldsForMerge))
            {
                if (attributes.ContainsKey("WhereConditions"))
                {
                    if (entity.WhereConditions != attributes["WhereConditions"])
                        return false;
                }
                else
                {
                    if (entity.WhereConditions != null)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns Different when only one side has a target query, or when both resolve to queries
        /// with different Ids. Returns TargetNotFound when the old id has not been imported yet. If
        /// the key is present but its value is null while the entity has a TargetQuery, the result
        /// is Equal.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(HierarchicalQueryNavigationInfo entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("TargetQuery"))
            {
                if (entity.TargetQuery == null)
                {
                    return ComparisionState.Different;
                }

                string targetQueryId = references["TargetQuery"];
                if (targetQueryId != null)
                {
                    HierarchicalQuery newTargetQuery = context.HierarchicalQueryImportInstance.QueryNewEntityForOldId(targetQueryId, context);
                    if (newTargetQuery == null)
                    {
                        return ComparisionState.TargetNotFound;
                    }

                    // Queries are compared by Id rather than by instance.
                    if (entity.TargetQuery.Id != newTargetQuery.Id)
                        return ComparisionState.Different;
                }
            }
            else 
            {
                if (entity.TargetQuery != null)
                {
                    return ComparisionState.Different;
                }
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// With no file streams, both file-stream checks always report the entity as equal.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(HierarchicalQueryNavigationInfo entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(HierarchicalQueryNavigationInfo entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }
        
        /// <summary>
        /// Builds a filtered copy that keeps only the four known attributes and drops any unknown
        /// XML attributes. NavigationPath is always added, as an empty string when missing. The
        /// other three are added only when present, so their absence later maps to null.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("NavigationPath"))
                attributes.Add("NavigationPath", xmlAttributes["NavigationPath"]);
            else
                attributes.Add("NavigationPath", string.Empty);

            if (xmlAttributes.ContainsKey("SourceArtifactPropertyName"))
                attributes.Add("SourceArtifactPropertyName", xmlAttributes["SourceArtifactPropertyName"]);

            if (xmlAttributes.ContainsKey("Color"))
                attributes.Add("Color", xmlAttributes["Color"]);

            if (xmlAttributes.ContainsKey("WhereConditions"))
                attributes.Add("WhereConditions", xmlAttributes["WhereConditions"]);

            return attributes;
        }

        /// <summary>
        /// Only TargetQuery is carried over, and only when it is present in the XML references.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("TargetQuery"))
                references.Add("TargetQuery", xmlReferences["TargetQuery"]);

            return references;
        }
        
        /// <summary>
        /// There are no child collections, so there is nothing to read or remove.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Converts one raw attribute string into its typed value. The three string attributes pass
        /// through unchanged, and Color is parsed to a long, which throws on bad input. An unknown
        /// name returns false with value left null.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if (attributeName == "NavigationPath")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "SourceArtifactPropertyName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "Color")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "WhereConditions")
            {
                value = attributeValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the revision point id of the latest revision. When the entity has no revision,
        /// it falls back to the base implementation.
        /// </summary>
        public override long GetLastRevisionId(HierarchicalQueryNavigationInfo entity, ImportContext context)
        {
            HierarchicalQueryNavigationInfoRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.HierarchicalQueryNavigationInfoRevisionPointId;
            else
                return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Runs only when the import mode is not Create and conflicts are resolved automatically by
        /// last change. In that case, it loads the revisions of this type deleted in the target
        /// project. Each one is registered as a deleted entity, keeping its id and revision point
        /// id and leaving the three uid strings empty.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.AutomaticallyResolveBasedOnLastChange)
            {
                IList<HierarchicalQueryNavigationInfoRevision> deletedEntities = HierarchicalQueryNavigationInfoRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (HierarchicalQueryNavigationInfoRevision deletedEntity in deletedEntities)
                {
                    EntityRevisionImportIdentifier deletedIdentifier = new EntityRevisionImportIdentifier(typeof(HierarchicalQueryNavigationInfo), deletedEntity.HierarchicalQueryNavigationInfoId,
                        string.Empty, string.Empty, string.Empty, deletedEntity.HierarchicalQueryNavigationInfoRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedIdentifier);
                }
            }
        }

        /// <summary>
        /// Lists the same names that GetReferences and GetAttributes keep.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "TargetQuery";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "NavigationPath";
            yield return "SourceArtifactPropertyName";
            yield return "Color";
            yield return "WhereConditions";
        }

        /// <summary>
        /// An empty list, as the entity has no single-child collections.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Clears the only required reference.
        /// </summary>
        public override void ResetRequiredReferences(HierarchicalQueryNavigationInfo entity, ImportContext context)
        {
            entity.TargetQuery = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
