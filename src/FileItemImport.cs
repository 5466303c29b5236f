/*
 * Imports FileItem entities from XML. Each one has a 64-bit "Position" attribute, an optional
 * "Element" reference and a SourceFile parent under "SourceFileItems". GetReferences keeps only
 * the "Element" id. UpdateRequiredReferences then resolves that old id through
 * context.IElementImportInstance. If the element has not been created yet, the item is registered
 * as a dependent unsaved entity and Retry is returned; once the element resolves, that
 * registration is removed and Element is set. CheckEqualityOnReferences compares the resolved
 * element by Id, and returns Undecided when it cannot resolve it yet. ResetRequiredReferences
 * clears Element. Position, unique identifiers, revisions and deleted-entity registration are
 * handled as for other entity imports, with 0 as the default position.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class FileItemImport : EntityImportBase<FileItem, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(FileItem entity, object entityId,
            string oldId,
            EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references,
            XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Element starts as null. When the "Element" key is absent, the assignment at the end
            // clears any existing Element on the entity.
            IElement element = null;
            if (references.ContainsKey("Element"))
            {
                var identifier = references["Element"];
                // When CheckReferenceIsValid rejects the identifier, the method returns Successful
                // without assigning Element. The entity's previous Element therefore stays in
                // place.
                if (!this.CheckReferenceIsValid(entity, entityId, oldId, identifier, parentEntity, references, context))
                {
                    return RequiredReferencesState.Successful;
                }

                // Maps the identifier from the import file to the element created for it in this
                // import. The result is null if that element has not been created yet.
                element = context.IElementImportInstance.QueryNewEntityForOldId(identifier, context);
                if (element == null)
                {
                    // The item is recorded as waiting on that identifier, together with its old
                    // id, parent, property name, import mode and reader. Retry is returned, and
                    // Element is not assigned.
                    context.AddDependentUnsavedEntity(identifier, oldId, parentEntity, parentChildPropertyName,
                        elementImportMode, xmlReader);
                    return RequiredReferencesState.Retry;
                }

                // Once the element resolves, any earlier waiting record for this item is removed,
                // so it is not left registered as unsaved.
                context.RemoveDependentUnsavedEntityIfExists(identifier, oldId, parentEntity, xmlReader);
            }

            entity.Element = element;
            return RequiredReferencesState.Successful;
        }

        public override void UpdateAttributes(FileItem entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore set for this entity decides, through ExecuteAttributeMerge, whether
            // "Position" may be overwritten.
            var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge("Position", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Position"))
                {
                    // XmlConvert.ToInt64 throws FormatException on non-integer text and
                    // OverflowException outside the long range.
                    entity.Position = XmlConvert.ToInt64(attributes["Position"]);
                }
                else
                {
                    // An absent Position becomes 0, the same default GetAttributes supplies.
                    entity.Position = 0;
                }
            }

        }

        /// <summary>
        /// There is no file-stream handling and no post-save reference update for this type, so
        /// these hooks are empty.
        /// </summary>
        public override void ReadFileStreamReference(FileItem entity, XmlReader reader, ImportContext context)
        {

        }

        public override void UpdateFileStream(FileItem entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {

        }

        public override void UpdateReferences(FileItem entity, string oldId, Dictionary<string, string> references,
            bool removeReferences, ImportContext context)
        {

        }

        /// <summary>
        /// Returns NotProcessed for elements outside the entities namespace, and also for typed
        /// elements inside it. It throws ImportException only for an entities-namespace element
        /// that has no type name.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader,
            EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            //Determine whether the reader is located at a child element entity

            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                //The namespace does not match the namespace of the entities library. Therefore, the reader currently hasn't been 
                //placed at a child element and nothing needs to be processed.

                return ChildMergeState.NotProcessed;
            }

            else
            {

                var typeName = this.GetEntityTypeName(xmlReader);
                if (typeName == null)
                {

                    //The type name of the child has not been provided
                    throw new ImportException("Child entity must provide a type name.");
                }

                return ChildMergeState.NotProcessed;
            }

        }

        public override void SetParent(FileItem entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is set only for a SourceFile parent under the property name
            // "SourceFileItems". Any other pair leaves SourceFile unchanged.
            if (parent is SourceFile && parentChildPropertyName == "SourceFileItems")
            {
                entity.SourceFile = (SourceFile)parent;
            }
        }

        /// <summary>
        /// Returning true states that FileItem carries Uuid, Ouid and Cuid, which the accessors
        /// below convert with XmlConvert.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(FileItem entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException for malformed GUID text.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(FileItem entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(FileItem entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(FileItem entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(FileItem entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(FileItem entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(FileItem entity, bool value, ImportContext context)
        {
            // Copies the stub flag straight onto the entity.
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // No XML element name counts as a child element of a file item.
            return false;
        }

        public override bool CheckForModificationsOnTarget(FileItem entity, ImportContext context,
            ReplicationPointInformation mergeReplicationPoint)
        {
            // The result is true only if a revision exists for the replication point and its
            // EntityVersion is lower than the entity's current Version. For example, 2 against 4
            // gives true, and a missing revision gives false.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if ((revision != null) && (revision.EntityVersion < entity.Version))
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(FileItem entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same ignore rule as UpdateAttributes, so an ignored Position never reports
            // a difference.
            var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge("Position", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Position"))
                {
                    // Compares the parsed number, so "05" equals a stored 5. Unparsable text
                    // throws here too.
                    if (entity.Position != XmlConvert.ToInt64(attributes["Position"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Position != 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(FileItem entity, Dictionary<string, string> references, ImportContext context)
        {
            // Possible outcomes: the key is present but the entity has no Element, giving
            // NotEqual; the key maps to a null identifier, giving Equal; the identifier is not yet
            // resolvable, giving Undecided; the Ids differ, giving NotEqual. If the key is absent
            // but the entity has an Element, the result is NotEqual.
            if (references.ContainsKey("Element"))
            {
                if (entity.Element == null)
                {
                    return ComparisionState.NotEqual;
                }
                else
                {
                    var identifier = references["Element"];
                    if (identifier != null)
                    {
                        var referencedEntity = context.IElementImportInstance.QueryNewEntityForOldId(identifier, context);
                        if (referencedEntity == null)
                        {
                            // Undecided means the element may simply not be imported yet, so
                            // neither equality nor difference can be asserted.
                            return ComparisionState.Undecided;
                        }
                        else
                        {
                            // Compares by Id rather than by reference, so two loaded instances of
                            // the same element count as equal.
                            if (entity.Element.Id != referencedEntity.Id)
                            {
                                return ComparisionState.NotEqual;
                            }
                        }
                    }
                }
            }
            else
            {
                if (entity.Element != null)
                {
                    return ComparisionState.NotEqual;
                }
            }

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(FileItem entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(FileItem entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {

            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Always yields exactly one "Position" entry: the raw XML text, or "0" when it is
            // absent. Other attributes are discarded.
            var attributePairs = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("Position"))
            {
                attributePairs.Add("Position", xmlAttributes["Position"]);
            }
            else
            {
                attributePairs.Add("Position", XmlConvert.ToString(0));
            }

            return attributePairs;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Copies only the "Element" id. When it is absent, the dictionary is empty, and
            // UpdateRequiredReferences then clears Element.
            var referencedEntityIds = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("Element"))
            {
                referencedEntityIds.Add("Element", xmlReferences["Element"]);
            }

            return referencedEntityIds;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context,
            ReplicationPointInformation replicationPoint)
        {

        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Converts only "Position". Other names return false with a null value, and bad
            // numeric text throws.
            value = null;
            if (attributeName == "Position")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            return false;
        }

        public override long GetLastRevisionId(FileItem entity, ImportContext context)
        {
            // Uses the last revision's FileItemRevisionPointId when one exists, and otherwise
            // defers to the base implementation.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.FileItemRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // This runs only outside MergeEntities mode with local entities preferred. It
            // registers each FileItem from GetDeletedEntities for the target project as deleted,
            // keyed by FileItemId and revision point id, with empty strings for the other three
            // identifier arguments.
            if (context.Configuration.ImportMode != ImportMode.MergeEntities &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.PreferLocalEntities)
            {
                //Add entities to set of deleted entities

                var deletedEntities = FileItemRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var entity in deletedEntities)
                {
                    var mergeEntityIdentifier = new EntityRevisionImportIdentifier(typeof(FileItem), entity.FileItemId, string.Empty,
                        string.Empty, string.Empty, entity.FileItemRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(mergeEntityIdentifier);
                }
            }
        }

        /// <summary>
        /// "Element" is the single reference name, and it must match the key used by GetReferences,
        /// UpdateRequiredReferences and CheckEqualityOnReferences.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "Element";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // "Position" is the single attribute name, shared with GetAttributes and TryGetValue.
            yield return "Position";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        public override void ResetRequiredReferences(FileItem entity, ImportContext context)
        {
            // Clears the only required reference, which is the one UpdateRequiredReferences sets.
            entity.Element = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Delegates entirely to the base implementation, adding no FileItem-specific attribute
            // defaults.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
