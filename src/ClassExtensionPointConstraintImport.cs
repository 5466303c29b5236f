/*
 * Imports ClassExtensionPointConstraint entities from XML into the entity model, and compares
 * incoming data with existing entities during merges. GetAttributes and GetReferences first
 * normalize the raw XML attributes and references. UpdateAttributes and UpdateReferences then
 * write them onto an entity, or CheckEqualityOnAttributes and CheckEqualityOnReferences compare
 * them, using the same defaults, so writing attributes and then comparing the same dictionary
 * reports equality. The entity has two attributes, Kind and Value, and one reference, Reference,
 * which is resolved from an exported id to a new entity through the IElementImportInstance held by
 * the ImportContext. It has no children, file streams or required references, so those hooks
 * return fixed results, while revision data read through the NHibernate session drives the
 * modification checks, the last revision id and the deleted-entity list in AlwaysDelete merges.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Collections.Generic;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// ClassExtensionPointConstraintImport
    /// </summary>
    public class ClassExtensionPointConstraintImport : EntityImportBase<ClassExtensionPointConstraint, ImportContext>
    {
        #region UpdateRequiredReferences

        /// <summary>
        /// UpdateRequiredReferences
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="entityId">entityId</param>
        /// <param name="oldId">oldId</param>
        /// <param name="parentEntity">parentEntity</param>
        /// <param name="parentChildPropertyName">parentChildPropertyName</param>
        /// <param name="references">references</param>
        /// <param name="xmlReader">xmlReader</param>
        /// <param name="elementImportMode">elementImportMode</param>
        /// <param name="context">context</param>
        /// <returns>The state defines if the update of required references is done or failed.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(ClassExtensionPointConstraint entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The entity has no required references, so the step reports Done at once and the
            // importer has nothing to wait for.
            return RequiredReferencesState.Done;
        }

        #endregion

        #region UpdateAttributes

        /// <summary>
        /// UpdateAttributes
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="attributes">attributes</param>
        /// <param name="context">context</param>
        public override void UpdateAttributes(ClassExtensionPointConstraint entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore set is fetched once and checked for each attribute, so attributes
            // excluded for this entity and context keep their current values.
            var attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

            // Each attribute is merged only when ExecuteAttributeMerge allows it for the ignore
            // set; a skipped attribute is left as it is even if the XML carries a value.
            if (this.ExecuteAttributeMerge("Kind", attributesToIgnore))
            {
                if (attributes.ContainsKey("Kind"))
                {
                    // The XML text is turned into the enum through the context's XmlEnumConvert,
                    // the same conversion used by CheckEqualityOnAttributes and TryGetValue.
                    entity.Kind = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ClassExtensionPointConstraintKind>(attributes["Kind"]);
                }
                else
                {
                    // A missing Kind does not keep the old value but resets it to __UNDEFINED, so
                    // the entity matches an XML element that leaves the attribute out.
                    entity.Kind = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ClassExtensionPointConstraintKind.__UNDEFINED;
                }
            }

            if (this.ExecuteAttributeMerge("Value", attributesToIgnore))
            {
                if (attributes.ContainsKey("Value"))
                {
                    entity.Value = attributes["Value"];
                }
                else
                {
                    // A missing Value clears the property to null rather than keeping the earlier
                    // text. CheckEqualityOnAttributes expects exactly this state.
                    entity.Value = null;
                }
            }
        }

        #endregion

        #region ReadFileStreamReference

        /// <summary>
        /// ReadFileStreamReference
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="reader">reader</param>
        /// <param name="context">context</param>
        public override void ReadFileStreamReference(ClassExtensionPointConstraint entity, XmlReader reader, ImportContext context)
        {
        }

        #endregion

        #region UpdateFileStream

        /// <summary>
        /// UpdateFileStream
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="fileStreamColumnName">fileStreamColumnName</param>
        /// <param name="reader">reader</param>
        /// <param name="context">context</param>
        public override void UpdateFileStream(ClassExtensionPointConstraint entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        #endregion

        #region UpdateReferences

        /// <summary>
        /// UpdateReferences
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="oldId">oldId</param>
        /// <param name="references">references</param>
        /// <param name="removeReferences">removeReferences</param>
        /// <param name="context">context</param>
        public override void UpdateReferences(ClassExtensionPointConstraint entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // Three cases follow: the key is present and resolvable, present but not yet
            // resolvable, or absent.
            if (references.ContainsKey("Reference"))
            {
                string newId = references["Reference"];
                // A present key with a null id changes nothing, and the current Reference is kept.
                if (newId != null)
                {
                    // The id in the dictionary is the id from the exported document;
                    // QueryNewEntityForOldId maps it to the entity created or found in this
                    // import.
                    IElement newEntity = context.IElementImportInstance.QueryNewEntityForOldId(newId, context);
                    if (newEntity != null)
                    {
                        entity.Reference = newEntity;
                    }
                    else
                    {
                        // When the target is not imported yet, the link is recorded on the context
                        // under the attribute name "Reference" together with this entity's old id,
                        // and Reference is left unchanged for now.
                        context.AddMissingReferenceAttribute(newId, entity, oldId, "Reference");
                    }
                }
            }
            else if (removeReferences)
            {
                // Without a Reference key, the link is cleared only when removeReferences is true;
                // otherwise the existing reference survives.
                entity.Reference = null;
            }
        }

        #endregion

        #region MergeChildElement

        /// <summary>
        /// MergeChildElement
        /// </summary>
        /// <param name="xmlReader">xmlReader</param>
        /// <param name="entityIdentifier">entityIdentifier</param>
        /// <param name="xmiId">xmiId</param>
        /// <param name="uuid">uuid</param>
        /// <param name="ouid">ouid</param>
        /// <param name="cuid">cuid</param>
        /// <param name="context">context</param>
        /// <param name="parentImportMode">parentImportMode</param>
        /// <returns>merge state</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements from other namespaces are left to other handlers by returning NotHandled.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotHandled;
            }

            var entityType = this.GetEntityTypeName(xmlReader);
            // Any element in the entities namespace must name its entity type; one without a type
            // name ends the import with an ImportException.
            if (entityType == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // Even a typed child in the right namespace is not merged, because this entity
            // declares no child collections.
            return ChildMergeState.NotHandled;
        }

        #endregion

        #region SetParent

        /// <summary>
        /// SetParent
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="parent">parent</param>
        /// <param name="parentChildPropertyName">parentChildPropertyName</param>
        /// <param name="context">context</param>
        public override void SetParent(ClassExtensionPointConstraint entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent link is set only for a ClassExtensionPoint parent reached through its
            // "Constraints" property. Any other parent type or property name is ignored without
            // error.
            if (parent is ClassExtensionPoint && parentChildPropertyName == "Constraints")
            {
                entity.ClassExtensionPoint = (ClassExtensionPoint)parent;
            }
        }

        #endregion

        #region Uuid, Ouid, Cuid

        /// <summary>
        /// SupportsUniqueIdentifiers
        /// </summary>
        /// <param name="context">context</param>
        /// <returns>supported</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// SetUuid
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="uuid">uuid</param>
        /// <param name="context">context</param>
        public override void SetUuid(ClassExtensionPointConstraint entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException on text that is not a valid GUID, so a
            // malformed uuid stops the import of this element.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// GetUuid
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="context">context</param>
        /// <returns>uuid</returns>
        public override string GetUuid(ClassExtensionPointConstraint entity, ImportContext context)
        {
            // Produces the GUID text that SetUuid can parse again, so get and set round-trip.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// SetOuid
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="ouid">ouid</param>
        /// <param name="context">context</param>
        public override void SetOuid(ClassExtensionPointConstraint entity, string ouid, ImportContext context)
        {
            // Same parsing and FormatException rule as SetUuid, applied to the ouid.
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// GetOuid
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="context">context</param>
        /// <returns>ouid</returns>
        public override string GetOuid(ClassExtensionPointConstraint entity, ImportContext context)
        {
            // Text form of the ouid, readable again by SetOuid.
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// SetCuid
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="cuid">cuid</param>
        /// <param name="context">context</param>
        public override void SetCuid(ClassExtensionPointConstraint entity, string cuid, ImportContext context)
        {
            // Same parsing and FormatException rule as SetUuid, applied to the cuid.
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// GetCuid
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="context">context</param>
        /// <returns>cuid</returns>
        public override string GetCuid(ClassExtensionPointConstraint entity, ImportContext context)
        {
            // Text form of the cuid, readable again by SetCuid.
            return XmlConvert.ToString(entity.Cuid);
        }

        #endregion

        #region IsStub

        /// <summary>
        /// SetIsStub
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="value">value</param>
        /// <param name="context">context</param>
        public override void SetIsStub(ClassExtensionPointConstraint entity, bool value, ImportContext context)
        {
            // The flag is copied as given; this class does not read it anywhere.
            entity.Stub = value;
        }

        #endregion

        #region IsXmiChildElement

        /// <summary>
        /// IsXmiChildElement
        /// </summary>
        /// <param name="localName">localName</param>
        /// <param name="context">context</param>
        /// <returns>xmi child</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // No local element name is treated as an XMI child of this entity.
            return false;
        }

        #endregion

        #region CheckForModificationsOnTarget

        /// <summary>
        /// CheckForModificationsOnTarget
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="context">context</param>
        /// <param name="mergeReplicationPoint">mergeReplicationPoint</param>
        /// <returns>entity was modified</returns>
        public override bool CheckForModificationsOnTarget(ClassExtensionPointConstraint entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision this entity had at the merge replication point, using the
            // point's Id and the context's session.
            var revisionAtMergePoint = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // The target counts as modified only when a revision exists at the merge point and its
            // version is below the current one. For example, version 3 at the merge point against
            // current version 5 gives true. No revision at that point, or an equal version, gives
            // false.
            if (revisionAtMergePoint != null && revisionAtMergePoint.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region CheckEqualityOnAttributes

        /// <summary>
        /// CheckEqualityOnAttributes
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="attributes">attributes</param>
        /// <param name="context">context</param> 
        /// <returns>true if equal</returns>
        public override bool CheckEqualityOnAttributes(ClassExtensionPointConstraint entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same ignore set and merge checks as UpdateAttributes, so ignored attributes
            // never make the entity unequal.
            var attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge("Kind", attributesToIgnore))
            {
                if (attributes.ContainsKey("Kind"))
                {
                    // The XML text is converted before comparing, so spellings that XmlEnumConvert
                    // maps to the same enum value count as equal.
                    if (entity.Kind != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ClassExtensionPointConstraintKind>(attributes["Kind"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing Kind equals only __UNDEFINED, the value UpdateAttributes would
                    // store.
                    if (entity.Kind != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ClassExtensionPointConstraintKind.__UNDEFINED)
                    {
                        return false;
                    }
                }
            }

            if (this.ExecuteAttributeMerge("Value", attributesToIgnore))
            {
                if (attributes.ContainsKey("Value"))
                {
                    // String inequality here compares ordinally and is case-sensitive, so "a" and
                    // "A" differ.
                    if (entity.Value != attributes["Value"])
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing Value matches only a null property; an empty string on the entity
                    // counts as a difference.
                    if (entity.Value != null)
                    {
                        return false;
                    }
                }
            }

            // Reached only when every merged attribute matched; the first difference returns false
            // earlier.
            return true;
        }

        #endregion

        #region CheckEqualityOnReferences

        /// <summary>
        /// CheckEqualityOnReferences
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="references">references</param>
        /// <param name="context">context</param>
        /// <returns>Comparision state</returns>
        public override ComparisionState CheckEqualityOnReferences(ClassExtensionPointConstraint entity, Dictionary<string, string> references, ImportContext context)
        {
            // The result is Equal, NotEqual or Missing, checked in the order below.
            if (references.ContainsKey("Reference"))
            {
                // This check runs before the id is examined, so a present key with a null id still
                // reports NotEqual when the entity has no reference.
                if (entity.Reference == null)
                {
                    return ComparisionState.NotEqual;
                }
                var newId = references["Reference"];
                // A null id skips resolution, so an entity that already has a reference is then
                // reported Equal.
                if (newId != null)
                {
                    var newEntity = context.IElementImportInstance.QueryNewEntityForOldId(newId, context);
                    if (newEntity == null)
                    {
                        // Missing means the old id cannot be mapped to an imported entity yet,
                        // which differs from a real mismatch.
                        return ComparisionState.Missing;
                    }
                    // References are compared by Id, not by object identity, so a separately
                    // loaded copy of the same entity counts as equal.
                    if (entity.Reference.Id != newEntity.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else 
            {
                // Without a Reference key, only an entity that also has no reference is Equal.
                if (entity.Reference != null)
                {
                    return ComparisionState.NotEqual;
                }
            }

            return ComparisionState.Equal;
        }

        #endregion

        #region PerformPreliminaryFileStreamCheck

        /// <summary>
        /// PerformPreliminaryFileStreamCheck
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="reader">reader</param>
        /// <param name="context">context</param>
        /// <returns>ComparisionState</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ClassExtensionPointConstraint entity, XmlReader reader, ImportContext context)
        {
            // The entity has no file streams, so the preliminary check always reports Equal.
            return ComparisionState.Equal;
        }

        #endregion

        #region CheckEqualityOnFileStreams

        /// <summary>
        /// CheckEqualityOnFileStreams
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="fileStreamColumnName">fileStreamColumnName</param>
        /// <param name="reader">reader</param> 
        /// <param name="context">context</param>
        /// <returns>true if equal</returns>
        public override bool CheckEqualityOnFileStreams(ClassExtensionPointConstraint entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // With no file streams there is nothing to compare, so the answer is always true.
            return true;
        }

        #endregion

        #region GetAttributes

        /// <summary>
        /// GetAttributes
        /// </summary>
        /// <param name="xmlAttributes">xmlAttributes</param>
        /// <param name="context">context</param>
        /// <returns>attributes</returns>        
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // A new dictionary is built so that only the known attribute keys reach the update and
            // comparison steps; other XML keys are dropped.
            var attributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("Kind"))
            {
                attributes.Add("Kind", xmlAttributes["Kind"]);
            }
            else
            {
                // Kind is always filled in: when absent, the text for __UNDEFINED from
                // XmlEnumConvert is stored. Converting it back yields __UNDEFINED, the same result
                // as a missing key in UpdateAttributes.
                attributes.Add("Kind", context.XmlEnumConvert.ToString(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ClassExtensionPointConstraintKind.__UNDEFINED));
            }

            // Value gets no default. Its absence stays absent, which UpdateAttributes and
            // CheckEqualityOnAttributes read as null.
            if (xmlAttributes.ContainsKey("Value"))
            {
                attributes.Add("Value", xmlAttributes["Value"]);
            }

            return attributes;
        }

        #endregion

        #region GetReferences

        /// <summary>
        /// GetReferences
        /// </summary>
        /// <param name="xmlReferences">xmlReferences</param>
        /// <param name="context">context</param>
        /// <returns>references</returns>        
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Only the "Reference" key is kept; its value, which may be null, is copied unchanged.
            var references = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("Reference"))
            {
                references.Add("Reference", xmlReferences["Reference"]);
            }
            return references;
        }

        #endregion

        #region ReadChildEntities

        /// <summary>
        /// ReadChildEntities
        /// </summary>
        /// <param name="entityIdentifier">entityIdentifier</param>
        /// <param name="context">context</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        #endregion

        #region RemoveChildren

        /// <summary>
        /// RemoveChildren
        /// </summary>
        /// <param name="entityIdentifier">entityIdentifier</param>
        /// <param name="context">context</param>
        /// <param name="replicationPoint">replicationPoint</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        #endregion
        
        #region TryGetValue

        /// <summary>
        /// TryGetValue
        /// </summary>
        /// <param name="attributeName">attributeName</param>
        /// <param name="attributeValue">attributeValue</param>
        /// <param name="context">context</param>
        /// <param name="value">value</param>
        /// <returns>success</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out value is null whenever no case matches.
            value = null;

            switch (attributeName)
            {
                case "Kind":
                    // Kind is returned as the typed enum from XmlEnumConvert, not as text.
                    value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ClassExtensionPointConstraintKind>(attributeValue);
                    return true;
                case "Value":
                    // Value is a string property, so the raw text is returned as it is.
                    value = attributeValue;
                    return true;
            }
            // Names other than Kind and Value are not attributes of this entity, so the method
            // reports false.
            return false;
        }

        #endregion

        #region GetLastRevisionId

        /// <summary>
        /// GetLastRevisionId
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="context">context</param>
        /// <returns>revision id</returns>
        public override long GetLastRevisionId(ClassExtensionPointConstraint entity, ImportContext context)
        {
            // The latest revision is read through the context's NHibernate session.
            var revision = entity.GetLastRevision(context.NHibernateSession);

            if (revision != null)
            {
                // Returns the revision point id of that revision, not the revision's own id.
                return revision.ClassExtensionPointConstraintRevisionPointId;
            }

            // With no revision recorded, the decision is left to the base class.
            return base.GetLastRevisionId(entity, context);
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="context">context</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only outside plain Import mode, and only when
            // conflicts are resolved with AlwaysDelete.
            if (context.Configuration.ImportMode != ImportMode.Import)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.AlwaysDelete)
                {
                    // The deleted revisions are read for the target project given by the context's
                    // TargetProjectUuid.
                    var deletedEntities = ClassExtensionPointConstraintRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                    foreach (var item in deletedEntities)
                    {
                        // Each identifier carries the entity type, the deleted entity's id and its
                        // revision point id. Its three string fields are left empty.
                        var entityImportIdentifier = new EntityRevisionImportIdentifier(typeof(ClassExtensionPointConstraint), item.ClassExtensionPointConstraintId, string.Empty, string.Empty, string.Empty, item.ClassExtensionPointConstraintRevisionPointId);
                        // Each deleted entity is registered in ImportInformation so later import
                        // steps can see it.
                        context.ImportInformation.AddDeletedEntity(entityImportIdentifier);
                    }
                }
            }
        }

        #endregion

        #region GetReferenceNames

        /// <summary>
        /// GetReferenceNames
        /// </summary>
        /// <param name="context">context</param>
        /// <returns>reference names</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This must match the keys that GetReferences copies and that UpdateReferences and
            // CheckEqualityOnReferences read.
            yield return "Reference";
        }

        #endregion

        #region GetAttributeNames

        /// <summary>
        /// GetAttributeNames
        /// </summary>
        /// <param name="context">context</param>
        /// <returns>attribute names</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // These names must match the keys that GetAttributes, UpdateAttributes and TryGetValue
            // handle.
            yield return "Kind";
            yield return "Value";
        }

        #endregion

        #region GetSingleChildCollectionNames

        /// <summary>
        /// GetSingleChildCollectionNames
        /// </summary>
        /// <param name="context">context</param>
        /// <returns>collection names</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Returns a new empty list on each call; the entity has no single-child collections.
            return new List<string>();
        }
        #endregion

        #region ResetRequiredReferences

        /// <summary>
        /// ResetRequiredReferences
        /// </summary>
        /// <param name="entity">ClassExtensionPointConstraint</param>
        /// <param name="context">context</param>
        public override void ResetRequiredReferences(ClassExtensionPointConstraint entity, ImportContext context)
        {
        }

        #endregion

        #region EnsureAttributeExists

        /// <summary>
        /// Ensures that an attribute exists. If the attribute does not exist, default value is used.
        /// </summary>
        /// <param name="attributes">The attributes that will be ensured that they exist.</param>
        /// <param name="context">The import context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds no defaults of its own and leaves the work to the base class. The Kind default
            // is supplied by GetAttributes instead.
            base.EnsureAttributeExists(attributes, context);
        }
        #endregion
    }
}
