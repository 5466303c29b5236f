/*
 * Imports ElementGroup entities from XML by layering two attributes of its own (Content and
 * Constraint) and two child collections (GroupItems and ElementGroupCriteria) on top of the
 * element import held in the context as IElementImportInstance. Most overrides call that element
 * import and then add or check the group's own data. Attribute updates and equality checks apply
 * the same rules, so a merge that updates a group and a later comparison agree. Child collections
 * are read from the stored group into ImportInformation, merged per child element while parsing,
 * and removed through the base class. Deleted group revisions are registered once during
 * Initialize for non-normal imports.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using EntityRevisions;
    using log4net;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Import handler for ElementGroup, using ImportContext as its context type; it has no state of
    /// its own, and the delegate and the child-collection helpers all come from the context.
    /// </summary>
    public class ElementGroupImport : EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Only a deferral from the element import is passed on; any other state it returns is
            // reported as Complete, since the group itself has no required references to resolve.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.ReferenceDeferred)
                return RequiredReferencesState.ReferenceDeferred;
            return RequiredReferencesState.Complete;
        }

        public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The element-level attributes are applied first, and then the group's own Content and
            // Constraint.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // The ignore set is computed once and used for both attributes below.
            var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);
            // When the merge is allowed, a missing key clears the property rather than keeping it.
            // For example, an incoming attribute set without "Content" sets entity.Content to null
            // even if the target had a value.
            if (this.ExecuteAttributeMerge("Content", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Content"))
                {
                    entity.Content = attributes["Content"];
                }
                else
                {
                    entity.Content = null;
                }
            }
            // Constraint follows the same rule as Content: it is copied when present, nulled when
            // absent, and untouched when ExecuteAttributeMerge says to skip it.
            if (this.ExecuteAttributeMerge("Constraint", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Constraint"))
                {
                    entity.Constraint = attributes["Constraint"];
                }
                else
                {
                    entity.Constraint = null;
                }
            }
        }

        public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The element import gets the first chance to claim the child element; a successful
            // merge or a deferral ends the call here.
            ChildMergeState result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            if (result == ChildMergeState.ChildMergeSuccessfully || result == ChildMergeState.ReferenceDeferred)
            {
                return result;
            }

            // A child element outside the configured entities namespace is never treated as a
            // group child.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotAChildElement;
            }

            string entityTypeName = this.GetEntityTypeName(xmlReader);

            // Any element in the entities namespace that reaches this point must carry a type
            // name, so a missing one aborts the import instead of being skipped.
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // This stays null in NormalImport because MergeChildCollection is not called then, so
            // MergeOrCreateEntity receives no pre-merged identifier in that mode.
            EntityImportIdentifier id = null;

            // The local name selects which of the two group collections the child belongs to; both
            // cases follow the same two-step pattern.
            switch (xmlReader.LocalName)
            {
                case "GroupItems":

                    // The entities in the collection must be merged before merging these entities themselves

                    if (context.Configuration.ImportMode != ImportMode.NormalImport)
                    {
                        this.MergeChildCollection(xmlReader, entityIdentifier, "GroupItems", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out id);
                    }

                    // We have either merged the entities in the collection - or not; either way they are now available for updating to this entity.
                    return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "GroupItems", id, context, parentImportMode);

                case "ElementGroupCriteria":

                    // The entities in the collection must be merged before merging these entities themselves

                    if (context.Configuration.ImportMode != ImportMode.NormalImport)
                    {
                        this.MergeChildCollection(xmlReader, entityIdentifier, "ElementGroupCriteria", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out id);
                    }

                    // We have either merged the entities in the collection - or not; either way they are now available for updating to this entity.
                    return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ElementGroupCriteria", id, context, parentImportMode);

            }

            // An unknown local name in the entities namespace is reported as not a child rather
            // than as an error.
            return ChildMergeState.NotAChildElement;
        }

        public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }
        public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // A name the element import recognises wins first; otherwise only the two group
            // collection names count as XMI child elements.
            if (context.IElementImportInstance.IsXmiChildElement(localName, context)) return true;

            bool isChildElement = false;
            switch (localName)
            {
                case "GroupItems":
                    isChildElement = true;
                    break;
                case "ElementGroupCriteria":
                    isChildElement = true;
                    break;
            }
            return isChildElement;
        }

        public override bool CheckForModificationsOnTarget(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // The target counts as modified when a revision exists at the merge replication point
            // and its EntityVersion is lower than the current Version. For example, a revision
            // version of 3 against an entity version of 5 gives true, and no revision at that
            // point gives false.
            ElementGroupRevision revisionByRevisionPointId = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revisionByRevisionPointId != null && revisionByRevisionPointId.EntityVersion < entity.Version)
                return true;
            return false;
        }

        public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Mirrors UpdateAttributes: an absent key is equal only if the property is already
            // null, and an attribute that ExecuteAttributeMerge skips is not compared.
            var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("Content", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Content"))
                {
                    if (entity.Content != attributes["Content"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Content != null)
                    {
                        return false;
                    }
                }
            }
            // Constraint is compared under the same rule; the first mismatch returns false before
            // the element import is asked.
            if (this.ExecuteAttributeMerge("Constraint", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Constraint"))
                {
                    if (entity.Constraint != attributes["Constraint"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Constraint != null)
                    {
                        return false;
                    }
                }
            }
            // The element-level attributes are checked last, so both the group's fields and the
            // element's fields must match for a true result.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, Dictionary<string, string> references, ImportContext context)
        {
            ComparisionState comparisionState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            // The group adds no references of its own, so the element import's state is returned
            // whatever it is; the branch and the fallback give the same value.
            if (comparisionState != ComparisionState.Initial) return comparisionState;
            return ComparisionState.Initial;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, XmlReader reader, ImportContext context)
        {
            ComparisionState comparisionState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            // As with references, the group has no file streams of its own, and the element
            // import's result passes through unchanged.
            if (comparisionState != ComparisionState.Initial) return comparisionState;
            return ComparisionState.Initial;
        }

        public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // Equality on file streams depends only on the element import.
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // A new dictionary is built rather than reusing the one from the element import.
            // Dictionary.Add throws if that result already holds a "Content" or "Constraint" key.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(item.Key, item.Value);
            }
            // Only keys present in the XML are copied. An absent key stays absent, which
            // UpdateAttributes then treats as a request to clear the property.
            if (xmlAttributes.ContainsKey("Content"))
            {
                attributes.Add("Content", xmlAttributes["Content"]);
            }
            if (xmlAttributes.ContainsKey("Constraint"))
            {
                attributes.Add("Constraint", xmlAttributes["Constraint"]);
            }
            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // The group has no reference names of its own, so this is a copy of the element
            // import's references.
            Dictionary<string, string> importReferences = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                importReferences.Add(item.Key, item.Value);
            }
            return importReferences;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Element-level children are recorded first, then GroupItems and then
            // ElementGroupCriteria; each helper loads the group again by its identifier.
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
            this.ReadGroupItemsChild(entityIdentifier, context);
            this.ReadElementGroupCriteriaChild(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // The group's own collections are cleared before the element import removes its
            // children, which is the reverse of the order used in ReadChildEntities.
            this.RemoveChildrenFromCollection("GroupItems", entityIdentifier, context, replicationPoint);
            this.RemoveChildrenFromCollection("ElementGroupCriteria", entityIdentifier, context, replicationPoint);
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }
        /// <summary>
        /// value is reset to null first, so a name that neither branch handles leaves whatever the
        /// element import assigned.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            // Content and Constraint are returned as the raw string with no conversion, and they
            // are matched before the element import is asked.
            if (attributeName == "Content")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "Constraint")
            {
                value = attributeValue;
                return true;
            }
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }
        public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, ImportContext context)
        {
            // The revision point of the most recent group revision is preferred. Only when the
            // group has no revision does the base class supply the id.
            ElementGroupRevision elementGroupRevision = entity.GetLastRevision(context.NHibernateSession);

            if (elementGroupRevision != null)
            {
                return elementGroupRevision.ElementGroupRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are gathered only for non-normal imports whose conflict resolution
            // mode is SelectedForTarget; in every other case Initialize does nothing.
            if (context.Configuration.ImportMode != ImportMode.NormalImport)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.SelectedForTarget)
                {
                    // GetDeletedEntities is called in static form with a null first argument and
                    // the target project's uuid, so its result does not depend on any single
                    // entity.
                    foreach (ElementGroupRevision item in ElementGroupRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                    {
                        // Each deleted revision is identified by its ElementGroupId and revision
                        // point, with empty strings passed for the uuid, ouid and cuid.
                        EntityRevisionImportIdentifier id = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup), item.ElementGroupId, string.Empty, string.Empty, string.Empty, item.ElementGroupRevisionPointId);
                        context.ImportInformation.AddDeletedEntity(id);
                    }
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {

            // The group defines no reference names of its own, so this only yields the element
            // import's names.
            foreach (string item in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return item;
            }
        }

        /// <summary>
        /// The group's two attribute names are yielded before the element's. Because this is an
        /// iterator, the element import is queried only when enumeration goes past the second name.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Content";
            yield return "Constraint";

            foreach (string item in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return item;
            }
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {

            // The group declares no single-child collections; its two collections hold many items,
            // so only the element import's names are yielded.
            foreach (string item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return item;
            }
        }

        public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity, ImportContext context)
        {
            // The group has no required references of its own to reset.
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // No group attribute is required, so the check is left to the base class.
            base.EnsureAttributeExists(attributes, context);
        }
        /// <summary>
        /// Loads the stored group and records each GroupItems entry in ImportInformation under the
        /// "GroupItems" collection name. The uuid, ouid, cuid and deviance identifier come from the
        /// item import instance. The Where predicate is always true, so every item is included.
        /// </summary>
        private void ReadGroupItemsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity = EntityManager.Load<Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup>(entityIdentifier.Id, context);

            foreach (ElementGroupItem childEntityInstance in entity.GroupItems.Where(childEntityInstance => true))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "GroupItems", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ElementGroupItemImportInstance.GetUuid(childEntityInstance, context), context.ElementGroupItemImportInstance.GetOuid(childEntityInstance, context), context.ElementGroupItemImportInstance.GetCuid(childEntityInstance, context), context.ElementGroupItemImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }
        /// <summary>
        /// Same pattern as ReadGroupItemsChild for ElementGroupCriteria, using the criterion import
        /// instance for the identifiers of each criterion.
        /// </summary>
        private void ReadElementGroupCriteriaChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup entity = EntityManager.Load<Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup>(entityIdentifier.Id, context);

            foreach (ElementGroupCriterion childEntityInstance in entity.ElementGroupCriteria.Where(childEntityInstance => true))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "ElementGroupCriteria", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ElementGroupCriterionImportInstance.GetUuid(childEntityInstance, context), context.ElementGroupCriterionImportInstance.GetOuid(childEntityInstance, context), context.ElementGroupCriterionImportInstance.GetCuid(childEntityInstance, context), context.ElementGroupCriterionImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }
    }
}
