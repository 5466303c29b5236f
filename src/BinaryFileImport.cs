using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for BinaryFile entities. Almost every step is handed to the generic element
    /// importer on the context, with the entity cast to IElement; only the "Content" attribute,
    /// revision lookup and deleted-revision collection are handled here.
    /// </summary>
    public class BinaryFileImport : EntityImportBase<BinaryFile, ImportContext>
    {
        /// <summary>
        /// Updates the specified known required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityId">The entity's imported id.</param>
        /// <param name="oldId">The exported id of the entity.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="parentChildPropertyName">The import id of parent entity</param>
        /// <param name="references">The required references, that are available at import time.</param>
        /// <param name="xmlReader">The current XML Reader that may be used to build fallback dependency import lists.</param>
        /// <param name="elementImportMode">The import mode for the current entitity.</param>
        /// <param name="context">The current import context.</param>
        public override RequiredReferencesState UpdateRequiredReferences(
          BinaryFile entity,
          object entityId,
          string oldId,
          EntityIdentifier parentEntity,
          string parentChildPropertyName,
          Dictionary<string, string> references,
          XmlReader xmlReader,
          ElementImportMode elementImportMode,
          ImportContext context)
        {
            // Only Unresolved is passed on; any other state from the element importer is reported
            // as Resolved, so this importer never adds a third outcome of its own.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Unresolved)
                return RequiredReferencesState.Unresolved;
            return RequiredReferencesState.Resolved;
        }

        /// <summary>
        /// Updates the attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The current import context.</param>
        public override void UpdateAttributes(BinaryFile entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The shared element attributes are applied first, then Content, so Content is set
            // last whatever the element importer did.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // Fields listed here are left as they are in the target; Content is only overwritten
            // when the merge rules allow it.
            IList<string> fieldsToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("Content", fieldsToIgnore))
            {
                // A missing Content attribute is read as empty Base64 text, which decodes to a
                // zero-length array, so the stored content is cleared rather than kept.
                if (attributes.ContainsKey("Content"))
                    entity.Content = System.Convert.FromBase64String(attributes["Content"]);
                else
                    entity.Content = System.Convert.FromBase64String(string.Empty);

            }
        }

        /// <summary>
        /// Reads the file stream reference with the specified fileName from the XML
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="reader"></param>
        /// <param name="context"></param>
        public override void ReadFileStreamReference(BinaryFile entity, XmlReader reader, ImportContext context)
        {
            // Binary file streams are read entirely by the element importer; this type adds no
            // stream handling of its own.
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Reads the file stream reference with the specified fileStream name and reference from the XML
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="fileStreamColumnName"></param>
        /// <param name="reader"></param>
        /// <param name="context"></param>
        public override void UpdateFileStream(BinaryFile entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Updates the references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="oldId">The old identifier.</param>
        /// <param name="references">The references.</param>
        /// <param name="removeReferences">Flag whether references should be removed.</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences(BinaryFile entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // References, including their removal when removeReferences is set, are handled by the
            // element importer only.
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

        }

        /// <summary>
        /// Merges the child element.
        /// </summary>
        /// <param name="xmlReader">The XML reader that contains the child element to merge.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="xmiId">The XMI id.</param>
        /// <param name="uuid">The UUID of the parent element.</param>
        /// <param name="ouid">The OUID of the parent element.</param>
        /// <param name="cuid">The CUID of the parent element.</param>
        /// <param name="context">The context.</param>
        /// <param name="parentImportMode">The parent import mode.</param>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // A child the element importer has merged, or is still merging, is returned at once
            // and never looked at below.
            ChildMergeState result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            switch (result)
            {
                case ChildMergeState.Merged:
                case ChildMergeState.MergeInProcess:
                    return result;
            }
            // Children outside the configured entities namespace are left for other handlers.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NotMerged;

            // An entity child without a type name cannot be mapped to an importer, so the import
            // is stopped with an exception instead of skipping it.
            string typeName = GetEntityTypeName(xmlReader);
            if (typeName == null)
                throw new ImportException("Child entity must provide a type name.");


            // BinaryFile has no child collections of its own, so a valid entity child that reached
            // this point is still reported as not merged.
            return ChildMergeState.NotMerged;
        }

        /// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentChildPropertyName">The import id of parent.</param>
        /// <param name="context">The context.</param>
        public override void SetParent(BinaryFile entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Gets a value indicating whether [supports unique identifiers].
        /// </summary>
        /// <param name="context">The context.</param>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The UUID.</param>
        /// <param name="context">The context.</param>
        public override void SetUuid(BinaryFile entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetUuid(BinaryFile entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the OUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The OUID.</param>
        /// <param name="context">The context.</param>
        public override void SetOuid(BinaryFile entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the OUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetOuid(BinaryFile entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the CUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The CUID.</param>
        /// <param name="context">The context.</param>
        public override void SetCuid(BinaryFile entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the CUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetCuid(BinaryFile entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the is stub.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <param name="context">The context.</param>
        public override void SetIsStub(BinaryFile entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Determines whether [is XMI child element] [the specified local name].
        /// </summary>
        /// <param name="localName">Name of the local.</param>
        /// <param name="context">The context.</param>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // XMI child elements are only those the element importer recognises; this type adds
            // none.
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
                return true;

            return false;
        }

        /// <summary>
        /// Checks for modifications on target.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <param name="mergeReplicationPoint">The merge replication point.</param>
        public override bool CheckForModificationsOnTarget(BinaryFile entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Search for an revision in the revision point of the baseline.
            var lastRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            // The target counts as modified when the revision stored at the merge baseline has an
            // older entity version than the current entity. With no revision at that point, for
            // example an entity created after the baseline, this returns false.
            if (lastRevision != null && lastRevision.EntityVersion < entity.Version)
                return true;

            return false;
        }

        /// <summary>
        /// Checks the equality on attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override bool CheckEqualityOnAttributes(BinaryFile entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Ignored fields are left out of the comparison as well, so an ignored Content never
            // makes the entity look changed.
            IList<string> fieldsToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("Content", fieldsToIgnore))
            {
                if (attributes.ContainsKey("Content"))
                {
                    // A null stored Content is never equal, even when the incoming Base64 text
                    // decodes to an empty array.
                    if (entity.Content == null || !entity.Content.SequenceEqual(System.Convert.FromBase64String(attributes["Content"])))
                            return false;
                }
                else
                {
                    // A missing Content attribute stands for empty content; only a zero-length
                    // stored array is equal to it.
                    if (entity.Content == null || !entity.Content.SequenceEqual(System.Convert.FromBase64String(string.Empty)))
                        return false;
                }
            }
            // Content is compared before the shared element attributes, so a differing Content
            // returns before the element importer is asked.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;


            return true;
        }

        /// <summary>
        /// Checks the equality on references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="references">The references.</param>
        /// <param name="context">The context.</param>
        public override ComparisionState CheckEqualityOnReferences(BinaryFile entity, Dictionary<string, string> references, ImportContext context)
        {
            // Any result other than Equal (NotEqual or NotResolved) from the element importer is
            // passed through unchanged.
            ComparisionState state = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (state != ComparisionState.Equal)
                return state;

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Performs the preliminary file stream check.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override ComparisionState PerformPreliminaryFileStreamCheck(BinaryFile entity, XmlReader reader, ImportContext context)
        {
            // Any result other than Equal from the element importer is passed through unchanged.
            ComparisionState state = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (state != ComparisionState.Equal)
                return state;

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks for equality on binarydata
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the filestream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override bool CheckEqualityOnFileStreams(BinaryFile entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;

            return true;
        }

        /// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <param name="xmlAttributes">The XML attributes.</param>
        /// <param name="context">The context.</param>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The attributes are copied into a new dictionary, so adding Content never changes the
            // element importer's result. Add throws if that result already holds a "Content" key.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
                attributes.Add(attribute.Key, attribute.Value);
            // Content is always present in the result, as an empty string when the XML has none.
            // UpdateAttributes and CheckEqualityOnAttributes rely on the same empty-means-cleared
            // rule.
            if (xmlAttributes.ContainsKey("Content"))
                attributes.Add("Content", xmlAttributes["Content"]);
            else
                attributes.Add("Content", string.Empty);
            return attributes;
        }

        /// <summary>
        /// Gets the references.
        /// </summary>
        /// <param name="xmlReferences">The XML references.</param>
        /// <param name="context">The context.</param>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
                references.Add(reference.Key, reference.Value);
            return references;
        }

        /// <summary>
        /// Reads the child entities.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Removes the children.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        /// <param name="replicationPoint">The replication Point of the Baseline.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }


        /// <summary>
        /// Translates attribute representation to the value.
        /// </summary>
        /// <param name="attributeName">The name of the attribute</param>
        /// <param name="attributeValue">Value of the Attribute</param>
        /// <param name="context">The import context.</param>
        /// <param name="value">the translated value.</param>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            // Content is decoded from Base64 here; other attribute names go to the element
            // importer. Text that is not valid Base64 makes FromBase64String throw instead of
            // returning false.
            if (attributeName == "Content")
            {
                value = System.Convert.FromBase64String(attributeValue);
                return true;
            }

            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the last revision id.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override long GetLastRevisionId(BinaryFile entity, ImportContext context)
        {
            // Uses the revision point of the newest stored revision, and falls back to the base
            // importer when the entity has no revision yet.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.BinaryFileRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes all properties of the specified importer and performs general, one time actions before/after an entity type is imported.
        /// </summary>
        /// <param name="context">The import context</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted revisions are only collected for in-memory conflict resolution, and never
            // when an identical baseline is created, because that mode does no merge that could
            // conflict.
            if (context.Configuration.ImportMode != ImportMode.CreateIdenticalBaseline && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.InMemory)
            {
                // Extension method called statically with a null entity: the query runs over the
                // whole target project, not over one file.
                var deletedForBinaryFileRevision = BinaryFileRevisionExtension.GetDeletedEntities((BinaryFile)null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deleted in deletedForBinaryFileRevision)
                {
                    // Deleted entries carry only type, id and revision point; the three unique
                    // identifiers are left empty because deleted rows are matched by id.
                    EntityRevisionImportIdentifier deletedId = new EntityRevisionImportIdentifier(typeof(BinaryFile), deleted.BinaryFileId, string.Empty, string.Empty, string.Empty, deleted.BinaryFileRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedId);
                }
            }
        }

        /// <summary>
        /// Returns the reference names
        /// </summary>
        /// <param name="context"> The Import context. </param>
        /// <returns> An Enumerator over the names of the references. </returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (string riaServicesReferenceName in context.IElementImportInstance.GetReferenceNames(context))
                yield return riaServicesReferenceName;
        }

        /// <summary>
        /// Returns the attribute names of the entity
        /// </summary>
        /// <param name="context"> The Import context. </param>
        /// <returns> An Enumerator over the names of the attributes the entity has. </returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Content is listed first, before the element importer's attribute names.
            yield return "Content";
            foreach (string riaServicesAttribute in context.IElementImportInstance.GetAttributeNames(context))
                yield return riaServicesAttribute;
        }

        /// <summary>
        /// Returns the names of the children which are embedded in single elements which are not merged on the parent.
        /// </summary>
        /// <param name="context"> The Import Context. </param>
        /// <returns> An Enumerator over the names of the children which are embedded in single elements. </returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string singleChildCollectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
                yield return singleChildCollectionName;
        }

        /// <summary>
        /// Clearing required references is done entirely by the element importer.
        /// </summary>
        public override void ResetRequiredReferences(BinaryFile entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
