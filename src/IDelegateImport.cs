namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    
    /// <summary>
    /// Provides the import handling for entities of type IDelegate.
    /// </summary>
    public class IDelegateImport : EntityImportBase<IDelegate, ImportContext>
    {
        /// <summary>
        /// Updates the require references of an entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="entityId">The id of the entity.</param>
        /// <param name="oldId">The old xmi id.</param>
        /// <param name="parentEntity">The parent entity of the entity.</param>
        /// <param name="parentChildPropertyName">The name of the parent property holding child entities.</param>
        /// <param name="references">The references to update.</param>
        /// <param name="xmlReader">The XmlReader to read unresolved elements from.</param>
        /// <param name="elementImportMode">The import mode to use for unresolved elements.</param>
        /// <param name="context">The context of import.</param>
        /// <returns>A value indicating whether all required references were resolved.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(IDelegate entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Any state other than fully resolved from the base type is reported as
            // MissingReferenceFilled; a delegate adds no required references of its own.
            if (context.ITypeImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) != RequiredReferencesState.AllRequiredReferencesResolved)
            {
                return RequiredReferencesState.MissingReferenceFilled;
            }


            return RequiredReferencesState.AllRequiredReferencesResolved;
        }

        /// <summary>
        /// Updates the attributes of an entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="attributes">The attributes to update.</param>
        /// <param name="context">The context of import.</param>
        public override void UpdateAttributes(IDelegate entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Base type attributes are applied first so the delegate's own attributes are written
            // last.
            context.ITypeImportInstance.UpdateAttributes(entity, attributes, context);
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
    
            // Each attribute below follows the same rule: if it is not ignored, a missing key
            // resets the property to its default (null, Guid.Empty, AccessRight.None, 0) instead
            // of keeping the current value.
            if (ExecuteAttributeMerge("Note", attributesToIgnore))
            {
                if (attributes.ContainsKey("Note"))
                {
                    entity.Note = attributes["Note"];
                }
                else
                {
                    entity.Note = null;
                }
            }
            
            if (ExecuteAttributeMerge("MddId", attributesToIgnore))
            {
                if (attributes.ContainsKey("MddId"))
                {
                    // XmlConvert.ToGuid throws a FormatException on a malformed value, which
                    // aborts the update at this attribute.
                    entity.MddId = XmlConvert.ToGuid(attributes["MddId"]);
                }
                else
                {
                    entity.MddId = Guid.Empty;
                }
            }
            
            if (ExecuteAttributeMerge("AccessType", attributesToIgnore))
            {
                if (attributes.ContainsKey("AccessType"))
                {
                    entity.AccessType = context.XmlEnumConvert.ToEnum<AccessRight>(attributes["AccessType"]);
                }
                else
                {
                    entity.AccessType = AccessRight.None;
                }
            }
            
            if (ExecuteAttributeMerge("Specifiers", attributesToIgnore))
            {
                if (attributes.ContainsKey("Specifiers"))
                {
                    // XmlConvert.ToInt64 throws on non-numeric text or a value outside the range
                    // of a long.
                    entity.Specifiers = XmlConvert.ToInt64(attributes["Specifiers"]);
                }
                else
                {
                    entity.Specifiers = 0;
                }
            }
            
        }

        /// <summary>
        /// Reads a file stream reference from the specified reader.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="reader">The reader to read the file stream reference from.</param>
        /// <param name="context">The context of import.</param>
        public override void ReadFileStreamReference(IDelegate entity, XmlReader reader, ImportContext context)
        {
            context.ITypeImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Updates a file stream of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="fileStreamColumnName">Name of the FileStream colum to update.</param>
        /// <param name="reader">The reader speciying the new file stream.</param>
        /// <param name="context">The context of import.</param>
        public override void UpdateFileStream(IDelegate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.ITypeImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Updates the references of an entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="oldId">The old xmi id.</param>
        /// <param name="references">The references to update.</param>
        /// <param name="removeReferences">A boolean idicating whether references should be removed.</param>
        /// <param name="context">The context of import.</param>
        public override void UpdateReferences(IDelegate entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.ITypeImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            // A present key with a null id leaves ReturnType unchanged; only an absent key
            // together with removeReferences clears it.
            if (references.ContainsKey("ReturnType"))
            {
                string referenceId = references["ReturnType"];
                if(referenceId != null)
                {
                    // Ids in the file are old xmi ids and must be mapped to entities created
                    // during this import.
                    var resolvedEntity = context.ITypeImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (resolvedEntity != null)
                    {
                        entity.ReturnType = resolvedEntity;
                    }
                    else
                    {
                        // When the target is not imported yet, the reference is recorded and
                        // resolved later, so ReturnType keeps its current value for now.
                        context.AddMissingReferenceAttribute(referenceId, entity, oldId, "ReturnType");
                    }
                }
            }
            else if(removeReferences)
            {
                entity.ReturnType = null;
            }
        }

        /// <summary>
        /// Merges the child element of a specified xml reader with the specified parent entity.
        /// </summary>
        /// <param name="xmlReader">The reader containing the child.</param>
        /// <param name="entityIdentifier">The entity identifier defining the parent.</param>
        /// <param name="xmiId">The xmi id of the parent.</param>
        /// <param name="uuid">The unique id of the parent.</param>
        /// <param name="ouid">The original unique id of the parent.</param>
        /// <param name="cuid">The compare unique id of the parent.</param>
        /// <param name="context">The context of import.</param>
        /// <param name="parentImportMode">The import mode of the parent.</param>
        /// <returns>A state indicating whether the child element was merged.</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The base type gets the first chance to merge the child; Merged and ContextNotFound
            // are final and are passed through unchanged.
            ChildMergeState childMergeState = context.ITypeImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (childMergeState == ChildMergeState.Merged || childMergeState == ChildMergeState.ContextNotFound)
            {
                return childMergeState;
            }
            
            // Elements outside the configured entities namespace are never treated as child
            // entities of a delegate, whatever the base type answered.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NoChildElement;
            }

            string typeName = GetEntityTypeName(xmlReader);
            // An element in the entities namespace without a type name cannot be mapped to an
            // entity type, so the import stops instead of skipping it.
            if (typeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // The element's local name is read but no child element of this type is merged here,
            // so every element in the entities namespace that the base type did not merge falls
            // through as NoChildElement.
            return ChildMergeState.NoChildElement;
        }

        /// <summary>
        /// Sets the parent of a specified entity.
        /// </summary>
        /// <param name="entity">The entity to set the parent of.</param>
        /// <param name="parent">The parent entity.</param>
        /// <param name="parentChildPropertyName">The name of the col in which the child entity maintains the parent.</param>
        /// <param name="context">The context of import.</param>
        public override void SetParent(IDelegate entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.ITypeImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Determines whether the entity type supports unique identifiers.
        /// </summary>
        /// <param name="context">The context of import.</param>
        /// <returns>True if unique identifiers are supported.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.ITypeImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the unique id of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="uuid">The unique id to set.</param>
        /// <param name="context">The context of import.</param>
        public override void SetUuid(IDelegate entity, string uuid, ImportContext context)
        {
            context.ITypeImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the unique id of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to access.</param>
        /// <param name="context">The context of import.</param>
        /// <returns>The unique id of the entity.</returns>
        public override string GetUuid(IDelegate entity, ImportContext context)
        {
            return context.ITypeImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the original unique id of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="ouid">The original unique id to set.</param>
        /// <param name="context">The context of import.</param>
        public override void SetOuid(IDelegate entity, string ouid, ImportContext context)
        {
            context.ITypeImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the original unique id of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to access.</param>
        /// <param name="context">The context of import.</param>
        /// <returns>The original unique id of the entity.</returns>
        public override string GetOuid(IDelegate entity, ImportContext context)
        {
            return context.ITypeImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the compare unique id of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="cuid">The compare unique id to set.</param>
        /// <param name="context">The context of import.</param>
        public override void SetCuid(IDelegate entity, string cuid, ImportContext context)
        {
            context.ITypeImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the compare unique id of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to access.</param>
        /// <param name="context">The context of import.</param>
        /// <returns>The compare unique id of the entity.</returns>
        public override string GetCuid(IDelegate entity, ImportContext context)
        {
            return context.ITypeImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets whether the specified entity is a stub.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="value">A value indicating whether the entity is a stub.</param>
        /// <param name="context">The context of import.</param>
        public override void SetIsStub(IDelegate entity, bool value, ImportContext context)
        {
            context.ITypeImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Determines whether the specified xml element should be treated as a child element.
        /// </summary>
        /// <param name="localName">The name of the element to evaluate.</param>
        /// <param name="context">The context of import.</param>
        /// <returns>A value inidicating whether the specified element name should treated as a child.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            
            if (context.ITypeImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            

            return false;
        }

        /// <summary>
        /// Checks if there were any modifications on the target.
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        /// <param name="context">The context of import.</param>
        /// <param name="mergeReplicationPoint">The replication point of the target since last merge.</param>
        /// <returns>True if the entity was modified.</returns>
        public override bool CheckForModificationsOnTarget(IDelegate entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            IDelegateRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // A modification is reported only when a revision exists at the merge replication
            // point and its entity version is lower than the current version; with no revision at
            // that point the entity counts as unmodified.
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the equality on attributes of an entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="attributes">The attributes to compare.</param>
        /// <param name="context">The context of import.</param>
        /// <returns>A value indicating whether the equality check was succesful.</returns>
        public override bool CheckEqualityOnAttributes(IDelegate entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The comparison mirrors UpdateAttributes: a missing key is compared against the same
            // default that an update would write, so an entity updated from these attributes
            // compares equal to them.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
    
            if (ExecuteAttributeMerge("Note", attributesToIgnore))
            {
                if (attributes.ContainsKey("Note"))
                {
                    // Note is compared as strings with ordinal, case-sensitive equality.
                    if (entity.Note != attributes["Note"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Note != null)
                    {
                        return false;
                    }
                }
            }
    
            if (ExecuteAttributeMerge("MddId", attributesToIgnore))
            {
                if (attributes.ContainsKey("MddId"))
                {
                    // Both sides are compared as Guids, so different textual forms of the same
                    // Guid count as equal.
                    if (entity.MddId != XmlConvert.ToGuid(attributes["MddId"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.MddId != Guid.Empty)
                    {
                        return false;
                    }
                }
            }
    
            if (ExecuteAttributeMerge("AccessType", attributesToIgnore))
            {
                if (attributes.ContainsKey("AccessType"))
                {
                    if (entity.AccessType != context.XmlEnumConvert.ToEnum<AccessRight>(attributes["AccessType"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.AccessType != AccessRight.None)
                    {
                        return false;
                    }
                }
            }
    
            if (ExecuteAttributeMerge("Specifiers", attributesToIgnore))
            {
                if (attributes.ContainsKey("Specifiers"))
                {
                    if (entity.Specifiers != XmlConvert.ToInt64(attributes["Specifiers"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Specifiers != 0)
                    {
                        return false;
                    }
                }
            }
    
            // The base type attributes are checked only after the delegate's own attributes all
            // match.
            if (!context.ITypeImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Checks the equality on references of an entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="references">The references to compare.</param>
        /// <param name="context">The context of import.</param>
        /// <returns>A value indicating whether the equality check was successful.</returns>
        public override ComparisionState CheckEqualityOnReferences(IDelegate entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ReturnType"))
            {
                // An expected ReturnType that the entity lacks is unequal even before the id is
                // resolved, and this holds even if the referenced id is null.
                if (entity.ReturnType == null)
                {
                    return ComparisionState.NotEqual;
                }
                
                string referenceId = references["ReturnType"];
                if(referenceId != null)
                {
                    var resolvedEntity = context.ITypeImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (resolvedEntity == null)
                    {
                        // An unresolved reference cannot yet be decided, so the result is deferred
                        // rather than reported as unequal.
                        return ComparisionState.NotCompleteYet;
                    }
                    else
                    {
                        // References are compared by entity id, not by instance.
                        if (entity.ReturnType.Id != resolvedEntity.Id)
                        {
                            return ComparisionState.NotEqual;
                        }
                    }
                }
            }
            else if (entity.ReturnType != null)
            {
                return ComparisionState.NotEqual;
            }

            // Any non-equal base result, including NotCompleteYet, is returned as is.
            ComparisionState base_result = context.ITypeImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (base_result != ComparisionState.Equal)
                return base_result;

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks for equality on file streams of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        /// <param name="reader">A reader containing the file version of the file stream.</param>
        /// <param name="context">The context of import.</param>
        /// <returns>A value indicating whether the equality check was successful.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IDelegate entity, XmlReader reader, ImportContext context)
        {
            ComparisionState base_result = context.ITypeImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (base_result != ComparisionState.Equal)
                return base_result;

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks for equality on file streams of the specified column of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        /// <param name="fileStreamColumnName">Name of the FileStream colum to check.</param>
        /// <param name="reader">A reader containing the file version of the file stream.</param>
        /// <param name="context">The context of import.</param>
        /// <returns>A value indicating whether the equality check was successful.</returns>
        public override bool CheckEqualityOnFileStreams(IDelegate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.ITypeImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the attributes of the specified 'xmlAttributes'.
        /// </summary>
        /// <param name="xmlAttributes">The attributes to parse.</param>
        /// <param name="context">The context of import.</param>
        /// <returns>A dictionary contiaing the specified attributes.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Keys are added with Add, so a base type attribute named like one of the delegate's
            // attributes would throw an ArgumentException.
            var attributes = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> keyValuePair in context.ITypeImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(keyValuePair.Key, keyValuePair.Value);
            }

            // Note gets no default here; it stays absent when missing, and the update and equality
            // checks then use null.
            if (xmlAttributes.ContainsKey("Note"))
            {
                attributes.Add("Note", xmlAttributes["Note"]);
            }
            
            if (xmlAttributes.ContainsKey("MddId"))
            {
                attributes.Add("MddId", xmlAttributes["MddId"]);
            }
            else
            {
                // Missing MddId, AccessType and Specifiers are filled with their defaults in
                // serialized form, for example Specifiers becomes "0" via XmlConvert.ToString(0).
                attributes.Add("MddId", XmlConvert.ToString(Guid.Empty));
            }

            if (xmlAttributes.ContainsKey("AccessType"))
            {
                attributes.Add("AccessType", xmlAttributes["AccessType"]);
            }
            else
            {
                attributes.Add("AccessType", context.XmlEnumConvert.ToString(AccessRight.None));
            }

            if (xmlAttributes.ContainsKey("Specifiers"))
            {
                attributes.Add("Specifiers", xmlAttributes["Specifiers"]);
            }
            else
            {
                attributes.Add("Specifiers", XmlConvert.ToString(0));
            }


            return attributes;
        }

        /// <summary>
        /// Gets the references of the specified 'xmlReferences'.
        /// </summary>
        /// <param name="xmlReferences">The references to parse.</param>
        /// <param name="context">The context of import.</param>
        /// <returns>A dictionary contiaing the specified references.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> keyValuePair in context.ITypeImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(keyValuePair.Key, keyValuePair.Value);
            }

            // ReturnType is only passed on when present; a missing key later means clear (when
            // removing references) or expect null when comparing.
            if (xmlReferences.ContainsKey("ReturnType"))
            {
                references.Add("ReturnType", xmlReferences["ReturnType"]);
            }


            return references;
        }

        /// <summary>
        /// Reads the child entities of an entity.
        /// </summary>
        /// <param name="entityIdentifier">An identifier specifying the entity whose child entities to read.</param>
        /// <param name="context">The context of import.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.ITypeImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Removes chilren of an entity.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context of import.</param>
        /// <param name="replicationPoint">The replication point to use for resolving deleted children.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.ITypeImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Attempts to transfom an attribute value into its assoziated type.
        /// </summary>
        /// <param name="attributeName">The name of the attribute.</param>
        /// <param name="attributeValue">The valeu of the attribute.</param>
        /// <param name="context">The context of export.</param>
        /// <param name="value">The typed value to get.</param>
        /// <returns>True, if the attribute value belongs to the name, and it could be transformed.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Value is reset before each branch so it is null when no name matches, although the
            // base call below also assigns it.
            value = null;
            
            // Delegate attributes are checked before the base type, so these names take precedence
            // over equally named base attributes.
            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }
    
            if (attributeName == "MddId")
            {
                // A recognized name with an unparsable value throws instead of returning false.
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
    
            if (attributeName == "AccessType")
            {
                value = context.XmlEnumConvert.ToEnum<AccessRight>(attributeValue);
                return true;
            }
    
            if (attributeName == "Specifiers")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
    
            if (context.ITypeImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the id of the last revision of an entity.
        /// </summary>
        /// <param name="entity">The entity to access.</param>
        /// <param name="context">The context of import.</param>
        /// <returns>The id of the last revision of the specified entity, or 0 if there is no revision.</returns>
        public override long GetLastRevisionId(IDelegate entity, ImportContext context)
        {
            // The delegate's own revision point id wins; the base implementation is used only when
            // no revision exists.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.IDelegateRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        
        /// <summary>
        /// Executes actions on existing entities required to successfully import.
        /// </summary>
        /// <param name="context">The context of import.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted revisions are collected only when merging or comparing (any mode other than
            // plain Import) with AlwaysAccept conflict resolution, so later steps can accept
            // deletions made in the target.
            if (context.Configuration.ImportMode != ImportMode.Import && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.AlwaysAccept)
            {
                 // always accepting needs to find deleted revisions in target.
                var deletedIDelegateRevisions = EntityRevisions.IDelegateRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var revision in deletedIDelegateRevisions)
                {
                    // The identifier carries no xmi id, uuid or ouid, only the delegate id and the
                    // revision point of its deletion.
                    var entityIdentifier = new EntityRevisionImportIdentifier(typeof(IDelegate), revision.IDelegateId, string.Empty, string.Empty, string.Empty, revision.IDelegateRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
                
            }
        }

        /// <summary>
        /// Gets the names of references the specified entity type has.
        /// </summary>
        /// <param name="context">The context of import.</param>
        /// <returns>The names of the specified entity type references.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Base reference names come first, then ReturnType.
            foreach (var referenceName in context.ITypeImportInstance.GetReferenceNames(context))
            {
                yield return referenceName;
            }
            yield return "ReturnType";
        }

        /// <summary>
        /// Gets the names of attributes the specified entity type has.
        /// </summary>
        /// <param name="context">The context of import.</param>
        /// <returns>The names of the specified entity type attributes.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The delegate's attribute names are yielded before the base type names, the reverse
            // of the order in GetReferenceNames.
            yield return "Note";
            yield return "MddId";
            yield return "AccessType";
            yield return "Specifiers";
            
            foreach (var attributeName in context.ITypeImportInstance.GetAttributeNames(context))
            {
                yield return attributeName;
            }
        }

        /// <summary>
        /// Gets the names of single child collections of the specified entity type.
        /// </summary>
        /// <param name="context">The context of import.</param>
        /// <returns>The names of the specified entity type single child collections.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var singleChildCollectionName in context.ITypeImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return singleChildCollectionName;    
            }
            
        }

        /// <summary>
        /// Resets the required references of the specified entity.
        /// </summary>
        /// <param name="entity">The entity whose required references to reset.</param>
        /// <param name="context">The context of import.</param>
        public override void ResetRequiredReferences(IDelegate entity, ImportContext context)
        {
            context.ITypeImportInstance.ResetRequiredReferences(entity, context);
        }
        
        
        /// <summary>
        /// Ensures that an attribute exists in a dictionary, adding a default value if not present in the import file.
        /// </summary>
        /// <param name="attributes">The attribute dictionary to modify.</param>
        /// <param name="context">The context of import.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
        
    }
}
