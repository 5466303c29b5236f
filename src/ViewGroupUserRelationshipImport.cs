/*
 * Imports ViewGroupUserRelationship entities from export XML by overriding the hooks of
 * EntityImportBase. The single attribute IsHidden and the single reference ViewGroup are
 * normalized by GetAttributes and GetReferences, applied by UpdateAttributes and
 * UpdateRequiredReferences, and compared by the two CheckEquality methods. Both reference methods
 * map the exported ViewGroup id to the target entity through context.ViewGroupImportInstance. An
 * unresolved view group defers the entity as a dependent unsaved entity. Parent links go to User
 * or ProjectUser, and revision queries on context.NHibernateSession support change detection and
 * deleted-entity tracking.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Holds no fields, so all state comes from the entity passed in and the ImportContext.
    /// </summary>
    public class ViewGroupUserRelationshipImport : EntityImportBase<ViewGroupUserRelationship, ImportContext>
    {
        /// <summary>
        /// Returns Completed when the reference is absent, rejected or resolved. Returns
        /// DependenciesUnsatisfied only when the old view group id has no new entity yet, and in
        /// that case entity.ViewGroup is not touched.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ViewGroupUserRelationship entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            ViewGroup viewgroup = null;
            if (references.ContainsKey("ViewGroup"))
            {
                string viewgroupId = references["ViewGroup"];

                // When the reference is rejected, the method returns before the assignment below,
                // so entity.ViewGroup keeps whatever value it already had.
                if (!CheckReferenceIsValid(entity, entityId, oldId, viewgroupId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Completed;
                }

                // Translates the view group id from the export into the entity created for it in
                // the target.
                viewgroup = context.ViewGroupImportInstance.QueryNewEntityForOldId(viewgroupId, context);
                if (viewgroup == null)
                {
                    // Registers this entity as waiting on viewgroupId, passing along the parent,
                    // property name, import mode and reader.
                    context.AddDependentUnsavedEntity(viewgroupId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.DependenciesUnsatisfied;
                }
                else
                {
                    // Once the dependency resolves, any earlier waiting registration for this pair
                    // is cleared.
                    context.RemoveDependentUnsavedEntityIfExists(viewgroupId, oldId, parentEntity, xmlReader);
                }
            }

            // Reached with null when no ViewGroup reference exists, so a missing reference clears
            // an existing link.
            entity.ViewGroup = viewgroup;

            return RequiredReferencesState.Completed;
        }

        /// <summary>
        /// Only attributes that are not on the ignore list are written. A missing IsHidden resets
        /// the flag to false instead of keeping its current value.
        /// </summary>
        public override void UpdateAttributes(ViewGroupUserRelationship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("IsHidden", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsHidden"))
                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws
                    // FormatException for anything else.
                    entity.IsHidden = XmlConvert.ToBoolean(attributes["IsHidden"]);
                }
                else
                {
                    entity.IsHidden = default;
                }
            }
        }

        /// <summary>
        /// This type has no file streams and no non-required references, so these three hooks do
        /// nothing.
        /// </summary>
        public override void ReadFileStreamReference(ViewGroupUserRelationship entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(ViewGroupUserRelationship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(ViewGroupUserRelationship entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Elements outside the entities namespace are skipped as Completed. Elements inside it
        /// must carry a type name or an ImportException is thrown. A named child is still returned
        /// as Completed without being merged.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Completed;
            }

            string entityName = GetEntityTypeName(xmlReader);
            if (entityName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }


            return ChildMergeState.Completed;
        }

        /// <summary>
        /// Links the entity only when the property name is "ViewGroupUserRelationships": a User
        /// parent sets User, and a ProjectUser parent sets ProjectUser. Any other combination
        /// leaves the entity unchanged without an error.
        /// </summary>
        public override void SetParent(ViewGroupUserRelationship entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is User && parentChildPropertyName == "ViewGroupUserRelationships")
            {
                entity.User = (User)parent;
            }
            else
            {
            if (parent is ProjectUser && parentChildPropertyName == "ViewGroupUserRelationships")
            {
                entity.ProjectUser = (ProjectUser)parent;
            }
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Uuid, Ouid and Cuid are stored as Guids. XmlConvert.ToGuid throws FormatException on
        /// malformed text, and the getters turn the value back into XML text.
        /// </summary>
        public override void SetUuid(ViewGroupUserRelationship entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(ViewGroupUserRelationship entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ViewGroupUserRelationship entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ViewGroupUserRelationship entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ViewGroupUserRelationship entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ViewGroupUserRelationship entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ViewGroupUserRelationship entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// This type declares no XMI child elements.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Looks up the revision recorded at the merge replication point. It reports a change only
        /// if the entity's Version has since moved past it. For example, a revision EntityVersion
        /// of 3 against a current Version of 5 returns true. With no revision it returns false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ViewGroupUserRelationship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            ViewGroupUserRelationshipRevision revision = ViewGroupUserRelationshipRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same ignore list and the same false default as UpdateAttributes. A true result
        /// therefore means UpdateAttributes would leave IsHidden unchanged.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ViewGroupUserRelationship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("IsHidden", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsHidden"))
                {
                    if (entity.IsHidden != XmlConvert.ToBoolean(attributes["IsHidden"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.IsHidden != default)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns Incomplete while the referenced view group has not been imported yet. Returns
        /// NotEqual when the entity lacks a view group the data names, points to a different Id, or
        /// has one the data omits.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ViewGroupUserRelationship entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ViewGroup"))
            {
                if (entity.ViewGroup == null)
                {
                    return ComparisionState.NotEqual;
                }

                string viewgroupOldId = references["ViewGroup"];
                // A ViewGroup key holding null counts as Equal, provided the entity has some view
                // group.
                if (viewgroupOldId != null)
                {
                    ViewGroup viewgroup = context.ViewGroupImportInstance.QueryNewEntityForOldId(viewgroupOldId, context);
                    if (viewgroup == null)
                    {
                        return ComparisionState.Incomplete;
                    }
                    else if (entity.ViewGroup.Id != viewgroup.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
              if (entity.ViewGroup != null)
              {
                return ComparisionState.NotEqual;
              }
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// With no file streams, these comparisons always report equality.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ViewGroupUserRelationship entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(ViewGroupUserRelationship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// The result always holds an IsHidden key, filled with "false" when absent. Every other
        /// attribute is dropped.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("IsHidden"))
                attributes.Add("IsHidden", xmlAttributes["IsHidden"]);
            else
                attributes.Add("IsHidden", XmlConvert.ToString(false));

            return attributes;
        }

        /// <summary>
        /// Only ViewGroup is copied and no default is added, so a missing key means "no view group"
        /// to UpdateRequiredReferences and CheckEqualityOnReferences.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("ViewGroup"))
                references.Add("ViewGroup", xmlReferences["ViewGroup"]);

            return references;
        }

        /// <summary>
        /// There are no child collections to read or remove.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Parses IsHidden into a boxed bool. Any other name returns false with value left null.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if (attributeName == "IsHidden")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the revision point id of the latest stored revision and falls back to the base
        /// result when there is none.
        /// </summary>
        public override long GetLastRevisionId(ViewGroupUserRelationship entity, ImportContext context)
        {
            ViewGroupUserRelationshipRevision revision = ViewGroupUserRelationshipRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (revision != null)
            {
                return revision.ViewGroupUserRelationshipRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Runs only outside Copy mode and only under TargetNeverOverwrite.
            if (context.Configuration.ImportMode != ImportMode.Copy && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.TargetNeverOverwrite)
            {
                // Fetches the deleted revisions for the target project and registers each one as a
                // deleted entity. Each identifier carries the entity id and revision point id,
                // with empty strings for the three text ids.
                IList<ViewGroupUserRelationshipRevision> deletedRevisions = ViewGroupUserRelationshipRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (ViewGroupUserRelationshipRevision rev in deletedRevisions)
                {
                    EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(ViewGroupUserRelationship), rev.ViewGroupUserRelationshipId, string.Empty, string.Empty, string.Empty, rev.ViewGroupUserRelationshipRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        /// <summary>
        /// These names match the keys kept by GetReferences and GetAttributes.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "ViewGroup";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "IsHidden";
        }

        /// <summary>
        /// No single-child collections exist for this type.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Clears ViewGroup, the only reference that UpdateRequiredReferences sets.
        /// </summary>
        public override void ResetRequiredReferences(ViewGroupUserRelationship entity, ImportContext context)
        {
            entity.ViewGroup = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds nothing beyond the base behaviour; IsHidden is already filled in by
            // GetAttributes.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
