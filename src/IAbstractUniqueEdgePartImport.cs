using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Import class for IAbstractUniqueEdgePart instances based on XMI.
    /// </summary>
    public class IAbstractUniqueEdgePartImport : EntityImportBase<IAbstractUniqueEdgePart, ImportContext>
    {
        /// <summary>
        /// The method has to update all required references (i.e. references to elements required to create the entity)
        /// on the given entity. The method may return <code>RequiredReferencesState.NotAllUpdated</code> if none of the
        /// references could be updated as the reference points to a non-existing entity in the target model. The method
        /// should return <code>RequiredReferencesState.SomethingUpdated</code> if all required references could be
        /// updated.
        /// </summary>
        /// <param name="entity">Entity in the target model that requires the references for import.</param>
        /// <param name="entityId">If not <code>null</code>, id of the entity in the target model.</param>
        /// <param name="oldId">Old id which is the id of the entity in the XMI file being imported.</param>
        /// <param name="parentEntity">Contains the parent entity of entity when entity had been imported.</param>
        /// <param name="parentChildPropertyName">Contains the name of the parent child property of the parentEntity.</param>
        /// <param name="references">Name-value pairs of all references of the xml element which the entity was map from.</param>
        /// <param name="xmlReader">The xml reader for the current element.</param>
        /// <param name="elementImportMode">Contains the import mode.</param>
        /// <param name="context">Current context.</param>
        public override RequiredReferencesState UpdateRequiredReferences(IAbstractUniqueEdgePart entity, object entityId, string oldId,
          EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader,
          ElementImportMode elementImportMode, ImportContext context)
        {
            // The base diagram-element part runs first. If it cannot resolve its own required
            // references, this part stops before touching UniqueElement, so the entity is left as
            // it was.
            if (context.IDiagramElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity,
                parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.NotAllUpdated)
                return RequiredReferencesState.NotAllUpdated;

            // Gets the entity from the target model to enable updating the entity's reference.
            IDiagramElement uniqueElement = null;
            if (references.ContainsKey("UniqueElement"))
            {
                string id = references["UniqueElement"];
                // When the reference is judged invalid, the method reports SomethingUpdated but
                // skips the assignment below. UniqueElement then keeps whatever value it already
                // had, rather than being set or cleared.
                if (!CheckReferenceIsValid(entity, entityId, oldId, id, parentEntity, references, context))
                    return RequiredReferencesState.SomethingUpdated;
                // Resolves the XMI id from the file to the entity already created for it in the
                // target model. It returns null while that entity has not been imported yet.
                uniqueElement = context.IDiagramElementImportInstance.QueryNewEntityForOldId(id, context);
                if (uniqueElement == null)
                {
                    // The target is not available yet, so this entity is registered as depending
                    // on it and the import reports NotAllUpdated. UniqueElement is not assigned in
                    // this case.
                    context.AddDependentUnsavedEntity(id, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.NotAllUpdated;
                }
                else
                {
                    // Once the target resolves, any earlier dependency registration for this pair
                    // is dropped so the entity is not processed again as waiting.
                    context.RemoveDependentUnsavedEntityIfExists(id, oldId, parentEntity, xmlReader);
                }
            }
            // If the file has no UniqueElement reference, uniqueElement is still null here. In
            // that case the existing reference on the entity is cleared, not kept.
            entity.UniqueElement = uniqueElement;
            return RequiredReferencesState.SomethingUpdated;
        }

        /// <summary>
        /// Updates the actual attributes of the entity in the target model.
        /// </summary>
        /// <param name="entity">Entity in the target model to be updated.</param>
        /// <param name="attributes">Name-value pairs of all attributes of the xml element which the entity was mapped from.</param>
        /// <param name="context">Current context.</param>
        public override void UpdateAttributes(IAbstractUniqueEdgePart entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The base attributes are written before this part's own attributes, and the ignore
            // list is taken afterwards. Attributes on that list are left unchanged on the entity.
            context.IDiagramElementImportInstance.UpdateAttributes(entity, attributes, context);
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // A missing attribute resets the property to its default rather than keeping the old
            // value. These defaults are an empty string, false, 0, 0 and default(LabelAnchorKind).
            // They must stay the same as the ones used in CheckEqualityOnAttributes and
            // GetAttributes, or equal entities would compare as changed.
            if (ExecuteAttributeMerge("WaypointsAsString", attributesToIgnore))
            {
                if (attributes.ContainsKey("WaypointsAsString"))
                    entity.WaypointsAsString = attributes["WaypointsAsString"];
                else
                    entity.WaypointsAsString = string.Empty;
            }

            if (ExecuteAttributeMerge("IsLabelVisible", attributesToIgnore))
            {
                // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", with surrounding
                // whitespace allowed. Any other text throws a FormatException and stops this
                // update.
                if (attributes.ContainsKey("IsLabelVisible"))
                    entity.IsLabelVisible = XmlConvert.ToBoolean(attributes["IsLabelVisible"]);
                else
                    entity.IsLabelVisible = false;
            }

            if (ExecuteAttributeMerge("LabelX", attributesToIgnore))
            {
                if (attributes.ContainsKey("LabelX"))
                    entity.LabelX = XmlConvert.ToDouble(attributes["LabelX"]);
                else
                    entity.LabelX = 0;
            }

            if (ExecuteAttributeMerge("LabelY", attributesToIgnore))
            {
                if (attributes.ContainsKey("LabelY"))
                    entity.LabelY = XmlConvert.ToDouble(attributes["LabelY"]);
                else
                    entity.LabelY = 0;
            }

            if (ExecuteAttributeMerge("LabelAnchor", attributesToIgnore))
            {
                // The enum text is converted by the context's XmlEnumConvert, so the accepted
                // spellings are decided there.
                if (attributes.ContainsKey("LabelAnchor"))
                    entity.LabelAnchor = context.XmlEnumConvert.ToEnum<LabelAnchorKind>(attributes["LabelAnchor"]);
                else
                    entity.LabelAnchor = default(LabelAnchorKind);
            }
        }

        /// <summary>
        /// Reads the value of the FileStream reference of the entity.
        /// </summary>
        /// <param name="entity">Entity in the target model or <code>null</code>.</param>
        /// <param name="reader">Reader for the current file stream element.</param>
        /// <param name="context">Current context.</param>
        public override void ReadFileStreamReference(IAbstractUniqueEdgePart entity, XmlReader reader, ImportContext context)
        {
            // File streams are handled entirely by the base diagram-element importer, because this
            // part adds no stream columns of its own.
            context.IDiagramElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Updates a specific FileStream column of the entity in the target model.
        /// </summary>
        /// <param name="entity">Entity in the target model to be updated.</param>
        /// <param name="fileStreamColumnName">Current FileStream column name.</param>
        /// <param name="reader">Reader for the current file stream element.</param>
        /// <param name="context">Current context.</param>
        public override void UpdateFileStream(IAbstractUniqueEdgePart entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDiagramElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Updates the references of the entity in the target model that have already been imported.
        /// </summary>
        /// <param name="entity">Entity in the target model to be updated.</param>
        /// <param name="oldId">Old id of the entity of the target model.</param>
        /// <param name="references">Name-value pairs of all references of the xml element which the entity was mapped from.</param>
        /// <param name="removeReferences">If set to <code>true</code>, the references must be deleted if they have already been defined/created.</param>
        /// <param name="context">Current context.</param>
        public override void UpdateReferences(IAbstractUniqueEdgePart entity, string oldId, Dictionary<string, string> references,
          bool removeReferences, ImportContext context)
        {
            context.IDiagramElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Merges the child element of the given xml reader.
        /// Is used to merge certain child elements i.e. reconnection handles.
        /// Should return NotSupported if the child element is not supported and can not be merged.
        /// Should return NotMerged if the child element is supported as the base type but can not be merged,
        /// this will inform the importer to add it as uid-child element in the child merge list.
        /// </summary>
        /// <param name="xmlReader">The xml reader for the current child element.</param>
        /// <param name="entityIdentifier">Contains informations about the entity the child element is imported for.</param>
        /// <param name="xmiId">The xmi:id of the child element which has to be merged.</param>
        /// <param name="uuid">The uuid of the child element which has to be merged.</param>
        /// <param name="ouid">The ouid of the child element which has to be merged.</param>
        /// <param name="cuid">The cuid of the child element which has to be merged.</param>
        /// <param name="context">Current import context.</param>
        /// <param name="parentImportMode">Current import mode of the parent entity (CreateUnique / CreateWithNewId / Modify).</param>
        /// <returns>The state of the child merge.</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId,
          string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The base importer gets the first chance at every child. Its NotSupported or Merged
            // answer is final, and only NotMerged falls through to the checks below.
            ChildMergeState result = context.IDiagramElementImportInstance.MergeChildElement(xmlReader, entityIdentifier,
              xmiId, uuid, ouid, cuid, context, parentImportMode);

            if (result == ChildMergeState.NotSupported || result == ChildMergeState.Merged)
                return result;

            // Children outside the configured entities namespace are never merged here. They are
            // handed back as NotMerged so the importer can put them in the child merge list.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NotMerged;

            string entityType = GetEntityTypeName(xmlReader);
            // A child in the entities namespace that has no type name is treated as malformed
            // input, and the whole import is aborted.
            if (entityType == null)
                throw new ImportException("Child entity must provide a type name.");

            // This part has no child kinds of its own to merge, so every typed entity child ends
            // up as NotMerged.
            return ChildMergeState.NotMerged;
        }

        /// <summary>
        /// Sets the parent on the entity according to the given parent and the parent child property name.
        /// </summary>
        /// <param name="entity">Current entity in the target model.</param>
        /// <param name="parent">Main parent instance.</param>
        /// <param name="parentChildPropertyName">Indicates the property on parent which will hold entity as new child.</param>
        /// <param name="context">Current import context.</param>
        public override void SetParent(IAbstractUniqueEdgePart entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent link is set only by the base importer, because this part adds no parent
            // property of its own.
            context.IDiagramElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Gets whether the entity supports unique identifiers.
        /// </summary>
        /// <param name="context">Current import context.</param>
        /// <returns>Whether the entity supports unique identifiers.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IDiagramElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the unique id.
        /// </summary>
        /// <param name="entity">Entity in the target model to be updated.</param>
        /// <param name="uuid">Unique id.</param>
        /// <param name="context">Current context.</param>
        public override void SetUuid(IAbstractUniqueEdgePart entity, string uuid, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the unique id.
        /// </summary>
        /// <param name="entity">Entity in the target model.</param>
        /// <param name="context">Current context.</param>
        /// <returns>Unique id.</returns>
        public override string GetUuid(IAbstractUniqueEdgePart entity, ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the original unique id.
        /// </summary>
        /// <param name="entity">Entity in the target model to be updated.</param>
        /// <param name="ouid">Original unique id.</param>
        /// <param name="context">Current context.</param>
        public override void SetOuid(IAbstractUniqueEdgePart entity, string ouid, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the original unique id.
        /// </summary>
        /// <param name="entity">Entity in the target model.</param>
        /// <param name="context">Current context.</param>
        /// <returns>Original unique id.</returns>
        public override string GetOuid(IAbstractUniqueEdgePart entity, ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the change unique id.
        /// </summary>
        /// <param name="entity">Entity in the target model to be updated.</param>
        /// <param name="cuid">Change unique id.</param>
        /// <param name="context">Current context.</param>
        public override void SetCuid(IAbstractUniqueEdgePart entity, string cuid, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the change unique id.
        /// </summary>
        /// <param name="entity">Entity in the target model.</param>
        /// <param name="context">Current context.</param>
        /// <returns>Change unique id.</returns>
        public override string GetCuid(IAbstractUniqueEdgePart entity, ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets whether the entity is a stub.
        /// </summary>
        /// <param name="entity">Entity in the target model.</param>
        /// <param name="value">Whether the entity is a stub.</param>
        /// <param name="context">Current context.</param>
        public override void SetIsStub(IAbstractUniqueEdgePart entity, bool value, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Gets whether the given local name belongs to an xmi child element of the element which will be mapped to the entity.
        /// Used to check if a child element is a xmi:id/xmi:idref element without getting its 'type' attribute which would be more costly in performance.
        /// </summary>
        /// <param name="localName">LocalName of an element.</param>
        /// <param name="context">Current import context.</param>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Only the base element's XMI child names count here. This part defines no xmi:id or
            // xmi:idref child elements of its own.
            if (context.IDiagramElementImportInstance.IsXmiChildElement(localName, context))
                return true;
            return false;
        }

        /// <summary>
        /// Checks for modifications of the entity on target model. This can become true if an entity was modified
        /// in it's base representation in the development-branch. If in the main-branch an entity has also been modified
        /// the values of the merge point revision can be compared with the values of the entity on target model for import.
        /// </summary>
        /// <param name="entity">Entity in the target model.</param>
        /// <param name="context">Current import context.</param>
        /// <param name="mergeReplicationPoint">MergeReplicationPoint wrapper.</param>
        public override bool CheckForModificationsOnTarget(IAbstractUniqueEdgePart entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Retrieves the revision at the merge replication point.
            // If its version is lower than entity of the target-model that means that entity has been modified.
            var entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // If the entity has no revision at the merge replication point, it is reported as
            // unmodified. For example, revision version 3 against a current entity version 5
            // returns true, while 5 against 5 returns false.
            if (entityRevision != null)
                if (entityRevision.EntityVersion < entity.Version)
                    return true;
            return false;
        }

        /// <summary>
        /// Checks whether the attributes of the entity and its xml representation are equal.
        /// </summary>
        /// <param name="entity">Entity in the target model.</param>
        /// <param name="attributes">Name-value pairs of all attributes of the xml element which the entity was mapped from.</param>
        /// <param name="context">Current context.</param>
        public override bool CheckEqualityOnAttributes(IAbstractUniqueEdgePart entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // This uses the same ignore list as UpdateAttributes, so an attribute that would not
            // be written is also not compared.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // This part's own attributes are compared before the base ones, and the first
            // difference returns false right away. A missing attribute counts as equal only when
            // the entity holds the same default that UpdateAttributes would write.
            if (ExecuteAttributeMerge("WaypointsAsString", attributesToIgnore))
                if (attributes.ContainsKey("WaypointsAsString"))
                {
                    if (entity.WaypointsAsString != attributes["WaypointsAsString"])
                        return false;
                }
                else
                {
                    if (entity.WaypointsAsString != string.Empty)
                        return false;
                }

            if (ExecuteAttributeMerge("IsLabelVisible", attributesToIgnore))
                if (attributes.ContainsKey("IsLabelVisible"))
                {
                    // The same parsing rules as in UpdateAttributes apply here, so a malformed
                    // value throws instead of counting as a difference.
                    if (entity.IsLabelVisible != XmlConvert.ToBoolean(attributes["IsLabelVisible"]))
                        return false;
                }
                else
                {
                    if (entity.IsLabelVisible != false)
                        return false;
                }

            if (ExecuteAttributeMerge("LabelX", attributesToIgnore))
                if (attributes.ContainsKey("LabelX"))
                {
                    // Doubles are compared exactly after parsing. For example, "1.50" and "1.5"
                    // parse to the same value and compare equal.
                    if (entity.LabelX != XmlConvert.ToDouble(attributes["LabelX"]))
                        return false;
                }
                else
                {
                    if (entity.LabelX != 0)
                        return false;
                }

            if (ExecuteAttributeMerge("LabelY", attributesToIgnore))
                if (attributes.ContainsKey("LabelY"))
                {
                    if (entity.LabelY != XmlConvert.ToDouble(attributes["LabelY"]))
                        return false;
                }
                else
                {
                    if (entity.LabelY != 0)
                        return false;
                }

            if (ExecuteAttributeMerge("LabelAnchor", attributesToIgnore))
                if (attributes.ContainsKey("LabelAnchor"))
                {
                    if (entity.LabelAnchor != context.XmlEnumConvert.ToEnum<LabelAnchorKind>(attributes["LabelAnchor"]))
                        return false;
                }
                else
                {
                    if (entity.LabelAnchor != default(LabelAnchorKind))
                        return false;
                }

            // The base attributes are checked only after all of this part's own attributes have
            // matched.
            if (!context.IDiagramElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context)) return false;

            return true;
        }

        /// <summary>
        /// Checks whether the references of the entity and its xml representation are equal.
        /// </summary>
        /// <param name="entity">Entity in the target model.</param>
        /// <param name="references">Name-value pairs of all references of the xml element which the entity was mapped from.</param>
        /// <param name="context">Current context.</param>
        public override ComparisionState CheckEqualityOnReferences(IAbstractUniqueEdgePart entity, Dictionary<string, string> references, ImportContext context)
        {
            // When the file has a reference but the entity has none, they differ, and no lookup is
            // needed.
            if (references.ContainsKey("UniqueElement"))
            {
                if (entity.UniqueElement == null)
                    return ComparisionState.NotEqual;

                var id = references["UniqueElement"];
                // A null id in the dictionary skips the identity check, so any non-null
                // UniqueElement counts as equal here.
                if (id != null)
                {
                    var reference = context.IDiagramElementImportInstance.QueryNewEntityForOldId(id, context);
                    // If the referenced element cannot be resolved in the target model yet, the
                    // result is ReferenceCheckFailed rather than NotEqual. That keeps "unknown"
                    // apart from "different".
                    if (reference == null)
                        return ComparisionState.ReferenceCheckFailed;

                    // Entities are compared by their target-model Id, not by object identity. For
                    // example, two separate instances that both have Id 42 count as equal.
                    if (entity.UniqueElement.Id != reference.Id)
                        return ComparisionState.NotEqual;
                }
            }
            else
            {
                // The file has no UniqueElement, so an entity that still points to one differs
                // from it.
                if (entity.UniqueElement != null)
                    return ComparisionState.NotEqual;
            }

            // Base references are compared last, and any non-Equal base state, including
            // ReferenceCheckFailed, is passed through unchanged.
            var result = context.IDiagramElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.Equal)
                return result;

            return ComparisionState.Equal;
        }

        /// <summary>
        /// This method exists for optimization. If it returns false, the filestream of the element will not be compared again in the
        /// later process. Normally this should return false only if performance-intensive checks have to be done.
        /// </summary>
        /// <param name="entity">Entity in the target model.</param>
        /// <param name="reader">Reader for the current file stream element.</param>
        /// <param name="context">Current context.</param>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IAbstractUniqueEdgePart entity, XmlReader reader, ImportContext context)
        {
            // This part has no streams of its own, so the preliminary check result is entirely the
            // base one.
            var result = context.IDiagramElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (result != ComparisionState.Equal)
                return result;

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks whether a specific FileStream of the entity and its xml representation are equal.
        /// </summary>
        /// <param name="entity">Entity in the target model.</param>
        /// <param name="fileStreamColumnName">Current FileStream column name.</param>
        /// <param name="reader">Reader for the current file stream element.</param>
        /// <param name="context">Current context.</param>
        public override bool CheckEqualityOnFileStreams(IAbstractUniqueEdgePart entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // Stream equality depends only on the base importer.
            if (!context.IDiagramElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)) return false;
            return true;
        }

        /// <summary>
        /// Create name-value pairs of all attributes of the entity.
        /// </summary>
        /// <param name="xmlAttributes">Name-value pairs of all xml attributes.</param>
        /// <param name="context">Current context.</param>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Base attributes are copied first. Dictionary.Add throws ArgumentException if the
            // base already returned one of the five names added below, so those names must not
            // overlap with the base set.
            var result = new Dictionary<string, string>();
            foreach (var attribute in context.IDiagramElementImportInstance.GetAttributes(xmlAttributes, context))
                result.Add(attribute.Key, attribute.Value);
            // Every attribute of this part is always present in the result. Missing ones are
            // filled with their XML defaults, so later comparisons see a complete set. For
            // example, XmlConvert.ToString(false) gives "false" and XmlConvert.ToString(0) gives
            // "0".
            if (xmlAttributes.ContainsKey("WaypointsAsString"))
                result.Add("WaypointsAsString", xmlAttributes["WaypointsAsString"]);
            else
                result.Add("WaypointsAsString", string.Empty);
            if (xmlAttributes.ContainsKey("IsLabelVisible"))
                result.Add("IsLabelVisible", xmlAttributes["IsLabelVisible"]);
            else
                result.Add("IsLabelVisible", XmlConvert.ToString(false));
            if (xmlAttributes.ContainsKey("LabelX"))
                result.Add("LabelX", xmlAttributes["LabelX"]);
            else
                result.Add("LabelX", XmlConvert.ToString(0));
            if (xmlAttributes.ContainsKey("LabelY"))
                result.Add("LabelY", xmlAttributes["LabelY"]);
            else
                result.Add("LabelY", XmlConvert.ToString(0));
            if (xmlAttributes.ContainsKey("LabelAnchor"))
                result.Add("LabelAnchor", xmlAttributes["LabelAnchor"]);
            else
                result.Add("LabelAnchor", context.XmlEnumConvert.ToString(default(LabelAnchorKind)));
            return result;
        }

        /// <summary>
        /// Create name-value pairs of all reference of the entity.
        /// </summary>
        /// <param name="xmlReferences">Name-value pairs of all xml references.</param>
        /// <param name="context">Current context.</param>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var result = new Dictionary<string, string>();
            foreach (var reference in context.IDiagramElementImportInstance.GetReferences(xmlReferences, context))
                result.Add(reference.Key, reference.Value);
            // Unlike attributes, a missing UniqueElement is not filled in. The key is absent,
            // which CheckEqualityOnReferences reads as "no reference".
            if (xmlReferences.ContainsKey("UniqueElement"))
                result.Add("UniqueElement", xmlReferences["UniqueElement"]);
            return result;
        }

        /// <summary>
        /// Recursively reads all child entities via the "EntityImportBase"-Classes. This is necessary for
        /// entities where the full xml representation is not set in the parent element.
        /// </summary>
        /// <param name="entityIdentifier">Containing all information about parent entity.</param>
        /// <param name="context">Current import context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Child entities are read only through the base importer.
            context.IDiagramElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Removes all non-existent children of the existing entity. This should only make a difference for composite or aggregation children.
        /// In case of a full import every existing composite/aggregated child will automatically be deleted because they are no longer referenced.
        /// But in case of a partial import only some of the children have been imported so we have to delete all other unnecessary composite/aggregated children.
        /// </summary>
        /// <param name="entityIdentifier">Containing all information about the base parent entity.</param>
        /// <param name="context">Current import context.</param>
        /// <param name="replicationPoint">The replication point related to the entity where all revisions have to be checked after a link deletion in the main branch.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Removing children is left to the base importer, because this part declares no child
            // collections of its own.
            context.IDiagramElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Parses and returns the value for the given attribute from the given attribute name and attribute value.
        /// </summary>
        /// <param name="attributeName">Name of the attribute to parse and return its value.</param>
        /// <param name="attributeValue">The attribute value to parse.</param>
        /// <param name="context">The current import context.</param>
        /// <param name="value">Returns the parsed value.</param>
        /// <returns>Whether the attribute value is custom set or not, otherwise the value will be calculated based on entity properties.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // value is reset before the name checks so that it is null when nothing matches and
            // the base call does not assign it.
            value = null;
            // This part's names are checked before the base, so if the base uses one of these
            // names too, the parsing here takes precedence.
            if (attributeName == "WaypointsAsString")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "IsLabelVisible")
            {
                // This may throw FormatException under the same XmlConvert rules used in
                // UpdateAttributes.
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "LabelX")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }
            if (attributeName == "LabelY")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }
            if (attributeName == "LabelAnchor")
            {
                value = context.XmlEnumConvert.ToEnum<LabelAnchorKind>(attributeValue);
                return true;
            }
            // Names unknown to both this part and the base return false, so the caller works out
            // the value from the entity properties.
            if (context.IDiagramElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value)) return true;
            return false;
        }

        /// <summary>
        /// If the current entity is under change control, the revision of the entity will be returned.
        /// The id of the revision specific part will be taken if possible.
        /// </summary>
        /// <param name="entity">Entity in the main target model.</param>
        /// <param name="context">Current context.</param>
        public override long GetLastRevisionId(IAbstractUniqueEdgePart entity, ImportContext context)
        {
            // A revision of this part is preferred, and its revision point id is returned.
            // Entities without one fall back to the base lookup.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.IAbstractUniqueEdgePartRevisionPointId;
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Will be called before each import task once. Can be used to modify context for import.
        /// </summary>
        /// <param name="context">Current context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted revisions are only collected for real imports that overwrite existing
            // changes. Simulation runs and other conflict modes never register deletions.
            if (context.Configuration.ImportMode != ImportMode.Simulation && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.OverwriteExistingChanges)
            {
                // This collects every deleted entity of this type within the target project, once
                // before each import task.
                var deletedRevisions = IAbstractUniqueEdgePartRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedRevision in deletedRevisions)
                {
                    // The uuid, ouid and cuid are passed as empty strings. The deleted entity is
                    // identified only by its type, its id and its revision point id.
                    var deletedEntity = new EntityRevisionImportIdentifier(typeof(IAbstractUniqueEdgePart),
                        deletedRevision.IAbstractUniqueEdgePartId, string.Empty, string.Empty, string.Empty,
                        deletedRevision.IAbstractUniqueEdgePartRevisionPointId);
                    // Each deleted revision is added to the import information so that it can be
                    // handled as deleted during the import.
                    context.ImportInformation.AddDeletedEntity(deletedEntity);
                }
            }
        }

        /// <summary>
        /// Retrieves a list of references.
        /// </summary>
        /// <param name="context">Current context.</param>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Base reference names come first, followed by UniqueElement as this part's only
            // reference.
            foreach (var reference in context.IDiagramElementImportInstance.GetReferenceNames(context))
                yield return reference;
            // Returns all references of the entity.
            yield return "UniqueElement";
        }

        /// <summary>
        /// Retrieves a list of attributes.
        /// </summary>
        /// <param name="context">Current context.</param>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Returns all attributes of the entity.
            yield return "WaypointsAsString";
            // This part's own attribute names are listed before the base names, which is the
            // reverse of the order used in GetReferenceNames.
            yield return "IsLabelVisible";
            yield return "LabelX";
            yield return "LabelY";
            yield return "LabelAnchor";
            // Base attribute names follow, so a name that also appears in the base set would show
            // up twice in this sequence.
            foreach (var attribute in context.IDiagramElementImportInstance.GetAttributeNames(context))
                yield return attribute;
        }

        /// <summary>
        /// Retrieves the names of all entity collections which hold single entities as child (no link entity).
        /// </summary>
        /// <param name="context">Current context.</param>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // This part adds no single-child collections, so only the base names are returned.
            foreach (var collectionName in context.IDiagramElementImportInstance.GetSingleChildCollectionNames(context))
                yield return collectionName;
        }

        /// <summary>
        /// Resets entity references that would cause cyclic dependencies during ReplicationPoint updates.
        /// </summary>
        /// <param name="entity">Entity in target model to be reset.</param>
        /// <param name="context">Current import context.</param>
        public override void ResetRequiredReferences(IAbstractUniqueEdgePart entity, ImportContext context)
        {
            // UniqueElement is cleared after the base reset. UpdateRequiredReferences must run
            // again to restore it, or the entity stays without a UniqueElement.
            context.IDiagramElementImportInstance.ResetRequiredReferences(entity, context);
            entity.UniqueElement = null;
        }

        /// <summary>
        /// To enable updating properties for existing ReplicationPoint Links. Always allow deletion of possibly required attributes during ReplicationPoint updates.
        /// </summary>
        /// <param name="attributes">Name-value pairs of all attributes of the xml element which the entity was mapped from</param>
        /// <param name="context">Current context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // No attributes of this part are enforced here, so only the base rules apply.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
