/*
 * Imports IDependsRelationship entities from XMI-style XML. Shared element behaviour is handed to
 * the element importer held in context.IElementImportInstance, and this class adds handling for
 * its own Constraints and Note attributes and its ClientElement and ServerElement references. Each
 * reference holds an old id from the imported file. That id is resolved to the entity created for
 * it in this import. If the target is not there yet, the entity is registered as a waiting
 * dependent and reported as NotYetAvailable so it can be retried later. The equality checks
 * compare incoming attributes and resolved references with the stored entity, and revision queries
 * through the NHibernate session detect changes on the target and entities deleted there.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Entity import class for entity IDependsRelationship.
    /// </summary>
    public class IDependsRelationshipImport : EntityImportBase<IDependsRelationship, ImportContext>
    {
        /// <see cref="EntityImportBase.UpdateRequiredReferences" />
        public override RequiredReferencesState UpdateRequiredReferences(IDependsRelationship entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            //Update required references of parent entity
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.NotYetAvailable)
            {
                // If the element part of the entity cannot yet resolve its own required
                // references, stop before touching ClientElement or ServerElement, so the whole
                // entity is deferred together.
                return RequiredReferencesState.NotYetAvailable;
            }

            // Stays null when the reference map has no ClientElement key, and that null is still
            // assigned to the entity further down, so an existing client element is cleared.
            IElement clientElement = null;
            if (references.ContainsKey("ClientElement"))
            {
                string clientElementOldId = references["ClientElement"];
                // An invalid reference ends processing with Mergeable, not NotYetAvailable, so the
                // entity is not deferred. ServerElement is then not examined and neither property
                // is assigned.
                if (!CheckReferenceIsValid(entity, entityId, oldId, clientElementOldId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Mergeable;
                }

                // Maps the old id from the imported file to the entity created for it in this
                // import. A null result means that element has not been imported yet.
                clientElement = context.IElementImportInstance.QueryNewEntityForOldId(clientElementOldId, context);

                if (clientElement == null)
                {
                    // Records that this entity waits on the client element's old id, keeping the
                    // reader, parent and import mode so it can be processed again once the target
                    // exists.
                    context.AddDependentUnsavedEntity(clientElementOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.NotYetAvailable;
                }

                // Once the target resolves, any earlier waiting registration for this pair is
                // removed, so a retried entity is no longer listed as depending on it.
                context.RemoveDependentUnsavedEntityIfExists(clientElementOldId, oldId, parentEntity, xmlReader);
            }

            // Handled the same way as ClientElement. Both references must resolve before either
            // property is written.
            IElement serverElement = null;
            if (references.ContainsKey("ServerElement"))
            {
                string serverElementOldId = references["ServerElement"];
                if (!CheckReferenceIsValid(entity, entityId, oldId, serverElementOldId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Mergeable;
                }

                serverElement = context.IElementImportInstance.QueryNewEntityForOldId(serverElementOldId, context);

                if (serverElement == null)
                {
                    context.AddDependentUnsavedEntity(serverElementOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.NotYetAvailable;
                }

                context.RemoveDependentUnsavedEntityIfExists(serverElementOldId, oldId, parentEntity, xmlReader);
            }

            // Both properties are set only after both lookups succeed, so a deferred entity never
            // ends up with one reference updated and the other not.
            entity.ClientElement = clientElement;

            entity.ServerElement = serverElement;

            // Also reached when neither key is present, in which case both references were set to
            // null just above.
            return RequiredReferencesState.Mergeable;
        }


        /// <see cref="EntityImportBase.UpdateAttributes" />
        public override void UpdateAttributes(IDependsRelationship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            //Update base class attributes
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // Names in this set are left unchanged on the entity, because ExecuteAttributeMerge is
            // expected to return false for them.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            #region Constraints
            if (ExecuteAttributeMerge("Constraints", attributesToIgnoreByUpdate))
            {
                // When the attribute is missing from the incoming data, the stored value is
                // cleared to null rather than kept, so the import replaces the value completely.
                if (attributes.ContainsKey("Constraints"))
                {
                    entity.Constraints = attributes["Constraints"];
                }
                else
                {
                    entity.Constraints = null;
                }
            }
            #endregion

            #region Note
            if (ExecuteAttributeMerge("Note", attributesToIgnoreByUpdate))
            {
                // Same rule as for Constraints: a missing Note key sets the property to null.
                if (attributes.ContainsKey("Note"))
                {
                    entity.Note = attributes["Note"];
                }
                else
                {
                    entity.Note = null;
                }
            }
            #endregion
        }


        /// <see cref="EntityImportBase.ReadFileStreamReference" />
        public override void ReadFileStreamReference(IDependsRelationship entity, XmlReader reader, ImportContext context)
        {
            //Read base class file stream references
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }


        /// <see cref="EntityImportBase.UpdateFileStream" />
        public override void UpdateFileStream(IDependsRelationship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            //Update base class file streams
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }


        /// <see cref="EntityImportBase.UpdateReferences" />
        public override void UpdateReferences(IDependsRelationship entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            //Update base class references
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }


        /// <see cref="EntityImportBase.MergeChildElement" />
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            //Merge base class child elements
            ChildMergeState baseState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // Any state other than Unhandled from the base is final; Unhandled falls through to
            // the checks for this type.
            if (baseState != ChildMergeState.Unhandled)
            {
                return baseState;
            }


            //Check if this is a dynamic child using the namespace
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                //Set child merge state to not found to process dynamic elements and attributes
                return ChildMergeState.NotFound;
            }

            // Within the entities namespace, a child must carry a type name. This type matches no
            // child of its own, so a typed child still ends as NotFound.
            if (GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.NotFound;
        }


        /// <see cref="EntityImportBase.SetParent" />
        public override void SetParent(IDependsRelationship entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            //Set parent of base class
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }


        /// <see cref="EntityImportBase.SupportsUniqueIdentifiers" />
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Whether unique identifiers are supported depends only on the element importer.
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }


        /// <see cref="EntityImportBase.SetUuid" />
        public override void SetUuid(IDependsRelationship entity, string uuid, ImportContext context)
        {
            //Set uuid of base class
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }


        /// <see cref="EntityImportBase.GetUuid" />
        public override string GetUuid(IDependsRelationship entity, ImportContext context)
        {
            //Get uuid of base class
            return context.IElementImportInstance.GetUuid(entity, context);
        }


        /// <see cref="ImportBase.SetOuid" />
        public override void SetOuid(IDependsRelationship entity, string ouid, ImportContext context)
        {
            //Set ouid of base class
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }


        /// <see cref="ImportBase.GetOuid" />
        public override string GetOuid(IDependsRelationship entity, ImportContext context)
        {
            //Get ouid of base class
            return context.IElementImportInstance.GetOuid(entity, context);
        }


        /// <see cref="ImportBase.SetCuid" />
        public override void SetCuid(IDependsRelationship entity, string cuid, ImportContext context)
        {
            //Set cuid of base class
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }


        /// <see cref="ImportBase.GetCuid" />
        public override string GetCuid(IDependsRelationship entity, ImportContext context)
        {
            //Get cuid of base class
            return context.IElementImportInstance.GetCuid(entity, context);
        }


        /// <see cref="ImportBase.SetIsStub" />
        public override void SetIsStub(IDependsRelationship entity, bool value, ImportContext context)
        {
            //Set is stub of base class
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }


        /// <see cref="EntityImportBase.IsXmiChildElement" />
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            //Check if the element with the given name is a xmi child element of base class
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                // Only child element names known to the element importer count. This type adds
                // none of its own.
                return true;
            }

            return false;
        }


        /// <see cref="EntityImportBase.CheckForModificationsOnTarget" />
        public override bool CheckForModificationsOnTarget(IDependsRelationship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Fetches the revision recorded for this entity at the merge replication point through
            // the current NHibernate session.
            IDependsRelationshipRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            // A current version greater than the version stored in that revision means the target
            // changed after the replication point. For example, a revision EntityVersion of 3 and
            // an entity Version of 5 returns true. If no revision exists at that point, the result
            // is false.
            if ((revision != null) && (revision.EntityVersion < entity.Version))
            {
                return true;
            }

            return false;
        }

        /// <see cref="EntityImportBase.CheckEqualityOnAttributes" />
        public override bool CheckEqualityOnAttributes(IDependsRelationship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Ignored attributes are skipped here just as in UpdateAttributes, so equality matches
            // what an update would actually change.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            #region Constraints
            if (ExecuteAttributeMerge("Constraints", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Constraints"))
                {
                    // Uses C# string equality, which compares values ordinally and treats two
                    // nulls as equal.
                    if (entity.Constraints != attributes["Constraints"])
                    {
                        return false;
                    }
                }
                else if (entity.Constraints != null)
                {
                    return false;
                }
            }
            #endregion

            #region Note
            if (ExecuteAttributeMerge("Note", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Note"))
                {
                    if (entity.Note != attributes["Note"])
                    {
                        return false;
                    }
                }
                else if (entity.Note != null)
                {
                    return false;
                }
            }
            #endregion

            //Check equality on attributes of base class
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }


        /// <see cref="EntityImportBase.CheckEqualityOnReferences" />
        public override ComparisionState CheckEqualityOnReferences(IDependsRelationship entity, Dictionary<string, string> references, ImportContext context)
        {
            // A present key requires the entity to already hold a client element. An absent key
            // requires it to hold none.
            if (references.ContainsKey("ClientElement"))
            {
                if (entity.ClientElement == null)
                {
                    return ComparisionState.NotEqual;
                }

                string clientElementOldId = references["ClientElement"];
                // A null old id under the key is accepted as long as the entity has some client
                // element. No id comparison is made in that case.
                if (clientElementOldId != null)
                {
                    IElement clientElement = context.IElementImportInstance.QueryNewEntityForOldId(clientElementOldId, context);

                    if (clientElement == null)
                    {
                        // An unresolved target gives NotYetAvailable instead of NotEqual, leaving
                        // the comparison open until that element is imported.
                        return ComparisionState.NotYetAvailable;
                    }

                    // Compares by Id, so a different object instance that represents the same
                    // stored element still counts as equal.
                    if (entity.ClientElement.Id != clientElement.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else if (entity.ClientElement != null)
            {
                return ComparisionState.NotEqual;
            }

            // Same checks as for ClientElement, run only if the client reference matched.
            if (references.ContainsKey("ServerElement"))
            {
                if (entity.ServerElement == null)
                {
                    return ComparisionState.NotEqual;
                }

                string serverElementOldId = references["ServerElement"];
                if (serverElementOldId != null)
                {
                    IElement serverElement = context.IElementImportInstance.QueryNewEntityForOldId(serverElementOldId, context);

                    if (serverElement == null)
                    {
                        return ComparisionState.NotYetAvailable;
                    }

                    if (entity.ServerElement.Id != serverElement.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else if (entity.ServerElement != null)
            {
                return ComparisionState.NotEqual;
            }

            //Check equality on references of base class
            ComparisionState baseComparisionState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            // Any non-Equal state from the element importer, such as NotEqual or NotYetAvailable,
            // is passed through unchanged.
            if (baseComparisionState != ComparisionState.Equal)
            {
                return baseComparisionState;
            }

            return ComparisionState.Equal;
        }

        /// <see cref="EntityImportBase.PerformPreliminaryFileStreamCheck" />
        public override ComparisionState PerformPreliminaryFileStreamCheck(IDependsRelationship entity, XmlReader reader, ImportContext context)
        {
            // This type has no file streams of its own, so the result comes entirely from the
            // element importer.
            ComparisionState baseComparisionState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (baseComparisionState != ComparisionState.Equal)
            {
                return baseComparisionState;
            }

            return ComparisionState.Equal;
        }


        /// <see cref="EntityImportBase.CheckEqualityOnFileStreams" />
        public override bool CheckEqualityOnFileStreams(IDependsRelationship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            //Check equality on file streams of base class
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }


        /// <see cref="EntityImportBase.GetAttributes" />
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Builds a fresh map containing only names that one of the two importers recognizes.
            // Dictionary.Add throws ArgumentException if the same key is added twice.
            Dictionary<string, string> result = new Dictionary<string, string>();

            //Add attributes of base class
            foreach (KeyValuePair<string, string> pair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(pair.Key, pair.Value);
            }

            if(xmlAttributes.ContainsKey("Constraints"))
            {
                result.Add("Constraints", xmlAttributes["Constraints"]);
            }
            if(xmlAttributes.ContainsKey("Note"))
            {
                result.Add("Note", xmlAttributes["Note"]);
            }

            return result;
        }


        /// <see cref="EntityImportBase.GetReferences" />
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Same pattern as GetAttributes: the element importer's references come first, then
            // ClientElement and ServerElement when present.
            Dictionary<string, string> result = new Dictionary<string, string>();

            //Add references of base class
            foreach (KeyValuePair<string, string> pair in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(pair.Key, pair.Value);
            }

            if(xmlReferences.ContainsKey("ClientElement"))
            {
                result.Add("ClientElement", xmlReferences["ClientElement"]);
            }
            if(xmlReferences.ContainsKey("ServerElement"))
            {
                result.Add("ServerElement", xmlReferences["ServerElement"]);
            }

            return result;
        }


        /// <see cref="EntityImportBase.ReadChildEntities" />
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            //Read child entities of base class
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }


        /// <see cref="EntityImportBase.RemoveChildren" />
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            //Remove children of base class
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }


        /// <see cref="EntityImportBase.TryGetValue" />
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            #region Constraints
            // Both attributes of this type are plain strings, so the raw attribute value is
            // returned unchanged. These names are checked before the element importer's names.
            if (attributeName == "Constraints")
            {
                value = attributeValue;
                return true;
            }
            #endregion

            #region Note
            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }
            #endregion

            // For any other name, the element importer's result and its out value are returned.
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }


        /// <see cref="EntityImportBase.GetLastRevisionId" />
        public override long GetLastRevisionId(IDependsRelationship entity, ImportContext context)
        {
            // Returns the revision point id of the entity's latest revision. If the entity has no
            // revision, the EntityImportBase implementation is used instead.
            IDependsRelationshipRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.IDependsRelationshipRevisionPointId;
            }

            //No revision available => call base
            return base.GetLastRevisionId(entity, context);
        }


        /// <see cref="EntityImportBase.Initialize" />
        public override void Initialize(ImportContextBase context)
        {
            // Runs only when importing into an existing project instance with conflicts resolved
            // in favour of the source. Entities deleted in the target project are then registered
            // as deleted in ImportInformation.
            if (context.Configuration.ImportMode != ImportMode.CreateNewProjectInstance && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Source)
            {
                // The extension method is called statically with a null first argument. It queries
                // deleted entities by the target project uuid.
                var deletedRevisions = IDependsRelationshipRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var revision in deletedRevisions)
                {
                    // The identifier carries the entity id and its revision point id, with all
                    // three string identifiers left empty.
                    var entityIdentifier = new EntityRevisionImportIdentifier(typeof(IDependsRelationship), revision.IDependsRelationshipId, string.Empty, string.Empty, string.Empty, revision.IDependsRelationshipRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        /// <see cref="ImportBase.GetReferenceNames" />
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Produced lazily with yield, so the element importer is only asked when the sequence
            // is enumerated. Its names come before ClientElement and ServerElement.
            foreach (var name in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return name;
            }

            yield return "ClientElement";
            yield return "ServerElement";
        }

        /// <see cref="ImportBase.GetAttributeNames" />
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Unlike the reference names, this type's attribute names come before the element
            // importer's names.
            yield return "Constraints";
            yield return "Note";
            foreach (var name in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return name;
            }
        }

        /// <see cref="ImportBase.GetSingleChildCollectionNames" />
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // This type adds no single-child collections, so only the element importer's names are
            // returned.
            foreach (var name in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return name;
            }
        }

        /// <see cref="ImportBase.ResetRequiredReferences" />
        public override void ResetRequiredReferences(IDependsRelationship entity, ImportContext context)
        {
            // The element importer resets its references first, then both references of this type
            // are cleared to null.
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
            entity.ClientElement = null;
            entity.ServerElement = null;
        }

        /// <inheritdoc/>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Only the base behaviour applies here. No attribute of this type is added when it is
            // missing.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
