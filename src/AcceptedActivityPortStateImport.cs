using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// This import modules imports entities of type AcceptedActivityPortState
    /// </summary>
    public class AcceptedActivityPortStateImport : EntityImportBase<AcceptedActivityPortState, ImportContext>
    {
        /// <summary>
        /// Adds single or multi valued references to the new objects.
        /// First map the references to new objects using the LocalId 
        ///</summary>
        public override RequiredReferencesState UpdateRequiredReferences(AcceptedActivityPortState entity, object entityId, string oldId,
            EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references,
            System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            IStateElement stateElement = null;
            if (references.ContainsKey("StateElement"))
            {
                var stateElementId = references["StateElement"];
                // When the reference fails validation, the method reports ValidWithRelation and
                // returns without assigning StateElement, so the entity keeps whatever value it
                // already had.
                if (!CheckReferenceIsValid(entity, entityId, oldId, stateElementId, parentEntity, references, context)) return RequiredReferencesState.ValidWithRelation;
                // The id in the file belongs to the source database. It has to be translated to
                // the entity already imported on the target before it can be assigned.
                stateElement = context.IStateElementImportInstance.QueryNewEntityForOldId(stateElementId, context);
                if (stateElement == null)
                {
                    // The referenced StateElement has not been saved yet. This entity is queued as
                    // dependent on it so that the relation can be completed once the StateElement
                    // exists, and ValidWithoutRelation leaves StateElement untouched for now.
                    context.AddDependentUnsavedEntity(stateElementId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.ValidWithoutRelation;
                }
                else
                    context.RemoveDependentUnsavedEntityIfExists(stateElementId, oldId, parentEntity, xmlReader);
            }
            // This line is reached with null when the file has no StateElement reference, so an
            // absent reference clears the relation.
            entity.StateElement = stateElement;
            return RequiredReferencesState.ValidWithRelation;
        }

        /// <summary>
        /// Update attributes. 
        /// First update all own attributes and relations, then update child entities (which are updated by their own import module).
        /// This avoids ordering of the import collections.
        ///</summary>
        public override void UpdateAttributes(AcceptedActivityPortState entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        /// <summary>
        /// Reads a file stream reference and reads the filename information
        ///</summary>
        public override void ReadFileStreamReference(AcceptedActivityPortState entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates a single file stream or a connented file stream using the given reader.
        /// The data will be updated directly in the database using streams.
        ///</summary>
        public override void UpdateFileStream(AcceptedActivityPortState entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Adds all update references (see UpdateRequiredReferences) which had not been valid (including no value in the import file).
        /// If deleteReferences is true, also mappings which had no reference in the import file should be reset (this is no case for replication).
        ///</summary>
        public override void UpdateReferences(AcceptedActivityPortState entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Try to create a child element (e.g. during the merge phase)
        ///</summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier,
            string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements from other namespaces are left for other handlers. No child types are
            // handled here, so every element in the entities namespace is also NotHandled once its
            // type name has been checked.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NotHandled;
            var childType = GetEntityTypeName(xmlReader);

            // A missing type name is a malformed file, so it throws rather than being skipped.
            if (childType == null)
                throw new ImportException("Child entity must provide a type name.");

            
            switch (xmlReader.LocalName)
            {
                
                default:
                    break;
            }
            return ChildMergeState.NotHandled;
        }

        /// <summary>
        /// Sets the parent
        ///</summary>
        public override void SetParent(AcceptedActivityPortState entity, object parent, string parentChildPropertyName, ImportContext context)
        {

            // The parent is assigned only when it is an ActivityPort reached through the
            // AcceptedActivityPortStates collection. Any other parent or property name is ignored
            // silently.
            if (parent is ActivityPort && parentChildPropertyName == "AcceptedActivityPortStates")
            {
                entity.ActivityPort = (ActivityPort)parent;
                return;
            }
        }

        /// <summary>
        /// Gets whether the entity supports unique identifiers which need to be kept consistent across databases (e.g. Uuid, Ouid, Cuid)
        ///</summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Sets the Uuid (Unique identifier)
        ///</summary>
        public override void SetUuid(AcceptedActivityPortState entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException on a string that is not a valid Guid,
            // which aborts the import of this entity. The same applies to SetOuid and SetCuid.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the Uuid
        ///</summary>
        public override string GetUuid(AcceptedActivityPortState entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        /// <summary>
        /// Sets the Ouid (Owner unique identifier)
        ///</summary>
        public override void SetOuid(AcceptedActivityPortState entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the Ouid
        ///</summary>
        public override string GetOuid(AcceptedActivityPortState entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the Cuid (Custom unique identifier)
        ///</summary>
        public override void SetCuid(AcceptedActivityPortState entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the Cuid
        ///</summary>
        public override string GetCuid(AcceptedActivityPortState entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
        /// <summary>
        /// Updates the Stub-value of the entity.
        ///</summary>
        public override void SetIsStub(AcceptedActivityPortState entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// Returns whether this entity is an xml child. 
        ///</summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }


        /// <summary>
        /// Checks whether the target database has modifications the source does not have
        ///</summary>
        public override bool CheckForModificationsOnTarget(AcceptedActivityPortState entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // A target-side change means the entity's current Version is newer than the version
            // recorded at the merge replication point. When there is no revision at that point, it
            // counts as unmodified. For example, a recorded EntityVersion of 3 and a current
            // Version of 5 gives true.
            var foundRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            return foundRevision != null && foundRevision.EntityVersion < entity.Version;
        }

        /// <summary>
        /// Checks whether the attributes are equal between the entities in both databases
        ///</summary>
        public override bool CheckEqualityOnAttributes(AcceptedActivityPortState entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The entity has no value attributes, so attribute comparison always succeeds and only
            // references can cause a difference.
            return true;
        }

        /// <summary>
        /// Checks whether relations are equal between the entities in both databases.
        /// The relations need to be mapped first using the reference dictionaries(with the corresponding *Id property)
        ///</summary>
        public override ComparisionState CheckEqualityOnReferences(AcceptedActivityPortState entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("StateElement"))
            {
                // The file names a StateElement but the target has none, so they differ.
                if (entity.StateElement == null)
                    return ComparisionState.NotEqual;
                var oldStateElementId = references["StateElement"];
                // A null id in the file skips the comparison and is treated as equal.
                if (oldStateElementId != null)
                {
                    var propertyValue = context.IStateElementImportInstance.QueryNewEntityForOldId(oldStateElementId, context);
                    // NotPreLoaded means the referenced StateElement has not been imported yet, so
                    // equality cannot be decided. That is different from NotEqual.
                    if (propertyValue == null)
                        return ComparisionState.NotPreLoaded;
                    if (entity.StateElement.Id != propertyValue.Id)
                        return ComparisionState.NotEqual;
                }
            }
            else if (entity.StateElement != null)
                return ComparisionState.NotEqual;
            return ComparisionState.Equal;
        }


        /// <summary>
        /// Performs a check if all file streams are equal without reading them via NHibernate and byte arrays
        /// by quering an mssql checksum
        ///</summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(AcceptedActivityPortState entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Compares the two file streams. Returns true only when they are equal.
        ///</summary>
        public override bool CheckEqualityOnFileStreams(AcceptedActivityPortState entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Maps the XML attributes to a new dictionary.
        ///</summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Maps the XML references to a new dictionary.
        ///</summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> mappedResults = new Dictionary<string, string>();
            // StateElement is the only reference that passes through. Any other reference names in
            // the file are dropped here.
            if (xmlReferences.ContainsKey("StateElement"))
                mappedResults.Add("StateElement", xmlReferences["StateElement"]);
            return mappedResults;
        }

        /// <summary>
        /// Read all child entities of the given entity
        ///</summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {

        }

        /// <summary>
        /// Removes all children of the given entity.  
        /// Used for example by the species import since for all species, all child entities are re-created (so for merge purposes, these are deleted in advance.)
        /// Ignore children which are mergeable and have the IsActive property true, otherwise they should also be deleted.
        ///</summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            
        }
        /// <summary>
        /// Attempts to get a value from the database instead of from the file. Needed for IElements which use Ouid for loading, but can refer to either data or findings. 
        /// Returns false if no value can be found with the given name with them given attribute value
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Gets the LastRevisionId. Overriden to get the real entity revisionId for AcceptedActivityPortState.
        /// </summary>
        public override long GetLastRevisionId(AcceptedActivityPortState entity, ImportContext context)
        {
            var revisionEntity = entity.GetLastRevision(context.NHibernateSession);
            if(revisionEntity != null)
                return revisionEntity.AcceptedActivityPortStateRevisionPointId;
            // Falls back to the base behaviour when the entity has no revision of its own.
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes the context
        ///</summary>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only when existing data is merged and conflicts are
            // errors. This lets a deletion on the target be detected if the file still carries the
            // entity.
            if(context.Configuration.ImportMode != ImportMode.NewEntities && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ConflictsAreErrors)
            {
                foreach(var entity in AcceptedActivityPortStateRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Deleted entities carry only their id and revision point. The Uuid, Ouid and
                    // Cuid slots are passed as empty strings.
                    EntityRevisionImportIdentifier id = new EntityRevisionImportIdentifier(typeof(AcceptedActivityPortState), entity.AcceptedActivityPortStateId, string.Empty, string.Empty, string.Empty, entity.AcceptedActivityPortStateRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(id);
                }
            }
        }
        /// List all valid reference names for this entity
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "StateElement";
        }
        /// List all valid attribute names for this entity
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Returns all single child collections names.  
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Resets all required references in this entity. Call this between entitites to avoid that references of entities are also taks for other entity types.
        ///</summary>
        public override void ResetRequiredReferences(AcceptedActivityPortState entity, ImportContext context)
        {
            // This clears the relation so that a reference left over from an earlier pass is not
            // kept if UpdateRequiredReferences does not set it again.
            entity.StateElement = null;
        }

        /// <summary>
        /// Ensures that all required attributes exists. If not they should not be imported at all.
        ///</summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
