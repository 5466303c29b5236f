namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Imports a <code>ModelActivityUseCaseReference</code> from an XMI file.
    /// </summary>
    public class ModelActivityUseCaseReferenceImport
        : EntityImportBase<ModelActivityUseCaseReference, ImportContext> {
        #region Member functions

        /// <summary>
        /// Updates the required references of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityId">The entity id.</param>
        /// <param name="oldId">The old id.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="parentChildPropertyName">The name of the parent's child property to add this entity to.</param>
        /// <param name="references">A dictionary that contains the references to update.</param>
        /// <param name="xmlReader">The <see cref="XmlReader"/> that is used to read initial values.</param>
        /// <param name="elementImportMode">The child element import mode.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The state of the required references of this entity.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(ModelActivityUseCaseReference entity,
                                                                          object entityId, string oldId,
                                                                          EntityIdentifier parentEntity,
                                                                          string parentChildPropertyName,
                                                                          Dictionary<string, string> references,
                                                                          XmlReader xmlReader,
                                                                          ElementImportMode elementImportMode,
                                                                          ImportContext context) {
            // useCase stays null when the file has no "UseCase" reference, and the entity's use
            // case is then cleared.
            IUseCase useCase = null;

            if (references.ContainsKey("UseCase")) {
                var xmiId = references["UseCase"];

                // An invalid reference counts as handled, and the entity is left unchanged.
                if (!CheckReferenceIsValid(entity, entityId, oldId, xmiId, parentEntity, references, context)) {
                    return RequiredReferencesState.Done;
                }

                // Resolves the file's XMI id to the entity already imported in this run.
                useCase = context.IUseCaseImportInstance.QueryNewEntityForOldId(xmiId, context);
                // The use case has not been imported yet, so the entity is queued as depending on
                // that id and is reported as only partially done. It will be processed again once
                // the use case exists.
                if (useCase == null) {
                    context.AddDependentUnsavedEntity(xmiId, oldId, parentEntity, parentChildPropertyName,
                                                      elementImportMode, xmlReader);
                    return RequiredReferencesState.DonePartially;
                }

                // Drops any earlier pending registration for this id, so a resolved entity is not
                // processed a second time.
                context.RemoveDependentUnsavedEntityIfExists(xmiId, oldId, parentEntity, xmlReader);
            }

            entity.UseCase = useCase;
            return RequiredReferencesState.Done;
        }

        /// <summary>
        /// Updates the attributes of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">A dictionary that contains the attributes to update.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateAttributes(ModelActivityUseCaseReference entity, Dictionary<string, string> attributes,
                                              ImportContext context) {
            return;
        }

        /// <summary>
        /// Reads the filestream of a given attribute
        /// </summary>
        /// <param name="entity">The entity, whose attribute should be set.</param>
        /// <param name="reader">An XML reader with the new value.</param>
        /// <param name="context">The import context.</param>
        public override void ReadFileStreamReference(ModelActivityUseCaseReference entity, XmlReader reader,
                                                     ImportContext context) {
            return;
        }

        /// <summary>
        /// Updates a file stream property from the specified <paramref name="reader"/>.
        /// </summary>
        /// <param name="entity">The entity, whose attribute should be set.</param>
        /// <param name="fileStreamColumnName">The file stream column name to update, e.g. 'Content'.</param>
        /// <param name="reader">An XML reader with the new value.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateFileStream(ModelActivityUseCaseReference entity, string fileStreamColumnName,
                                              XmlReader reader,
                                              ImportContext context) {
            return;
        }

        /// <summary>
        /// Updates any non required references of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="oldId">The old id.</param>
        /// <param name="references">A dictionary that contains the references to update.</param>
        /// <param name="removeReferences">When true, the references should be removed from the entity.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateReferences(ModelActivityUseCaseReference entity, string oldId,
                                              Dictionary<string, string> references, bool removeReferences,
                                              ImportContext context) {
            return;
        }

        /// <summary>
        /// Merges a child element.
        /// </summary>
        /// <param name="xmlReader">The <code>XmlReader</code> of the child element.</param>
        /// <param name="entityIdentifier">The entity.</param>
        /// <param name="xmiId">The id that was stored in the file..</param>
        /// <param name="uuid">The UUID.</param>
        /// <param name="ouid">The OUID.</param>
        /// <param name="cuid">The CUID.</param>
        /// <param name="context">The import context.</param>
        /// <param name="parentImportMode">Merging or creating.</param>
        /// <returns>
        /// <para>When the return value is true then the correct
        /// child element was found and the merge properly happened.</para>
        /// <para>When false then the xmlReader is not positioned at the correct element (it should default
        /// to a new, unknown child element), provided that the xmlReader is an element tag and not a text element.</para>
        /// </returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier,
                                                          string xmiId, string uuid, string ouid, string cuid,
                                                          ImportContext context,
                                                          ElementImportMode parentImportMode) {
            // Elements outside the entities namespace are not children of this type.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) {
                return ChildMergeState.NotFound;
            }

            // A child in the entities namespace without a type name is malformed and aborts the
            // import. Because this entity has no child collections, any valid child is still
            // reported as not found.
            var childEntityType = GetEntityTypeName(xmlReader);
            if (childEntityType == null) {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.NotFound;
        }

        /// <summary>
        /// Sets a parent.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentChildPropertyName">The parent's property name for this entity.</param>
        /// <param name="context">The import context.</param>
        public override void SetParent(ModelActivityUseCaseReference entity, object parent, string parentChildPropertyName,
                                       ImportContext context) {
            // The parent is assigned only when it comes through the activity's "UseCaseReferences"
            // collection, which is the same name the exporter uses. Any other parent or property
            // name leaves the entity unchanged.
            if (parent is ModelActivity && parentChildPropertyName == "UseCaseReferences") {
                entity.ModelActivity = (ModelActivity)parent;
            }
        }

        /// <summary>
        /// Determines whether unique identifier (such as <code>Guid</code>) are supported at import.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>True if unique identifiers are supported, otherwise false.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context) {
            return true;
        }

        /// <summary>
        /// Sets the UUID of the entity.
        /// </summary>
        /// <param name="entity">The entity whose UUID should be set.</param>
        /// <param name="uuid">A UUID.</param>
        /// <param name="context">The import context.</param>
        public override void SetUuid(ModelActivityUseCaseReference entity, string uuid, ImportContext context) {
            // XmlConvert.ToGuid throws a FormatException on a string that is not a Guid.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the UUID of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose UUID should be set.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The UUID of the entity as string.</returns>
        public override string GetUuid(ModelActivityUseCaseReference entity, ImportContext context) {
            return entity.Uuid.ToString();
        }

        /// <summary>
        /// Sets the OUID of the entity.
        /// </summary>
        /// <param name="entity">The entity whose OUID should be set.</param>
        /// <param name="ouid">An OUID.</param>
        /// <param name="context">The import context.</param>
        public override void SetOuid(ModelActivityUseCaseReference entity, string ouid, ImportContext context) {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the OUID of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose OUID should be set.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The OUID of the entity as string.</returns>
        public override string GetOuid(ModelActivityUseCaseReference entity, ImportContext context) {
            return entity.Ouid.ToString();
        }

        /// <summary>
        /// Sets the CUID of the entity.
        /// </summary>
        /// <param name="entity">The entity whose CUID should be set.</param>
        /// <param name="cuid">A CUID.</param>
        /// <param name="context">The import context.</param>
        public override void SetCuid(ModelActivityUseCaseReference entity, string cuid, ImportContext context) {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the CUID of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose CUID should be set.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The CUID of the entity as string.</returns>
        public override string GetCuid(ModelActivityUseCaseReference entity, ImportContext context) {
            return entity.Cuid.ToString();
        }

        /// <summary>
        /// Sets a value determining whether the entity is a stub.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">True, if the entity is a stub, otherwise false.</param>
        /// <param name="context">The import context.</param>
        /// <remarks>
        /// This method should only be used when no stub objects can be created in the model (i.e. typically
        /// for components that are peripheral and not model-related).
        /// </remarks>
        public override void SetIsStub(ModelActivityUseCaseReference entity, bool value, ImportContext context) {
            entity.Stub = value;
        }

        /// <summary>
        /// Determines whether the given element is a direct child of the default component.
        /// </summary>
        /// <param name="localName">The local name of the element.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True if the element is a direct xmi-child, otherwise false.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context) {
            // This type never appears as a direct XMI child of the default component.
            return false;
        }

        /// <summary>
        /// Determines whether the entity was modified between the <paramref name="mergeReplicationPoint"/> and the
        /// last modification on the target.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The import context.</param>
        /// <param name="mergeReplicationPoint">The replication point of the source project.</param>
        /// <returns>True when the entity was modified since the <paramref name="mergeReplicationPoint"/>,
        /// otherwise false.</returns>
        public override bool CheckForModificationsOnTarget(ModelActivityUseCaseReference entity,
                                                           ImportContext context,
                                                           ReplicationPointInformation mergeReplicationPoint) {
            // Looks up the revision recorded at the source project's replication point.
            var entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession,
                                                                     mergeReplicationPoint.Id);

            // Only if there is a revision for the specified replication point then
            // compare the entity to the revision.
            if (entityRevision != null) {
                // As no new revision is written after equality checks, we unfortunately need to check manually
                // if the element has changed.
                if (entityRevision.EntityVersion < entity.Version) {
                    // If the version is higher than the one stored with that revision, the entity
                    // changed on the target after the replication point. Without a revision at
                    // that point, no modification is reported.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the equality of the entity with the old entity based on their attributes (i..e. stored in the
        /// XML object).
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The dictionary of xmi-attributes of the entity.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True when the equality check was successfull and the entity's attributes are equal to the old
        /// entity's attributes, otherwise false.</returns>
        public override bool CheckEqualityOnAttributes(ModelActivityUseCaseReference entity,
                                                       Dictionary<string, string> attributes,
                                                       ImportContext context) {
            // There are no value attributes, so the comparison on attributes always succeeds.
            return true;
        }

        /// <summary>
        /// Checks the equality of the file stream references of the entity with the old entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="references">The dictionary of the references of the entity.</param>
        /// <param name="context">The import context.</param>
        /// <returns>An instance of the Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState enumeration describing
        /// whether equality could be ensured (ComparisionState.Match), and if not, whether it might be restorable by resolving the unknown
        /// references (ComparisionState.RestorableMismatch) or if not restorable (ComparisionState.Mismatch).</returns>
        public override ComparisionState CheckEqualityOnReferences(ModelActivityUseCaseReference entity,
                                                                   Dictionary<string, string> references,
                                                                   ImportContext context) {
            // "UseCase" is present in the file but the entity has none, so the two cannot match.
            if (references.ContainsKey("UseCase")) {
                if (entity.UseCase == null) {
                    return ComparisionState.Mismatch;
                }
                var id = references["UseCase"];
                // A null id is not compared, so the result falls through to Match.
                if (id != null) {
                    var associatedUseCase = context.IUseCaseImportInstance.QueryNewEntityForOldId(id, context);

                    // Ensure that the unknown references can be resolved to identical objects.
                    if (associatedUseCase == null) {
                        return ComparisionState.RestorableMismatch;
                    }
                    // The two are compared by the database Id of the resolved entity, not by the
                    // XMI id.
                    if (entity.UseCase.Id != associatedUseCase.Id) {
                        return ComparisionState.Mismatch;
                    }
                }
            } else {
                // The file has no use case but the entity does, which is a mismatch.
                if (entity.UseCase != null) {
                    return ComparisionState.Mismatch;
                }
            }
            return ComparisionState.Match;
        }

        /// <summary>
        /// Performs a preliminary check to determine if the file streams (or even all properties such as those stored in requirement export data items) of the entity are equal.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">A XmlReader instance that allows access to the file stream.</param>
        /// <param name="context">The import context.</param>
        /// <returns>An instance of the Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState enumeration describing
        /// whether equality could be ensured (ComparisionState.Match).</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ModelActivityUseCaseReference entity,
                                                                           XmlReader reader, ImportContext context) {
            return ComparisionState.Match;
        }

        /// <summary>
        /// Checks the equality of the non-empty file streams (i.e. formerly xml-child-attributes) of the entity with the old entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">The name of the file stream column name.</param>
        /// <param name="reader">A XmlReader instance that allows access to the file stream.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True when the equality check was successfull and the entity's file streams
        /// are equal to the old entity's file streams, otherwise false.</returns>
        public override bool CheckEqualityOnFileStreams(ModelActivityUseCaseReference entity, string fileStreamColumnName,
                                                        XmlReader reader, ImportContext context) {
            return true;
        }

        /// <summary>
        /// Gets the attributes which should be added to the Xmi element.
        /// </summary>
        /// <param name="xmlAttributes">All the xml attributes of the Xmi element.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A dictionary containing the xml-non-reference attributes.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes,
                                                                 ImportContext context) {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets the references which should be added to the Xmi element.
        /// </summary>
        /// <param name="xmlReferences">All the xml attributes of the Xmi element.</param>
        /// <param name="context">The import context.</param>
        /// <returns>A dictionary containing the xml-reference attributes.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences,
                                                                 ImportContext context) {
            // Only the "UseCase" key is carried over. Any other reference attributes in the
            // element are dropped.
            var requiredAttributes = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("UseCase")) {
                requiredAttributes.Add("UseCase", xmlReferences["UseCase"]);
            }
            return requiredAttributes;
        }

        /// <summary>
        /// Reads child entities from the XML reader.
        /// </summary>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="context">The import context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context) {
            return;
        }

        /// <summary>
        /// Removes children if they were not part of the xml file.
        /// </summary>
        /// <param name="entityIdentifier">The identifier of the entity.</param>
        /// <param name="context">The import context.</param>
        /// <param name="replicationPoint">The replication point.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context,
                                            ReplicationPointInformation replicationPoint) {
            return;
        }

        /// <summary>
        /// Determines whether a specified attribute represents a reference to another entity that can be resolved
        /// by a given <paramref name="value"/> .
        /// </summary>
        /// <param name="attributeName">The name of the attribute in the entity.</param>
        /// <param name="attributeValue">The xml-value of the attribute.</param>
        /// <param name="context">The import context.</param>
        /// <param name="value">The resolved value of the attribute value.</param>
        /// <returns>True, if the attribute can be resolved to a valid attribute value, otherwise false.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context,
                                         out object value) {
            value = null;
            return false;
        }

        #region Revision handling

        /// <summary>
        /// Gets the id of the last revision known at the target of the import.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The id of the last revision known at the target of the import.</returns>
        public override long GetLastRevisionId(ModelActivityUseCaseReference entity, ImportContext context) {
            var revision = entity.GetLastRevision(context.NHibernateSession);

            if (revision != null) {
                return revision.ModelActivityUseCaseReferenceRevisionPointId;
            }
            // Falls back to the base class result when there is no revision, whereas the exporter
            // returns -1 in that case.
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Determines deleted entities in the target project from a previous import and adds corresponding
        /// information to the context's imported information.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override void Initialize(ImportContextBase context) {
            // Deletions are collected only when revision information is used and conflicts are
            // resolved normally. In the other modes no deleted entities are recorded for this
            // type.
            if (context.Configuration.ImportMode != ImportMode.IgnoreRevisionInformation &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Normal) {
                // The null cast only picks the extension overload for this entity type. Deleted
                // revisions are queried for the target project.
                var deletedEntities = ModelActivityUseCaseReferenceRevisionExtension
                                      .GetDeletedEntities((ModelActivityUseCaseReference)null,
                                      context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedEntityRevison in deletedEntities) {
                    // Only the type, id and revision point identify a deleted entity, so the three
                    // string identifiers are left empty.
                    var identifier = new EntityRevisionImportIdentifier(
                                     typeof(ModelActivityUseCaseReference),
                                     deletedEntityRevison.ModelActivityUseCaseReferenceId, string.Empty, string.Empty,
                                     string.Empty,
                                     deletedEntityRevison.ModelActivityUseCaseReferenceRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        #endregion

        public override IEnumerable<string> GetReferenceNames(ImportContext context) {
            // This must match the key used in GetReferences, UpdateRequiredReferences and the
            // exporter's attribute name.
            yield return "UseCase";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context) {
            return new List<string>();
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context) {
            return new List<string>();
        }

        /// <summary>
        /// Clears the single required reference, so UpdateRequiredReferences can set it again.
        /// </summary>
        public override void ResetRequiredReferences(ModelActivityUseCaseReference entity, ImportContext context) {
            entity.UseCase = null;
        }
        
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        #endregion
    }
}
