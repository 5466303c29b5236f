namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    /// <summary>
    /// Provides the import of the VariationPoint entity
    /// </summary>
    public class VariationPointImport : EntityImportBase<VariationPoint, ImportContext>
    {
        /// <summary>
        /// Updates all references which are required for this entity
        /// </summary> 
        /// <param name="entity">The updatable entity</param>
        /// <param name="entityId">Id of the entity</param>
        /// <param name="oldId">Old Id of the entity</param>
        /// <param name="parentEntity">The parent entity in TransferObject structure</param>
        /// <param name="parentChildPropertyName">Name of the collection property in the parent</param>
        /// <param name="references">Collection with key=referenceName and value=referenceValue to references in current XML-File</param>
        /// <param name="xmlReader">Reader session on XML-Stream.</param>
        /// <param name="elementImportMode">Determines, whether triggers must be called or not.</param>
        /// <param name="context">Context information</param>
        /// <returns><c>true</c> if required references could be updated, otherwise false</returns>
        public override RequiredReferencesState UpdateRequiredReferences(VariationPoint entity, object entityId,
            string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references,
            XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Only Failure from the shared element importer is passed on; every other state it
            // returns, whatever it is, is reported here as Success.
            var requiredReferencesState = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity,
                parentChildPropertyName, references, xmlReader, elementImportMode, context);
            
            // Failure has to get through so the caller can reset the required references and try
            // this element again later.
            if (requiredReferencesState == RequiredReferencesState.Failure)
                return RequiredReferencesState.Failure;
          
            return RequiredReferencesState.Success;
        }

        #region add attributes veradatetime

        /// <summary>
        /// Updates the attributes for the specified entity
        /// </summary>
        /// <param name="entity">Entity to update</param>
        /// <param name="attributes">Attributes to update</param>
        /// <param name="context">Context information</param>
        public override void UpdateAttributes(VariationPoint entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attribute handling is left entirely to the shared element importer, so the
            // attributes a variation point has are whatever that importer handles.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
        }

        /// <summary>
        /// Sets property value of a filestream-reference by a given xmlReader.
        /// </summary>
        /// <param name="entity">Entity, on which the attributes will be set.</param>
        /// <param name="reader">A given xmlReader</param>
        /// <param name="context">Current ImportContext</param>
        public override void ReadFileStreamReference(VariationPoint entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Updates a filestream for the given entity with content from the xml reader
        /// </summary>
        /// <param name="entity">the entity owning the filestream</param>
        /// <param name="fileStreamColumnName">the column name of the filestream</param>
        /// <param name="reader">the xml reader</param>
        /// <param name="context">the assembly merger import context</param>
        public override void UpdateFileStream(VariationPoint entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Sets the references for the given entity.
        /// </summary>
        /// <param name="entity">The entity</param>
        /// <param name="oldId">The old Id.</param>
        /// <param name="references">a dictionary containing all xmi references of the entity</param>
        /// <param name="removeReferences">Should an existing reference be removed, when it is null here</param>
        /// <param name="context">The assembly importer</param>
        public override void UpdateReferences(VariationPoint entity, string oldId, Dictionary<string, string> references, 
            bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        #endregion


        #region nested xmi elements
        /// <summary>
        /// Checks, whether an element belongs to an aggregating parent
        /// </summary>
        /// <param name="xmlReader">The xmlReader pointing at the start element to check</param>
        /// <param name="entityIdentifier">The current entity id</param>
        /// <param name="xmiId">xmi:Id</param>
        /// <param name="uuid">xmi:uuid</param>
        /// <param name="ouid">xmi:ouid</param>
        /// <param name="cuid">xmi:cuid</param>
        /// <param name="context">The current import context</param>
        /// <param name="parentImportMode">The parent element import mode</param>
        /// <returns>true, if it is a child</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId,
            string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // first let the base class check the special xmi elements
            var mergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // Executed and Error from the shared importer are final and are returned as they are;
            // only NothingExecuted goes on to the checks for this type.
            if (mergeState == ChildMergeState.Executed || mergeState == ChildMergeState.Error) return mergeState;

            // A child element outside the entities namespace is not handled here, and the caller
            // is told that nothing was executed.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NothingExecuted;

            // The type name is read before the element name is looked at, so a child in the
            // entities namespace that has no type name always throws, even though the switch would
            // not handle it.
            var typeName = GetEntityTypeName(xmlReader);
            if (typeName == null)
                throw new ImportException("Child entity must provide a type name.");

            // The switch has no cases, so every child element that reaches this point is reported
            // as NothingExecuted.
            switch (xmlReader.LocalName)
            {
                default:
                    return ChildMergeState.NothingExecuted;
            }
        }

        /// <summary>
        /// Sets the parent of the given entity.
        /// </summary>
        /// <param name="entity">The entity</param>
        /// <param name="parent">The parent to set</param>
        /// <param name="parentChildPropertyName">Child property name in parent entity</param>
        /// <param name="context">The assembly importer</param>
        public override void SetParent(VariationPoint entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Checks if current type of entities supports unique identifiers and returns that information.
        /// </summary>
        /// <param name="context">Import context information</param>
        /// <returns>Wheter current type supports unique identifiers</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Whether unique identifiers are supported is decided by the shared element importer;
            // this type does not narrow it.
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the unique Id of the given entity
        /// </summary>
        /// <param name="entity">The entity</param>
        /// <param name="uuid">The Uuid to set</param>
        /// <param name="context">The assembly importer</param>
        public override void SetUuid(VariationPoint entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the unique Id of the given entity
        /// </summary>
        /// <param name="entity">The entity</param>
        /// <param name="context">The assembly importer</param>
        /// <returns>The Uuid</returns>
        public override string GetUuid(VariationPoint entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the last element the given entity was derived from
        /// </summary>
        /// <param name="entity">The entity</param>
        /// <param name="ouid">The Id to set</param>
        /// <param name="context">The assembly importer</param>
        public override void SetOuid(VariationPoint entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the last element the given entity was derived from
        /// </summary>
        /// <param name="entity">The entity</param>
        /// <param name="context">The assembly importer</param>
        /// <returns>The Id</returns>
        public override string GetOuid(VariationPoint entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }
        
        /// <summary>
        /// Sets the complete last element the given entity was derived from
        /// </summary>
        /// <param name="entity">The entity</param>
        /// <param name="cuid">The complete Id to set</param>
        /// <param name="context">The assembly importer</param>
        public override void SetCuid(VariationPoint entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the complete last element the given entity was derived from
        /// </summary>
        /// <param name="entity">The entity</param>
        /// <param name="context">The assembly importer</param>
        /// <returns>The Id</returns>
        public override string GetCuid(VariationPoint entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the xmi:IsStub property of the given entity
        /// </summary>
        /// <param name="entity">IElement instance</param>
        /// <param name="value">The Id to set</param>
        /// <param name="context">The assembly importer</param>
        public override void SetIsStub(VariationPoint entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Checks whether the element represented by localName is a known xmi element for the current entity
        /// </summary>
        /// <param name="localName">The element name</param>
        /// <param name="context">The assembly importer</param>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // The only xmi child elements known here are those the shared element importer knows;
            // this type adds none of its own.
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
                return true;

            return false;
        }

        /// <summary>
        /// Special case for entities with revisions: The import_comparison needs to know, if there is a change in
        /// the current entity. This is the case, if the element on the target side has a changed modification counter.
        /// </summary>
        /// <param name="entity">current entity</param>
        /// <param name="context">Import Context</param>
        public override bool CheckForModificationsOnTarget(VariationPoint entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // The revision is looked up by the id of the merge replication point, so it holds the
            // state this entity had at the last merge.
            var revisionOfCurrentEntity = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            // If there is no revision at the merge point, for example when the entity was created
            // after it, this counts as no modification on the target.
            if (revisionOfCurrentEntity != null)
            {
                // A version counter higher than the one stored at the merge point means the target
                // was changed after the merge. Example: stored EntityVersion 3 and current Version
                // 5 gives true, while equal values give false.
                if (revisionOfCurrentEntity.EntityVersion < entity.Version)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the equality of the given attribute collection
        /// </summary>
        /// <param name="entity">Entity to check</param>
        /// <param name="attributes">The xmi references</param>
        /// <param name="context">Context information</param>
        /// <returns>true, if all are set and different</returns>
        public override bool CheckEqualityOnAttributes(VariationPoint entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Only the shared attribute comparison is used; this type adds no checks of its own.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;

            return true;
        }

        /// <summary>
        /// Checks the equality of the given referenceCollection
        /// </summary>
        /// <param name="entity">Entity to check</param>
        /// <param name="references">The xmi references</param>
        /// <param name="context">Context information</param>
        /// <returns>true, if all are set and different</returns>
        public override ComparisionState CheckEqualityOnReferences(VariationPoint entity, Dictionary<string, string> references, ImportContext context)
        {
            var compareState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            // Any state other than Identical from the shared comparison is passed on unchanged, so
            // that Identical is reported only when the shared importer found no difference.
            if (compareState != ComparisionState.Identical)
                return compareState;

            return ComparisionState.Identical;
        }

        /// <summary>
        /// Checks for preliminary conditions for FileStreams e.g. ImageFormat of GraphicElements.
        /// </summary>
        /// <param name="entity">IElement instance</param>
        /// <param name="reader">xml reader on fileStream</param>
        /// <param name="context">FilePreviewImport Context</param>
        /// <returns>An identical state, if yes</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(VariationPoint entity, XmlReader reader, ImportContext context)
        {
            var compareState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            // Any state other than Identical from the shared check is passed on unchanged, so that
            // Identical is reported only when the shared importer found no problem.
            if (compareState != ComparisionState.Identical)
                return compareState;

            return ComparisionState.Identical;
        }

        /// <summary>
        /// Compares a fileStream of an entity with another fileStream given by the reader
        /// </summary>
        /// <param name="entity">element to compare to reader</param>
        /// <param name="fileStreamColumnName">column name of fileStream to check</param>
        /// <param name="reader">xmi-inputReader, that holds fileStream</param>
        /// <param name="context">assembly merger</param>
        /// <returns>true, if fileStreams of entity and reader are alike</returns>
        public override bool CheckEqualityOnFileStreams(VariationPoint entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;

            return true;
        }

        /// <summary>
        /// Gets all values for the specified attributes, already translated into target cs
        /// </summary>
        /// <param name="xmlAttributes">The xml attributes to translate</param>
        /// <param name="context">Context information</param>
        /// <returns>A collection with key=attributeName and value=attributeValue</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var resultCollection = new Dictionary<string, string>();
            // The result is copied into a new dictionary. If the shared importer ever returned the
            // same key twice, Add would throw an ArgumentException.
            foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                resultCollection.Add(attribute.Key, attribute.Value);
            }

            return resultCollection;
        }

        /// <summary>
        /// Gets the reference for the specified attribute, therefore reads entity from target db
        /// </summary>
        /// <param name="xmlReferences">The xml references to get</param>
        /// <param name="context">Context information</param>
        /// <returns>A collection with key=referenceName and value=referenceValue</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var resultCollection = new Dictionary<string, string>();
            // The result is copied into a new dictionary. If the shared importer ever returned the
            // same key twice, Add would throw an ArgumentException.
            foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                resultCollection.Add(reference.Key, reference.Value);
            }

            return resultCollection;
        }
        /// <summary>
        /// Reads all the child entities defined via an Aggregates and/or Owns association
        /// </summary>
        /// <param name="entityIdentifier">The current entity id</param>
        /// <param name="context">The assembly importer</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }


        /// <summary>
        /// Removes children that were deleted.
        /// </summary>
        /// <param name="entityIdentifier">The current entity id</param>
        /// <param name="context">The import context</param>
        /// <param name="replicationPoint">Replication point</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context,
            ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <inheritdoc/>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out value must be assigned on every path, which is why it is set here before the
            // call, even though the call sets it again.
            value = null;
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;

            return false;
        }

        /// <summary>
        /// Get the last element the given entity was derived from. Overrider method introduced for entities with
        /// revision, cause in this case, a FK to a revision is stored.
        /// </summary>
        /// <param name="entity">The entity</param>
        /// <param name="context">The xmi importer</param>
        /// <returns>The Id</returns>
        public override long GetLastRevisionId(VariationPoint entity, ImportContext context)
        {
            // The id of the revision point is returned and not the entity id, because for entities
            // with revisions the link to what they came from points at a revision.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.VariationPointRevisionPointId;
            }
            // If the entity has no revision yet, the base implementation of the importer decides
            // the id.
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Given the import-context, this method can perform some preliminary tasks (like neutralizing xml-content)
        /// </summary>
        /// <param name="context">The current import context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // only take deleted entities into account, if the assembly is imported into a clean context
            if (context.Configuration.ImportMode != ImportMode.AssemblyAdapt &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.NotSet)
            {
                // ensure deremoved variation point revisions
                foreach (var deletedEntity in VariationPointRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Only the entity id and the revision point id are known for a deleted
                    // revision, so the three identifier strings are left empty.
                    var deletedEntityIdentifier = new EntityRevisionImportIdentifier(typeof(VariationPoint), deletedEntity.VariationPointId, String.Empty, String.Empty, string.Empty, deletedEntity.VariationPointRevisionPointId);
                    // The deleted revisions are registered before the import starts, so that when
                    // the import is compared later it can tell deletions apart from elements that
                    // are simply missing.
                    context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
                }
            }
        }

        /// <summary>
        /// The names are passed through lazily, so the shared importer is not asked until the
        /// caller enumerates the result.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var propName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return propName;
            }

          
        }

        /// <summary>
        /// The names are passed through lazily, so the shared importer is not asked until the
        /// caller enumerates the result.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            
            foreach (var propName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return propName;
            }
           
        }

        /// <summary>
        /// The names are passed through lazily, so the shared importer is not asked until the
        /// caller enumerates the result.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            
            foreach (var propName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return propName;
            }
          
        }

        /// <summary>
        /// Resets all required references which have been set while an update of required references failed because
        /// of FKs to an element coming later than the current element
        /// </summary>
        /// <param name="entity">The entity</param>
        /// <param name="context">Context information</param>
        public override void ResetRequiredReferences(VariationPoint entity, ImportContext context)
        {
            // Resetting the references lets a later pass try this element again, once the elements
            // it refers to have been imported.
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Some file formats have an attribute added that must be in the xmi context of a specific schema version
        /// otherwise it must be added afterwards for the import.
        /// </summary>
        /// <param name="attributes">Current attributes to check</param>
        /// <param name="context">Import context information</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // This only calls the base importer; no attribute is added for this type.
            base.EnsureAttributeExists(attributes, context);
        }
        #endregion
    }
}
