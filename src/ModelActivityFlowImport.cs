using System;
using System.Collections.Generic;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class ModelActivityFlowImport provides the importation capabilities for the class <see cref="ModelActivityFlow"/>.
    /// </summary>
    public class ModelActivityFlowImport : EntityImportBase<ModelActivityFlow, ImportContext>
    {

        /// <summary>
        /// Provides functionality to import attributes after the references were updated.
        /// Optional method called after all attributes are updated.
        /// </summary>
        /// <param name="entity">The entity that was imported.</param>
        /// <param name="entityId">The id of the entity as defined in the current <see cref="XmiExportImportConfiguration"/>.</param>
        /// <param name="oldId">The id of the entity before updating it. <c>null</c> in case of a new or existing entity.</param>
        /// <param name="parentEntity">The container entity of the entity that was imported.</param>
        /// <param name="parentChildPropertyName">The name of the collection or property in the parent element.</param>
        /// <param name="references">Provides access to the the references of the entity xmi element. Key: xmi element name. Value: referenced element id.</param>
        /// <param name="xmlReader">An reader, which is positioned at the start tag of the xmi entity.</param>
        /// <param name="elementImportMode">Specifies whether a new entity was created, updated or was already existing and did not change.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override RequiredReferencesState UpdateRequiredReferences(ModelActivityFlow entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The required references come only from the shared dependency importer. Incomplete is
            // passed on so the caller can retry once the referenced elements exist.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Incomplete)
                return RequiredReferencesState.Incomplete;
            return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// Updates the attributes of the object.
        /// </summary>
        /// <param name="entity">The entity which will be updated.</param>
        /// <param name="attributes">A dictionary with the attribute name as key and the attribute value as value.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override void UpdateAttributes(ModelActivityFlow entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Shared dependency attributes are written first, then Kind and Guard. Each local
            // attribute is written only when the ignore list allows it.
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
            var ignoreProperties = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Kind", ignoreProperties))
            {
                if (attributes.ContainsKey("Kind"))
                {
                    // The conversion goes through the context's enum converter, which also
                    // produces the default text in GetAttributes, so reading and writing use one
                    // mapping.
                    entity.Kind = context.XmlEnumConvert.ToEnum<ActivityFlowKind>(attributes["Kind"]);
                }
                else
                {
                    // An absent Kind resets the flow to ControlFlow instead of keeping the stored
                    // value. This keeps the result in line with CheckEqualityOnAttributes and
                    // GetAttributes.
                    entity.Kind = ActivityFlowKind.ControlFlow; // default
                }
            }

            if (ExecuteAttributeMerge("Guard", ignoreProperties))
            {
                if (attributes.ContainsKey("Guard"))
                {
                    entity.Guard = attributes["Guard"];
                }
                else
                {
                    // An absent Guard clears the stored guard, so importing removes a guard that
                    // the incoming element no longer carries.
                    entity.Guard = null;
                }
            }
        }

        /// <summary>
        /// Read out a new file stream reference and store it temporarily (e.g. until the blob data is read).
        /// </summary>
        /// <param name="entity">The entity which will be updated.</param>
        /// <param name="reader">An <see cref="XmlReader"/> value.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override void ReadFileStreamReference(ModelActivityFlow entity, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Provides functionality to merge a new file to the database or to update an existing one.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">An <see cref="XmlReader" />, which is positioned at the start tag of the xmi entity.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override void UpdateFileStream(ModelActivityFlow entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Updates all references for an existing entity. This means an update (delete and add or update) of single references and collections.
        /// </summary>
        /// <param name="entity">The entity which will be updated.</param>
        /// <param name="oldId">The id of the entity before updating it. <c>null</c> in case of a new or existing entity.</param>
        /// <param name="references">A dictionary with the reference name as key and the referenced element id as value.</param>
        /// <param name="removeReferences">Indicates whether references should be removed (<value>True</value>). If <value>False</value> references will only be added.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override void UpdateReferences(ModelActivityFlow entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Merges an entity contained within the xml element of this entity. This method is used to merge xmi children into the an entitiy.
        /// This action is executed on the parent element.
        /// </summary>
        /// <param name="xmlReader">An <see cref="XmlReader" />, which is positioned at the start tag of the xmi child entity.</param>
        /// <param name="entityIdentifier">This object identifies an entity in an unique manner and contains the parent entity (owner of the collection) and the collection name (key information).</param>
        /// <param name="xmiId">The xmi ID of this xml element.</param>
        /// <param name="uuid">The UUID of this xml element (unique project identification).</param>
        /// <param name="ouid">The OUID of this xml element (unique entity identification).</param>
        /// <param name="cuid">The CUID of this xml element (unique document exchange identification).</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <param name="parentImportMode">The import mode of the parent entity.</param>
        /// <returns>
        ///   <para>The method should return one of the following values:</para>
        ///   <list type="ChildMergeState">
        ///     <item>
        ///       <term>handled</term>
        ///       <description>The xml element was handled by the method.</description>
        ///     </item>
        ///     <item>
        ///       <term>not handled</term>
        ///       <description>The xml element was not handled by the method. This will cause an exception.</description>
        ///     </item>
        ///     <item>
        ///       <term>recursion required</term>
        ///       <description>The recursive merge is required to handle the sub elements by itself.</description>
        ///     </item>
        ///   </list>
        /// </returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The shared importer gets the first chance at a child. Anything it handles or sends
            // to recursion is returned unchanged.
            var state = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (state != ChildMergeState.NotFound)
                return state;
            // An element outside the entities namespace is reported as not handled and left for
            // the caller.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NotHandled;
            var entityTypeName = GetEntityTypeName(xmlReader);
            // An element in the entities namespace without a type name is an error. One with a
            // type name is still not handled, because activity flows declare no child collections
            // of their own.
            if (entityTypeName == null)
                throw new ImportException("Child entity must provide a type name.");
            return ChildMergeState.NotHandled;
        }

        /// <summary>
        /// Sets the entities parent.
        /// </summary>
        /// <param name="entity">The child entity.</param>
        /// <param name="parent">The parent entity.</param>
        /// <param name="parentChildPropertyName">The name of the collection in the parent entity class.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override void SetParent(ModelActivityFlow entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Defines whether unique identifiers are supported by the business logic layer.
        /// If not supported, the file will be imported but a message will be returned. Otherwise the OUID and CUID of imported entities are updated.
        /// </summary>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the uuid of the entity. Used in UUID3-based transfers.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override void SetUuid(ModelActivityFlow entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the uuid of the entity. Used in UUID3-based transfers.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <returns>System.String.</returns>
        public override string GetUuid(ModelActivityFlow entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the ouid of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override void SetOuid(ModelActivityFlow entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the ouid of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <returns>System.String.</returns>
        public override string GetOuid(ModelActivityFlow entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the cuid of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override void SetCuid(ModelActivityFlow entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the cuid of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <returns>System.String.</returns>
        public override string GetCuid(ModelActivityFlow entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets a value indicating whether this instance is a stub.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override void SetIsStub(ModelActivityFlow entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Determines whether the specified local name is an Xmi child element.
        /// </summary>
        /// <param name="localName">Name of the local.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <returns><c>true</c> if the specified local name is an Xmi child element; otherwise, <c>false</c>.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Only the shared importer decides whether a name is a child element, since this type
            // adds none.
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
                return true;
            return false;
        }

        /// <summary>
        /// Does check whether the target model has been modified in relation to the specified replication point.
        /// </summary>
        /// <param name="entity">Entity of model element type.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <param name="mergeReplicationPoint">currently active ReplicationPoint.</param>
        /// <returns><c>true</c> if the corresponding target-entity has been modified in relation to the specified replication-point; otherwise, <c>false</c>.</returns>
        public override bool CheckForModificationsOnTarget(ModelActivityFlow entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // The revision recorded at the merge replication point holds the entity version as it
            // was then. A current version above it means the target changed the flow after that
            // point. With no revision at that point the target counts as unmodified and false is
            // returned.
            ModelActivityFlowRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
                return true;
            return false;
        }

        /// <summary>
        /// Check whether the attribute values of the specified entity are equal to the specified attribute values.
        /// </summary>
        /// <param name="entity">The entity to be checked.</param>
        /// <param name="attributes">List of attributes to be checked.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <returns><c>true</c> if the specified entity has equal attribute values as the specified attribute values; otherwise, <c>false</c>.</returns>
        public override bool CheckEqualityOnAttributes(ModelActivityFlow entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The same ignore list as in UpdateAttributes is used, so an attribute skipped on
            // update is also skipped on comparison. Otherwise an ignored difference would report
            // the entity as changed on every merge.
            var ignoreWhenEquals = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Kind", ignoreWhenEquals))
            {
                if (attributes.ContainsKey("Kind"))
                {
                    // Kind is compared after converting the incoming text to the enum, so two
                    // spellings that convert to the same value count as equal.
                    if (entity.Kind != context.XmlEnumConvert.ToEnum<ActivityFlowKind>(attributes["Kind"]))
                        return false;
                }
                else
                {
                    // An absent Kind is treated as ControlFlow, the same default UpdateAttributes
                    // writes, so an entity that took the default compares equal to the same input
                    // again.
                    if (entity.Kind != ActivityFlowKind.ControlFlow)
                        return false;
                }
            }

            if (ExecuteAttributeMerge("Guard", ignoreWhenEquals))
            {
                if (attributes.ContainsKey("Guard"))
                {
                    // Guard is compared as an ordinal string, with case and whitespace
                    // significant.
                    if (entity.Guard != attributes["Guard"])
                        return false;
                }
                else
                {
                    // A missing Guard is equal only to a null guard. An empty string stored on the
                    // entity therefore differs from an absent attribute.
                    if (entity.Guard != null)
                        return false;
                }
            }

            // The shared dependency attributes are checked last, after the cheaper local checks
            // had their chance to return false early.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;

            return true;
        }

        /// <summary>
        /// Does check whether the specified entity has equal references as the specified references.
        /// </summary>
        /// <param name="entity">The entity to be checked.</param>
        /// <param name="references">List of references to be checked.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <returns>The result of the comparison of the entity's references with the specified references.</returns>
        public override ComparisionState CheckEqualityOnReferences(ModelActivityFlow entity, Dictionary<string, string> references, ImportContext context)
        {
            var state = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            // Any result other than Equal from the shared importer is returned as it is, because
            // this type adds no references to compare.
            if (state != ComparisionState.Equal)
                return state;
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks for FileStream differences on metadata level.
        /// </summary>
        /// <param name="entity">The entity which will be compared.</param>
        /// <param name="reader">The xml reader holding the Base64 string.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ModelActivityFlow entity, XmlReader reader, ImportContext context)
        {
            var state = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            // File stream metadata comes only from the shared importer, so its result decides the
            // outcome.
            if (state != ComparisionState.Equal)
                return state;
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks for FileStream differences on content level.
        /// </summary>
        /// <param name="entity">The entity which will be compared.</param>
        /// <param name="fileStreamColumnName">The name of the filestream property.</param>
        /// <param name="reader">The xml reader holding the Base64 string.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override bool CheckEqualityOnFileStreams(ModelActivityFlow entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;
            return true;
        }

        /// <summary>
        /// Should return a list of key-value pairs reachable via the specified names.
        /// </summary>
        /// <param name="xmlAttributes">A dictionary holding the xml attributes.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (var pair in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
            {
                // Add throws on duplicate keys. The shared attributes must therefore not use the
                // names Kind or Guard, or this method fails.
                attributes.Add(pair.Key, pair.Value);
            }

            // Kind is always present in the result, either as given or as the text of ControlFlow.
            // Guard is added only when given, so callers see no Guard key for an absent guard.
            if (xmlAttributes.ContainsKey("Kind"))
            {
                attributes.Add("Kind", xmlAttributes["Kind"]);
            }
            else
            {
                attributes.Add("Kind", context.XmlEnumConvert.ToString(ActivityFlowKind.ControlFlow));
            }

            if (xmlAttributes.ContainsKey("Guard"))
            {
                attributes.Add("Guard", xmlAttributes["Guard"]);
            }

            return attributes;
        }

        /// <summary>
        /// Should return a list of key-value pairs reachable via the specified names.
        /// </summary>
        /// <param name="xmlReferences">A dictionary holding the xml references.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            foreach (var pair in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
            {
                // Only the shared dependency references are copied, so this element contributes no
                // references of its own.
                references.Add(pair.Key, pair.Value);
            }
            return references;
        }

        /// <summary>
        /// Reads the collections and child objects of an XMI entity without writing to the NHibernate session.
        /// </summary>
        /// <param name="entityIdentifier">This object identifies an entity in an unique manner and contains the parent entity (owner of the collection) and the collection name (key information).</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Removes all child elements of this entity.
        /// </summary>
        /// <param name="entityIdentifier">Identifies the parent entity.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <param name="replicationPoint">The replication point.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// If one of Parameter-Names can be mapped direct to a value that Value will be returned.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">Value of the attribute.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <param name="value">Primitive value.</param>
        /// <returns><c>true</c> if the specified attribute was mapped; otherwise, <c>false</c>.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Value starts as null so it is defined on every path. The shared importer's call then
            // overwrites it when reached.
            value = null;

            // Kind and Guard are matched here before the shared importer so their local
            // conversions take precedence. An unknown Kind text fails in the enum converter rather
            // than falling through.
            if (attributeName == "Kind")
            {
                value = context.XmlEnumConvert.ToEnum<ActivityFlowKind>(attributeValue);
                return true;
            }

            if (attributeName == "Guard")
            {
                value = attributeValue;
                return true;
            }

            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;

            return false;
        }

        /// <summary>
        /// Gets the last revision id for the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <returns>System.Int64.</returns>
        public override long GetLastRevisionId(ModelActivityFlow entity, ImportContext context)
        {
            // The id of the latest revision point is preferred. The base implementation is used
            // only when the entity has no revision yet.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.ModelActivityFlowRevisionPointId;
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Provides importer-specific initialization before the import process of the entities of a document is started.
        /// </summary>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are registered only outside reimport and only when conflicts
			// resolve to target values, so the merge can tell a target-side deletion from an
			// element that is simply missing. Under any other mode or on reimport nothing is added
			// here.
			if (context.Configuration.ImportMode != ImportMode.Reimport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UseTargetValues)
			{
				// Passing a null entity asks for deleted revisions across the whole target
				// project, not for one flow, so every deleted flow of the project is enumerated
				// once per initialization.
				foreach (ModelActivityFlowRevision revision in ModelActivityFlowRevisionExtension.GetDeletedEntities((ModelActivityFlow)null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// The identifier carries the revision point id of the deletion, and its three
					// identifier strings are left empty, so deleted entities are matched by type,
					// id and revision point.
					var entityId = new EntityRevisionImportIdentifier(typeof(ModelActivityFlow), revision.ModelActivityFlowId, string.Empty, string.Empty, string.Empty, revision.ModelActivityFlowRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityId);
				}
			}
			
		}

        /// <summary>
        /// Returns a list of references names, that can be imported (provided by the xmi importer).
        /// </summary>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <returns>List of reference names.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var name in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
                yield return name;
        }

        /// <summary>
        /// Returns a list of attributes, that can be imported (provided by the xmi importer).
        /// </summary>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <returns>List of attribute names.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Local attribute names come before the shared ones. Callers that rely on this order
            // see Kind and Guard first.
            yield return "Kind";
            yield return "Guard";
            foreach (var name in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
                yield return name;
        }

        /// <summary>
        /// Returns a list of children collection names, that can be imported (provided by the xmi importer).
        /// </summary>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        /// <returns>List of child collection names.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var name in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
                yield return name;
        }

        /// <summary>
        /// Resets the Required References.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context of the current import operation. Contains helper and cache objects.</param>
        public override void ResetRequiredReferences(ModelActivityFlow entity, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Ensures the attribute exists.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Nothing is added here. Missing Kind and Guard values get their defaults in
            // GetAttributes and UpdateAttributes instead.
            base.EnsureAttributeExists(attributes, context);
        }

    }
}
