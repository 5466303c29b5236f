/*
 * Imports IEnumPropertyType entities from an XMI stream. Attribute, reference, identifier, file
 * stream and equality work is passed to the IPropertyType importer held on the context, and this
 * class adds handling for the "Values" child collection. For child merging, the XMI child check
 * and reading or removing children, that importer is asked first and "Values" is handled next to
 * it. Revision lookups go through the context's NHibernate session. ImportInformation on the
 * context is the shared state: it collects child and deleted entity identifiers that later merge
 * steps use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Every override is bound to ImportContext, whose IPropertyTypeImportInstance and
    /// IEnumPropertyTypeValueImportInstance supply the behaviour this class builds on.
    /// </summary>
    public class IEnumPropertyTypeImport : EntityImportBase<IEnumPropertyType, ImportContext>
    {
        

        /// <summary>
        /// Only an Error from the IPropertyType importer is passed on. Every other state it returns
        /// is reported as Ok, because no references specific to this type are checked here.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IEnumPropertyType entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (context.IPropertyTypeImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Error)
            {
                return RequiredReferencesState.Error;
            }
    
            return RequiredReferencesState.Ok;
        }
        
        public override void UpdateAttributes(IEnumPropertyType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IPropertyTypeImportInstance.UpdateAttributes(entity, attributes, context);
        }
        
        public override void ReadFileStreamReference(IEnumPropertyType entity, XmlReader reader, ImportContext context)
        {
            context.IPropertyTypeImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IEnumPropertyType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IPropertyTypeImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }        
        
        public override void UpdateReferences(IEnumPropertyType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IPropertyTypeImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// The IPropertyType importer gets the first chance at the element, and its Handled or
        /// Error result is returned unchanged. Only its NotHandled result falls through to the
        /// "Values" handling below.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var childMergeState = context.IPropertyTypeImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (childMergeState == ChildMergeState.Handled || childMergeState == ChildMergeState.Error)
            {
                return childMergeState;
            }

            // Elements outside the configured entities namespace are left to other handlers.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotHandled;
            }

            string entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                // Every child element in the entities namespace must carry a type name, so a
                // missing one aborts the import rather than being skipped.
                throw new ImportException("Child entity must provide a type name.");
            }

            EntityImportIdentifier childIdentifier = null;
            if (xmlReader.LocalName == "Values")
            {
                // In RoundtripCreate mode there is no lookup of an existing child. childIdentifier
                // then stays null when MergeOrCreateEntity is called.
                if (context.Configuration.ImportMode != ImportMode.RoundtripCreate)
                {
                    // Passed by ref so the collection lookup can set the identifier of a matching
                    // existing child before the merge-or-create step uses it.
                    MergeChildCollection(xmlReader, entityIdentifier, "Values", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childIdentifier);
                }
                return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "Values", childIdentifier, context, parentImportMode);
            }

            return ChildMergeState.NotHandled;
        }

        public override void SetParent(IEnumPropertyType entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IPropertyTypeImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
             return context.IPropertyTypeImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IEnumPropertyType entity, string uuid, ImportContext context)
        {
             context.IPropertyTypeImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IEnumPropertyType entity, ImportContext context)
        {
            return context.IPropertyTypeImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IEnumPropertyType entity, string ouid, ImportContext context)
        {
             context.IPropertyTypeImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IEnumPropertyType entity, ImportContext context)
        {
            return context.IPropertyTypeImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IEnumPropertyType entity, string cuid, ImportContext context)
        {
             context.IPropertyTypeImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IEnumPropertyType entity, ImportContext context)
        {
            return context.IPropertyTypeImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IEnumPropertyType entity, bool value, ImportContext context)
        {
            context.IPropertyTypeImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Handle xmi child element
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IPropertyTypeImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            bool isXmiChildElement = false;

            if (localName == "Values"){ isXmiChildElement = true; }

            return isXmiChildElement;
        }

        public override bool CheckForModificationsOnTarget(IEnumPropertyType entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision recorded for this entity at the merge replication point.
            var entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id );
            if (entityRevision != null)
            {
                // A revision older than the current entity version means the target changed after
                // that point. For example, a revision at version 3 against an entity at version 5
                // returns true. With no revision for that point, the result is false.
                if (entityRevision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Equality on attributes rests entirely on the IPropertyType importer, since this type
        /// adds no attributes of its own.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IEnumPropertyType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            if (!context.IPropertyTypeImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(IEnumPropertyType entity, Dictionary<string, string> references, ImportContext context)
        {
            // Any state other than NoDifferenceFound is returned as is, so the result always
            // equals the IPropertyType importer's result.
            var comparisionState = context.IPropertyTypeImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (comparisionState != ComparisionState.NoDifferenceFound)
            {
                return comparisionState;
            }
            return ComparisionState.NoDifferenceFound;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(IEnumPropertyType entity, XmlReader reader, ImportContext context)
        {
            // As with reference equality, the IPropertyType importer's state is returned unchanged
            // in every case.
            var comparisionState = context.IPropertyTypeImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (comparisionState != ComparisionState.NoDifferenceFound)
            {
                return comparisionState;
            }
            return ComparisionState.NoDifferenceFound;
        }

        public override bool CheckEqualityOnFileStreams(IEnumPropertyType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
       {
            if (!context.IPropertyTypeImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            return true;
       }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Copies the inherited attributes into a new dictionary, so the caller gets its own
            // instance. Add cannot hit a duplicate key here, because the source is already a
            // dictionary.
            var attributes = new Dictionary<string, string>();
            var baseAttributes = context.IPropertyTypeImportInstance.GetAttributes(xmlAttributes, context);

            foreach (var attribute in baseAttributes){ 
                attributes.Add(attribute.Key, attribute.Value);
            }
            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Same copy pattern as GetAttributes, applied to references.
            var references = new Dictionary<string, string>();
            var baseReferences = context.IPropertyTypeImportInstance.GetReferences(xmlReferences, context);

            foreach (var reference in baseReferences){ 
                references.Add(reference.Key, reference.Value);
            }
            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Inherited children are registered before the "Values" children.
            context.IPropertyTypeImportInstance.ReadChildEntities(entityIdentifier, context);
            ReadValuesChild(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // "Values" children are removed before the inherited ones, the reverse of the order
            // used in ReadChildEntities.
            RemoveChildrenFromCollection("Values", entityIdentifier, context, replicationPoint);
            context.IPropertyTypeImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out Object value) 
        {
            // An out parameter must be assigned before any return. The call below overwrites it in
            // every case.
            value = null;
            if(context.IPropertyTypeImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }

        public override long GetLastRevisionId(IEnumPropertyType entity, ImportContext context)
        {
            // Uses the revision point id of the entity's latest revision. Without any revision,
            // the id comes from the base class.
            var entityRevision = entity.GetLastRevision(context.NHibernateSession);
            if (entityRevision != null)
            {
                return entityRevision.IEnumPropertyTypeRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are gathered only when merging into existing data and when
            // conflicts are not settled by taking the source.
            if (context.Configuration.ImportMode != ImportMode.RoundtripCreate && context.Configuration.ConflictResolutionMode != ConflictResolutionMode.UseSource)
            {
                foreach (var deletedRevision in IEnumPropertyTypeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Each deleted revision for the target project is registered by its entity id
                    // and revision point id. Uuid, ouid and cuid are given as empty strings
                    // because the revision record does not supply them here.
                    EntityRevisionImportIdentifier revisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(IEnumPropertyType), deletedRevision.IEnumPropertyTypeId, string.Empty, string.Empty, string.Empty, deletedRevision.IEnumPropertyTypeRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(revisionImportIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Iterator method, so the IPropertyType importer is queried only when the caller
            // enumerates the result, and again on each enumeration.
            foreach(var name in context.IPropertyTypeImportInstance.GetReferenceNames(context))
            {
                yield return name;
            }
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Deferred in the same way as GetReferenceNames.
            foreach(var name in context.IPropertyTypeImportInstance.GetAttributeNames(context))
            {
                yield return name;
            }
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Passes through only the IPropertyType importer's single-child collection names;
            // "Values" is not added here.
            foreach(var name in context.IPropertyTypeImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return name;
            }
        }

        public override void ResetRequiredReferences(IEnumPropertyType entity, ImportContext context)
        {
            context.IPropertyTypeImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Calls the base class implementation directly, not the IPropertyType importer used by
            // most other members.
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Reads child entities of values.
        /// </summary>
        private void ReadValuesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var entity = EntityManager.Load<IEnumPropertyType>(entityIdentifier.Id, context); 
            foreach (var childEntity in entity.Values.Where(childEntityInstance => true))
            {
                    context.ImportInformation.AddChildEntity(entityIdentifier, "Values", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.IEnumPropertyTypeValueImportInstance.GetUuid(childEntity, context), context.IEnumPropertyTypeValueImportInstance.GetOuid(childEntity, context), context.IEnumPropertyTypeValueImportInstance.GetCuid(childEntity, context), context.IEnumPropertyTypeValueImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
            }
        }
        /// <summary>
        /// Returns true for every property or collection name, so extended merge is always offered
        /// for this type.
        /// </summary>
        public override bool CanExecuteExtendedMerge(string propertyOrCollectionName)
        {
            return true;
        }

        /// <summary>
        /// Matches an incoming "Values" child to an existing child by deviance identifier. The
        /// deviance id is read from the XML reader and compared by exact string equality, and the
        /// first matching element of childCollection is returned. For example, if the reader yields
        /// "d1" and two children carry "d1", the earlier one in the enumeration wins.
        /// </summary>
        public override EntityImportIdentifier MergeByDevianceEntityIdentifier(
            ImportContextBase context,
            EntityIdentifier parentIdentifier, 
            XmlReader xmlReader, 
            string collectionName, 
            string childEntityType, 
            IEnumerable<EntityImportIdentifier> childCollection)
        {
            EntityImportIdentifier deviantEntityImportIdentifier = null;
            // A blank child type or a missing collection gives null before the reader is touched.
            if (string.IsNullOrWhiteSpace(childEntityType) || childCollection == null)
            {
                return null;
            }

            if (collectionName == "Values")
            {
                var xmiDevianceId = xmlReader.GetEnumPropertyTypeValueDevianceId();
                    
                // An empty deviance id leaves the result null rather than matching children whose
                // identifier is also empty.
                if(!string.IsNullOrEmpty(xmiDevianceId))
                {
                    deviantEntityImportIdentifier = childCollection.FirstOrDefault(ie => ie.DevianceEntityIdentifier == xmiDevianceId);
                }
            }            
            else
            {
                // Only the "Values" collection supports this matching; any other collection name
                // yields null.
                return null;
            }
            return deviantEntityImportIdentifier;
        }

        protected override bool IsRemoveOfChildAllowed(EntityIdentifier entityIdentifier, string collection,
            EntityImportIdentifier childEntityImportIdentifier, ImportContext context)
        {
            // Removing "Values" children is refused while the configuration is a merge or restore
            // of a project or organization. Removal is allowed in every other mode.
            if (collection == "Values")
            {
                return !context.Configuration.IsMergeOrRestoreProjectOrOrganization();
            }
            else
            {
                // Collections other than "Values" place no limit on removal here.
                return true;
            }
        }
    }
}
