/*
 * Plugs the ContextElementConfiguration entity into the generic XMI import pipeline of
 * EntityImportBase. The entity has no importable attributes, references or file streams of its
 * own. Its attribute, reference and comparison hooks therefore do nothing, return empty sets, or
 * report completeness and equality. Its content lives in two child collections,
 * AvailableHierarchicalQueriesForStereotypes and AvailableDocumentTemplatesForStereotypes.
 * MergeChildElement routes XML elements of those names into the base merge methods,
 * ReadChildEntities records the existing children in context.ImportInformation, and RemoveChildren
 * hands both collections to the base removal logic. Identity is kept as three GUIDs converted to
 * and from XML strings, while revisions read through the NHibernate session drive modification
 * checks and deletion detection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class containing the implementations of all members of EntityImportBase needed for entity ContextElementConfiguration and its deviance entities.
    /// </summary>
    public class ContextElementConfigurationImport : EntityImportBase<ContextElementConfiguration, ImportContext>
    {
        // Methods defined by EntityImportBase.

        public override RequiredReferencesState UpdateRequiredReferences(ContextElementConfiguration entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // There are no required references.
            return RequiredReferencesState.Complete;
        }

        #region Update attributes
        /// <summary>
        /// Left empty because GetAttributeNames and GetAttributes return no names, so there is no
        /// attribute value to copy onto the entity.
        /// </summary>
        public override void UpdateAttributes(ContextElementConfiguration entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        #endregion Update attributes

        #region Update references
        /// <summary>
        /// No file stream reference is read for this entity, which matches
        /// PerformPreliminaryFileStreamCheck and CheckEqualityOnFileStreams always reporting
        /// equality.
        /// </summary>
        public override void ReadFileStreamReference(ContextElementConfiguration entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Nothing is written into the entity for any fileStreamColumnName, and the reader is not
        /// advanced here.
        /// </summary>
        public override void UpdateFileStream(ContextElementConfiguration entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// GetReferenceNames lists no references, so nothing is assigned or cleared and the
        /// removeReferences flag has no effect.
        /// </summary>
        public override void UpdateReferences(ContextElementConfiguration entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        #endregion Update references

        #region Entity merge and create
        /// <summary>
        /// Dispatches a child XML element to one of the two child collections by its local name,
        /// and returns the state produced by MergeOrCreateEntity. Elements outside the entity
        /// namespace, or with an unknown name, are answered with ReaderDidNotReadEntity.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements from any other XML namespace are not entity elements, so the caller is told
            // that no entity was read here.
            if (!String.Equals(xmlReader.NamespaceURI, context.Configuration.EntitiesNamespace))
            {
                return ChildMergeState.ReaderDidNotReadEntity;
            }

            // A child element without a type name cannot be given to an importer, so the import
            // fails with an ImportException instead of skipping the element.
            string entityType = GetEntityTypeName(xmlReader);
            if (entityType == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // Passed by ref so that MergeChildCollection can fill it in; in MergeNameStrict mode
            // that step is skipped and MergeOrCreateEntity receives null.
            EntityImportIdentifier entityImportIdentifier = null;
            switch (xmlReader.LocalName)
            {
                case "AvailableHierarchicalQueriesForStereotypes":
                    // In every mode except MergeNameStrict, MergeChildCollection first gets the
                    // xmi id, uuid, ouid and cuid so it can set entityImportIdentifier before the
                    // merge or create call.
                    if (context.Configuration.ImportMode != ImportMode.MergeNameStrict)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "AvailableHierarchicalQueriesForStereotypes", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, ref entityImportIdentifier);
                    }
                    return MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, "AvailableHierarchicalQueriesForStereotypes", entityImportIdentifier, context, parentImportMode);

                // Same two-step handling as the hierarchical query collection, only with the
                // document template collection name.
                case "AvailableDocumentTemplatesForStereotypes":
                    if (context.Configuration.ImportMode != ImportMode.MergeNameStrict)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "AvailableDocumentTemplatesForStereotypes", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, ref entityImportIdentifier);
                    }
                    return MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, "AvailableDocumentTemplatesForStereotypes", entityImportIdentifier, context, parentImportMode);

            }
            // A local name in the entity namespace that matches neither collection is not a child
            // of this entity.
            return ChildMergeState.ReaderDidNotReadEntity;
        }

        /// <summary>
        /// Sets the owner only when both the runtime parent type and the collection name fit: a
        /// Project through ProjectConfiguration, or an Organization through
        /// OrganizationConfiguration. Any other pair leaves both back references unchanged, for
        /// example a Project passed with OrganizationConfiguration.
        /// </summary>
        public override void SetParent(ContextElementConfiguration entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            
            if ((parent is Project) && parentChildPropertyName == "ProjectConfiguration")
            {
                entity.Project = (Project)parent;
            }
            else
            
            if ((parent is Organization) && parentChildPropertyName == "OrganizationConfiguration")
            {
                entity.Organization = (Organization)parent;
            }
        }

        #endregion Entity merge and create

        #region Attribute handling

        /// <summary>
        /// Declares that this entity carries the three unique identifiers served by the Set and Get
        /// pairs below.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        { 
            return true;
        }

        /// <summary>
        /// XmlConvert.ToGuid throws on a string that is not a GUID, and that exception propagates
        /// out of this setter.
        /// </summary>
        public override void SetUuid(ContextElementConfiguration entity, string uuid, ImportContext context)
        {
            entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Produces the text form that SetUuid parses, so a value read here round-trips through
        /// SetUuid unchanged.
        /// </summary>
        public override string GetUuid(ContextElementConfiguration entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Same conversion and failure behaviour as SetUuid, applied to Ouid.
        /// </summary>
        public override void SetOuid(ContextElementConfiguration entity, string ouid, ImportContext context)
        {
            entity.Ouid = System.Xml.XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ContextElementConfiguration entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Same conversion and failure behaviour as SetUuid, applied to Cuid.
        /// </summary>
        public override void SetCuid(ContextElementConfiguration entity, string cuid, ImportContext context)
        {
            entity.Cuid = System.Xml.XmlConvert.ToGuid( cuid );
        }

        public override string GetCuid(ContextElementConfiguration entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ContextElementConfiguration entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        #endregion Attribute handling

        #region XMI read member

        #region XMI child elements

        /// <summary>
        /// Recognises exactly the two collection names that MergeChildElement dispatches on, so
        /// both lists must change together. Any other name, including null, yields false because no
        /// case matches.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            bool retValue = false;
            switch (localName)
            {
                case "AvailableHierarchicalQueriesForStereotypes":
                    retValue = true;
                    break;
                case "AvailableDocumentTemplatesForStereotypes":
                    retValue = true;
                    break;
            }
            return retValue;
        }

        #endregion XMI child elements

        #endregion XMI read member

        #region Revision handling

        /// <summary>
        /// Detects a local change since the merge point. It loads the revision recorded at
        /// mergeReplicationPoint and returns true only if that revision's EntityVersion is lower
        /// than the current Version. For example, revision version 3 with entity version 5 gives
        /// true, while equal versions or a missing revision give false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ContextElementConfiguration entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            ContextElementConfigurationRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if ((revision != null) && (revision.EntityVersion < entity.Version))
            {
                return true;
            }

            return false;
        }
        #endregion Revision handling

        #region CompareEntities

        /// <summary>
        /// The entity has no attributes to compare, so attribute equality always holds.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ContextElementConfiguration entity, Dictionary<string, string> attributes, ImportContext context)
        {
            
            return true;
            
        }

        /// <summary>
        /// No references are defined, so the entity is reported equal whatever the references
        /// dictionary holds.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ContextElementConfiguration entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ContextElementConfiguration entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(ContextElementConfiguration entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }
        #endregion CompareEntities

        #region GetAttributesWithDefaultValue

        /// <summary>
        /// Returns a new empty dictionary whatever xmlAttributes contains, so callers get an empty
        /// map and never null.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();


            return attributes;
        }

        /// <summary>
        /// Like GetAttributes, this returns a fresh empty map that ignores xmlReferences.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();


            return references;
        }

        #endregion GetAttributesWithDefaultValue

        #region Projectdeletion handling

        #region ReadChildEntities

        /// <summary>
        /// Registers each existing child of both collections with context.ImportInformation,
        /// hierarchical queries first and document templates second. Each helper loads the entity
        /// again by entityIdentifier.Id.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            #region ReadAvailableHierarchicalQueriesForStereotypesChild
            ReadAvailableHierarchicalQueriesForStereotypesChild(entityIdentifier, context);
            #endregion ReadAvailableHierarchicalQueriesForStereotypesChild

            #region ReadAvailableDocumentTemplatesForStereotypesChild
            ReadAvailableDocumentTemplatesForStereotypesChild(entityIdentifier, context);
            #endregion ReadAvailableDocumentTemplatesForStereotypesChild

        }

        #region ReadAvailableHierarchicalQueriesForStereotypesChild

        /// <summary>
        /// Records every element of AvailableHierarchicalQueriesForStereotypes under that
        /// collection name. Each entry carries the child's runtime type, its identifier, and its
        /// uuid, ouid, cuid and deviance identifier, all taken from the child's own importer in
        /// context.
        /// </summary>
        private void ReadAvailableHierarchicalQueriesForStereotypesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            ContextElementConfiguration rootEntityInstance = EntityManager.Load<ContextElementConfiguration>(entityIdentifier.Id, context);

            // This predicate accepts every child, so the Where call keeps the whole collection.
            Func<AvailableHierarchicalQueryForStereotype, bool> availableHierarchicalQueryForStereotypeChildPredicateFunc = childEntityInstance =>
            {
                return true;
            };

            foreach (AvailableHierarchicalQueryForStereotype availableHierarchicalQueryForStereotypeChildInstance in rootEntityInstance.AvailableHierarchicalQueriesForStereotypes.Where(availableHierarchicalQueryForStereotypeChildPredicateFunc))            {
            context.ImportInformation.AddChildEntity(entityIdentifier, "AvailableHierarchicalQueriesForStereotypes", new EntityImportIdentifier(availableHierarchicalQueryForStereotypeChildInstance.GetType(), EntityManager.GetIdentifier(availableHierarchicalQueryForStereotypeChildInstance, context), context.AvailableHierarchicalQueryForStereotypeImportInstance.GetUuid(availableHierarchicalQueryForStereotypeChildInstance, context), context.AvailableHierarchicalQueryForStereotypeImportInstance.GetOuid(availableHierarchicalQueryForStereotypeChildInstance, context), context.AvailableHierarchicalQueryForStereotypeImportInstance.GetCuid(availableHierarchicalQueryForStereotypeChildInstance, context), context.AvailableHierarchicalQueryForStereotypeImportInstance.GetDevianceEntityIdentifier(availableHierarchicalQueryForStereotypeChildInstance, context)));
            }
        }
        #endregion ReadAvailableHierarchicalQueriesForStereotypesChild

        #region ReadAvailableDocumentTemplatesForStereotypesChild

        /// <summary>
        /// Same as the hierarchical query helper, but it walks
        /// AvailableDocumentTemplatesForStereotypes and uses the document template importer from
        /// context.
        /// </summary>
        private void ReadAvailableDocumentTemplatesForStereotypesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            ContextElementConfiguration rootEntityInstance = EntityManager.Load<ContextElementConfiguration>(entityIdentifier.Id, context);

            Func<AvailableDocumentTemplateForStereotype, bool> availableDocumentTemplateForStereotypeChildPredicateFunc = childEntityInstance =>
            {
                return true;
            };

            foreach (AvailableDocumentTemplateForStereotype availableDocumentTemplateForStereotypeChildInstance in rootEntityInstance.AvailableDocumentTemplatesForStereotypes.Where(availableDocumentTemplateForStereotypeChildPredicateFunc))            {
            context.ImportInformation.AddChildEntity(entityIdentifier, "AvailableDocumentTemplatesForStereotypes", new EntityImportIdentifier(availableDocumentTemplateForStereotypeChildInstance.GetType(), EntityManager.GetIdentifier(availableDocumentTemplateForStereotypeChildInstance, context), context.AvailableDocumentTemplateForStereotypeImportInstance.GetUuid(availableDocumentTemplateForStereotypeChildInstance, context), context.AvailableDocumentTemplateForStereotypeImportInstance.GetOuid(availableDocumentTemplateForStereotypeChildInstance, context), context.AvailableDocumentTemplateForStereotypeImportInstance.GetCuid(availableDocumentTemplateForStereotypeChildInstance, context), context.AvailableDocumentTemplateForStereotypeImportInstance.GetDevianceEntityIdentifier(availableDocumentTemplateForStereotypeChildInstance, context)));
            }
        }
        #endregion ReadAvailableDocumentTemplatesForStereotypesChild

        /// <summary>
        /// Passes both collection names, with the replication point, to
        /// RemoveChildrenFromCollection, in the same order that ReadChildEntities uses.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            #region RemoveAvailableHierarchicalQueriesForStereotypesChildren
            RemoveChildrenFromCollection("AvailableHierarchicalQueriesForStereotypes", entityIdentifier, context, replicationPoint);
            #endregion RemoveAvailableHierarchicalQueriesForStereotypesChildren

            #region RemoveAvailableDocumentTemplatesForStereotypesChildren
            RemoveChildrenFromCollection("AvailableDocumentTemplatesForStereotypes", entityIdentifier, context, replicationPoint);
            #endregion RemoveAvailableDocumentTemplatesForStereotypesChildren

        }
        #endregion ReadChildEntities

        #endregion Projectdeletion handling

        #region Get value from attribute name

        /// <summary>
        /// No attribute name converts to a value here, so value is set to null and false is
        /// returned for every input.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out Object value)
        {
            value = null;
            
            return false;
        }

        /// <summary>
        /// Uses the revision point id of the newest revision. When no revision exists it defers to
        /// the base implementation instead of returning a fixed value.
        /// </summary>
        public override long GetLastRevisionId(ContextElementConfiguration entity, ImportContext context)
        {
            ContextElementConfigurationRevision result = entity.GetLastRevision(context.NHibernateSession);
            if (result != null)
            {
                return result.ContextElementConfigurationRevisionPointId;
            }
            else
            {
                return base.GetLastRevisionId(entity, context);
            }
        }

        #endregion Get value from attribute name

        #region Initialize

        /// <summary>
        /// Deleted entities of the target project are collected up front only in merge modes other
        /// than MergeNameStrict, and only with Automatic conflict resolution. Each deleted revision
        /// is added to ImportInformation as an identifier built from the entity id and the revision
        /// point id. In any other mode nothing is recorded.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.MergeNameStrict && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Automatic)
            {
                // Handle deletions for merge import.
                foreach (ContextElementConfigurationRevision revision in ContextElementConfigurationRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Uuid, ouid and cuid are passed as empty strings, so only the type, the
                    // entity id and the revision point id identify the deletion.
                    EntityRevisionImportIdentifier deletedEntityInformation = new EntityRevisionImportIdentifier(typeof(ContextElementConfiguration), revision.ContextElementConfigurationId, string.Empty, string.Empty, string.Empty, revision.ContextElementConfigurationRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedEntityInformation);
                }
            }
        }

        #endregion Initialize

        /// <summary>
        /// Returns an empty list, which is why UpdateReferences and CheckEqualityOnReferences have
        /// nothing to process.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>
            {
            };
        }

        /// <summary>
        /// Returns an empty list, consistent with GetAttributes returning an empty map.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>
            {
            };
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {

            return new List<string>
            {
            };
        }

        /// <summary>
        /// Nothing to reset, matching UpdateRequiredReferences, which always reports Complete.
        /// </summary>
        public override void ResetRequiredReferences(ContextElementConfiguration entity, ImportContext context)
        {
        }

        /// <summary>
        /// Adds no entity-specific defaults and leaves the attribute check entirely to the base
        /// class.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
           base.EnsureAttributeExists(attributes, context);
        }

        #region Deviance handling

        /// <summary>
        /// Finds an existing child by deviance identifier, and only for
        /// AvailableHierarchicalQueriesForStereotypes. It reads the deviance id from the current
        /// element and returns the first entry in childCollection with the same
        /// DevianceEntityIdentifier. A null reader or collection, any other collection name, a
        /// blank id or no match all give null.
        /// </summary>
        public override EntityImportIdentifier MergeByDevianceEntityIdentifier(ImportContextBase context, EntityIdentifier parentIdentifier, XmlReader xmlReader, String collectionName, String childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
        {
            if (xmlReader == null || childCollection == null)
            {
                return null;
            }

            EntityImportIdentifier entityImportIdentifier = null;           
            switch (collectionName)
            { 
                case "AvailableHierarchicalQueriesForStereotypes":
                {
                    string xmiValue = xmlReader.GetAvailableHierarchicalQueryForStereotypeDevianceId(context);
                    // Blank ids are skipped; otherwise they could match children whose deviance
                    // identifier is equally empty.
                    if (string.IsNullOrWhiteSpace(xmiValue) == false)
                    {
                        // If several children share the id, the first one in collection order
                        // wins.
                        entityImportIdentifier = childCollection.FirstOrDefault(ie => ie.DevianceEntityIdentifier == xmiValue);
                    }
                    break;
                }
            }

            return entityImportIdentifier;
        }

        #endregion Deviance handling

    }
}
