using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Linq;
using System;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Import of the <see cref="MailAttachmentRship"/> entity.
    /// </summary>
    public class MailAttachmentRshipImport : EntityImportBase<MailAttachmentRship, ImportContext>
    {

        /// <summary>
        /// Updates all required reference attributes
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityId">The entity id.</param>
        /// <param name="oldId">The id in the import file</param>
        /// <param name="parentEntity">The entity identifier of the parent.</param>
        /// <param name="parentChildPropertyName">The name of the property that should contain the children.</param>
        /// <param name="references">The reference attributes.</param>
        /// <param name="xmlReader"><see cref="XmlReader"/> from which properties to be read</param>
        /// <param name="elementImportMode">The element import mode of the entity</param>
        /// <param name="context">The <see cref="ImportContext"/>.</param>
        /// <returns>RequiredReferencesState of the entity</returns>
        public override RequiredReferencesState UpdateRequiredReferences(MailAttachmentRship entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // All required references come from the shared depends-relationship import. Its
            // Deleted state is passed straight through so the caller drops the element.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Deleted)
                return RequiredReferencesState.Deleted;

            // Any other state from the shared import, including one asking to stop, is replaced by
            // ContinueElementProcessing. This type adds no required references of its own.
            return RequiredReferencesState.ContinueElementProcessing;
        }

        /// <summary>
        /// Updates the attributes of the entity using the given dictionary that contains the names and values of all attributes.
        /// </summary>
        /// <param name="entity">The entity to be updated.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The <see cref="ImportContext"/>.</param>
        public override void UpdateAttributes(MailAttachmentRship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);

        }

        /// <summary>
        /// Reads the file stream reference and stores it within the import context
        /// </summary>
        /// <param name="entity">The entity to be updated.</param>
        /// <param name="reader"><see cref="XmlReader"/> from which properties to be read</param>
        /// <param name="context">The <see cref="ImportContext"/>.</param>
        public override void ReadFileStreamReference(MailAttachmentRship entity, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);

        }

        /// <summary>
        /// Updates the file stream with the given name.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream.</param>
        /// <param name="reader"><see cref="XmlReader"/> from which properties to be readName of the file stream column</param>
        /// <param name="context">The <see cref="ImportContext"/>.</param>
        public override void UpdateFileStream(MailAttachmentRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);

        }

        /// <summary>
        /// Updates the references of the entity.
        /// </summary>
        /// <param name="entity">The entity to be updated.</param>
        /// <param name="oldId">The old xmi id.</param>
        /// <param name="references">The reference attributes.</param>
        /// <param name="removeReferences">If set to 'true' the reference will also be removed</param>
        /// <param name="context">The <see cref="ImportContext"/>.</param>
        public override void UpdateReferences(MailAttachmentRship entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

        }

        /// <summary>
        /// Checks whether the child element with the xmiId is an inner element or an independent element.
        /// If it is an inner element, read and update it and return false.
        /// If it belongs to another target class than the parent, but same XmiId,  return false and let it be read later within its target class.
        /// </summary>
        /// <param name="xmlReader"><see cref="XmlReader"/> from which properties to be read</param>
        /// <param name="entityIdentifier">The entity identifier of the parent entitiy.</param>
        /// <param name="xmiId">The xmiId.</param>
        /// <param name="uuid">The universal unique id.</param>
        /// <param name="ouid">The original unique id.</param>
        /// <param name="cuid">The common unique id.</param>
        /// <param name="context">The <see cref="ImportContext"/>.</param>
        /// <param name="parentImportMode">The element import mode of the parent</param>
        /// <returns>
        ///  Returns 'true' if the child element was an outher element 
        ///  and should be read by the implementing <see cref="EntityImportBase{TEntity,TContext}"/> class, otherwise 'false'
        /// </returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Delegates first to the shared depends-relationship import. If it already merged or
            // removed the child, that result is final and none of this type's own checks run.
            ChildMergeState result = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (result == ChildMergeState.Merged || result == ChildMergeState.Removed)
                return result;

            // Only elements in the configured entities namespace can be child entities. Anything
            // else is left for its own importer to read.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NotMerged;

            // An element in the entities namespace with no type name cannot be mapped to an
            // importer, so the import aborts instead of skipping it.
            if (GetEntityTypeName(xmlReader) == null)
                throw new ImportException("Child entity must provide a type name.");


            // This type declares no inner child elements of its own, so a child that reaches this
            // point is always reported as not merged.
            return ChildMergeState.NotMerged;
        }

        /// <summary>
        /// Sets the parent to the child entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent entity.</param>
        /// <param name="parentChildPropertyName">The name of the property that should contain the children.</param>
        /// <param name="context">The <see cref="ImportContext"/>.</param>
        public override void SetParent(MailAttachmentRship entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);

        }

        /// <summary>
        /// Determines whether the entity type supports uuid, ouid and cuid
        /// </summary>
        /// <param name="context">The <see cref="ImportContext"/>.</param>
        /// <returns>
        ///   <c>true</c> if the entity type supports uuids; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>
        /// Given uuid/ouid/cuid's are mandatory for objects of type IUniMod. 
        /// Thus, we can safely ask one time in this method whether the entity type supports uuid/ouid/cuid.  
        /// </remarks>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Whether uuid, ouid and cuid are supported is decided by the shared import, so the
            // unique id getters and setters below follow the same rule.
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the uuid (universal unique id).
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The uuid (universal unique id).</param>
        /// <param name="context">Import context</param>
        public override void SetUuid(MailAttachmentRship entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);

        }

        /// <summary>
        /// Gets the uuid (universal unique id).
        /// <param name="entity">The entity.</param>
        /// <param name="context">Import context</param>
        /// </summary>
        /// <returns>Returns the uuid (universal unique id) or null.</returns>
        public override string GetUuid(MailAttachmentRship entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the ouid (original unique id).
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The ouid (original unique id).</param>
        /// <param name="context">Import context</param>
        public override void SetOuid(MailAttachmentRship entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);

        }

        /// <summary>
        /// Gets the ouid (original unique id).
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Import context</param>
        /// <returns>Returns the ouid (original unique id) or null.</returns>
        public override string GetOuid(MailAttachmentRship entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the cuid (common unique id).
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The cuid (common unique id).</param>
        /// <param name="context">Import context</param>
        public override void SetCuid(MailAttachmentRship entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);

        }

        /// <summary>
        /// Gets the cuid (common unique id).
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Import context</param>
        /// <returns>Returns the cuid (common unique id) or null.</returns>
        public override string GetCuid(MailAttachmentRship entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the 'IsStub' property of an entity.
        /// This property is used for the stub import/export algorithm.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">The 'IsStub' value to be set.</param>
        /// <param name="context">Import context</param>
        public override void SetIsStub(MailAttachmentRship entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Checks whether the element is an xmi child element.
        /// </summary>
        /// <param name="localName">Local name of the element</param>
        /// <param name="context">The import context.</param>
        /// <returns>True, if the element is an xmi child element else false is returned.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Only the shared depends-relationship import defines child elements for this type.
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
                return true;

            return false;
        }

        /// <summary>
        /// Check for modifications on target
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Import context</param>
        /// <param name="mergeReplicationPoint">The merge replication point</param>
        /// <returns>True, if the entity in the target database has been modified. False, if no modifications could be detected.</returns>
        public override bool CheckForModificationsOnTarget(MailAttachmentRship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision this entity had at the merge replication point. With no
            // revision at that point, the entity counts as unmodified, so a merge treats it as
            // changed only on the source side.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // EntityVersion records the version at the replication point. A current Version above
            // it means the target was edited after that point. For example, a revision with
            // EntityVersion 3 and a current Version 5 returns true, while 5 and 5 returns false.
            if (revision != null && revision.EntityVersion < entity.Version)
                return true;

            return false;
        }

        /// <summary>
        /// Checks the equality on all attributes of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes"><see cref="Dictionary{TKey,TValue}"/> with all attributes of the entity</param>
        /// <param name="context">Import context</param>
        /// <returns>
        /// True, if the attributes of the entity are equal on both sides otherwise false
        /// </returns>
        public override bool CheckEqualityOnAttributes(MailAttachmentRship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // This type has no attributes beyond the shared depends-relationship ones, so their
            // equality decides the result.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;

            return true;
        }

        /// <summary>
        /// Checks the equality on all references of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="references"><see cref="Dictionary{TKey,TValue}"/> with all references of the entity</param>
        /// <param name="context">Import context</param>
        /// <returns>
        /// True, if the references of the entity are equal on both sides otherwise false
        /// </returns>
        public override ComparisionState CheckEqualityOnReferences(MailAttachmentRship entity, Dictionary<string, string> references, ImportContext context)
        {
            // Any result other than Equal from the shared comparison is returned unchanged, so
            // callers can tell the kinds of difference apart.
            var result = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.Equal)
                return result;

            return ComparisionState.Equal;
        }


        /// <summary>
        /// Performs the preliminary file stream check.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader"><see cref="XmlReader" /> from which properties to be read</param>
        /// <param name="context">Import context</param>
        /// <returns>
        /// ComparisionState if the preliminary file stream vheck was successful, otherwise false.
        /// </returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(MailAttachmentRship entity, XmlReader reader, ImportContext context)
        {
            // The shared check's state is passed through unchanged. This type has no file streams
            // of its own to check.
            var result = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (result != ComparisionState.Equal)
                return result;

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks the equality on all filestream references of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column</param>
        /// <param name="reader"><see cref="XmlReader"/> from which properties to be read</param>
        /// <param name="context">Import context</param>
        /// <returns>
        /// True, if the references of the entity are equal on both sides otherwise false
        /// </returns>
        public override bool CheckEqualityOnFileStreams(MailAttachmentRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;

            return true;
        }

        /// <summary>
        /// Converts the original attributes into attributes to be added to a new entity
        /// </summary>
        /// <param name="xmlAttributes">The original attributes</param>
        /// <param name="context">Import context</param>
        /// <returns>Attributes passed to new entities</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The entries are copied into a new dictionary so the caller owns the result. Add
            // throws if the shared import yields the same key twice.
            var result = new Dictionary<string, string>();
            foreach (var item in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(item.Key, item.Value);
            }

            return result;
        }

        /// <summary>
        /// Converts the original references into references to be added to a new entity
        /// </summary>
        /// <param name="xmlReferences">The original references</param>
        /// <param name="context">Import context</param>
        /// <returns>References passed to new entities</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // The entries are copied into a new dictionary so the caller owns the result. A
            // duplicate key from the shared import makes Add throw.
            var result = new Dictionary<string, string>();
            foreach (var item in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(item.Key, item.Value);
            }

            return result;
        }

        /// <summary>
        /// Reads the child entities.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The import context</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);

        }

        /// <summary>
        /// Removes all children of the entity identified by the entity identifier
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The import context.</param>
        /// <param name="replicationPoint">The replication point associated to the deletion of the children.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);

        }

        /// <summary>
        /// Tries to fetch a backreferencing enity using the given attribute type and attribute value
        /// </summary>
        /// <param name="attributeName">The type of the attribute.</param>
        /// <param name="attributeValue">The value of the attribute.</param>
        /// <param name="context">The import context.</param>
        /// <param name="value">The value.</param>
        /// <returns>True if the attribute could be fetched</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out value must be assigned before the call. It is then overwritten by the shared
            // lookup, whatever that lookup returns.
            value = null;
            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;

            return false;
        }

        /// <summary>
        /// Gets the revision id of the last revision of the entity
        /// </summary>
        /// <param name="entity">The entity</param>
        /// <param name="context">The import context.</param>
        /// <returns>Returns the revision id of the last revision of the entity</returns>
        public override long GetLastRevisionId(MailAttachmentRship entity, ImportContext context)
        {
            // The last revision point id is read from the entity's own revision history in the
            // current NHibernate session.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.MailAttachmentRshipRevisionPointId;

            // With no revision recorded, the base class supplies the fallback id.
            return base.GetLastRevisionId(entity, context);
        }

        /// <inheritdoc/>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are only collected when merging with UseOriginal conflict
            // resolution. In every other mode or conflict setting, Initialize registers nothing.
            if (context.Configuration.ImportMode == ImportMode.Merge && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UseOriginal)
            {
                // The null entity, cast to MailAttachmentRship, is only there to select this
                // extension method overload. The query is scoped by the session and the target
                // project's uuid, not by any single entity.
                var deletedMailAttachmentRships = MailAttachmentRshipRevisionExtension.GetDeletedEntities((MailAttachmentRship)null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var removedMailAttachmentRship in deletedMailAttachmentRships)
                {
                    // The uuid, ouid and cuid are left empty. A deleted entity is identified by
                    // its type, its id and the revision point of its deletion.
                    var identifier = new EntityRevisionImportIdentifier(typeof(MailAttachmentRship), removedMailAttachmentRship.MailAttachmentRshipId, string.Empty, string.Empty, string.Empty, removedMailAttachmentRship.MailAttachmentRshipRevisionPointId);
                    // Registering the deletion up front lets later merge steps see that the target
                    // removed this relationship.
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        /// <summary>
        /// Gets the names of all references the entity can have
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>IEnumerable of names</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This type declares no reference names beyond the shared depends-relationship ones.
            // Because of yield, the names are produced lazily on each enumeration.
            foreach (var n in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
                yield return n;
        }

        /// <summary>
        /// Gets the names of all attributes the entity can have
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>IEnumerable of names</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Attribute names come only from the shared depends-relationship import and are
            // enumerated lazily.
            foreach (var n in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
                yield return n;
        }

        /// <summary>
        /// Gets the names of all single child collections the entity can have
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>IEnumerable of names</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Single child collection names come only from the shared import and are enumerated
            // lazily.
            foreach (var n in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
                yield return n;
        }

        /// <summary>
        /// Resets the required references of the entity and marks it as stub if necessary
        /// </summary>
        /// <param name="entity">The entity to be updated</param>
        /// <param name="context">Import context</param>
        public override void ResetRequiredReferences(MailAttachmentRship entity, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);

        }

        /// <summary>
        /// Ensures the given entity type's attribute.
        /// </summary>
        /// <param name="attributes"><see cref="Dictionary{TKey,TValue}"/> with all attributes of the entity</param>
        /// <param name="context">Import context</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Only the base check applies, because the shared depends-relationship import adds
            // nothing here.
            base.EnsureAttributeExists(attributes, context);

        }
    }
}
