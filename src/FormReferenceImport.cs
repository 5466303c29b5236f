using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;
using NHibernate.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Import class for FormReference.
    /// </summary>
    public class FormReferenceImport : EntityImportBase<FormReference, ImportContext>
    {
        /// <summary>
        /// Updates the required references.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="entityId">The entity id.</param>
        /// <param name="oldId">The old id of the entity.</param>
        /// <param name="parentEntity">The entity identifier.</param>
        /// <param name="parentChildPropertyName">The child relationship with which the parent/child entities are connected.</param>
        /// <param name="references">A combined dictionary of the xmi and attribute references for this entity. This dictionary can be altered by this method to reuse the code for attributes and xmi references. Use an TryGetValue for accessing these references and not the indexer.</param>
        /// <param name="xmlReader">The xml reader.</param>
        /// <param name="elementImportMode">The element import mode. This can therefore mean creation or merge mode for this element. The behaviour of this method can differ based on the mode in which it is used.</param>
        /// <param name="context">The context.</param>
        public override RequiredReferencesState UpdateRequiredReferences(FormReference entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Any result from the base other than Mergeable is passed on; Mergeable is reported
            // as Success. FormReference itself has no required references to resolve.
            RequiredReferencesState state = context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            if (state != RequiredReferencesState.Mergeable)
            {
                return state;
            }
            return RequiredReferencesState.Success;
        }
        /// <summary>
        /// Updates the attributes provided by the xml import.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="attributes">A dictionary containing the attributes as provided in the xml.</param>
        /// <param name="context">The context.</param>
        public override void UpdateAttributes(FormReference entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateAttributes (entity, attributes, context);
            // Attributes in this set are left untouched during the merge, so values changed
            // locally are not overwritten.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            // When ControlName is missing from the xml, it is reset to an empty string instead of
            // keeping its old value. The import therefore replaces the value and does not only add
            // to it.
            if (ExecuteAttributeMerge("ControlName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ControlName"))
                {
                    entity.ControlName = attributes["ControlName"];
                }
                else
                {
                    entity.ControlName = string.Empty;
                }
            }
            // When ReferenceKind is missing, it falls back to Description. This must match the
            // default used in GetAttributes and CheckEqualityOnAttributes, or entities that were
            // just imported would compare as changed.
            if (ExecuteAttributeMerge("ReferenceKind", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ReferenceKind"))
                {
                    // The conversion goes through the context's enum converter, so the xml string
                    // must be one of the names that converter accepts for FormReferenceKind.
                    entity.ReferenceKind = context.XmlEnumConvert.ToEnum<FormReferenceKind>(attributes["ReferenceKind"]);
                }
                else
                {
                    entity.ReferenceKind = FormReferenceKind.Description;
                }
            }
        }
        /// <summary>
        /// Reads the entity content from the xml reader.
        /// </summary>
        /// <param name="reader">The xml reader.</param>
        /// <param name="entity">The entity instance.</param>
        /// <param name="context">The context.</param>
        public override void ReadFileStreamReference(FormReference entity, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadFileStreamReference (entity, reader, context);
        }
        /// <summary>
        /// Updates the file stream provided by the xml import.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="fileStreamColumnName">The column name of the file stream.</param>
        /// <param name="reader">The xml reader.</param>
        /// <param name="context">The context.</param>
        public override void UpdateFileStream(FormReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateFileStream (entity, fileStreamColumnName, reader, context);
        }
        /// <summary>
        /// Updates the references that are provided in the xmi reference format in the dictionary.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="oldId">The id of the entity currently present in the xmi structured document.</param>
        /// <param name="references">A combined dictionary of the xmi and attribute references for this entity.</param>
        /// <param name="removeReferences">A boolean indicating if certain references need to be removed. This is true if immediate deletion is enabled and the entity is completely deleted.</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences(FormReference entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateReferences (entity, oldId, references, removeReferences, context);
        }
        /// <summary>
        /// Merges a child element defined in the xml reader into the entity instance.
        /// </summary>
        /// <param name="xmlReader">The xml reader at the position of the element defining the child.</param>
        /// <param name="entityIdentifier">The identifier of the entity to which the child entity is added.</param>
        /// <param name="xmiId">The id of the child entity used in the xmi structured document.</param>
        /// <param name="uuid">The uuid of the child entity derived from the xmi structured document.</param>
        /// <param name="context">The context.</param>
        /// <param name="parentImportMode">The import mode of the parent element.</param>
        public override ChildMergeState MergeChildElement (XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The base gets the first chance to handle the child element. Merged or Abort stops
            // processing here.
            var result = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (result == ChildMergeState.Merged || result == ChildMergeState.Abort)
            {
            return result;
            }
            // An element in the entities namespace that the base did not handle must name its
            // type. Otherwise the import cannot tell which entity to create, so it fails.
            if (xmlReader.NamespaceURI == context.Configuration.EntitiesNamespace)
            {
            if (GetEntityTypeName(xmlReader) == null)
            {
            throw new ImportException("Child entity must provide a type name.");
            }
            }
            // None tells the caller that this importer did not handle the element.
            return ChildMergeState.None;
        }
        /// <summary>
        /// Sets the parent entity on the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent instance.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="context">The context.</param>
        public override void SetParent(FormReference entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetParent (entity, parent, parentChildPropertyName, context);
        }
        /// <summary>
        /// Checks if the entity provides support for unique identifiers by retrieving the implementing class which supports identifiers.
        /// </summary>
        /// <param name="context">The context.</param>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers (context);
        }
        /// <summary>
        /// Sets the entity uuid.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="context">The context.</param>
        public override void SetUuid(FormReference entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid (entity, uuid, context);
        }
        /// <summary>
        /// Gets the entity uuid.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="context">The context.</param>
        public override string GetUuid(FormReference entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid (entity, context);
        }
        /// <summary>
        /// Sets the object uuid.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="context">The context.</param>
        public override void SetOuid(FormReference entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid (entity, ouid, context);
        }
        /// <summary>
        /// Gets the object uuid.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="context">The context.</param>
        public override string GetOuid(FormReference entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid (entity, context);
        }
        /// <summary>
        /// Sets the copy uuid.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        public override void SetCuid(FormReference entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid (entity, cuid, context);
        }
        /// <summary>
        /// Gets the copy uuid.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="context">The context.</param>
        public override string GetCuid(FormReference entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid (entity, context);
        }
        /// <summary>
        /// Sets the IsStub flag.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="value">The new value for the flag.</param>
        /// <param name="context">The context.</param>
        public override void SetIsStub(FormReference entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub (entity, value, context);
        }
        /// <summary>
        /// Check if the specific entity knows the element as an xmi child element.
        /// </summary>
        /// <param name="localName">The local name.</param>
        /// <param name="context">The context.</param>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // FormReference declares no child elements of its own, so only the base can recognise
            // one.
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks for modifications since the replication point
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="context">The context.</param>
        /// <param name="mergeReplicationPoint">The information of the replication point.</param>
        public override bool CheckForModificationsOnTarget(FormReference entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // The revision is looked up at the replication point used for the merge. If no
            // revision exists at that point, no modification is reported.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null)
            {
                // A version that is now higher than the one recorded at the replication point
                // means the target was edited after the last synchronisation. For example, a
                // revision at version 3 and an entity at version 5 return true.
                if (revision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Check the equality of the specific entity knows the elements as attributes.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="attributes">The attributes dictionary.</param>
        /// <param name="context">The context.</param>
        public override bool CheckEqualityOnAttributes(FormReference entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The comparison skips the same ignored attributes as UpdateAttributes, so that
            // equality and merge agree on which fields count.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("ControlName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ControlName"))
                {
                    if (entity.ControlName != attributes["ControlName"])
                    {
                        return false;
                    }
                }
                else if (entity.ControlName != string.Empty)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("ReferenceKind", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ReferenceKind"))
                {
                    if (entity.ReferenceKind != context.XmlEnumConvert.ToEnum<FormReferenceKind>(attributes["ReferenceKind"]))
                    {
                        return false;
                    }
                }
                else if (entity.ReferenceKind != FormReferenceKind.Description)
                {
                    return false;
                }
            }
            // The base attributes are compared last. The own attributes, which are cheap to check,
            // can end the comparison early.
            if (context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes (entity, attributes, context) == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Check the equality of the specified entity on the xmi references.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="references">The references dictionary.</param>
        /// <param name="context">The context.</param>
        public override ComparisionState CheckEqualityOnReferences(FormReference entity, Dictionary<string, string> references, ImportContext context)
        {
            // FormReference has no references of its own, so the first difference the base finds
            // decides the result.
            var resultIDependsRelationship = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences (entity, references, context);
            if (resultIDependsRelationship != ComparisionState.Equal)
            {
                return resultIDependsRelationship;
            }
            return ComparisionState.Equal;
        }
        /// <summary>
        /// Performs the preliminary file storage comparision between a persistent entity and a mergection xml entity on an individual file stream.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="reader">The xml reader.</param>
        /// <param name="context">The context.</param>
        public override ComparisionState PerformPreliminaryFileStreamCheck(FormReference entity, XmlReader reader, ImportContext context)
        {
            var resultIDependsRelationship = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck (entity, reader, context);
            if (resultIDependsRelationship != ComparisionState.Equal)
            {
                return resultIDependsRelationship;
            }
            return ComparisionState.Equal;
        }
        /// <summary>
        /// Check the equality of a specific file stream against the persistent entity.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="fileStreamColumnName">The column name of the file stream.</param>
        /// <param name="reader">The xml reader.</param>
        /// <param name="context">The context.</param>
        public override bool CheckEqualityOnFileStreams(FormReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams (entity, fileStreamColumnName, reader, context) == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Gets all attributes implemented by this class and its parent classes.
        /// </summary>
        /// <param name="xmlAttributes">The base xml attributes.</param>
        /// <param name="context">The context.</param>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // A new dictionary is built so the caller's xml dictionary stays unchanged. Add throws
            // if the base already returned one of these keys, so ControlName and ReferenceKind
            // must stay unique to this class.
            var attributes = new Dictionary<string, string>();
            var attributesIDependsRelationship = context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context);
            foreach (var attribute in attributesIDependsRelationship)
            {
                attributes.Add (attribute.Key, attribute.Value);
            }
            if (xmlAttributes.ContainsKey("ControlName"))
            {
                attributes.Add("ControlName", xmlAttributes["ControlName"]);
            }
            else
            {
                // Missing attributes are filled with the same defaults UpdateAttributes uses, so
                // later lookups find every key.
                attributes.Add("ControlName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("ReferenceKind"))
            {
                attributes.Add("ReferenceKind", xmlAttributes["ReferenceKind"]);
            }
            else
            {
                // The default enum value is turned back into its xml string form, so this entry
                // has the same shape as values read from xml.
                attributes.Add("ReferenceKind", context.XmlEnumConvert.ToString(FormReferenceKind.Description));
            }
            return attributes;
        }
        /// <summary>
        /// Gets all references implemented by this class and its parent classes.
        /// </summary>
        /// <param name="xmlReferences">The base xml references.</param>
        /// <param name="context">The context.</param>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();
            var referencesIDependsRelationship = context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context);
            foreach (var reference in referencesIDependsRelationship)
            {
                references.Add (reference.Key, reference.Value);
            }
            return references;
        }
        /// <summary>
        /// Reads the child entities referenced by the specified entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">The child entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadChildEntities (entityIdentifier, context);
        }
        /// <summary>
        /// Remove specified children based on their entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IDependsRelationshipImportInstance.RemoveChildren (entityIdentifier, context, replicationPoint);
        }
        /// <summary>
        /// Evaluates string attributes and tries to convert them to a target object type if supported.
        /// </summary>
        /// <param name="attributeName">The attribute name.</param>
        /// <param name="attributeValue">The attribute value string.</param>
        /// <param name="context">The context.</param>
        /// <param name="value">The converted value object.</param>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // value is set to null up front so that it is assigned on every return path, including
            // false.
            value = null;
            switch(attributeName)
            {
                // Own attribute names are checked before the base's names, so these two names are
                // always converted here.
                case "ControlName":
                    value = attributeValue;
                    return true;
                case "ReferenceKind":
                    value = context.XmlEnumConvert.ToEnum<FormReferenceKind>(attributeValue);
                    return true;
            }
            // Names this class does not know are passed to the base. If neither recognises the
            // name, the method returns false with value left null.
            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gets the lastRevisionId
        /// </summary>
        public override long GetLastRevisionId(FormReference entity, ImportContext context)
        {
            // If no FormReference revision exists, the base's fallback value is used instead of a
            // fixed -1.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.FormReferenceRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }
        /// <summary>
        /// Initializes the context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted revisions are only collected for non-standard imports that use merge
            // conflict detection, because only that mode compares against deletions made before
            // the import.
            if (context.Configuration.ImportMode != ImportMode.Standard && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UseMergeConflictDetection)
            {
                // The deletions of the target project are loaded once, when the context is set up,
                // so later merge steps can recognise items deleted before the import.
                var deletedFormReferenceRevisions = FormReferenceRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedFormReferenceRevision in deletedFormReferenceRevisions)
                {
                    // The uuid, ouid and cuid are left empty. A deleted entity is recorded by
                    // type, id and revision point only.
                    EntityIdentifier identifier = new EntityRevisionImportIdentifier(typeof(FormReference), deletedFormReferenceRevision.FormReferenceId,
                                                                                     string.Empty, string.Empty, string.Empty, deletedFormReferenceRevision.FormReferenceRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }
        /// <summary>
        /// Gets all reference names implemented by this class and its parent classes.
        /// </summary>
        /// <param name="context">The context.</param>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var element in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
            {
            yield return element;
            }
        }
        /// <summary>
        /// Gets all attribute names implemented by this class and its parent classes.
        /// </summary>
        /// <param name="context">The context.</param>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The own attribute names are returned before the inherited ones. The sequence is lazy
            // and is evaluated again on each enumeration.
            yield return "ControlName";
            yield return "ReferenceKind";
            foreach (var element in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
            {
            yield return element;
            }
        }
        /// <summary>
        /// Gets all single child collection names implemented by this class and its parent classes.
        /// </summary>
        /// <param name="context">The context.</param>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var element in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
            {
            yield return element;
            }
        }
        /// <summary>
        /// Resets the required references.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="context">The context.</param>
        public override void ResetRequiredReferences(FormReference entity, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ResetRequiredReferences (entity, context);
        }
        /// <summary>
        /// Ensures that the attribute exists in the collection to prevent null pointer exceptions.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
