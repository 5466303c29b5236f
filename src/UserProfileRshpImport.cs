namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using NHibernate;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Importer for UserProfileRshp elements. It adds no attributes, references or children of its
    /// own, so nearly every member forwards to the shared IDependsRelationship importer held on the
    /// context, and only revisions and deleted entities are handled here.
    /// </summary>
    public class UserProfileRshpImport : EntityImportBase<UserProfileRshp, ImportContext>
    {
        /// <summary>
        /// Updates the required references of a Entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="entityId">The database id of the entity, if one is already assigned or null.</param>
        /// <param name="oldId">The old xmi id of the entity.</param>
        /// <param name="parentEntity">The identifier of the entity's parent.</param>
        /// <param name="parentChildPropertyName">The name of the parents property referencing this entity.</param>
        /// <param name="references">The dictionary of given references on that element (contains xmi-ids).</param>
        /// <param name="xmlReader">An XmlReader object to receive information about missing properties and references
        ///  in the xmi file</param>
        /// <param name="elementImportMode">Determine whether the imported element is a transient, stub or master affected element.
        /// Can be used to decide which element to keep when resolving conflicts.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True indicating that all required references were found and no required references are missing or false if
        /// not all required references are found in the model.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(UserProfileRshp entity, object entityId, string oldId, EntityIdentifier parentEntity,
            string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Only NotFound from the shared handler is passed on. Any other state it returns is
            // reported as Found, since this type adds no required references of its own to check.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.NotFound)
                return RequiredReferencesState.NotFound;

            // Reached only when the shared handler did not report NotFound.
            return RequiredReferencesState.Found;
        }

        /// <summary>
        /// Updates the attributes of a Entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="attributes">The dictionary of given attributes (contains attribute names and values).</param>
        /// <param name="context">The import context.</param>
        public override void UpdateAttributes(UserProfileRshp entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // No attributes are read here beyond what the shared relationship handler reads.
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
        }

        /// <summary>
        /// Reads the filestream id of a collumn.
        /// </summary>
        /// <param name="entity">The entity to read the filestream id of.</param>
        /// <param name="reader">The current xml node to read from.</param>
        /// <param name="context">The import context.</param>
        public override void ReadFileStreamReference(UserProfileRshp entity, XmlReader reader, ImportContext context)
        {
            // File stream columns are handled entirely by the shared relationship handler.
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Updates a single filestream of a Entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="fileStreamColumnName">The name of the collumn, the filestream is assigned to.</param>
        /// <param name="reader">The current xml node to import from.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateFileStream(UserProfileRshp entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Removes or updates a reference on a Entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="oldId">The old id of the entity.</param>
        /// <param name="references">The dictionary of given references on that element (contains xmi-ids).</param>
        /// <param name="removeReferences">True indicating that a reference should be removed, false if a reference should be updated.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateReferences(UserProfileRshp entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // The removeReferences flag is passed through unchanged, so removing and updating
            // follow the shared handler's rules.
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }


        /// <summary>
        /// Updates or adds a single child element.
        /// </summary>
        /// <param name="xmlReader">The xml reader currently on the last child xml element of this entity a child entity might be read from.</param>
        /// <param name="entityIdentifier">The identifier of the entity to update.</param>
        /// <param name="xmiId">The xmi id of the child element.</param>
        /// <param name="uuid">The uuid of the child entity.</param>
        /// <param name="ouid">The team uuid of the child entity.</param>
        /// <param name="cuid">The child entity's client uuid</param>
        /// <param name="context">The importcontext.</param>
        /// <returns>ChildMergeState.NotMerged, if the childelement was not read at all.
        /// ChildMergeState.Merged, if the childelement was read.</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The shared handler gets the first chance at the child. Any state other than
            // NotFound is final and returned without further checks.
            ChildMergeState state = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            // NotFound means the shared handler did not consume the element, so the reader is
            // still on it for the checks below.
            if (state != ChildMergeState.NotFound)
                return state;

            // Elements from a foreign namespace are left to other handlers rather than treated as
            // errors.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NotMerged;

            // A child in the entities namespace without a type name throws just below, even though
            // this type then merges nothing itself.
            string typeName = GetEntityTypeName(xmlReader);

            // All child entities need to provide their type name to find out if they're allowed
            // to be a child of this certain type of xmi object
            if (typeName == null)
                throw new ImportException("Child entity must provide a type name.");
            // The element name is read but no child kinds of this type are matched against it, so
            // every child not taken by the shared handler ends up as NotMerged.


            // This type declares no children of its own, so an unconsumed child is reported back
            // to the caller as not merged.
            return ChildMergeState.NotMerged;
        }


        /// <summary>
        /// Sets the parent of the entity and checks if the parent fulfills the entity's requirements. Adds to
        /// the parent as well.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="parent">The parent to set.</param>
        /// <param name="parentChildPropertyName">The name of the property linking the child.</param>
        /// <param name="context">The import context.</param>
        public override void SetParent(UserProfileRshp entity, Object parent, string parentChildPropertyName, ImportContext context)
        {
            // Parent validation and adding the entity to the parent's collection are both left to
            // the shared relationship handler.
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Determines whether the entity supports unique identifiers.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>True if the entity supports unique identifiers and false otherwise.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Whether uuids are supported follows the shared relationship handler, so the uuid,
            // ouid and cuid accessors below all use its storage.
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the uuid of the entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="uuid">The uuid to set.</param>
        /// <param name="context">The import context.</param>
        public override void SetUuid(UserProfileRshp entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to get the uuid from.</param>
        /// <param name="context">The import context.</param>
        public override string GetUuid(UserProfileRshp entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the Team uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="ouid">The ouid to add.</param>
        /// <param name="context">The import context.</param>
        public override void SetOuid(UserProfileRshp entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the Team uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to get the uuid from.</param>
        /// <param name="context">The import context.</param>
        public override string GetOuid(UserProfileRshp entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the client uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to set the uuid on.</param>
        /// <param name="cuid">The cuid to add.</param>
        /// <param name="context">The import context.</param>
        public override void SetCuid(UserProfileRshp entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the client uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to get the uuid from.</param>
        /// <param name="context">The import context.</param>
        public override string GetCuid(UserProfileRshp entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets a value indicating whether the entity is a stub.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="value">The value to set the isStub property to.</param>
        /// <param name="context">The import context.</param>
        public override void SetIsStub(UserProfileRshp entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// A name counts as an XMI child element only if the shared relationship handler recognises
        /// it. This type adds no names of its own.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
                return true;
            return false;
        }

        /// <summary>
        /// Checks whether the target model was modified since the required revision before merging.
        /// </summary>
        /// <param name="entity">The entity to check for modifications.</param>
        /// <param name="context">The import context.</param>
        /// <param name="mergeReplicationPoint">The replication point the merge is currently performed to.</param>
        /// <returns>True if there were modifications and false if there were not.</returns>
        public override bool CheckForModificationsOnTarget(UserProfileRshp entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision recorded for this entity at the merge's replication point. If
            // there is none, the target counts as unmodified.
            var sameRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // A version at that point lower than the current one means the entity changed after
            // the replication point. For example, a revision at version 3 against a current
            // version 5 reports a modification.
            if (sameRevision != null && (sameRevision.EntityVersion < entity.Version))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks whether two entities are equal based on their attribute values.
        /// </summary>
        /// <param name="entity">The entity to compare with the xml element.</param>
        /// <param name="attributes">The attributes of the xml element.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True if the entity and the xml element are equal and false if not.</returns>
        public override bool CheckEqualityOnAttributes(UserProfileRshp entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Equality rests only on the shared attributes, because this type has no attributes of
            // its own.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;
            return true;
        }

        /// <summary>
        /// Checks whether two entities are equal based on their reference values.
        /// </summary>
        /// <param name="entity">The entity to compare with the xml element.</param>
        /// <param name="references">The references of the xml element.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True if the entity and the xml element are equal and false if not.</returns>
        public override ComparisionState CheckEqualityOnReferences(UserProfileRshp entity, Dictionary<string, string> references, ImportContext context)
        {
            // Any non-Equal result, such as a difference or an unknown state, is passed on as it
            // is.
            ComparisionState state = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (state != ComparisionState.Equal)
                return state;


            // Reached only when the shared references compare equal. No further references exist
            // to check.
            return ComparisionState.Equal;
        }


        /// <summary>
        /// Performs a preliminary image check at the entity.
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        /// <param name="reader">The xml reader currently at the entity's element that should be checked.</param>
        /// <param name="context">The import context.</param>
        /// <returns>Comparison.NoImage if the entity is null,
        /// Comparison.HasImage if the xml element supports files and the xml element contains a file
        /// stream,
        /// Comparison.DontKnow if the xml element does not support files.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(UserProfileRshp entity, XmlReader reader, ImportContext context)
        {
            // The preliminary state of the shared handler decides the result. Only Equal falls
            // through, and it is returned unchanged.
            ComparisionState state = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (state != ComparisionState.Equal)
                return state;


            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks whether the file streams of an entity and a xml file stream are equal.
        /// </summary>
        /// <param name="entity">The entity to check for equality.</param>
        /// <param name="fileStreamColumnName">The name of the column the filestream is stored in on entity.</param>
        /// <param name="reader">The xml reader documenting the entity.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True if the two file streams are equal and false if not.</returns>
        public override Boolean CheckEqualityOnFileStreams(UserProfileRshp entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // Only the shared handler's file stream comparison is used.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;
            return true;
        }

        /// <summary>
        /// Returns the attributes of an entity handling any custom transformation needed.
        /// </summary>
        /// <param name="xmlAttributes">The xml attributes to read from.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A dictionary containing the attribute names as key and the attribute values as dictionary values.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Copied into a new dictionary so the caller owns a separate instance from whatever
            // the shared handler returns. A duplicate key would throw from Add.
            Dictionary<string, string> result = new Dictionary<string, string>();
            var baseAttributes = context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context);
            foreach (var item in baseAttributes)
            {
                result.Add(item.Key, item.Value);
            }


            return result;
        }

        /// <summary>
        /// Returns the references of an entity handling any custom transformation needed.
        /// </summary>
        /// <param name="xmlReferences">The xml references to read from.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A dictionary containing the reference names as key and the reference values as dictionary values.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Copied the same way as the attributes. A key repeated by the shared handler would
            // throw from Add.
            Dictionary<string, string> result = new Dictionary<string, string>();
            var baseReferences = context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context);
            foreach (var item in baseReferences)
            {
                result.Add(item.Key, item.Value);
            }


            return result;
        }


        /// <summary>
        /// Ensures that the required child entites are read.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier of the parent.</param>
        /// <param name="context">The import context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // No child entities beyond those the shared handler requires are read.
            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Removes all affected children. Called if replace mode is used for import.
        /// </summary>
        /// <param name="entityIdentifier">>The entity identifier of the parent.</param>
        /// <param name="context">The import context.</param>
        /// <param name="replicationPoint">The replication point the import is currently performed to.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Called in replace mode. The children that get removed are those the shared
            // relationship handler knows of.
            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Determines whether a value can be created for the given attribute name and value.
        /// </summary>
        /// <param name="attributeName">The name of the attribute containing the string value.</param>
        /// <param name="attributeValue">The string value the conversion should be performed on.</param>
        /// <param name="context">The import context to determine what type the entity is.</param>
        /// <param name="value">If true is returned contains the converted value.</param>
        /// <returns>True if a value can be created and false otherwise.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Assigned before the call because the out value must be set on every path. The shared
            // handler overwrites it in any case.
            value = null;
            // Only the shared handler can convert values, since this type declares no attribute
            // types of its own.
            bool success = context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value);
            if (success)
                return true;
            return false;
        }

        /// <summary>
        /// Gets either the actual last revision id (if the entity already exists in this project)
        /// or last revision id of the imported dump (if the entity was created completely from this dump).
        /// </summary>
        /// <param name="entity">The entity to get the last revision id of.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The last revision number of the entity.</returns>
        public override long GetLastRevisionId(UserProfileRshp entity, ImportContext context)
        {
            // An existing revision in the target project takes precedence over the base class's
            // value, which is used for entities created entirely from this dump.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.UserProfileRshpRevisionPointId;

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes the import.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only for real imports without conflict resolution.
            // Hypothetical imports and imports in a conflict resolution mode register none.
            if (context.Configuration.ImportMode != ImportMode.CreateHypothetical && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                // Each revision of a deleted UserProfileRshp in the target project is registered,
                // so later steps can recognise the entity as deleted there.
                foreach (UserProfileRshpRevision revision in UserProfileRshpRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // The uuid, ouid and cuid are left empty because the entity is identified by
                    // its database id and revision point.
                    EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(UserProfileRshp),
                        revision.UserProfileRshpId, string.Empty, string.Empty, string.Empty, revision.UserProfileRshpRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        /// <summary>
        /// Makes an enumeration of reference names available that the entity handles.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>Enumeration of reference names.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The names are streamed lazily from the shared handler, so the context must still be
            // valid when the caller enumerates them.
            foreach (string referenceName in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
            {
                yield return referenceName;
            }
        }

        /// <summary>
        /// Gets the enumeration of attribute names the entity allows.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>The enumeration of attribute names.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Lazily yields the shared handler's attribute names. This type contributes none.
            foreach (string attributeName in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
            {
                yield return attributeName;
            }
        }


        /// <summary>
        /// Gets an enumeration of names of single child collection properties that may not be null and must contain at least one entity.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>Enumeration of names of single child collection properties that must have at least one entity.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Only the single child collections required by the shared relationship handler are
            // enforced.
            foreach (string childCollectionPropertyName in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return childCollectionPropertyName;
            }
        }

        /// <summary>
        /// Required references are reset only through the shared relationship handler.
        /// </summary>
        public override void ResetRequiredReferences(UserProfileRshp entity, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Ensures that an attribute exists on the entity's element and writes an inconsistency if needed
        /// </summary>
        /// <param name="attributes">The dictionary of given attributes (contains attribute names and values).</param>
        /// <param name="context">The import context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Relies on the base check alone, with no attributes of this type to require.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
