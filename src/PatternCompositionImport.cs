/*
 * Imports PatternComposition entities by handing almost every step to the IDependsRelationship
 * importer stored on the import context, and adds only the revision handling that is specific to
 * PatternComposition. Revision lookups go through PatternCompositionRevisionExtension using the
 * context's NHibernate session: one checks whether the target changed since a replication point,
 * one finds the last revision point id, and one, during Initialize, registers deleted entities
 * with the import information. For merging child elements, recognising child names, gathering
 * attributes and references, and comparing equality, the delegate answers first and this class
 * adds nothing of its own, because its switches have no cases. Every delegating method reads
 * context.IDependsRelationshipImportInstance, so that instance has to be set on the context before
 * any of them runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Represents the import of the PatternComposition base entity.
    /// </summary>
    public class PatternCompositionImport : 
      EntityImportBase<PatternComposition, ImportContext>
    {
        /// <summary>
        /// Updates the required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityId">The entity id.</param>
        /// <param name="oldId">The old id.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="references">The references.</param>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="elementImportMode">The element import mode.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override RequiredReferencesState UpdateRequiredReferences(
          PatternComposition entity,
          object entityId,
          string oldId,
          EntityIdentifier parentEntity,
          string parentChildPropertyName,
          Dictionary<string, string> references,
          XmlReader xmlReader,
          ElementImportMode elementImportMode,
          ImportContext context)
        {
            // Only a NotPresent result from the delegate is passed through. Every other state the
            // delegate returns is reported as Updated, because PatternComposition has no required
            // references of its own to resolve here.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.NotPresent)
                return RequiredReferencesState.NotPresent;
            return RequiredReferencesState.Updated;
        }

        /// <summary>
        /// Updates the attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override void UpdateAttributes(
          PatternComposition entity,
          Dictionary<string, string> attributes,
          ImportContext context)
        {
            // All attributes are written by the delegate. No PatternComposition-specific attribute
            // is applied after it.
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
        }

        /// <summary>
        /// Reads the file stream reference.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override void ReadFileStreamReference(
          PatternComposition entity,
          XmlReader reader,
          ImportContext context)
        {
            // The file stream reference is read entirely by the delegate on the same reader, so
            // the reader's position afterwards is whatever the delegate leaves.
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Updates the file stream.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override void UpdateFileStream(
          PatternComposition entity,
          string fileStreamColumnName,
          XmlReader reader,
          ImportContext context)
        {
            // The named file stream column is passed to the delegate without change; this class
            // holds no file stream columns of its own.
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Updates the references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="oldId">The old id.</param>
        /// <param name="references">The references.</param>
        /// <param name="removeReferences">if set to <c>true</c> [remove references].</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences(
          PatternComposition entity,
          string oldId,
          Dictionary<string, string> references,
          bool removeReferences,
          ImportContext context)
        {
            // The removeReferences flag is forwarded as given, so any removal of stale references
            // happens inside the delegate.
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Merges the child element.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="xmiId">The xmi id.</param>
        /// <param name="uuid">The UUID.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        /// <param name="parentImportMode">The parent import mode.</param>
        /// <returns></returns>
        public override ChildMergeState MergeChildElement(
          XmlReader xmlReader,
          EntityIdentifier entityIdentifier,
          string xmiId,
          string uuid,
          string ouid,
          string cuid,
          ImportContext context,
          ElementImportMode parentImportMode)
        {
            // The delegate gets the first chance to merge. Only MergedMustBeDeleted or
            // MergedMustBeImported ends the method early; any other outcome falls through to this
            // type's own checks on the current element.
            ChildMergeState childMergeState = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (childMergeState == ChildMergeState.MergedMustBeDeleted || childMergeState == ChildMergeState.MergedMustBeImported)
                return childMergeState;
            // An element outside the configured entities namespace is not treated as an entity
            // child, so it is reported as NotMerged rather than rejected.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NotMerged;
            // An element in the entities namespace that yields no type name is an error. It is
            // thrown as ImportException instead of being skipped.
            if (this.GetEntityTypeName(xmlReader) == null)
                throw new ImportException("Child entity must provide a type name.");
            // The switch has no cases, so every element that gets this far ends as NotMerged.
            switch (xmlReader.LocalName)
            {
            }
            return ChildMergeState.NotMerged;
        }

        /// <summary>
        /// Attaching to the parent and interpreting parentChildPropertyName are done wholly by the
        /// delegate.
        /// </summary>
        public override void SetParent(PatternComposition entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Support for unique identifiers is whatever the delegate reports. The Uuid, Ouid and Cuid
        /// setters and getters below also read and write only through the delegate.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(PatternComposition entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(PatternComposition entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(PatternComposition entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(PatternComposition entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(PatternComposition entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(PatternComposition entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The stub flag is stored through the delegate, in the same way as the identifiers above.
        /// </summary>
        public override void SetIsStub(PatternComposition entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// A name counts as a child element only when the delegate recognises it. The switch below
        /// holds nothing but the default branch, so it always adds false.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
                return true;
            switch (localName)
            {
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks for modifications.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <param name="mergeReplicationPoint">The merge replication point.</param>
        /// <returns></returns>
        public override bool CheckForModificationsOnTarget(
          PatternComposition entity,
          ImportContext context,
          ReplicationPointInformation mergeReplicationPoint)
        {
            // Loads the revision recorded for this entity at the merge replication point. If the
            // entity's current Version is greater than the EntityVersion stored there, the target
            // changed after that point. For example, EntityVersion 3 and Version 5 gives true.
            // Equal versions, or no revision found at that point, give false.
            PatternCompositionRevision revisionByRevisionPointId = PatternCompositionRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
            if (revisionByRevisionPointId != null && revisionByRevisionPointId.EntityVersion < entity.Version)
                return true;
            return false;
        }

        /// <summary>
        /// The delegate's equality result is returned unchanged; no PatternComposition attributes
        /// are compared in addition.
        /// </summary>
        public override bool CheckEqualityOnAttributes(PatternComposition entity, Dictionary<string, string> attributes, ImportContext context)
        {
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;
            return true;
        }

        /// <summary>
        /// Any state other than Equal from the delegate, such as a difference it detected, is
        /// returned as is. Equal is returned only when the delegate itself reports Equal.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(PatternComposition entity, Dictionary<string, string> references, ImportContext context)
        {
            ComparisionState childComparison = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (childComparison != ComparisionState.Equal)
                return childComparison;
            return ComparisionState.Equal;
        }

        /// <summary>
        /// The preliminary file stream check follows the same rule as the reference comparison: the
        /// delegate's non-Equal result wins, otherwise the result is Equal.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(PatternComposition entity, XmlReader reader, ImportContext context)
        {
            ComparisionState childComparison = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (childComparison != ComparisionState.Equal)
                return childComparison;
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks the equality on file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override bool CheckEqualityOnFileStreams(
          PatternComposition entity,
          string fileStreamColumnName,
          XmlReader reader,
          ImportContext context)
        {
            // The file stream is equal exactly when the delegate says it is equal for the given
            // column.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;
            return true;
        }

        /// <summary>
        /// The delegate's attribute pairs are copied into a new dictionary, so the caller receives
        /// its own instance rather than the object the delegate returned.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> attribute in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
                attributes.Add(attribute.Key, attribute.Value);
            return attributes;
        }

        /// <summary>
        /// References are copied from the delegate's result in the same way as attributes, into a
        /// fresh dictionary.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> reference in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
                references.Add(reference.Key, reference.Value);
            return references;
        }

        /// <summary>
        /// Reading child entities is left entirely to the delegate, matching the empty child
        /// handling in MergeChildElement.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Removal of children under the given replication point is done by the delegate.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// value is cleared first and then set through the delegate's out parameter. The method
        /// returns the delegate's answer unchanged.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;
            return false;
        }

        /// <summary>
        /// Gets the last revision id.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override long GetLastRevisionId(PatternComposition entity, ImportContext context)
        {
            // The last revision id is the revision point id of the newest
            // PatternCompositionRevision. When the entity has no revision, the base implementation
            // supplies the id instead.
            PatternCompositionRevision lastRevision = PatternCompositionRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.PatternCompositionRevisionPointId;
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Deleted entities are collected only when the import mode is not Application and
        /// conflicts are resolved as ServerWins. In every other combination this method does
        /// nothing.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.Application && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ServerWins)
            {
                // A null entity is passed, so the lookup is driven by the session and the target
                // project uuid rather than by one PatternComposition.
                IEnumerable<PatternCompositionRevision> deletedEntities = PatternCompositionRevisionExtension.GetDeletedEntities((PatternComposition)null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (PatternCompositionRevision patternCompositionRevision in deletedEntities)
                {
                    // Each identifier carries the deleted entity's id and its revision point id.
                    // The three string identifiers are left empty.
                    EntityRevisionImportIdentifier revisionIdentifier = new EntityRevisionImportIdentifier(typeof(PatternComposition), patternCompositionRevision.PatternCompositionId, string.Empty, string.Empty, string.Empty, patternCompositionRevision.PatternCompositionRevisionPointId);
                    // Registering the identifier in ImportInformation records the deletion on the
                    // server side for the rest of the import.
                    context.ImportInformation.AddDeletedEntity(revisionIdentifier);
                }
            }
        }

        /// <summary>
        /// This is an iterator, so the delegate is asked for names only when the caller starts
        /// enumerating, not when the method is called. No names of this type's own are added.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (string referenceName in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
                yield return referenceName;
        }

        /// <summary>
        /// Attribute names are yielded lazily from the delegate, in the same way as reference
        /// names.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            foreach (string attributeName in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
                yield return attributeName;
        }

        /// <summary>
        /// Single-child collection names come only from the delegate; this type contributes none.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string singleChildCollectionName in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
                yield return singleChildCollectionName;
        }

        /// <summary>
        /// Required references are reset only by the delegate.
        /// </summary>
        public override void ResetRequiredReferences(PatternComposition entity, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Only the base check runs here; the delegate is not consulted for required
            // attributes.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
