/*
 * Imports IState entities from XML. It handles three attributes of its own (Icon, Note, Position)
 * and two child collections (Actions, StateAccess), and passes every other step to the element
 * importer held in context.IStateElementImportInstance. The same attribute names and defaults
 * appear in GetAttributes, CheckEqualityOnAttributes, UpdateAttributes and TryGetValue, so a
 * change to one attribute must be made in all four. Child XML elements go to the element importer
 * first and are resolved here by local name only when it neither creates nor updates them.
 * StateAccess children are handled differently from Actions: they are never listed as existing
 * children and their removal is always refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Collections;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for IState that layers its own attributes and child collections over the shared
    /// element importer from the context, so each override either delegates entirely or combines
    /// the delegated result with its own checks.
    /// </summary>
    public class IStateImport : EntityImportBase<IState, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(IState entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The element importer's result decides the outcome: only RequiredReferenceMissing is
            // passed through, and every other state it returns is reported as Updated.
            if (context.IStateElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.RequiredReferenceMissing)
                return RequiredReferencesState.RequiredReferenceMissing;

            return RequiredReferencesState.Updated;
        }

        public override void UpdateAttributes(IState entityInstance, Dictionary<string, string> entityAttributes, ImportContext context)
        {
            // The element importer's attributes are written before this type's own three
            // attributes.
            context.IStateElementImportInstance.UpdateAttributes(entityInstance, entityAttributes, context);

            // Attributes that the ignore selection rules out keep their current value; each block
            // below runs only when ExecuteAttributeMerge allows that name.
            var selectionItem = GetAttributesToIgnoreByUpdate(entityInstance, context);
            if (ExecuteAttributeMerge("Icon", selectionItem))
            {
                // A missing Icon attribute clears the stored icon instead of leaving it unchanged;
                // a value that is not valid Base64 makes Convert.FromBase64String throw a
                // FormatException.
                if (entityAttributes.ContainsKey("Icon"))
                    entityInstance.Icon = Convert.FromBase64String(entityAttributes["Icon"]);
                else
                    entityInstance.Icon = null;
            }

            if (ExecuteAttributeMerge("Note", selectionItem))
            {
                if (entityAttributes.ContainsKey("Note"))
                    entityInstance.Note = entityAttributes["Note"];
                else
                    entityInstance.Note = null;
            }

            if (ExecuteAttributeMerge("Position", selectionItem))
            {
                // XmlConvert.ToInt64 throws on non-numeric or out-of-range text; a missing
                // Position resets the value to 0, the same default that GetAttributes supplies.
                if (entityAttributes.ContainsKey("Position"))
                    entityInstance.Position = XmlConvert.ToInt64(entityAttributes["Position"]);
                else
                    entityInstance.Position = 0;
            }
        }

        public override void ReadFileStreamReference(IState entityInstance, XmlReader xmlReader, ImportContext context)
        {

            context.IStateElementImportInstance.ReadFileStreamReference(entityInstance, xmlReader, context);
        }

        public override void UpdateFileStream(IState entityInstance, string fileStreamColumnName, XmlReader xmlReader, ImportContext context)
        {

            context.IStateElementImportInstance.UpdateFileStream(entityInstance, fileStreamColumnName, xmlReader, context);
        }

        public override void UpdateReferences(IState entityInstance, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {

            context.IStateElementImportInstance.UpdateReferences(entityInstance, oldId, references, removeReferences, context);
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The element importer gets the first chance at each child element; only Created or
            // Updated ends the call here, so any other result falls through to this type's own
            // child collections.
            ChildMergeState stateIStateElement = context.IStateElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (stateIStateElement == ChildMergeState.Created || stateIStateElement == ChildMergeState.Updated)
                return stateIStateElement;

            // Elements outside the configured entities namespace cannot be Actions or StateAccess
            // children, so they are left Unresolved without reading a type name.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.Unresolved;

            string entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
                throw new ImportException("Child entity must provide a type name.");

            EntityImportIdentifier childEntity = null;
            switch (xmlReader.LocalName)
            {
                case "Actions":
                    // In ImportMode.Default the collection merge is skipped and childEntity stays
                    // null when it reaches MergeOrCreateEntity; in any other mode
                    // MergeChildCollection fills it first.
                    if (context.Configuration.ImportMode != ImportMode.Default)
                        MergeChildCollection(xmlReader, entityIdentifier, "Actions", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntity);
                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "Actions", childEntity, context, parentImportMode);

                case "StateAccess":
                    if (context.Configuration.ImportMode != ImportMode.Default)
                        MergeChildCollection(xmlReader, entityIdentifier, "StateAccess", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntity);
                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "StateAccess", childEntity, context, parentImportMode);

                default:
                    break;
            }

            // Local names other than Actions and StateAccess are left Unresolved;
            // IsXmiChildElement recognises the same two names.
            return ChildMergeState.Unresolved;
        }

        public override void SetParent(IState entityInstance, object parentInstance, string parentChildPropertyName, ImportContext context)
        {

            context.IStateElementImportInstance.SetParent(entityInstance, parentInstance, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {

            return context.IStateElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IState entityInstance, string uuid, ImportContext context)
        {

            context.IStateElementImportInstance.SetUuid(entityInstance, uuid, context);
        }

        public override string GetUuid(IState entityInstance, ImportContext context)
        {

            return context.IStateElementImportInstance.GetUuid(entityInstance, context);
        }

        public override void SetOuid(IState entityInstance, string ouid, ImportContext context)
        {

            context.IStateElementImportInstance.SetOuid(entityInstance, ouid, context);
        }

        public override string GetOuid(IState entityInstance, ImportContext context)
        {

            return context.IStateElementImportInstance.GetOuid(entityInstance, context);
        }

        public override void SetCuid(IState entityInstance, string cuid, ImportContext context)
        {

            context.IStateElementImportInstance.SetCuid(entityInstance, cuid, context);
        }

        public override string GetCuid(IState entityInstance, ImportContext context)
        {

            return context.IStateElementImportInstance.GetCuid(entityInstance, context);
        }

        public override void SetIsStub(IState entityInstance, bool value, ImportContext context)
        {

            context.IStateElementImportInstance.SetIsStub(entityInstance, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Recognises the element importer's child names plus Actions and StateAccess, which
            // match the cases in MergeChildElement.
            if (context.IStateElementImportInstance.IsXmiChildElement(localName, context))
                return true;

            bool isChildEntity = false;
            switch (localName)
            {
                case "Actions":
                    isChildEntity = true;
                    break;

                case "StateAccess":
                    isChildEntity = true;
                    break;

                default:
                    break;
            }
            return isChildEntity;
        }

        public override bool CheckForModificationsOnTarget(IState entityInstance, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // The target counts as modified when its revision at the merge replication point has
            // an older entity version than the current one. For example, revision version 3 and
            // current version 5 returns true. When no revision exists for that point, the result
            // is false.
            IStateRevision targetRevision = entityInstance.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (targetRevision != null && targetRevision.EntityVersion < entityInstance.Version)
                return true;

            return false;
        }

        public override bool CheckEqualityOnAttributes(IState entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The comparison stops at the first difference. This type's own attributes are checked
            // before the element importer's, and ignored attributes are not compared.
            var selectionItem = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("Icon", selectionItem))
            {
                if (attributes.ContainsKey("Icon"))
                {
                    // A null stored icon never equals a supplied Icon attribute; otherwise the
                    // decoded bytes are compared one by one with SequenceEqual.
                    if (entity.Icon == null || !entity.Icon.SequenceEqual(Convert.FromBase64String(attributes["Icon"])))
                        return false;
                }
                else if (entity.Icon != null)
                    return false;
            }

            if (ExecuteAttributeMerge("Note", selectionItem))
            {
                if (attributes.ContainsKey("Note"))
                {
                    // String != in C# compares the text by value, so equal notes in different
                    // string instances still count as equal.
                    if (entity.Note != attributes["Note"])
                        return false;
                }
                else if (entity.Note != null)
                    return false;
            }

            if (ExecuteAttributeMerge("Position", selectionItem))
            {
                if (attributes.ContainsKey("Position"))
                {
                    // A missing Position counts as equal only to 0, which matches the default that
                    // UpdateAttributes writes.
                    if (entity.Position != XmlConvert.ToInt64(attributes["Position"]))
                        return false;
                }
                else if (entity.Position != 0)
                    return false;
            }

            if (!context.IStateElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(IState entity, Dictionary<string, string> references, ImportContext context)
        {
            // This type adds no references of its own, so the element importer's comparison state
            // is the whole result.
            ComparisionState stateElementCheckEqualityOnReferencesResult = context.IStateElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (stateElementCheckEqualityOnReferencesResult != ComparisionState.Equal)
                return stateElementCheckEqualityOnReferencesResult;

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(IState entity, XmlReader reader, ImportContext context)
        {
            ComparisionState stateElementPerformPreliminaryFileStreamCheckResult = context.IStateElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (stateElementPerformPreliminaryFileStreamCheckResult != ComparisionState.Equal)
                return stateElementPerformPreliminaryFileStreamCheckResult;

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(IState entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IStateElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;

            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Builds a new dictionary so the caller's XML attribute map is not modified.
            // Dictionary.Add throws an ArgumentException if the element importer already returned
            // a key that is added again below.
            Dictionary<string, string> stateAttributes = new Dictionary<string, string>();
            foreach (var value in context.IStateElementImportInstance.GetAttributes(xmlAttributes, context))
            { stateAttributes.Add(value.Key, value.Value); }

            if (xmlAttributes.ContainsKey("Icon"))
                stateAttributes.Add("Icon", xmlAttributes["Icon"]);

            if (xmlAttributes.ContainsKey("Note"))
                stateAttributes.Add("Note", xmlAttributes["Note"]);

            // Position is always present in the result. When the XML omits it,
            // XmlConvert.ToString(0) supplies "0", so later comparisons and updates see an
            // explicit zero.
            if (xmlAttributes.ContainsKey("Position"))
                stateAttributes.Add("Position", xmlAttributes["Position"]);
            else
                stateAttributes.Add("Position", XmlConvert.ToString(0));

            return stateAttributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {

            Dictionary<string, string> stateReferences = new Dictionary<string, string>();
            foreach (var value in context.IStateElementImportInstance.GetReferences(xmlReferences, context))
            { stateReferences.Add(value.Key, value.Value); }
            return stateReferences;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {

            // The element importer registers its children first, then the Actions and StateAccess
            // collections of this entity are read.
            context.IStateElementImportInstance.ReadChildEntities(entityIdentifier, context);

            ReadActionsChild(entityIdentifier, context);
            ReadStateAccessChild(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // This type's own collections are cleared before the element importer removes its
            // children; IsRemoveOfChildAllowed decides per collection whether removal happens.
            RemoveChildrenFromCollection("Actions", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("StateAccess", entityIdentifier, context, replicationPoint);

            context.IStateElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Sets value to null first so the out parameter is assigned even when no name matches
            // and false is returned.
            value = null;

            // This type's own names are matched before the element importer is asked. Icon is
            // decoded from Base64 and Position parsed as a 64-bit integer, and either one throws
            // on malformed text.
            if (attributeName == "Icon")
            {
                value = Convert.FromBase64String(attributeValue);
                return true;
            }
            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "Position")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (context.IStateElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;

            return false;
        }

        public override long GetLastRevisionId(IState entity, ImportContext context)
        {
            // Returns the revision point id of the entity's latest revision, and uses the base
            // implementation only when the entity has no revision.
            IStateRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.IStateRevisionPointId;

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only when the import mode is not Default and
            // conflicts are resolved by keeping local data.
            if (context.Configuration.ImportMode != ImportMode.Default && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.KeepLocal)
            {
                foreach (IStateRevision deletedRevision in IStateRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Each deleted revision is registered by type, entity id and revision point
                    // id; the uuid, ouid and cuid are passed as empty strings.
                    EntityRevisionImportIdentifier newEntityIdentifier = new EntityRevisionImportIdentifier(typeof(IState),
                        deletedRevision.IStateId,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        deletedRevision.IStateRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(newEntityIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This type declares no references of its own, so only the element importer's names
            // are returned.
            foreach (var value in context.IStateElementImportInstance.GetReferenceNames(context))
                yield return value;
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // This type's three attribute names come before the element importer's names in the
            // enumeration.
            yield return "Icon";
            yield return "Note";
            yield return "Position";

            foreach (var value in context.IStateElementImportInstance.GetAttributeNames(context))
                yield return value;
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // This type adds no single-child collection names, so only the element importer's
            // names are returned.
            foreach (var value in context.IStateElementImportInstance.GetSingleChildCollectionNames(context))
                yield return value;
        }

        public override void ResetRequiredReferences(IState entityInstance, ImportContext context)
        {

            context.IStateElementImportInstance.ResetRequiredReferences(entityInstance, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        private void ReadActionsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Loads the parent entity by id so its Actions collection can be listed for the import
            // information.
            IState entityInstance = EntityManager.Load<IState>(entityIdentifier.Id, context);

            // The filter accepts every action, so each one is registered with its type,
            // identifier, uuid, ouid, cuid and deviance identifier from the action importer.
            Func<IStateMachineAction, bool> childEntityFilter = (childEntityInstance) => true;

            foreach (var childEntityInstance in entityInstance.Actions.Where(childEntityFilter))
                context.ImportInformation.AddChildEntity(entityIdentifier, "Actions", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.IStateMachineActionImportInstance.GetUuid(childEntityInstance, context), context.IStateMachineActionImportInstance.GetOuid(childEntityInstance, context), context.IStateMachineActionImportInstance.GetCuid(childEntityInstance, context), context.IStateMachineActionImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
        }
        private void ReadStateAccessChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            IState entityInstance = EntityManager.Load<IState>(entityIdentifier.Id, context);

            Func<StateAccess, bool> childEntityFilter = (childEntityInstance) => true;

            // The accepting filter is replaced by one that rejects every child before the loop
            // runs, so no StateAccess child is registered as an existing child.
            childEntityFilter = (childEntityInstance) => false;

            foreach (var childEntityInstance in entityInstance.StateAccess.Where(childEntityFilter))
                context.ImportInformation.AddChildEntity(entityIdentifier, "StateAccess", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.StateAccessImportInstance.GetUuid(childEntityInstance, context), context.StateAccessImportInstance.GetOuid(childEntityInstance, context), context.StateAccessImportInstance.GetCuid(childEntityInstance, context), context.StateAccessImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
        }

        protected override bool IsRemoveOfChildAllowed(EntityIdentifier entityIdentifier, string collection, EntityImportIdentifier childEntityImportIdentifier, ImportContext context)
        {
            // Children in the StateAccess collection are never removed during import; children in
            // every other collection, including Actions, may be removed.
            if (collection == "StateAccess")
                return false;

            return true;
        }
    }
}
