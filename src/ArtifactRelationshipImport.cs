/*
 * Imports ArtifactRelationship entities from XMI by handing nearly every step to the importer held
 * in context.IDependsRelationshipImportInstance and adding one attribute of its own, "Identifier".
 * GetAttributes builds the attribute dictionary from the XML attributes, and UpdateAttributes and
 * CheckEqualityOnAttributes then write or compare Identifier only when
 * GetAttributesToIgnoreByUpdate and ExecuteAttributeMerge allow it. The revision methods
 * (CheckForModificationsOnTarget, GetLastRevisionId, Initialize) read revision data through the
 * NHibernate session in the context. The class keeps no instance state; the only shared state is
 * the static AttributesToIgnore list.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Provides the import ability for <see cref="ArtifactRelationship"/>.
    /// </summary>
    public class ArtifactRelationshipImport : EntityImportBase<ArtifactRelationship, ImportContext>
    {
        /// <inheritdoc />
        public override RequiredReferencesState UpdateRequiredReferences(ArtifactRelationship entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Required references come only from the delegated importer, because this type
            // declares none. An Incomplete result from it is passed on, and any other state is
            // reported as Complete.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.RequiredReferencesIncomplete)
            {
                return RequiredReferencesState.RequiredReferencesIncomplete;
            }

            return RequiredReferencesState.RequiredReferencesComplete;
        }

        /// <inheritdoc />
        public override void UpdateAttributes(ArtifactRelationship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The delegated importer writes the inherited attributes first, and Identifier is
            // handled after it, so the value this type sets is the one that remains.
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);

            // The ignore list is null unless the project is a variant and the entity is persisted
            // with a non-null Identifier. ExecuteAttributeMerge decides from that list whether
            // Identifier is written at all.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("Identifier", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Identifier"))
                {
                    entity.Identifier = attributes["Identifier"];
                }
                else
                {
                    // A missing Identifier resets the entity to an empty string rather than
                    // keeping its old value. This matches GetAttributes, which always supplies the
                    // key, and CheckEqualityOnAttributes, which treats a missing key as empty.
                    entity.Identifier = string.Empty;
                }
            }
        }

        /// <inheritdoc />
        public override void ReadFileStreamReference(ArtifactRelationship entity, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <inheritdoc />
        public override void UpdateFileStream(ArtifactRelationship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <inheritdoc />
        public override void UpdateReferences(ArtifactRelationship entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <inheritdoc />
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The inherited importer gets the first chance to claim the child element.
            var result = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // Any result other than NotFound from the inherited importer is returned unchanged,
            // so it stops processing here; NotFound falls through to this type's own checks.
            if (result != ChildMergeState.NotFound)
            {
                return result;
            }

            // Elements outside the configured entities namespace are not treated as entities here
            // and are reported as Unknown.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Unknown;
            }

            // An entities-namespace element that the inherited importer did not claim must carry a
            // type name, otherwise the import fails with ImportException.
            if (this.GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            switch (xmlReader.LocalName)
            {
            }

            // This type recognizes no child element of its own, so anything the inherited importer
            // left as NotFound ends as Unknown.
            return ChildMergeState.Unknown;
        }

        /// <inheritdoc />
        public override void SetParent(ArtifactRelationship entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent link, identifiers and stub flag below are all stored by the inherited
            // importer, so this type adds no fields of its own for them.
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <inheritdoc />
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Support for unique identifiers is decided entirely by the inherited importer.
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <inheritdoc />
        public override void SetUuid(ArtifactRelationship entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
        }

        /// <inheritdoc />
        public override string GetUuid(ArtifactRelationship entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }
        
        /// <inheritdoc />
        public override void SetOuid(ArtifactRelationship entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
        }

        /// <inheritdoc />
        public override string GetOuid(ArtifactRelationship entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }
        
        /// <inheritdoc />
        public override void SetCuid(ArtifactRelationship entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }

        /// <inheritdoc />
        public override string GetCuid(ArtifactRelationship entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }
        
        /// <inheritdoc />
        public override void SetIsStub(ArtifactRelationship entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        /// <inheritdoc />
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Valid child element names come only from the inherited importer, because this type
            // adds none.
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }


            return false;
        }

        /// <inheritdoc />
        public override bool CheckForModificationsOnTarget(ArtifactRelationship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // The revision is looked up at the merge replication point and compared with the
            // current version. For example, a revision with EntityVersion 3 and an entity at
            // Version 5 means the target changed since that point, so the result is true. If no
            // revision exists at that point, the result is false.
            var artifactRelationshipRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (artifactRelationshipRevision != null && artifactRelationshipRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }
        
        /// <inheritdoc />
        public override bool CheckEqualityOnAttributes(ArtifactRelationship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The same gating as UpdateAttributes applies, so Identifier is compared only when it
            // would also be written. For example, if the key is missing and entity.Identifier is
            // "A", the result is false. A null Identifier also differs from the empty string, so
            // it gives false too.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("Identifier", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Identifier"))
                {
                    if (entity.Identifier != attributes["Identifier"])
                    {
                        return false;
                    }
                }
                else if (entity.Identifier != string.Empty)
                {
                    return false;
                }
            }
            // The inherited attributes are compared only after Identifier has passed.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public override ComparisionState CheckEqualityOnReferences(ArtifactRelationship entity, Dictionary<string, string> references, ImportContext context)
        {
            // This type adds no references, so the inherited importer's result decides. Any state
            // other than Same is returned unchanged.
            var iDependsRelationshipCheckResult = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (iDependsRelationshipCheckResult != ComparisionState.Same)
            {
                return iDependsRelationshipCheckResult;
            }


            return ComparisionState.Same;
        }

        /// <inheritdoc />
        public override ComparisionState PerformPreliminaryFileStreamCheck(ArtifactRelationship entity, XmlReader reader, ImportContext context)
        {
            // File streams belong only to the inherited importer, so its preliminary result is
            // passed through, and this type performs no check of its own.
            var iDependsRelationshipCheckResult = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (iDependsRelationshipCheckResult != ComparisionState.Same)
            {
                return iDependsRelationshipCheckResult;
            }


            return ComparisionState.Same;
        }

        /// <inheritdoc />
        public override bool CheckEqualityOnFileStreams(ArtifactRelationship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // File stream equality is fully decided by the inherited importer.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var dictionary = new Dictionary<string, string>();
            // The inherited attributes are copied into a new dictionary. Because Dictionary.Add
            // throws on a duplicate key, the inherited importer's result must not already contain
            // "Identifier".
            var iDependsRelationshipAttributes = context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context);
            foreach (var attribute in iDependsRelationshipAttributes)
            {
                dictionary.Add(attribute.Key, attribute.Value);
            }

            if (xmlAttributes.ContainsKey("Identifier"))
            {
                dictionary.Add("Identifier", xmlAttributes["Identifier"]);
            }
            else
            {
                // The key is always present afterwards, with an empty string when the XML omits
                // it. UpdateAttributes and CheckEqualityOnAttributes rely on that default.
                dictionary.Add("Identifier", string.Empty);
            }

            return dictionary;
        }

        /// <inheritdoc />
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var dictionary = new Dictionary<string, string>();
            // The inherited references are copied unchanged into a new dictionary, and this type
            // adds no entries.
            var iDependsRelationshipReferences = context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context);
            foreach (var reference in iDependsRelationshipReferences)
            {
                dictionary.Add(reference.Key, reference.Value);
            }

            
            return dictionary;
        }

        /// <inheritdoc />
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Child entities and their removal are handled entirely by the inherited importer.
            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <inheritdoc />
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <inheritdoc />
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            // Identifier is matched before the inherited importer is asked, and its raw string is
            // returned as the value. Every other name is resolved by the inherited importer, which
            // also sets the out value.
            if (attributeName == "Identifier")
            {
                value = attributeValue;
                return true;
            }
            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            
            return false;
        }

        /// <inheritdoc />
        public override long GetLastRevisionId(ArtifactRelationship entity, ImportContext context)
        {
            // The revision point of the entity's last revision is returned when one exists; the
            // base implementation supplies the id otherwise.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ArtifactRelationshipRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <inheritdoc />
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are recorded only when importing into a project that is not empty
            // and all conflicts are shown. In every other mode this method does nothing.
            if (context.Configuration.ImportMode != ImportMode.ImportIntoEmptyProject && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ShowAllConflicts)
            {
                // Mark all deleted entities in Target Project as deleted
                ArtifactRelationship noEntity = null;
                // A typed null is passed as the entity argument, and the query is keyed by the
                // session and the target project uuid instead.
                var deletedEntities = ArtifactRelationshipRevisionExtension.GetDeletedEntities(noEntity, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedEntity in deletedEntities)
                {
                    // Each deleted entity is identified by its id and the revision point at which
                    // it was deleted, and the three string fields are left empty.
                    var revisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(ArtifactRelationship), deletedEntity.ArtifactRelationshipId, string.Empty, string.Empty, string.Empty, deletedEntity.ArtifactRelationshipRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(revisionImportIdentifier);
                }
            }
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The inherited reference names are passed through lazily and unchanged, so the
            // inherited importer is called only when enumeration starts.
            var baseReferences = context.IDependsRelationshipImportInstance.GetReferenceNames(context);
            foreach (var reference in baseReferences)
            {
                yield return reference;
            }

            yield break;
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Identifier is yielded before the inherited names. Because the method is an iterator,
            // the inherited importer is not called until enumeration moves past this first item.
            yield return "Identifier";

            var baseAttributes = context.IDependsRelationshipImportInstance.GetAttributeNames(context);
            foreach (var attribute in baseAttributes)
            {
                yield return attribute;
            }

            yield break;
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Single-child collection names come only from the inherited importer, and this type
            // adds none.
            var baseSingleChildCollections = context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context);
            foreach (var singleChildCollection in baseSingleChildCollections)
            {
                yield return singleChildCollection;
            }

            yield break;
        }

        /// <inheritdoc />
        public override void ResetRequiredReferences(ArtifactRelationship entity, ImportContext context)
        {
            // Resetting required references is delegated entirely, which matches
            // UpdateRequiredReferences, because this type has none of its own.
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // No extra check is added for Identifier, because GetAttributes already guarantees
            // that key.
            base.EnsureAttributeExists(attributes, context);
        }

        public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
        {
            // Outside variant projects nothing is ignored, so Identifier is always merged.
            if (context.Configuration.IsVariantInProject == false)
            {
                return null;
            }

            var entity = entityInstance as ArtifactRelationship;
            // A null result is also returned for an instance that is not an ArtifactRelationship,
            // a transient entity, or a null Identifier. Only a persisted variant entity that
            // already has an Identifier keeps it against the import.
            if (entity == null || entity.IsEntityTransient || entity.Identifier == null)
            {
                return null;
            }
            return AttributesToIgnore;
        }

        #region Private Fields

        /// <summary>
        /// A single shared list naming Identifier, returned to every caller of
        /// GetAttributesToIgnoreByUpdate.
        /// </summary>
        private static readonly IList<string> AttributesToIgnore = new List<string>
            {
                "Identifier"
            };

        #endregion Private Fields
    }
}
