using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Imports the entities of one type from XMI elements (the frame EntityExportBase writes:
    /// xmi:id, xmi:type, xmi:uuid/ouid/cuid, xmi:IsStub, value and reference attributes, file stream
    /// reference elements, child elements named by group). The engine creates an entity or merges
    /// it into an existing one, parks elements whose required references are not imported yet,
    /// and in the difference pass compares instead of writing; the entity specific work is done by
    /// the hooks that the importers of src override.
    /// </summary>
    /// <typeparam name="TEntity">The entity type.</typeparam>
    /// <typeparam name="TContext">The import context type.</typeparam>
    public abstract class EntityImportBase<TEntity, TContext> : EntityImportBaseCore<TEntity, TContext>, IEntityImport, IElementImporter
        where TEntity : class
        where TContext : ImportContextBase
    {
        /// <summary>
        /// Raised after an entity was created or merged.
        /// </summary>
        public event EventHandler<EntityImportedEventArgs> EntityImported;

        /// <summary>
        /// The entity type the importer creates.
        /// </summary>
        public Type EntityType
        {
            get { return typeof(TEntity); }
        }

        /// <summary>
        /// Registers the importer with its context.
        /// </summary>
        public virtual void RegisterContext(TContext context)
        {
            context.RegisterImporter(typeof(TEntity), this);
        }

        #region Entry points

        /// <summary>
        /// Creates an entity (with its children) from the element the reader is positioned on;
        /// null when it was parked for a missing required reference or not written.
        /// </summary>
        public virtual object CreateEntityFromElement(EntityIdentifier parentIdentifier, string parentChildPropertyName, XmlReader xmlReader, ImportContextBase context)
        {
            var element = ReadElement(xmlReader);
            return ImportTopElement(element, parentIdentifier, parentChildPropertyName, null, (TContext)context);
        }

        /// <summary>
        /// Merges the element the reader is positioned on (with its children) into an existing entity.
        /// </summary>
        public virtual object MergeEntityFromElement(object entityId, EntityIdentifier parentIdentifier, string parentChildPropertyName, XmlReader xmlReader, ImportContextBase context)
        {
            var element = ReadElement(xmlReader);
            return ImportTopElement(element, parentIdentifier, parentChildPropertyName, entityId, (TContext)context);
        }

        /// <summary>
        /// Creates an entity from the attributes of an element only (no children), saves it and returns it.
        /// </summary>
        public virtual TEntity CreateFlatEntityFromXmi(XmlReader xmlReader, object parentEntity, string parentChildPropertyName, TContext context)
        {
            var element = new XmiElement(ReadElementFrame(xmlReader));
            var entity = CreateEntityInstance();
            ApplyIdentity(entity, element, context);
            SetIsStub(entity, element.IsStub, context);
            if (parentEntity != null)
            {
                SetParent(entity, parentEntity, parentChildPropertyName, context);
            }

            UpdateAttributes(entity, GetElementAttributes(element, context), context);
            if (!context.IsImportInCheckMode())
            {
                context.NHibernateSession.Save(entity);
                MapXmiId(element, new EntityIdentifier(typeof(TEntity), EntityManager.GetIdentifier(entity, context)), context);
            }

            return entity;
        }

        /// <summary>
        /// Finds the existing entity an element stands for: by the merge mapping, an xmi id imported
        /// already, the uuid or the unique identifier attribute. The reader does not move.
        /// </summary>
        public virtual bool TryGetEntity(XmlReader xmlReader, ImportContextBase context, out object entity)
        {
            var typedContext = (TContext)context;
            entity = null;
            var mergeTarget = FindMappedTarget(xmlReader, this, typedContext);
            if (mergeTarget != null)
            {
                entity = EntityManager.Get(mergeTarget.Type, mergeTarget.Id, context);
                return entity != null;
            }

            var xmiId = xmlReader.GetXmiId();
            EntityIdentifier mapped;
            if (context.XmiIdToEntityIdMapping.TryGetValue(xmiId, out mapped))
            {
                entity = EntityManager.Get(mapped.Type, mapped.Id, context);
                if (entity != null)
                {
                    return true;
                }
            }

            if (GetMappedOwner(xmlReader.GetXmiUuid(), xmiId, typedContext) != null)
            {
                return false;
            }

            entity = FindByUuid(xmlReader.GetXmiUuid(), typedContext);
            if (entity == null && EntityCanBeMerged(context))
            {
                entity = FindByProperty(GetUniqueIdentifierAttribute(), GetUniqueIdentifier(xmlReader), typedContext);
            }

            return entity != null;
        }

        void IEntityImport.UpdateFileStream(object entity, string fileStreamColumnName, XmlReader reader, ImportContextBase context)
        {
            UpdateFileStream((TEntity)entity, fileStreamColumnName, reader, (TContext)context);
        }

        bool IEntityImport.CheckEqualityOnFileStreams(object entity, string fileStreamColumnName, XmlReader reader, ImportContextBase context)
        {
            return CheckEqualityOnFileStreams((TEntity)entity, fileStreamColumnName, reader, (TContext)context);
        }

        /// <summary>
        /// Compares the references of a conflict again, after all elements were read. A reference
        /// still not decidable then points at an element new in the file, which the update imports
        /// (or adds as stub) by itself, so it is no conflict of this entity. True when the conflict
        /// is left with no attribute or reference difference.
        /// </summary>
        public virtual bool EvaluateReferencesAndMerge(ConflictInformation conflictInformation, ImportContextBase context)
        {
            var entity = EntityManager.Get(conflictInformation.EntityType, conflictInformation.EntityId, context) as TEntity;
            if (entity == null || conflictInformation.References == null)
            {
                return false;
            }

            var state = Classify(CheckEqualityOnReferences(entity, conflictInformation.References, (TContext)context));
            conflictInformation.ReEvaluateReferences = false;
            conflictInformation.HasReferenceConflict = state == ComparisionState.NotEqual;
            return !conflictInformation.HasReferenceConflict && !conflictInformation.HasAttributeConflict;
        }

        /// <summary>
        /// Called once per import configuration before elements are read (for example to register
        /// entities deleted in the target).
        /// </summary>
        public virtual void Initialize(ImportContextBase context)
        {
        }

        /// <summary>
        /// The entity an xmi id of the file was imported as (or the target's entity of an external
        /// context reference); null while it is not imported.
        /// </summary>
        public virtual TEntity QueryNewEntityForOldId(string oldId, TContext context)
        {
            if (string.IsNullOrEmpty(oldId))
            {
                return null;
            }

            EntityIdentifier identifier;
            if (context.XmiIdToEntityIdMapping.TryGetValue(oldId, out identifier))
            {
                return EntityManager.Get(identifier.Type, identifier.Id, context) as TEntity;
            }

            var externalId = context.ExternalContextEntities.GetExistingReference(oldId);
            return externalId == null ? null : EntityManager.Get(typeof(TEntity), externalId, context) as TEntity;
        }

        #endregion

        #region Hooks (overridden by the importers of src)

        /// <summary>
        /// Sets the required references (those an entity cannot be saved without). A reference whose
        /// target is not imported yet is registered with context.AddDependentUnsavedEntity, which parks the element.
        /// </summary>
        public virtual RequiredReferencesState UpdateRequiredReferences(TEntity entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName,
            Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, TContext context)
        {
            return RequiredReferencesState.Completed;
        }

        public virtual void UpdateAttributes(TEntity entity, Dictionary<string, string> attributes, TContext context)
        {
        }

        /// <summary>
        /// Sets the optional references; a target not imported yet is recorded with context.AddMissingReferenceAttribute.
        /// </summary>
        public virtual void UpdateReferences(TEntity entity, string oldId, Dictionary<string, string> references, bool removeReferences, TContext context)
        {
        }

        /// <summary>
        /// Reads a file stream reference element (registers its id with context.FileStreamInformation).
        /// </summary>
        public virtual void ReadFileStreamReference(TEntity entity, XmlReader reader, TContext context)
        {
        }

        /// <summary>
        /// Writes the content of a FileStream element into the entity's file stream column.
        /// </summary>
        public virtual void UpdateFileStream(TEntity entity, string fileStreamColumnName, XmlReader reader, TContext context)
        {
        }

        /// <summary>
        /// Handles one child element of an entity (usually with MergeChildCollection or MergeSingleChild, then MergeOrCreateEntity).
        /// </summary>
        public virtual ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, TContext context, ElementImportMode parentImportMode)
        {
            return ChildMergeState.NotMerged;
        }

        public virtual void SetParent(TEntity entity, object parent, string parentChildPropertyName, TContext context)
        {
        }

        public virtual bool SupportsUniqueIdentifiers(TContext context)
        {
            return false;
        }

        public virtual void SetUuid(TEntity entity, string uuid, TContext context)
        {
        }

        public virtual string GetUuid(TEntity entity, TContext context)
        {
            return null;
        }

        public virtual void SetOuid(TEntity entity, string ouid, TContext context)
        {
        }

        public virtual string GetOuid(TEntity entity, TContext context)
        {
            return null;
        }

        public virtual void SetCuid(TEntity entity, string cuid, TContext context)
        {
        }

        public virtual string GetCuid(TEntity entity, TContext context)
        {
            return null;
        }

        public virtual void SetIsStub(TEntity entity, bool value, TContext context)
        {
        }

        /// <summary>
        /// True when a child element name is a group of child entities (not a file stream reference).
        /// </summary>
        public virtual bool IsXmiChildElement(string localName, TContext context)
        {
            return false;
        }

        /// <summary>
        /// True when the entity was changed in the target since the merge replication point.
        /// </summary>
        public virtual bool CheckForModificationsOnTarget(TEntity entity, TContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            return false;
        }

        public virtual bool CheckEqualityOnAttributes(TEntity entity, Dictionary<string, string> attributes, TContext context)
        {
            return true;
        }

        public virtual ComparisionState CheckEqualityOnReferences(TEntity entity, Dictionary<string, string> references, TContext context)
        {
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Compares a file stream reference element before the content is read; a content that has
        /// to be compared later is registered with context.FileStreamInformation.
        /// </summary>
        public virtual ComparisionState PerformPreliminaryFileStreamCheck(TEntity entity, XmlReader reader, TContext context)
        {
            return ComparisionState.Equal;
        }

        public virtual bool CheckEqualityOnFileStreams(TEntity entity, string fileStreamColumnName, XmlReader reader, TContext context)
        {
            return true;
        }

        /// <summary>
        /// The value attributes to import, with defaults for absent ones.
        /// </summary>
        public virtual Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, TContext context)
        {
            var names = new HashSet<string>(GetAttributeNames(context));
            return xmlAttributes.Where(a => names.Contains(a.Key)).ToDictionary(a => a.Key, a => a.Value);
        }

        /// <summary>
        /// The reference attributes (xmi ids) to import.
        /// </summary>
        public virtual Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, TContext context)
        {
            var names = new HashSet<string>(GetReferenceNames(context));
            return xmlReferences.Where(a => names.Contains(a.Key)).ToDictionary(a => a.Key, a => a.Value);
        }

        /// <summary>
        /// Records the existing children of an entity by group (context.ImportInformation.AddChildEntity).
        /// </summary>
        public virtual void ReadChildEntities(EntityIdentifier entityIdentifier, TContext context)
        {
        }

        /// <summary>
        /// Handles the recorded children that the file did not match (RemoveChildrenFromCollection per group).
        /// </summary>
        public virtual void RemoveChildren(EntityIdentifier entityIdentifier, TContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Converts one attribute text to its value.
        /// </summary>
        public virtual bool TryGetValue(string attributeName, string attributeValue, TContext context, out object value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// The revision point of the entity's last revision (0 when it has none).
        /// </summary>
        public virtual long GetLastRevisionId(TEntity entity, TContext context)
        {
            return 0;
        }

        public virtual IEnumerable<string> GetReferenceNames(TContext context)
        {
            return new List<string>();
        }

        public virtual IEnumerable<string> GetAttributeNames(TContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// The child groups that hold a single child.
        /// </summary>
        public virtual IEnumerable<string> GetSingleChildCollectionNames(TContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Clears the required references (of an entity that is not saved after all).
        /// </summary>
        public virtual void ResetRequiredReferences(TEntity entity, TContext context)
        {
        }

        public virtual void EnsureAttributeExists(Dictionary<string, string> attributes, TContext context)
        {
        }

        /// <summary>
        /// The attributes that a merge leaves as they are in the target.
        /// </summary>
        public virtual IList<string> GetAttributesToIgnoreByUpdate(object entity, ImportContextBase context)
        {
            return new List<string>();
        }

        /// <summary>
        /// False when the child element may not be created or merged under the parent.
        /// </summary>
        public virtual bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode)
        {
            return true;
        }

        /// <summary>
        /// Identifies the entity by its content where uuids differ (null: not supported).
        /// </summary>
        public virtual string GetDevianceEntityIdentifier(TEntity entity, TContext context)
        {
            return null;
        }

        /// <summary>
        /// Finds the existing child an element matches by deviance identifier (null: none).
        /// </summary>
        public virtual EntityImportIdentifier MergeByDevianceEntityIdentifier(ImportContextBase context, EntityIdentifier parentIdentifier, XmlReader xmlReader, string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
        {
            return null;
        }

        /// <summary>
        /// True when children of the group may be matched by deviance identifier.
        /// </summary>
        public virtual bool CanExecuteExtendedMerge(string propertyOrCollectionName)
        {
            return false;
        }

        /// <summary>
        /// Finds the existing child of a parent that an element stands for by its attributes.
        /// </summary>
        public virtual bool TryGetUniqueEntityIdentifier(EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, TContext context, out EntityIdentifier childIdentifier)
        {
            childIdentifier = null;
            return false;
        }

        /// <summary>
        /// Finds the one existing child of its type in a collection that holds one child of some types (null: none).
        /// </summary>
        public virtual EntityImportIdentifier MergeSubCollectionSingleChild(ImportContextBase context, EntityIdentifier parent, XmlReader xmlReader, string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
        {
            return null;
        }

        /// <summary>
        /// True when the single child of the group is merged with the element whatever its uuid.
        /// </summary>
        public virtual bool ForceMergeForSingleChild(string propertyOrCollectionName)
        {
            return false;
        }

        /// <summary>
        /// False when an entity of this type is never merged into an existing entity of another
        /// identity (by unique identifier or deviance).
        /// </summary>
        public virtual bool EntityCanBeMerged(ImportContextBase contextBase)
        {
            return true;
        }

        /// <summary>
        /// The attribute that identifies an entity of this type across databases (null: none).
        /// </summary>
        public virtual string GetUniqueIdentifierAttribute()
        {
            return null;
        }

        /// <summary>
        /// The value of the unique identifier attribute of the current element.
        /// </summary>
        public virtual string GetUniqueIdentifier(XmlReader xmlReader)
        {
            var attributeName = GetUniqueIdentifierAttribute();
            return attributeName == null ? null : xmlReader.GetAttribute(attributeName);
        }

        /// <summary>
        /// False when a recorded child that the file does not hold must stay.
        /// </summary>
        protected virtual bool IsRemoveOfChildAllowed(EntityIdentifier entityIdentifier, string collection, EntityImportIdentifier childEntityImportIdentifier, TContext context)
        {
            return true;
        }

        /// <summary>
        /// False when a reference that the entity's deviance identifier is built from is not
        /// imported yet; the element is then parked (context.AddDependentUnsavedEntity) before it is created.
        /// </summary>
        protected virtual bool VerifyDevianceEntityIdentifierReferences(TEntity entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName,
            Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, TContext context)
        {
            return true;
        }

        #endregion

        #region Helpers for the importers

        /// <summary>
        /// True when the attribute is not in the ignore list.
        /// </summary>
        protected bool ExecuteAttributeMerge(string attributeName, IList<string> attributesToIgnore)
        {
            return attributesToIgnore == null || !attributesToIgnore.Contains(attributeName);
        }

        /// <summary>
        /// The entity type name (xmi:type) of the current element, or null.
        /// </summary>
        protected string GetEntityTypeName(XmlReader xmlReader)
        {
            return xmlReader.GetEntityTypeName();
        }

        /// <summary>
        /// False for a reference that can never resolve: no xmi id, or a required reference of an
        /// unsaved element to itself.
        /// </summary>
        protected bool CheckReferenceIsValid(TEntity entity, object entityId, string oldId, string referenceOldId, EntityIdentifier parentEntity, Dictionary<string, string> references, TContext context)
        {
            if (string.IsNullOrEmpty(referenceOldId))
            {
                return false;
            }

            return entityId != null || referenceOldId != oldId;
        }

        /// <summary>
        /// True when the base64 content of the current element equals the stream's content.
        /// </summary>
        protected bool CompareValueElements(XmlReader reader, Stream stream)
        {
            var content = reader.ReadBase64();
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray().SequenceEqual(content);
            }
        }

        /// <summary>
        /// Finds the existing child of a collection that a child element stands for: by the merge
        /// mapping, uuid, deviance identifier, single child of its type, unique identifier, or (in a
        /// merge) anywhere in the target by uuid. Leaves target null when the child is new.
        /// </summary>
        protected void MergeChildCollection(XmlReader xmlReader, EntityIdentifier entityIdentifier, string collectionName, string entityTypeName, string xmiId, string uuid, string ouid, string cuid,
            TContext context, ElementImportMode parentImportMode, ref EntityImportIdentifier targetEntityIdentifier)
        {
            targetEntityIdentifier = FindChildInCollection(xmlReader, entityIdentifier, collectionName, entityTypeName, uuid, context);
        }

        /// <summary>
        /// Finds the existing single child of a group that a child element stands for: the recorded
        /// child when the group forces the merge or the uuid matches, else by deviance identifier.
        /// </summary>
        protected void MergeSingleChild(XmlReader xmlReader, EntityIdentifier entityIdentifier, string propertyName, string entityTypeName, string xmiId, string uuid, string ouid, string cuid,
            TContext context, ElementImportMode parentImportMode, ref EntityImportIdentifier targetEntityIdentifier)
        {
            targetEntityIdentifier = FindSingleChildOfProperty(xmlReader, entityIdentifier, propertyName, entityTypeName, uuid, context);
        }

        /// <summary>
        /// The recorded child of a single child group that no element matched yet, whatever the element says.
        /// </summary>
        protected void FindSingleChild(EntityIdentifier entityIdentifier, string propertyName, TContext context, out EntityImportIdentifier targetEntityIdentifier)
        {
            targetEntityIdentifier = TakeChild(context.ImportInformation.GetUnmergedChildEntities(entityIdentifier, propertyName).FirstOrDefault(), context);
        }

        private protected override EntityImportIdentifier FindChildInCollection(XmlReader xmlReader, EntityIdentifier entityIdentifier, string collectionName, string entityTypeName, string uuid, TContext context)
        {
            if (GetMappedOwner(uuid, xmlReader.GetXmiId(), context) != null)
            {
                // becomes a new entity under its mapped owner
                return null;
            }

            var childImporter = GetElementImporter(entityTypeName, context);
            var children = context.ImportInformation.GetUnmergedChildEntities(entityIdentifier, collectionName);
            var target = FindMappedTarget(xmlReader, childImporter, context) ?? FindByUuid(children, uuid, xmlReader.GetAttribute("ouid", XmlTokens.XmiNamespace), context);
            if (target == null && CanMergeByDeviance(childImporter, collectionName, context))
            {
                target = MergeByDevianceEntityIdentifier(context, entityIdentifier, xmlReader, collectionName, entityTypeName, children);
            }

            if (target == null)
            {
                target = MergeSubCollectionSingleChild(context, entityIdentifier, xmlReader, collectionName, entityTypeName, children);
            }

            if (target == null && childImporter.EntityCanBeMerged(context))
            {
                target = childImporter.FindUniqueChild(entityIdentifier, xmlReader, context);
            }

            if (target == null)
            {
                target = childImporter.FindElsewhereInMerge(xmlReader, entityIdentifier, context);
            }

            return TakeChild(target, context);
        }

        private protected override EntityImportIdentifier FindSingleChildOfProperty(XmlReader xmlReader, EntityIdentifier entityIdentifier, string propertyName, string entityTypeName, string uuid, TContext context)
        {
            var childImporter = GetElementImporter(entityTypeName, context);
            var children = context.ImportInformation.GetUnmergedChildEntities(entityIdentifier, propertyName);
            var existing = children.FirstOrDefault();
            var target = FindMappedTarget(xmlReader, childImporter, context);
            if (target == null && existing != null
                && (ForceMergeForSingleChild(propertyName) || childImporter.ForceMergeForSingleChild(propertyName) || FindByUuid(children, uuid, xmlReader.GetAttribute("ouid", XmlTokens.XmiNamespace), context) == existing))
            {
                target = existing;
            }

            if (target == null && existing != null && CanMergeByDeviance(childImporter, propertyName, context))
            {
                target = MergeByDevianceEntityIdentifier(context, entityIdentifier, xmlReader, propertyName, entityTypeName, children);
            }

            return TakeChild(target, context);
        }

        /// <summary>
        /// True when a child of the group may be matched by its deviance identifier.
        /// </summary>
        private bool CanMergeByDeviance(IElementImporter childImporter, string groupName, TContext context)
        {
            return childImporter.EntityCanBeMerged(context) && (CanExecuteExtendedMerge(groupName) || childImporter.CanExecuteExtendedMerge(groupName));
        }

        /// <summary>
        /// Marks the child found for an element (if any) as matched and returns it.
        /// </summary>
        private static EntityImportIdentifier TakeChild(EntityImportIdentifier child, TContext context)
        {
            if (child != null)
            {
                context.ImportInformation.SetChildEntityMerged(child);
            }

            return child;
        }

        /// <summary>
        /// Imports a child element with the importer of its type: merged into the target when one
        /// was found, created under the parent otherwise.
        /// </summary>
        protected ChildMergeState MergeOrCreateEntity(XmlReader xmlReader, string entityTypeName, EntityIdentifier entityIdentifier, string parentChildPropertyName,
            EntityImportIdentifier targetEntityIdentifier, TContext context, ElementImportMode parentImportMode)
        {
            var childImporter = GetElementImporter(entityTypeName, context);
            if (!childImporter.IsMergeOrCreateAllowed(xmlReader, entityIdentifier, parentChildPropertyName, targetEntityIdentifier, context, parentImportMode))
            {
                return ChildMergeState.NotMerged;
            }

            var element = ReadElement(xmlReader);
            childImporter.ImportElement(new XmiElement(element), entityIdentifier, parentChildPropertyName, targetEntityIdentifier, context);
            return ChildMergeState.Merged;
        }

        /// <summary>
        /// Handles the recorded children of a group that no element of the file matched: in the
        /// difference pass and in a restore they become deletion conflicts. A child changed in the
        /// target after the replication point stays.
        /// </summary>
        protected void RemoveChildrenFromCollection(string collectionName, EntityIdentifier entityIdentifier, TContext context, ReplicationPointInformation replicationPoint)
        {
            foreach (var child in context.ImportInformation.GetUnmergedChildEntities(entityIdentifier, collectionName))
            {
                if (!IsRemoveOfChildAllowed(entityIdentifier, collectionName, child, context))
                {
                    continue;
                }

                var childImporter = (IElementImporter)context.GetImporterInstance(child.Type);
                var childEntity = EntityManager.Get(child.Type, child.Id, context);
                if (childEntity == null || (replicationPoint != null && childImporter.GetLastRevisionIdOf(childEntity, context) > replicationPoint.Id))
                {
                    continue;
                }

                if (RecordsDeletions(context))
                {
                    if (ConflictInformationHelper.GetConflictByEntityId(context, child.Id) == null)
                    {
                        context.EntitiesToMerge.Add(new ConflictInformation
                        {
                            EntityId = child.Id,
                            EntityType = child.Type,
                            Uuid = child.Uuid,
                            ConflictKind = XmiImportConflictKind.ElementRemovedInChildAndDeepCopied,
                            CheckCanDeleteInContext = true,
                            ParentIdentifier = entityIdentifier as EntityImportIdentifier,
                            ParentChildPropertyName = collectionName,
                            HierarchicalEntityId = GetHierarchicalEntityId(entityIdentifier) + EntityIdentifier.IdToString(child.Id) + ",",
                            Description = string.Empty
                        });
                    }
                }
            }
        }

        #endregion

        #region Engine

        /// <summary>
        /// Imports a top-level element (or one handed in by a caller): announces its entity
        /// elements to the progress and runs the importers' Initialize first.
        /// </summary>
        private object ImportTopElement(XElement element, EntityIdentifier parentIdentifier, string parentChildPropertyName, object entityId, TContext context)
        {
            context.EnsureImportersInitialized();
            context.ImportProgress.AddEntitiesToImport(1 + element.Descendants().Count(d => XmiElement.GetXmiAttribute(d, "type") != null));
            var parent = parentIdentifier == null ? null : ToImportIdentifier(parentIdentifier, context);
            EntityImportIdentifier target = null;
            if (entityId != null)
            {
                target = new EntityImportIdentifier(typeof(TEntity), entityId, null, null, null);
            }

            return ImportElement(new XmiElement(element), parent, parentChildPropertyName, target, context);
        }

        /// <summary>
        /// Imports one element: in the difference pass compares it, otherwise creates the entity or
        /// merges the element into the target. Returns the entity id (null when nothing was written).
        /// </summary>
        private object ImportElement(XmiElement element, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityImportIdentifier target, TContext context)
        {
            EntityIdentifier mapped;
            if (element.XmiId != null && context.XmiIdToEntityIdMapping.IsImportedInCurrentIteration(element.XmiId)
                && context.XmiIdToEntityIdMapping.TryGetValue(element.XmiId, out mapped) && mapped.Id != null)
            {
                // imported in this pass already (a stub adds nothing; a full element is merged into it)
                if (element.IsStub)
                {
                    return mapped.Id;
                }

                target = new EntityImportIdentifier(mapped.Type, mapped.Id, null, null, null);
            }

            var isPatternContext = element.Uuid != null && context.PatternContextUuids != null && context.PatternContextUuids.Any(u => SameUuid(u.ToString(), element.Uuid));
            var linksExtendedElement = isPatternContext && context.EntityToExtendIdentifier != null;
            if (isPatternContext)
            {
                context.PatternContextXmiIds.Add(element.XmiId);
            }

            if (linksExtendedElement)
            {
                // a docking pattern's context element stands for the element it extends (linked, not written)
                target = new EntityImportIdentifier(context.EntityToExtendIdentifier.Type, context.EntityToExtendIdentifier.Id, null, null, null);
            }

            var attributes = GetElementAttributes(element, context);
            var references = GetReferences(WithoutEmptyValues(element.Attributes), context);
            var hierarchicalId = GetHierarchicalEntityId(parentIdentifier);

            TEntity entity = null;
            if (target != null && target.Id != null)
            {
                entity = EntityManager.Get(target.Type, target.Id, context) as TEntity;
            }

            if (context.IsImportInCheckMode())
            {
                return entity == null
                    ? CheckNewElement(element, parentIdentifier, parentChildPropertyName, references, hierarchicalId, context)
                    : CheckExistingElement(entity, element, parentIdentifier, parentChildPropertyName, attributes, references, hierarchicalId, context);
            }

            var conflict = element.XmiId == null ? null : ConflictInformationHelper.GetConflictByXmiId(context, element.XmiId);
            var accepted = !IsChecksUpdate(context) || conflict == null || IsAccepted(conflict, context);
            var asStub = conflict != null && conflict.ImportAsStub;

            if (entity == null)
            {
                return accepted ? CreateEntity(element, parentIdentifier, parentChildPropertyName, attributes, references, hierarchicalId, asStub, context) : null;
            }

            var mode = element.IsStub || !accepted || asStub || linksExtendedElement ? ElementImportMode.Link : ElementImportMode.Overwritable;
            return MergeEntity(entity, element, parentIdentifier, parentChildPropertyName, attributes, references, hierarchicalId, mode, context);
        }

        private object CreateEntity(XmiElement element, EntityIdentifier parentIdentifier, string parentChildPropertyName, Dictionary<string, string> attributes,
            Dictionary<string, string> references, string hierarchicalId, bool asStub, TContext context)
        {
            var isStub = element.IsStub || asStub;
            var mode = isStub ? ElementImportMode.ExternalReference : ElementImportMode.New;
            var entity = CreateEntityInstance();
            ApplyIdentity(entity, element, context);
            SetIsStub(entity, isStub, context);

            var parentEntity = GetMappedOwner(element.Uuid, element.XmiId, context)
                               ?? (parentIdentifier == null || parentIdentifier.Id == null ? null : EntityManager.Get(parentIdentifier.Type, parentIdentifier.Id, context));
            if (parentEntity != null)
            {
                SetParent(entity, parentEntity, parentChildPropertyName, context);
            }

            ApplyNameMapping(attributes, element, context);
            UpdateAttributes(entity, attributes, context);

            var reader = CreateReader(element.Element);
            context.CurrentElementTargetEntityId = null;
            if (VerifyDevianceEntityIdentifierReferences(entity, null, element.XmiId, parentIdentifier, parentChildPropertyName, references, reader, mode, context))
            {
                UpdateRequiredReferences(entity, null, element.XmiId, parentIdentifier, parentChildPropertyName, references, reader, mode, context);
            }

            var requiresOwnSubtree = context.UnparkForOwnSubtree(element.XmiId, element.Element);
            if (context.HasDependentUnsavedEntity(element.XmiId))
            {
                // parked: imported again when the missing reference is imported
                ResetRequiredReferences(entity, context);
                return null;
            }

            InvokeSaveAction(entity, element, context);
            context.NHibernateSession.Save(entity);
            var id = EntityManager.GetIdentifier(entity, context);
            var identifier = CreateImportIdentifier(entity, id, element, hierarchicalId, context);
            MapXmiId(element, identifier, context);
            context.XmiIdToNewEntityMapping[element.XmiId ?? EntityIdentifier.IdToString(id)] = entity;
            context.EntityIdToSourceEntityInfoMapping[EntityIdentifier.IdToString(id)] = new XmiEntityInfo(element.XmiId, element.Uuid);
            long numericId;
            if (long.TryParse(EntityIdentifier.IdToString(id), out numericId))
            {
                context.NewEntityIds.Add(numericId);
            }

            if (parentIdentifier == null)
            {
                context.ImportedTopLevelEntities.Add(identifier);
            }

            UpdateReferences(entity, element.XmiId, references, false, context);
            ReadFileStreamReferences(entity, element, context);
            OnEntityImported(id, isStub);
            ResolveWaitingReferences(element.XmiId, context);
            if (!asStub)
            {
                ImportChildren(element, identifier, mode, context);
            }

            if (requiresOwnSubtree)
            {
                // the required references to its own subtree can be set now
                UpdateRequiredReferencesOfSavedEntity(entity, id, element, parentIdentifier, parentChildPropertyName, references, mode, context);
            }

            return id;
        }

        private object MergeEntity(TEntity entity, XmiElement element, EntityIdentifier parentIdentifier, string parentChildPropertyName, Dictionary<string, string> attributes,
            Dictionary<string, string> references, string hierarchicalId, ElementImportMode mode, TContext context)
        {
            var id = EntityManager.GetIdentifier(entity, context);
            var identifier = CreateImportIdentifier(entity, id, element, hierarchicalId, context);
            MapXmiId(element, identifier, context);
            if (parentIdentifier == null && !context.ImportedTopLevelEntities.Contains(identifier))
            {
                context.ImportedTopLevelEntities.Add(identifier);
            }

            if (mode == ElementImportMode.Overwritable)
            {
                if (parentIdentifier != null && parentIdentifier.Id != null && !string.IsNullOrEmpty(parentChildPropertyName)
                    && context.ImportInformation.HasReadChildEntities(parentIdentifier) && !context.ImportInformation.GetChildEntities(parentIdentifier, parentChildPropertyName).Contains(identifier))
                {
                    // found elsewhere in the target: it moves under the element's parent
                    SetParent(entity, EntityManager.Get(parentIdentifier.Type, parentIdentifier.Id, context), parentChildPropertyName, context);
                    context.MovedEntities.Add(identifier);
                }

                UpdateAttributes(entity, attributes, context);
                UpdateRequiredReferencesOfSavedEntity(entity, id, element, parentIdentifier, parentChildPropertyName, references, mode, context);
                UpdateReferences(entity, element.XmiId, references, true, context);
                SetIsStub(entity, false, context);
                ReadFileStreamReferences(entity, element, context);
            }

            OnEntityImported(id, element.IsStub);
            ResolveWaitingReferences(element.XmiId, context);
            var removeChildren = mode == ElementImportMode.Overwritable && RecordsDeletions(context);
            if (removeChildren || HasEntityChildElements(element, context))
            {
                ReadExistingChildren(identifier, context);
                ImportChildren(element, identifier, mode, context);
            }

            if (removeChildren)
            {
                RemoveChildren(identifier, context, context.MergeReplicationPoint);
            }

            return id;
        }

        /// <summary>
        /// Sets the required references of a saved entity; an element parked meanwhile keeps the
        /// entity's id, so that its replay merges into the entity.
        /// </summary>
        private void UpdateRequiredReferencesOfSavedEntity(TEntity entity, object id, XmiElement element, EntityIdentifier parentIdentifier, string parentChildPropertyName,
            Dictionary<string, string> references, ElementImportMode mode, TContext context)
        {
            context.CurrentElementTargetEntityId = id;
            UpdateRequiredReferences(entity, id, element.XmiId, parentIdentifier, parentChildPropertyName, references, CreateReader(element.Element), mode, context);
            context.CurrentElementTargetEntityId = null;
        }

        /// <summary>
        /// Difference pass, element without entity in the target: a conflict for the new element
        /// (Indirect when it holds child elements, so that an accepted child brings it along), then its children.
        /// </summary>
        private object CheckNewElement(XmiElement element, EntityIdentifier parentIdentifier, string parentChildPropertyName, Dictionary<string, string> references, string hierarchicalId, TContext context)
        {
            var identifier = new EntityImportIdentifier(typeof(TEntity), null, element.Uuid, element.Ouid, element.Cuid)
            {
                XmiId = element.XmiId,
                XmiIsStub = element.IsStub,
                HierarchicalEntityId = hierarchicalId + element.XmiId + ","
            };
            var hasChildren = HasEntityChildElements(element, context);
            if (ConflictInformationHelper.GetConflictByXmiId(context, element.XmiId) == null)
            {
                context.EntitiesToMerge.Add(new ConflictInformation
                {
                    EntityType = typeof(TEntity),
                    XmiId = element.XmiId,
                    Uuid = element.Uuid,
                    ConflictKind = hasChildren ? XmiImportConflictKind.Indirect : XmiImportConflictKind.NewInChild,
                    ParentIdentifier = parentIdentifier as EntityImportIdentifier,
                    ParentChildPropertyName = parentChildPropertyName,
                    HierarchicalEntityId = identifier.HierarchicalEntityId,
                    References = references,
                    Description = string.Empty
                });
            }

            OnEntityImported(null, element.IsStub);
            ImportChildren(element, identifier, ElementImportMode.New, context);
            return null;
        }

        /// <summary>
        /// Difference pass, element with an entity in the target: compares attributes, references and
        /// file stream references and records a conflict for a difference; then its children and the
        /// target's children that the file does not hold.
        /// </summary>
        private object CheckExistingElement(TEntity entity, XmiElement element, EntityIdentifier parentIdentifier, string parentChildPropertyName, Dictionary<string, string> attributes,
            Dictionary<string, string> references, string hierarchicalId, TContext context)
        {
            var id = EntityManager.GetIdentifier(entity, context);
            var identifier = CreateImportIdentifier(entity, id, element, hierarchicalId, context);
            MapXmiId(element, identifier, context);
            if (!element.IsStub)
            {
                var attributesEqual = CheckEqualityOnAttributes(entity, attributes, context);
                var referenceState = Classify(CheckEqualityOnReferences(entity, references, context));
                var fileStreamState = ComparisionState.Equal;
                foreach (var fileStreamElement in GetFileStreamReferenceElements(element, context))
                {
                    var state = Classify(PerformPreliminaryFileStreamCheck(entity, CreateReader(fileStreamElement), context));
                    if (state == ComparisionState.Undecidable && !IsFileStreamRegistered(identifier, context))
                    {
                        // nothing registered for the byte comparison: nothing to compare
                        state = ComparisionState.Equal;
                    }

                    if (state == ComparisionState.NotEqual || (state == ComparisionState.Undecidable && fileStreamState == ComparisionState.Equal))
                    {
                        fileStreamState = state;
                    }
                }

                if ((!attributesEqual || referenceState != ComparisionState.Equal || fileStreamState != ComparisionState.Equal)
                    && ConflictInformationHelper.GetConflictByXmiId(context, element.XmiId) == null)
                {
                    var modifiedOnTarget = context.MergeReplicationPoint != null && CheckForModificationsOnTarget(entity, context, context.MergeReplicationPoint);
                    var changed = !attributesEqual || referenceState == ComparisionState.NotEqual || fileStreamState == ComparisionState.NotEqual;
                    context.EntitiesToMerge.Add(new ConflictInformation
                    {
                        EntityId = id,
                        EntityType = typeof(TEntity),
                        XmiId = element.XmiId,
                        Uuid = identifier.Uuid,
                        ConflictKind = changed || referenceState == ComparisionState.Undecidable
                            ? (modifiedOnTarget ? XmiImportConflictKind.ChangedInChildAndContext : XmiImportConflictKind.ChangedInChild)
                            : XmiImportConflictKind.ChangeFileStreamDeleteInContext,
                        ParentIdentifier = parentIdentifier as EntityImportIdentifier,
                        ParentChildPropertyName = parentChildPropertyName,
                        HierarchicalEntityId = identifier.HierarchicalEntityId,
                        IsModifiedOnTarget = modifiedOnTarget,
                        LastRevisionId = GetLastRevisionId(entity, context),
                        HasAttributeConflict = !attributesEqual,
                        HasReferenceConflict = referenceState == ComparisionState.NotEqual,
                        ReEvaluateReferences = referenceState == ComparisionState.Undecidable,
                        HasFileStreamConflict = fileStreamState != ComparisionState.Equal,
                        References = references,
                        Description = string.Empty
                    });
                }
            }

            OnEntityImported(id, element.IsStub);
            ReadExistingChildren(identifier, context);
            var mode = element.IsStub ? ElementImportMode.Link : ElementImportMode.Overwritable;
            ImportChildren(element, identifier, mode, context);
            if (!element.IsStub)
            {
                RemoveChildren(identifier, context, context.MergeReplicationPoint);
            }

            return id;
        }

        private static bool IsFileStreamRegistered(EntityIdentifier identifier, TContext context)
        {
            return context.FileStreamInformation.GetFileStreams().Any(f => f.EntityIdentifier.Equals(identifier));
        }

        /// <summary>
        /// Hands every child entity element, with a reader of its own, to MergeChildElement.
        /// </summary>
        private void ImportChildren(XmiElement element, EntityImportIdentifier identifier, ElementImportMode mode, TContext context)
        {
            foreach (var child in element.Element.Elements().ToList())
            {
                if (!IsEntityChildElement(child, context))
                {
                    continue;
                }

                var childElement = new XmiElement(child);
                MergeChildElement(CreateReader(child), identifier, childElement.XmiId, childElement.Uuid, childElement.Ouid, childElement.Cuid, context, mode);
            }
        }

        private void ReadFileStreamReferences(TEntity entity, XmiElement element, TContext context)
        {
            foreach (var fileStreamElement in GetFileStreamReferenceElements(element, context))
            {
                ReadFileStreamReference(entity, CreateReader(fileStreamElement), context);
            }
        }

        private IEnumerable<XElement> GetFileStreamReferenceElements(XmiElement element, TContext context)
        {
            return element.Element.Elements().Where(c => !IsEntityChildElement(c, context)).ToList();
        }

        private bool HasEntityChildElements(XmiElement element, TContext context)
        {
            return element.Element.Elements().Any(c => IsEntityChildElement(c, context));
        }

        private bool IsEntityChildElement(XElement child, TContext context)
        {
            return XmiElement.GetXmiAttribute(child, "type") != null || IsXmiChildElement(child.Name.LocalName, context);
        }

        /// <summary>
        /// Records the target's children of a merged entity once (ReadChildEntities).
        /// </summary>
        private void ReadExistingChildren(EntityImportIdentifier identifier, TContext context)
        {
            if (context.ImportInformation.HasReadChildEntities(identifier))
            {
                return;
            }

            context.ImportInformation.SetChildEntitiesRead(identifier);
            ReadChildEntities(identifier, context);
        }

        /// <summary>
        /// Sets the optional references and replays the parked elements that waited for an xmi id.
        /// </summary>
        private static void ResolveWaitingReferences(string xmiId, TContext context)
        {
            if (xmiId == null)
            {
                return;
            }

            foreach (var missingReference in context.GetMissingReferenceAttributes(xmiId))
            {
                var importer = (IElementImporter)context.GetImporterInstance(missingReference.DependentEntity.Type);
                importer.SetMissingReference(missingReference, context);
            }

            foreach (var dependent in context.GetDependentUnsavedEntities(xmiId))
            {
                var element = new XmiElement(dependent.Element);
                var importer = GetElementImporter(element.TypeName, context);
                EntityImportIdentifier target = null;
                if (dependent.TargetEntityId != null)
                {
                    target = new EntityImportIdentifier(importer.EntityType, dependent.TargetEntityId, null, null, null);
                }

                importer.ImportElement(element, dependent.ParentIdentifier, dependent.ParentChildPropertyName, target, context);
            }
        }

        /// <summary>
        /// Sets uuid, ouid and cuid of a new entity: the file's uuid with ApplyUuid, else a new one
        /// (an ouid or cuid equal to the file's uuid follows it); a new cuid with GenerateCuid. A variant
        /// created in the project of its original gets a new uuid and the original's uuid as ouid.
        /// </summary>
        private void ApplyIdentity(TEntity entity, XmiElement element, TContext context)
        {
            if (!SupportsUniqueIdentifiers(context))
            {
                return;
            }

            var isVariantOfFileElement = context.Configuration.IsVariantInProject && context.Configuration.ImportMode == ImportMode.CreateVariant && element.Uuid != null;
            var uuid = context.Configuration.ApplyUuid && element.Uuid != null && !isVariantOfFileElement ? element.Uuid : XmlConvert.ToString(Guid.NewGuid());
            var ouid = isVariantOfFileElement ? element.Uuid : element.Ouid == null || SameUuid(element.Ouid, element.Uuid) ? uuid : element.Ouid;
            var cuid = context.Configuration.GenerateCuid
                ? XmlConvert.ToString(Guid.NewGuid())
                : (element.Cuid == null || SameUuid(element.Cuid, element.Uuid) ? uuid : element.Cuid);
            SetUuid(entity, uuid, context);
            SetOuid(entity, ouid, context);
            SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// The owner that a variant or pattern boundary element (OriginalVariantEntityToOwnerMapping,
        /// PatternBoundaryEntityToOwnerMapping by uuid or xmi id) is created under as a new entity; null
        /// for any other element.
        /// </summary>
        private static object GetMappedOwner(string uuid, string xmiId, TContext context)
        {
            return FindMapped(context.OriginalVariantEntityToOwnerMapping, uuid, xmiId)
                   ?? FindMapped(context.PatternBoundaryEntityToOwnerMapping, uuid, xmiId);
        }

        private static void ApplyNameMapping(Dictionary<string, string> attributes, XmiElement element, TContext context)
        {
            var name = FindMapped(context.VariantOriginalEntityToNameMapping, element.Uuid, element.XmiId)
                       ?? FindMapped(context.PatternBoundaryEntityToNameMapping, element.Uuid, element.XmiId);
            if (name != null)
            {
                attributes["Name"] = name;
            }
        }

        private static void InvokeSaveAction(TEntity entity, XmiElement element, TContext context)
        {
            if (context.VariantEntitySaveAction != null && FindMapped(context.OriginalVariantEntityToOwnerMapping, element.Uuid, element.XmiId) != null)
            {
                context.VariantEntitySaveAction(entity, element.Uuid);
            }

            if (context.PatternEntitySaveAction != null && FindMapped(context.PatternBoundaryEntityToOwnerMapping, element.Uuid, element.XmiId) != null)
            {
                context.PatternEntitySaveAction(entity, element.Uuid);
            }
        }

        private static TValue FindMapped<TValue>(IDictionary<string, TValue> mapping, string uuid, string xmiId) where TValue : class
        {
            if (mapping == null || mapping.Count == 0)
            {
                return null;
            }

            TValue value;
            if (uuid != null)
            {
                foreach (var key in mapping.Keys)
                {
                    if (SameUuid(key, uuid))
                    {
                        return mapping[key];
                    }
                }
            }

            return xmiId != null && mapping.TryGetValue(xmiId, out value) ? value : null;
        }

        /// <summary>
        /// The existing entity that an element is merged into by the merge mapping or (already
        /// imported) xmi id.
        /// </summary>
        private static EntityImportIdentifier FindMappedTarget(XmlReader xmlReader, IElementImporter childImporter, TContext context)
        {
            var xmiId = xmlReader.GetXmiId();
            object mergeId;
            if (xmiId != null && context.MergeXmiIdToEntityIdMapping.TryGetValue(xmiId, out mergeId))
            {
                return new EntityImportIdentifier(childImporter.EntityType, mergeId, null, null, null);
            }

            return null;
        }

        /// <summary>
        /// The recorded child with the element's uuid; else, in a variant merge, the child that is a
        /// variant of the element (its ouid is the element's uuid) or the original the element is a
        /// variant of (its uuid is the element's ouid).
        /// </summary>
        private static EntityImportIdentifier FindByUuid(IList<EntityImportIdentifier> children, string uuid, string ouid, TContext context)
        {
            if (uuid == null)
            {
                return null;
            }

            var target = children.FirstOrDefault(c => SameUuid(c.Uuid, uuid));
            if (target != null || !IsVariantMerge(context))
            {
                return target;
            }

            return children.FirstOrDefault(c => SameUuid(c.Ouid, uuid))
                   ?? (SameUuid(ouid, uuid) ? null : children.FirstOrDefault(c => SameUuid(c.Uuid, ouid)));
        }

        /// <summary>
        /// True in the modes that merge a file into an existing system (Update, UpdateOriginal, and
        /// Variant and Original with their difference passes).
        /// </summary>
        private static bool IsVariantMerge(TContext context)
        {
            var mode = context.Configuration.ImportMode;
            return mode == ImportMode.Variant || mode == ImportMode.Original || mode == ImportMode.Update || mode == ImportMode.UpdateOriginal;
        }

        private static bool SameUuid(string first, string second)
        {
            Guid firstGuid;
            Guid secondGuid;
            if (first == null || second == null)
            {
                return false;
            }

            return Guid.TryParse(first, out firstGuid) && Guid.TryParse(second, out secondGuid) ? firstGuid == secondGuid : first == second;
        }

        /// <summary>
        /// The entity of this type with the uuid, or null.
        /// </summary>
        private TEntity FindByUuid(string uuid, TContext context)
        {
            Guid guid;
            if (uuid == null || !SupportsUniqueIdentifiers(context) || !Guid.TryParse(uuid, out guid))
            {
                return null;
            }

            return FindByProperty("Uuid", guid, context);
        }

        private TEntity FindByProperty(string propertyName, object value, TContext context)
        {
            if (propertyName == null || value == null)
            {
                return null;
            }

            var mappedType = EntityManager.GetMappedType(typeof(TEntity), context);
            var metadata = context.NHibernateSession.SessionFactory.GetClassMetadata(mappedType);
            if (metadata == null || !metadata.PropertyNames.Contains(propertyName))
            {
                return null;
            }

            return context.NHibernateSession.CreateQuery($"from {mappedType.FullName} e where e.{propertyName} = :value")
                .SetParameter("value", value)
                .SetMaxResults(1)
                .List()
                .Cast<TEntity>()
                .FirstOrDefault();
        }

        /// <summary>
        /// In the update after a difference pass only the conflicts the caller accepted are written:
        /// those with OverrideTarget or ImportAsStub, and the new elements holding an accepted one.
        /// </summary>
        private static bool IsAccepted(ConflictInformation conflict, TContext context)
        {
            if (conflict.OverrideTarget || conflict.ImportAsStub)
            {
                return true;
            }

            return conflict.EntityId == null && conflict.HierarchicalEntityId != null
                   && context.EntitiesToMerge.Any(c => c != conflict && (c.OverrideTarget || c.ImportAsStub)
                                                       && c.HierarchicalEntityId != null && c.HierarchicalEntityId.StartsWith(conflict.HierarchicalEntityId, StringComparison.Ordinal));
        }

        /// <summary>
        /// True in the update that follows a difference pass (conflict resolution Checks, not the pass itself).
        /// </summary>
        private static bool IsChecksUpdate(TContext context)
        {
            return context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Checks && !context.IsImportInCheckMode();
        }

        /// <summary>
        /// True when the target's children that the file lacks become deletion conflicts (difference pass, restore).
        /// </summary>
        private static bool RecordsDeletions(TContext context)
        {
            return context.IsImportInCheckMode() || context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Insert;
        }

        private static string GetHierarchicalEntityId(EntityIdentifier identifier)
        {
            return (identifier as EntityImportIdentifier)?.HierarchicalEntityId ?? string.Empty;
        }

        private EntityImportIdentifier CreateImportIdentifier(TEntity entity, object id, XmiElement element, string hierarchicalId, TContext context)
        {
            return new EntityImportIdentifier(typeof(TEntity), id, GetUuid(entity, context), GetOuid(entity, context), GetCuid(entity, context), GetDevianceEntityIdentifier(entity, context))
            {
                XmiId = element.XmiId,
                XmiIsStub = element.IsStub,
                HierarchicalEntityId = hierarchicalId + EntityIdentifier.IdToString(id) + ","
            };
        }

        private static EntityImportIdentifier ToImportIdentifier(EntityIdentifier identifier, TContext context)
        {
            var importIdentifier = identifier as EntityImportIdentifier;
            if (importIdentifier != null)
            {
                return importIdentifier;
            }

            return new EntityImportIdentifier(identifier.Type, identifier.Id, null, null, null)
            {
                HierarchicalEntityId = EntityIdentifier.IdToString(identifier.Id) + ","
            };
        }

        private static void MapXmiId(XmiElement element, EntityIdentifier identifier, TContext context)
        {
            if (element.XmiId != null)
            {
                context.XmiIdToEntityIdMapping.Add(element.XmiId, identifier);
            }
        }

        private static TEntity CreateEntityInstance()
        {
            return (TEntity)Activator.CreateInstance(typeof(TEntity), true);
        }

        /// <summary>
        /// The attributes without empty values: an empty reference attribute stands for no reference.
        /// </summary>
        private static Dictionary<string, string> WithoutEmptyValues(Dictionary<string, string> attributes)
        {
            return attributes.Where(a => !string.IsNullOrEmpty(a.Value)).ToDictionary(a => a.Key, a => a.Value);
        }

        private Dictionary<string, string> GetElementAttributes(XmiElement element, TContext context)
        {
            var attributes = GetAttributes(element.Attributes, context);
            EnsureAttributeExists(attributes, context);
            return attributes;
        }

        private void OnEntityImported(object entityId, bool isStub)
        {
            EntityImported?.Invoke(this, new EntityImportedEventArgs(entityId, isStub));
        }

        /// <summary>
        /// The importer (engine side) of an entity type name.
        /// </summary>
        private static IElementImporter GetElementImporter(string entityTypeName, TContext context)
        {
            var importer = context.GetImporterInstanceByName(entityTypeName) as IElementImporter;
            if (importer == null)
            {
                throw new ImportException($"No importer for entity type '{entityTypeName}'.");
            }

            return importer;
        }

        /// <summary>
        /// The element a reader is positioned on, read into memory (the reader moves past it unless
        /// it is one the engine handed out).
        /// </summary>
        private static XElement ReadElement(XmlReader xmlReader)
        {
            var buffered = ImportContextBase.GetBufferedElement(xmlReader);
            if (buffered != null)
            {
                return buffered;
            }

            xmlReader.MoveToContent();
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                throw new ImportException("Entity element expected.");
            }

            return (XElement)XNode.ReadFrom(xmlReader);
        }

        /// <summary>
        /// The start tag (attributes only) of the element a reader is positioned on, without moving the reader.
        /// </summary>
        private static XElement ReadElementFrame(XmlReader xmlReader)
        {
            var buffered = ImportContextBase.GetBufferedElement(xmlReader);
            if (buffered != null)
            {
                return buffered;
            }

            var frame = new XElement(XName.Get(xmlReader.LocalName, xmlReader.NamespaceURI));
            if (xmlReader.MoveToFirstAttribute())
            {
                do
                {
                    if (xmlReader.NamespaceURI != "http://www.w3.org/2000/xmlns/")
                    {
                        frame.SetAttributeValue(XName.Get(xmlReader.LocalName, xmlReader.NamespaceURI), xmlReader.Value);
                    }
                }
                while (xmlReader.MoveToNextAttribute());

                xmlReader.MoveToElement();
            }

            return frame;
        }

        /// <summary>
        /// A reader positioned on the element, registered so that the element can be parked from it.
        /// </summary>
        private static XmlReader CreateReader(XElement element)
        {
            var reader = element.CreateReader();
            reader.MoveToContent();
            ImportContextBase.RegisterBufferedElement(reader, element);
            return reader;
        }

        /// <summary>
        /// The canonical meaning of a comparison result: Equal, NotEqual or Undecidable. The
        /// importers name these results in many ways; the names below are the ones they use for
        /// "no difference" and for "not decidable yet" (a referenced element not imported).
        /// </summary>
        private static ComparisionState Classify(ComparisionState state)
        {
            var name = state.ToString();
            if (EqualStates.Contains(name))
            {
                return ComparisionState.Equal;
            }

            return UndecidableStates.Contains(name) ? ComparisionState.Undecidable : ComparisionState.NotEqual;
        }

        private static readonly HashSet<string> EqualStates = new HashSet<string>
        {
            "Equal", "AllEqual", "AreEqual", "BothEqual", "Comparable", "CompareEqual", "Completed", "ContentEqual", "Continue", "EQUAL",
            "EntitiesAreEqual", "EntityAttributesEquals", "EntityEqual", "EqualAfterNormalization", "EqualValues", "EqualityNotChecked",
            "EquivalenceCanBeProven", "Equivalent", "ExistingEqualToImport", "FoundEqual", "FullSuccess", "Handled", "Identical", "Initial",
            "IsEqual", "LocallyEqualToXmi", "Match", "NoChanges", "NoChangesDetected", "NoDifferenceFound", "NoMismatches", "NotDetermined",
            "Ok", "Okay", "Same", "SkipEntity", "Success", "Successful", "TowardsAttributes", "True", "Unchanged", "Unmodified", "UpToDate"
        };

        private static readonly HashSet<string> UndecidableStates = new HashSet<string>
        {
            "Undecidable", "Undecided", "Undefined", "Undetermined", "Unknown", "UNKNOWN", "Indeterminate", "Indefinite", "Inconclusive",
            "Unresolved", "UnresolvedReference", "UnresolvedReferences", "Unresolvable", "NotResolved", "StillNotResolved", "NotYetAvailable",
            "NotYetImported", "NotImported", "ReferenceNotImported", "ReferenceEntityNotYetImported", "ReferenceNotFullyResolved",
            "ReferenceNotResolvedToLocal", "DependentElementHasNotBeenImported", "DependentUnsavedEntity", "DependentEntityNotFound",
            "Deferred", "Delayed", "Postponed", "NotSavedYet", "NeedsIdResolution", "OldIdNotMapped", "ChangesNotDecidable", "CantEvaluate",
            "CantBeChecked", "UnableToCompare", "NotCheckable", "NotChecked", "CannotBeCompared", "NotComparable", "NotVerifiable",
            "IncompleteInformation", "IncompleteDependencyMissing", "PreliminaryComparisonNeeded", "PerformPreliminaryCheckOnReferencedEntity",
            "NeedsRecheck", "Retry", "NotCompleteYet", "NotPreLoaded", "Incomplete", "Impossible", "Refresh", "Placeholder", "NotAvailable",
            "NotFound", "NotExisting", "NotPossible", "NotQuerieable", "DoesNotExist", "TargetNotFound", "EntityToCompareToNotFound",
            "CannotQueryEntity", "CheckNotPossible", "MergeImpossible", "Unableable", "CircularReference", "ConflictsExist", "Error",
            "ErrorOccured", "FailureFound", "FailedDependendBeforeParent", "PreservationRequired", "HasMissingMatches", "New",
            "NewEntitiesRequired", "NewEntityMissing", "NewReferencesToAdd", "NoEquivalenceCanBeProvenBecauseAMemberIsNull",
            "NotDependenciesFound", "MissingDependency", "MissingEntities", "MissingReference", "MissingReferencedElement",
            "MissingReferencedEntities", "MissingRefsToTargetEntities", "DependentChildDoesNotExist", "REQUIRED_DATA_MISSING",
            "RequiredReferencesMissing", "ReferenceBroken", "ReferenceCheckFailed", "ReferenceMissing", "ReferenceNotExisting",
            "ReferenceNotFound", "ReferenceNotValid", "ReferenceToUnknownEntity", "ReferencedEntitityMissing", "ReferencedEntityMissing",
            "SourceAndTargetReferenceNotExistent"
        };

        #endregion

        #region IElementImporter

        object IElementImporter.ImportElement(XmiElement element, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityImportIdentifier target, ImportContextBase context)
        {
            return ImportElement(element, parentIdentifier, parentChildPropertyName, target, (TContext)context);
        }

        void IElementImporter.SetMissingReference(MissingReferenceAttributeInformation missingReference, ImportContextBase context)
        {
            var entity = EntityManager.Get(missingReference.DependentEntity.Type, missingReference.DependentEntity.Id, context) as TEntity;
            if (entity == null)
            {
                return;
            }

            var references = new Dictionary<string, string> { { missingReference.DependentEntityAttributeName, missingReference.ReferencedEntityXmiId } };
            UpdateReferences(entity, missingReference.DependentEntityXmiId, references, false, (TContext)context);
        }

        long IElementImporter.GetLastRevisionIdOf(object entity, ImportContextBase context)
        {
            var typedEntity = entity as TEntity;
            return typedEntity == null ? 0 : GetLastRevisionId(typedEntity, (TContext)context);
        }

        EntityImportIdentifier IElementImporter.FindUniqueChild(EntityIdentifier parentIdentifier, XmlReader xmlReader, ImportContextBase context)
        {
            var typedContext = (TContext)context;
            var element = new XmiElement(ReadElementFrame(xmlReader));
            EntityIdentifier childIdentifier;
            if (!TryGetUniqueEntityIdentifier(parentIdentifier, GetElementAttributes(element, typedContext), typedContext, out childIdentifier) || childIdentifier == null)
            {
                return null;
            }

            return ToIdentifierWithUuids(childIdentifier.Type, childIdentifier.Id, typedContext);
        }

        EntityImportIdentifier IElementImporter.FindElsewhereInMerge(XmlReader xmlReader, EntityIdentifier parentIdentifier, ImportContextBase context)
        {
            var typedContext = (TContext)context;
            if (!IsVariantMerge(typedContext))
            {
                return null;
            }

            var uuid = xmlReader.GetXmiUuid();
            if (GetMappedOwner(uuid, xmlReader.GetXmiId(), typedContext) != null)
            {
                return null;
            }

            var entity = FindByUuid(uuid, typedContext);
            if (entity == null || !IsInContextProjectOrOrganization(entity, typedContext))
            {
                return null;
            }

            var identifier = ToIdentifierWithUuids(typeof(TEntity), EntityManager.GetIdentifier(entity, context), typedContext);
            return context.ImportInformation.IsChildEntityMerged(identifier) ? null : identifier;
        }

        /// <summary>
        /// True when the entity lies in a project or organization the import works in (one of the ids of its
        /// HierarchicalOwnerId); an entity without that hierarchy can't be placed and is not looked for elsewhere.
        /// </summary>
        private static bool IsInContextProjectOrOrganization(TEntity entity, TContext context)
        {
            var metadata = context.NHibernateSession.SessionFactory.GetClassMetadata(EntityManager.GetMappedType(typeof(TEntity), context));
            if (metadata == null || !metadata.PropertyNames.Contains("HierarchicalOwnerId"))
            {
                return false;
            }

            var hierarchicalOwnerId = metadata.GetPropertyValue(entity, "HierarchicalOwnerId") as string ?? string.Empty;
            long id;
            return hierarchicalOwnerId.Split(',').Any(part => long.TryParse(part, out id) && context.ContainsProjectOrOrganization(id));
        }

        private EntityImportIdentifier ToIdentifierWithUuids(Type type, object id, TContext context)
        {
            var entity = EntityManager.Get(type, id, context) as TEntity;
            return entity == null
                ? new EntityImportIdentifier(type, id, null, null, null)
                : new EntityImportIdentifier(type, id, GetUuid(entity, context), GetOuid(entity, context), GetCuid(entity, context), GetDevianceEntityIdentifier(entity, context));
        }

        #endregion
    }
}
