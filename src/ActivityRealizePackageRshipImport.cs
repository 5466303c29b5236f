namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using log4net;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Importer for ActivityRealizePackageRship. Almost every member passes the work to
    /// context.IDependsRelationshipImportInstance and casts the entity to IDependsRelationship, so
    /// this type must keep implementing that interface. Its own logic is limited to child merging,
    /// target-modification checks, last revision lookup and the deleted-entity registration in
    /// Initialize.
    /// </summary>
    public class ActivityRealizePackageRshipImport : EntityImportBase<ActivityRealizePackageRship, ImportContext>
    {
        /// <summary>
    /// This method realizeds the entity's required references.
    /// </summary>
    /// <param name="entity">The entity to be updated.</param>
    /// <param name="entityId">The entity's ID.</param>
    /// <param name="oldId">The entity's original ID.</param>
    /// <param name="parentEntity">The parent entity.</param>
    /// <param name="parentChildPropertyName">The name of the parent's child collection the entity belongs to.</param>
    /// <param name="references">The references' types and IDs.</param>
    /// <param name="xmlReader">The reader for accessing the serialized data.</param>
    /// <param name="elementImportMode">The current import mode for the element.</param>
    /// <param name="context">The context.</param>
    /// <returns>A value indicating whether the required references are realized (<c>RequiredReferencesState.Realized</c>) or not (<c>RequiredReferencesState.Unrealized</c>).</returns>
    public override RequiredReferencesState UpdateRequiredReferences(
            ActivityRealizePackageRship entity,
            object entityId,
            string oldId,
            EntityIdentifier parentEntity,
            string parentChildPropertyName,
            Dictionary<string, string> references,
            XmlReader xmlReader,
            ElementImportMode elementImportMode,
            ImportContext context)
    {
            // An Unrealized result from the shared importer is passed on at once, so the entity
            // stays unrealized and no further references are considered.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Unrealized)
            {
                return RequiredReferencesState.Unrealized;
            }


        // Reached only when the shared importer realized all required references.
        return RequiredReferencesState.Realized;
    }

        /// <summary>
    /// Updates the attributes of a given entity.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="attributes">The attributes.</param>
    /// <param name="context">The context.</param>
    public override void UpdateAttributes(ActivityRealizePackageRship entity, Dictionary<string, string> attributes, ImportContext context)
    {
                // Attributes are written only through the shared relationship importer. This type
                // maps no attributes of its own.
                context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
    }

        /// <summary>
    /// Reads the content of a file stream reference element and processes the file stream.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="reader">The reader.</param>
    /// <param name="context">The context.</param>
    public override void ReadFileStreamReference(ActivityRealizePackageRship entity, XmlReader reader, ImportContext context)
    {
                context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
    }

        /// <summary>
    /// Updates the file stream of a given entity (the file stream may be linked to an existing file stream [identical file streams] or to a new one).
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="fileStreamColumnName">The column name of the file stream.</param>
    /// <param name="reader">The reader.</param>
    /// <param name="context">The context.</param>
    public override void UpdateFileStream(ActivityRealizePackageRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
                context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
    }

        /// <summary>
    /// Updates the entity references.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="oldId">The updated entity's original ID.</param>
    /// <param name="references">The references.</param>
    /// <param name="removeReferences">if set to <c>true</c> references are removed, otherwise only updated references are added to sets.</param>
    /// <param name="context">The context.</param>
    public override void UpdateReferences(ActivityRealizePackageRship entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
                // The removeReferences flag is passed on unchanged, so whether stale references
                // are removed or only added is decided by the shared importer.
                context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
    }

        /// <summary>
    /// Merges a potential child entity contained in the import file.
    /// If an object within XML file is not identified as a standard object,
    /// <c>ChildMergeState.CheckForChild</c> is returned to indicate that this child
    /// element has to be checked by custom code.
    /// </summary>
    /// <param name="xmlReader">The XML reader.</param>
    /// <param name="entityIdentifier">Entity object it belongs to.</param>
    /// <param name="xmiId">The xmi id.</param>
    /// <param name="uuid">The UUID of element.</param>
    /// <param name="ouid">The OUID of element.</param>
    /// <param name="cuid">The CUID of element.</param>
    /// <param name="context">The context.</param>
    /// <param name="parentImportMode">The import mode of the parent element.</param>
    /// <returns>A child merge state (<c>ChildMergeState.NotMerged</c>, <c>ChildMergeState.CheckForChild</c>, <c>ChildMergeState.Created</c>, <c>ChildMergeState.Merged</c> or <c>ChildMergeState.RemoveChild</c>).</returns>
    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
    {
            // The shared relationship importer gets the first attempt at the child. Only Merged
            // and Created are final here. NotMerged and RemoveChild from it do not end the method;
            // the checks below decide instead.
            var result = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (result == ChildMergeState.Merged || result == ChildMergeState.Created)
            {
                return result;
            }


        // A child element outside the configured entities namespace is not a known entity element,
        // so custom code has to inspect it.
        if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
        {
            return ChildMergeState.CheckForChild;
        }


        // An entity-namespace child with no resolvable type name cannot be mapped to an importer.
        // Import is aborted with an ImportException rather than the element being skipped.
        var childTypeName = this.GetEntityTypeName(xmlReader);
        if (childTypeName == null)
        {
            throw new ImportException("Child entity must provide a type name.");
        }


        // Every entity-namespace child that reaches here is reported as CheckForChild. This
        // includes children for which the shared importer returned NotMerged or RemoveChild, so
        // those states never leave this method.
        return ChildMergeState.CheckForChild;
    }

        /// <summary>
    /// This method sets the entity's parent.
    /// </summary>
    /// <param name="entity">The entity to be updated.</param>
    /// <param name="parent">The entity's parent.</param>
    /// <param name="parentChildPropertyName">The name of the parent's child collection the entity belongs to.</param>
    /// <param name="context">The context.</param>
    public override void SetParent(ActivityRealizePackageRship entity, object parent, string parentChildPropertyName, ImportContext context)
    {
                // The parent link is set by the shared importer using the given child collection
                // name.
                context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
    }

        /// <summary>
    /// Determines whether this instance supports unique identifiers.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    /// <c>true</c> if this instance supports o-uids and UUIDs;<c>false</c> if support of o-uids and UUIDs has to be checked for each element an import context derivative.
    /// </returns>
    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
        // Unique identifier support is decided by the shared relationship importer for this type
        // too.
        return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
    }

        /// <summary>
    /// Sets the UUID of the specified entity.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="uuid">The UUID.</param>
    /// <param name="context">The context.</param>
    public override void SetUuid(ActivityRealizePackageRship entity, string uuid, ImportContext context)
    {
                // UUID, OUID and CUID are stored and read through the shared importer, so both
                // sides of each pair must use the same implementation.
                context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
    }

        /// <summary>
    /// Gets the UUID of the specified entity.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="context">The context.</param>
    /// <returns>The entity's UUID.</returns>
    public override string GetUuid(ActivityRealizePackageRship entity, ImportContext context)
    {
        return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
    }

        /// <summary>
    /// Sets the OUID of the specified entity.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="ouid">The OUID.</param>
    /// <param name="context">The context.</param>
    public override void SetOuid(ActivityRealizePackageRship entity, string ouid, ImportContext context)
    {
                context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
    }

        /// <summary>
    /// Gets the OUID of the specified entity.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="context">The context.</param>
    /// <returns>The entity's OUID.</returns>
    public override string GetOuid(ActivityRealizePackageRship entity, ImportContext context)
    {
        return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
    }

        /// <summary>
    /// Sets the CUID of the specified entity.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="cuid">The CUID.</param>
    /// <param name="context">The context.</param>
    public override void SetCuid(ActivityRealizePackageRship entity, string cuid, ImportContext context)
    {
                context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
    }

        /// <summary>
    /// Gets the CUID of the specified entity.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="context">The context.</param>
    /// <returns>The entity's CUID.</returns>
    public override string GetCuid(ActivityRealizePackageRship entity, ImportContext context)
    {
        return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
    }

        /// <summary>
    /// Sets the IsStub property value of the specified entity.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="value">The new IsStub value.</param>
    /// <param name="context">The context.</param>
    public override void SetIsStub(ActivityRealizePackageRship entity, bool value, ImportContext context)
    {
                // The stub flag is set through the shared importer as well.
                context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
    }

        /// <summary>
    /// Determines whether the specified local name refers to a child element.
    /// </summary>
    /// <param name="localName">The local name.</param>
    /// <param name="context">The context.</param>
    /// <returns>
    ///   <c>true</c> if the specified local name refers to a child element; otherwise, <c>false</c>.
    /// </returns>
    public override bool IsXmiChildElement(string localName, ImportContext context)
    {
            // A local name counts as a child element only if the shared relationship importer
            // recognises it.
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }


        return false;
    }

        /// <summary>
    /// Determines if the entity in conflict contains changes in target.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="context">The context.</param>
    /// <param name="mergeReplicationPoint">The merge replication point.</param>
    /// <returns>
    ///   <c>true</c> if the entity has different version (revisions) in source and target; otherwise, <c>false</c> .
    /// </returns>
    public override bool CheckForModificationsOnTarget(ActivityRealizePackageRship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
    {
                // Looks up the entity's revision recorded at the merge replication point. A null
                // result means the entity has no revision there, and it is then treated as
                // unmodified on the target.
                var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
        // A target change is reported only when the current version has moved past the version
        // stored at that point. For example, a stored EntityVersion of 3 with a current Version of
        // 5 returns true. Equal versions return false.
        if (revision != null && revision.EntityVersion < entity.Version)
        {
            return true;
        }


        return false;
    }

        /// <summary>
    /// Checks whether the element's and the xml element's attributes are equal.
    /// </summary>
    /// <param name="entity">The entity the attributes belong to.</param>
    /// <param name="attributes">The attributes from importfile.</param>
    /// <param name="context">The context.</param>
    /// <returns>
    /// <c>true</c> if the elements are equal in attributes; otherwise, <c>false</c>.
    /// </returns>
    public override bool CheckEqualityOnAttributes(ActivityRealizePackageRship entity, Dictionary<string, string> attributes, ImportContext context)
    {
            // Attribute equality depends only on the shared relationship attributes. This type
            // adds none of its own.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
        {
            return false;
        }


        return true;
    }

        /// <summary>
    /// Check if equal references (call their own and derived entities).
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="references">Reference names with ouid, uuid or cuidvalues.</param>
    /// <param name="context">The context.</param>
    /// <returns>A value indicating whether the states are equal (<c>ComparisionState.Equal</c>) or not (<c>ComparisionState.NotEqual</c>).</returns>
    public override ComparisionState CheckEqualityOnReferences(ActivityRealizePackageRship entity, Dictionary<string, string> references, ImportContext context)
    {
            // Any state other than Equal from the shared importer is returned unchanged, so the
            // caller sees the exact non-equal state.
            var parentResult = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (parentResult != ComparisionState.Equal)
            {
                return parentResult;
            }


        return ComparisionState.Equal;
    }

        /// <summary>
    /// Look for a file stream reference element and start a preliminary file stream comparision.
    /// </summary>
    /// <param name="entity">The element.</param>
    /// <param name="reader">The reader.</param>
    /// <param name="context">The context.</param>
    /// <returns>A value indicating whether the states are equal (<c>ComparisionState.Equal</c>) or not (<c>ComparisionState.NotEqual</c>).</returns>
    public override ComparisionState PerformPreliminaryFileStreamCheck(ActivityRealizePackageRship entity, XmlReader reader, ImportContext context)
    {
            // As with references, a non-Equal preliminary file stream result is passed through
            // unchanged.
            var parentResult = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (parentResult != ComparisionState.Equal)
            {
                return parentResult;
            }


        return ComparisionState.Equal;
    }

        /// <summary>
    /// Checks whether the element's and the imported file stream are equal.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="fileStreamColumnName">The column name of the file stream.</param>
    /// <param name="reader">The reader.</param>
    /// <param name="context">The context.</param>
    /// <returns>
    ///   <c>true</c> if the first file stream equals the second file stream; otherwise, <c>false</c>.
    /// </returns>
    public override bool CheckEqualityOnFileStreams(ActivityRealizePackageRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
            // File stream equality depends only on the shared importer's answer for the given
            // column.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
        {
            return false;
        }


        return true;
    }

        /// <summary>
    /// Gets the attributes specific for this entity from the attributes extracted by <see cref="XmlReader"/>
    /// </summary>
    /// <param name="xmlAttributes">The attributes read by <see cref="XmlReader"/> for the entity.</param>
    /// <param name="context">The context.</param>
    /// <returns>Dictionary with the name and value of every specific attribute</returns>
    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
            // Builds a new dictionary on every call from the shared importer's result.
            // Dictionary.Add throws ArgumentException if that result yields the same key twice.
            var toReturn = new Dictionary<string, string>();
            foreach (KeyValuePair<string,string> keyValuePair in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
            {
                toReturn.Add(keyValuePair.Key, keyValuePair.Value);
            }


        return toReturn;
    }

        /// <summary>
    /// Gets the references in a dictionary where the key is the attribute name of the child and the value is the value of this attribute.
    /// The value can be a pure o-uid, UUID, CUID or the RID-reference (no shortened CUID).
    /// </summary>
    /// <param name="xmlReferences">The references read by <see cref="XmlReader"/> for the entity.</param>
    /// <param name="context">The context.</param>
    /// <returns>Dictionary with the name and value of relations for the child</returns>
    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
            // Copies the shared importer's references into a new dictionary on every call. As with
            // attributes, a repeated key would throw ArgumentException.
            var toReturn = new Dictionary<string, string>();
            foreach (KeyValuePair<string,string> keyValuePair in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
            {
                toReturn.Add(keyValuePair.Key, keyValuePair.Value);
            }


        return toReturn;
    }

        /// <summary>
    /// Gets the names of the attributes which are the local names of the XML attributes as defined in the
    /// <c>Configuration.xml</c> or derived from the property name if not defined.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>Enumeration of the attribute's name.</returns>
    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
            // This is an iterator, so the shared importer is not called until the sequence is
            // enumerated. It is called again on each new enumeration.
            foreach (var attribute in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
            {
                yield return attribute;
            }


        yield break;
    }

        /// <summary>
    /// Reads the child entities and inserts the child's entity identifier in the repository.
    /// </summary>
    /// <param name="entityIdentifier">The entity identifier.</param>
    /// <param name="context">The context.</param>
    public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
    {
                // Child entities are read by the shared importer for the given identifier.
                context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
    }

        /// <summary>
    /// Remove children that are not in source.
    /// </summary>
    /// <param name="entityIdentifier">The entity identifier.</param>
    /// <param name="context">The context.</param>
    /// <param name="replicationPoint">The current replication point data.</param>
    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
    {
                // Removal of children missing from the source is done by the shared importer,
                // using the current replication point.
                context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
    }

        /// <summary>
    /// Returns the value for this child with the given attribute if it is a defining attribute.
    /// </summary>
    /// <param name="attributeName">Name of the attribute.</param>
    /// <param name="attributeValue">Value of the attribute.</param>
    /// <param name="context">The context.</param>
    /// <param name="value">The value of the attribute when TryGetValue returns true.</param>
    /// <returns>
    /// True if the attribute is a defining attribute and the value could be retrieved.
    /// </returns>
    public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
    {
            // The out parameter must be assigned on every path. The shared importer's out argument
            // overwrites this null.
            value = null;
            // The outcome and the value both come entirely from the shared importer, so only its
            // defining attributes are recognised.
            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }


        return false;
    }

        /// <summary>
    /// Gets the ID of the revision point the last revision of the entity is associated with.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="context">The context.</param>
    /// <returns>
    /// The ID of the revision point the last revision of the entity is associated with; <c>0</c> if the entity has no revisions.
    /// </returns>
    public override long GetLastRevisionId(ActivityRealizePackageRship entity, ImportContext context)
    {
        // Uses the entity's newest revision in the current session when there is one. Otherwise
        // the result comes from the base implementation.
        var revision = entity.GetLastRevision(context.NHibernateSession);
        if (revision != null)
        {
            // Returns the revision point ID, not the revision's own ID.
            return revision.ActivityRealizePackageRshipRevisionPointId;
        }


        return base.GetLastRevisionId(entity, context);
    }

        /// <summary>
    /// Initializes the import identification service for this entity type.
    /// </summary>
    /// <param name="context">The import context.</param>
    public override void Initialize(ImportContextBase context)
    {
            // Deleted entities are registered only outside plain Import mode, and only when
            // conflicts are resolved in favour of incoming changes. In every other configuration
            // this method does nothing.
            if (context.Configuration.ImportMode != ImportMode.Import)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Incoming)
                {
                    // Reads the ActivityRealizePackageRship entities deleted in the target project
                    // through the current NHibernate session. The session must be open when
                    // Initialize runs.
                    var deletedEntities = ActivityRealizePackageRshipRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                    foreach (var deletedEntity in deletedEntities)
                    {
                        // The deleted entity is identified by its type, its ID and the revision
                        // point of its deletion revision. The three string identifiers are left
                        // empty.
                        var revisionIdentifier = new EntityRevisionImportIdentifier(typeof(ActivityRealizePackageRship), deletedEntity.ActivityRealizePackageRshipId, string.Empty, string.Empty, string.Empty, deletedEntity.ActivityRealizePackageRshipRevisionPointId);
                        context.ImportInformation.AddDeletedEntity(revisionIdentifier);
                    }


                }


            }


    }

        /// <summary>
    /// Gets the local names (attribute name) of references which
    /// are children of the attribute.
    /// </summary>
    /// <param name="context">The import context.</param>
    /// <returns>Enumeration of XML local names.</returns>
    public override IEnumerable<string> GetReferenceNames(ImportContext context)
    {
            // Deferred like GetAttributeNames: the shared importer is queried only when the result
            // is enumerated.
            foreach (var obj in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
            {
                yield return obj;
            }


        yield break;
    }

        /// <summary>
    /// Get the local names of single child relationships of the entity.
    /// </summary>
    /// <param name="context">The import context.</param>
    /// <returns>
    /// Collection that is used to determine the list of single child collections for this entity.
    /// </returns>
    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
            // Deferred: the single child collection names come from the shared importer each time
            // the sequence is enumerated.
            foreach (var obj in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return obj;
            }


        yield break;
    }

        /// <summary>
    /// This method realizes the required references.
    /// </summary>
    /// <param name="entity">The entities required references to be recalculated.</param>
    /// <param name="context">The context.</param>
    public override void ResetRequiredReferences(ActivityRealizePackageRship entity, ImportContext context)
    {
                // Required references are recalculated only by the shared relationship importer.
                context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
    }

        /// <summary>
    /// Ensures the attribute exists in the attribute dictionary.
    /// </summary>
    /// <param name="attributes">The attributes.</param>
    /// <param name="context">The context.</param>
    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
        // Only the base behaviour applies. No attribute specific to this type is added.
        base.EnsureAttributeExists(attributes, context);
    }
    }
}
