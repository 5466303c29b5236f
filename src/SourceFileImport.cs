using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The entity import for the <see cref="SourceFile"/> entity.
    /// </summary>
    public class SourceFileImport : EntityImportBase<SourceFile, ImportContext>
    {
        /// <summary>
        /// Update the required references for a 'SourceFile' entity while importing it.
        /// </summary>
        /// <param name="entity">Instance of a 'SourceFile' entity.</param>
        /// <param name="entityId">The id of the entity.</param>
        /// <param name="oldId">The old identifier of the entity.</param>
        /// <param name="parentEntity">The parent of the entity.</param>
        /// <param name="parentChildPropertyName">The name of the collection property in the <paramref name="parentEntity"/>
        /// which contains this entity.</param>
        /// <param name="references">The references to references to be updated.</param>
        /// <param name="xmlReader">Instance of the <see cref="XmlReader"/> object.</param>
        /// <param name="elementImportMode">The elements import mode.</param>
        /// <param name="context">The context to use to perform the import.</param>
        /// <returns>Returns an instance of the <see cref="RequiredReferencesState"/> enum.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(
            SourceFile entity,
            object entityId,
            string oldId,
            EntityIdentifier parentEntity,
            string parentChildPropertyName,
            Dictionary<string,string> references,
            XmlReader xmlReader,
            ElementImportMode elementImportMode,
            ImportContext context)
        {
            // Only NeedsFixing is passed on; every other state from the shared element import is
            // reported as Fixed.
            var baseResult = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            if(baseResult == RequiredReferencesState.NeedsFixing)
            {
                return RequiredReferencesState.NeedsFixing;
            }
            return RequiredReferencesState.Fixed;
        }

        /// <summary>
        /// Update the attributes of a 'SourceFile' entity while importing it.
        /// </summary>
        /// <param name="entity">An instance of a 'SourceFile' entity.</param>
        /// <param name="attributes">The attributes to update.</param>
        /// <param name="context">The context to use to perform the import.</param>
        public override void UpdateAttributes(SourceFile entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            var ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            // CodePage is written only when the attribute merge is not suppressed for this entity,
            // so ignored attributes keep their current value on the target.
            if(ExecuteAttributeMerge("CodePage", ignoredAttributes))
            {
                if(attributes.ContainsKey("CodePage"))
                {
                    entity.CodePage = XmlConvert.ToInt64(attributes["CodePage"]);
                }
                else
                {
                    // A missing CodePage attribute is read as zero rather than leaving the old
                    // value, so an absent attribute and an explicit zero import the same way.
                    entity.CodePage = 0;
                }
            }
        }

        /// <summary>
        /// Read the file stream reference while importing a 'SourceFile' entity.
        /// </summary>
        /// <param name="entity">An instance of a 'SourceFile' entity.</param>
        /// <param name="reader">An instance of the <see cref="XmlReader"/> class.</param>
        /// <param name="context">The context to use to perform the import.</param>
        public override void ReadFileStreamReference(SourceFile entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Update the file stream for a given 'SourceFile' entity while importing it.
        /// </summary>
        /// <param name="entity">An instance of the 'SourceFile' entity for which the file stream shall be updated.</param>
        /// <param name="fileStreamColumnName">The name of the file stream column whose data shall be updated.</param>
        /// <param name="reader">An instance of the <see cref="XmlReader"/> class.</param>
        /// <param name="context">The context to use to perform the import.</param>
        public override void UpdateFileStream(SourceFile entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }
        
        /// <summary>
        /// Update the references of a 'SourceFile' entity while importing it.
        /// </summary>
        /// <param name="entity">An instance of a 'SourceFile' entity.</param>
        /// <param name="oldId">The old identifier of the entity.</param>
        /// <param name="references">The reference identifiers to update be updated.</param>
        /// <param name="removeReferences">Determines whether to remove the references or not.</param>
        /// <param name="context">The context to use to perform the import.</param>
        public override void UpdateReferences(SourceFile entity, string oldId,
            Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Merges the child entity if it is the SourceFile's child (recursively using base classes).
        /// </summary>
        /// <param name="xmlReader">The XmlReader used to read child entity</param>
        /// <param name="entityIdentifier">The SourceFile's entity identifier</param>
        /// <param name="xmiId">The xmi id of a child entity</param>
        /// <param name="uuid">The UUID of a child entity (could be unset)</param>
        /// <param name="ouid">The OUID of a child entity (could be unset)</param>
        /// <param name="cuid">The CUID of a child entity (could be unset)</param>
        /// <param name="context">The context to use to perform the import</param>
        /// <param name="parentImportMode">Specifies the import mode of the parent</param>
        /// <returns>The merge state of a child entity</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier,
            string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The shared element import gets the first chance at the child; only an element it did
            // not process is checked against the SourceFile collections.
            var baseResult = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // Failed is passed back as it is, so a failure in the shared element import is never
            // retried as a SourceFileItems child.
            if(baseResult == ChildMergeState.Processed || baseResult == ChildMergeState.Failed)
            {
                return baseResult;
            }
            // Only elements in the configured entities namespace can be SourceFile children;
            // anything else is left to the caller by reporting NotProcessed.
            if(xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotProcessed;
            }
            var actualEntityTypeName = GetEntityTypeName(xmlReader);
            if(actualEntityTypeName == null)
            {
                // A child in the entities namespace without a type name cannot be created or
                // matched, so the import stops here instead of skipping it.
                throw new ImportException("Child entity must provide a type name.");
            }
            EntityImportIdentifier collectionEntity = null;
            switch(xmlReader.LocalName)
            {
                case "SourceFileItems":
                    // In Remove mode the collection is not merged and collectionEntity stays null,
                    // but MergeOrCreateEntity is still called so the child element is consumed and
                    // handled.
                    if(context.Configuration.ImportMode != ImportMode.Remove)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "SourceFileItems", actualEntityTypeName, xmiId, uuid,
                            ouid, cuid, context, parentImportMode, ref collectionEntity);
                    }
                    // Any SourceFileItems element ends here with the state from
                    // MergeOrCreateEntity; collectionEntity is filled by MergeChildCollection only
                    // when the import mode is not Remove.
                    return MergeOrCreateEntity(xmlReader, actualEntityTypeName, entityIdentifier, "SourceFileItems", collectionEntity, context, parentImportMode);
            }
            return  ChildMergeState.NotProcessed;
        }

        /// <summary>
        /// Sets the parent of the <see cref="SourceFile"/> entity during the parse operation.
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="parent">The instance of the parent <see cref="IEntity"/> entity.</param>
        /// <param name="parentChildPropertyName">The name of the collection property (on the parent side)
        /// that contains instances of <see cref="SourceFile"/> entity.</param>
        /// <param name="context">The context to use to perform the import.</param>
        public override void SetParent(SourceFile entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Checks if a spezific import class supports unique identifiers
        /// </summary>
        /// <param name="context">The import context</param>
        /// <returns>true, if the import class supports unique identifiers</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the uuid for <see cref="SourceFile"/> entity while importing it.
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="uuid">The uuid to set.</param>
        /// <param name="context">The import context</param>
        public override void SetUuid(SourceFile entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the uuid of a <see cref="SourceFile"/> entity.
        /// </summary>
        /// <param name="entity"> The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="context">The import context</param>
        /// <returns>The uuid of the entity.</returns>
        public override string GetUuid(SourceFile entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the ouid for a <see cref="SourceFile"/> entity while importing it.
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="ouid">The ouid to set.</param>
        /// <param name="context">The import context</param>
        public override void SetOuid(SourceFile entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the ouid of a given <see cref="SourceFile"/> entity.
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="context">The import context</param>
        /// <returns>The ouid of the entity.</returns>
        public override string GetOuid(SourceFile entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the cuid for a <see cref="SourceFile"/> entity while importing it.
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="cuid">The cuid to set.</param>
        /// <param name="context">The import context</param>
        public override void SetCuid(SourceFile entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the cuid of a <see cref="SourceFile"/> entity.
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="context">The import context</param>
        /// <returns>The cuid of the entity.</returns>
        public override string GetCuid(SourceFile entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the IsStub property of a <see cref="SourceFile"/> entity while importing it
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity</param>
        /// <param name="value">The value to be assigned</param>
        /// <param name="context">The import context</param>
        public override void SetIsStub(SourceFile entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Indicates whether a given local name of an XML element matches the
        /// name of a child element of an <see cref="SourceFile"/> entity.
        /// </summary>
        /// <param name="localName">The local name of an XML element which may be a child element.</param>
        /// <param name="context">The import context</param>
        /// <returns><c>true</c> in case the local name identifies a child of the given entity, otherwise <c>false</c>.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // A name the shared element import knows is a child even when it is not
            // SourceFileItems.
            if(context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            var result = false;

            // SourceFileItems is the only collection this type adds beyond the shared element
            // children.
            if(localName == "SourceFileItems")
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Checks whether diffcode modifications on the target project shall be applied.
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="context">The import context.</param>
        /// <param name="mergeReplicationPoint"> The merge replication point.</param>
        /// <returns><c>true</c> if the entity was modified on the target since the replication point.</returns>
        public override bool CheckForModificationsOnTarget(SourceFile entity, ImportContext context,
            ReplicationPointInformation mergeReplicationPoint)
        {
            // The revision stored at the merge replication point gives the version the target had
            // then; a higher current version means the target changed afterwards.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession,
                mergeReplicationPoint.Id);
            // With no revision at that replication point, the entity is treated as not modified on
            // the target.
            if(revision != null &&
                revision.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the given set of attributes of the given entity have the same values.
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="attributes">The attributes to check.</param>
        /// <param name="context">The import context</param>
        /// <returns><c>true</c> if all attributes are equal.</returns>
        public override bool CheckEqualityOnAttributes(SourceFile entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            // This mirrors UpdateAttributes: a missing CodePage compares as zero, so an entity
            // with CodePage zero equals an XML element that omits the attribute.
            if(ExecuteAttributeMerge("CodePage", ignoredAttributes))
            {
                if(attributes.ContainsKey("CodePage"))
                {
                    if (entity.CodePage != XmlConvert.ToInt64(attributes["CodePage"]))
                    {
                        return false;
                    }
                }
                else if (entity.CodePage != 0)
                {
                    return false;
                }
            }
            // The shared element attributes are compared only after CodePage has matched.
            if(!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks whether the given references of an element equals the references present in the XML file.
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="references">The references the instance should be compared to.</param>
        /// <param name="context">The import context.</param>
        /// <returns>An instance of the <see cref="ComparisionState"/> enum.</returns>
        public override ComparisionState CheckEqualityOnReferences(SourceFile entity, Dictionary<string, string> references, ImportContext context)
        {
            // Any state other than AreEqual from the shared element import is returned as it is.
            var element = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if(element != ComparisionState.AreEqual)
            {
                return element;
            }
            return ComparisionState.AreEqual;
        }

        /// <summary>
        /// Performs a check on the file stream reference.
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="reader">An instance of the <see cref="XmlReader"/> class which has its
        /// position on the element which describes the file stream reference.</param>
        /// <param name="context">The context to use to perform the check.</param>
        /// <returns>An instance of the <see cref="ComparisionState"/> enum.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(SourceFile entity, XmlReader reader, ImportContext context)
        {
            // The preliminary check adds nothing for SourceFile, so its result is the one from the
            // shared element import.
            var element = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if(element != ComparisionState.AreEqual)
            {
                return element;
            }
            return ComparisionState.AreEqual;
        }

        /// <summary>
        /// Checks whether the given file stream columns equals the file stream columns present in the XML file.
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="fileStreamColumnName">The name of the file stream column
        /// whose data shall be compared to.</param>
        /// <param name="reader">An instance of the <see cref="XmlReader"/> class.</param>
        /// <param name="context">The import context.</param>
        /// <returns><c>true</c> if the file streams are equal; otherwise <c>false</c>.</returns>
        public override bool CheckEqualityOnFileStreams(SourceFile entity, string fileStreamColumnName, XmlReader reader,
            ImportContext context)
        {
            if(!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the attributes needed while comparing entities.
        /// </summary>
        /// <param name="xmlAttributes">he attributes read from the XML file.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A dictionary containing the names and the values of the attributes to compare.</returns>
        public override Dictionary<string,string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // A new dictionary is built so the CodePage entry does not change the dictionary
            // returned by the shared element import.
            var attributes = new Dictionary<string,string>();
            foreach(var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(attribute.Key, attribute.Value);
            }
			if (xmlAttributes.ContainsKey("CodePage"))
			{
				// Add throws on a duplicate key, so this fails if the shared element attributes
				// already hold a CodePage entry.
				attributes.Add("CodePage", xmlAttributes["CodePage"]);
			}
			else
			{
				// The default is filled in as the XML form of zero so the comparison dictionary
				// always holds CodePage, matching the zero default used by UpdateAttributes and
				// CheckEqualityOnAttributes.
				attributes.Add("CodePage", XmlConvert.ToString(0));
			}
			return attributes;
        }

        /// <summary>
        /// Returns references identifiers which are needed while comparing entities.
        /// </summary>
        /// <param name="xmlReferences">The identifiers of the references read from the XML file.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A dictionary containing the name and the value of the references to read.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // References are copied into a new dictionary; SourceFile adds none of its own.
            var references = new Dictionary<string, string>();
            foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(reference.Key, reference.Value);
            }
            return references;
        }

        /// <summary>
        /// Reads the collection entities (if there any) for a given entity.
        /// </summary>
        /// <param name="entityIdentifier">The instance of the <see cref="EntityIdentifier"/> class.</param>
        /// <param name="context">The import context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
            // The shared element children are read first, then the SourceFileItems children are
            // added for the same entity.
            ReadSourceFileItemsChild(entityIdentifier, context);
        }

        /// <summary>
        /// Removes the children from the 'SourceFileItems' collection of an <see cref="SourceFile"/>
        /// entity while importing it in replication mode.
        /// </summary>
        /// <param name="entityIdentifier">The instance of the <see cref="EntityIdentifier"/> class.</param>
        /// <param name="context">The import context.</param>
        /// <param name="replicationPoint">The instance of the <see cref="ReplicationPointInformation"/> class.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Children are removed from SourceFileItems before the shared element import removes
            // its own children.
            RemoveChildrenFromCollection("SourceFileItems", entityIdentifier, context, replicationPoint);
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Try to get the value for a given attribute name from the given attribute value.
        /// </summary>
        /// <param name="attributeName">The name of the attribute to get the value for.</param>
        /// <param name="attributeValue">The value of the attribute.</param>
        /// <param name="context">The import context</param>
        /// <param name="value">The value of the attribute (if existing).</param>
        /// <returns><c>True</c> if a value for attribute value could be get; otherwise <c>False</c>.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out Object value)
        {
            value = null;
            switch (attributeName)
            {
                // CodePage is checked before the shared element import, so this type decides how
                // that attribute is parsed.
                case "CodePage":
                    // XmlConvert.ToInt64 throws on a value that is not a valid integer, so a
                    // malformed CodePage raises an exception instead of returning false.
                    value = XmlConvert.ToInt64(attributeValue);
                    return true;
            }
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the ID of the last revision for a <see cref="SourceFile"/> entity while importing it.
        /// </summary>
        /// <param name="entity">The instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The last revision ID.</returns>
        public override long GetLastRevisionId(SourceFile entity, ImportContext context)
        {
            // The id of the last SourceFile revision point is preferred; the base lookup is used
            // only when the entity has no revision.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.SourceFileRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes the import context.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only for merge conflict resolution; Remove imports
            // and other resolution modes never need them.
            if (context.Configuration.ImportMode != ImportMode.Remove
                && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Merge)
            {
                var deletedEntities = SourceFileRevisionExtension.GetDeletedEntities(null
                    , context.NHibernateSession
                    , context.TargetProjectUuid
                    );

                foreach(var deletedEntityRevision in deletedEntities)
                {
                    // Deleted revisions carry no uuid, ouid or cuid here, so the identifier is
                    // built from the entity id and its revision point id alone.
                    var revisionIdentidier = new EntityRevisionImportIdentifier(typeof(SourceFile)
                        , deletedEntityRevision.SourceFileId
                        , string.Empty
                        , string.Empty
                        , string.Empty
                        , deletedEntityRevision.SourceFileRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(revisionIdentidier);
                }
            }
        }

        /// <summary>
        /// Gets the names of all references of the entity.
        /// </summary>
        /// <param name="context">The context to use to perform the import.</param>
        /// <returns>Yields the name of each reference.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var baseReference in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return baseReference;
            }
        }

        /// <summary>
        /// Gets the names of all attributes of the entity.
        /// </summary>
        /// <param name="context">The context to use to perform the import.</param>
        /// <returns>Yields the name of each attribute.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // CodePage is listed before the shared element attribute names.
            yield return "CodePage";
            foreach (var baseAttribute in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return baseAttribute;
            }
        }

        /// <summary>
        /// Gets the names of all collections of the entity.
        /// </summary>
        /// <param name="context">The context to use to perform the import.</param>
        /// <returns>Yields the name of each collection.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {

            // SourceFile adds no single child collections, so only the shared element names are
            // yielded.
            foreach(var baseCollectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return baseCollectionName;
            }
        }

        /// <summary>
        /// Resets all references of the entity.
        /// </summary>
        /// <param name="entity">An instance of the <see cref="SourceFile"/> entity.</param>
        /// <param name="context">The context to use to perform the import.</param>
        public override void ResetRequiredReferences(SourceFile entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Ensures attribute values in dictionary exist for special handling
        /// </summary>
        /// <param name="attributes">An instance of a <see cref="Dictionary&lt;string, string&gt;"/>.</param>
        /// <param name="context">The context to use to perform the import.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // No SourceFile attribute needs special handling here, so only the base behaviour
            // applies.
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Reads a child entity for the 'SourceFileItems' collection of the given enitty
        /// and adds it to the import information.
        /// </summary>
        /// <param name="entityIdentifier">The instance of the <see cref="EntityIdentifier"/> class.</param>
        /// <param name="context">The import context.</param>
        private void ReadSourceFileItemsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var entity = EntityManager.Load<SourceFile>(entityIdentifier.Id, context);

            // The selector accepts every item, so all entries of SourceFileItems are registered as
            // children.
            Func<FileItem, bool> selectorFunction = 
            (childEntityInstance) =>
            {
                return true;
            };
            foreach(var childEntity in entity.SourceFileItems.Where(selectorFunction))
            {
                // Uuid, ouid, cuid and deviance identifier are read through the FileItem import,
                // so each child is identified as the FileItem import would identify it.
                context.ImportInformation.AddChildEntity(entityIdentifier, "SourceFileItems",
                    new EntityImportIdentifier(childEntity.GetType(), 
                        EntityManager.GetIdentifier(childEntity, context), 
                        context.FileItemImportInstance.GetUuid(childEntity, context), 
                        context.FileItemImportInstance.GetOuid(childEntity, context),
                        context.FileItemImportInstance.GetCuid(childEntity, context),
                        context.FileItemImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
            }
        }
    }
}
