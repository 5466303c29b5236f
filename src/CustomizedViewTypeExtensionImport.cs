using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class CustomizedViewTypeExtensionImport : EntityImportBase<CustomizedViewTypeExtension, ImportContext>
    {
        #region IEntityImport implementation
        ///<summary>
        ///Updates required references of the entity.
        ///</summary>
        ///<param name="entity">The entitiy to update.</param>
        ///<param name="entityId">The id of the entity.</param>
        ///<param name="oldId">The old id of the entity.</param>
        ///<param name="parentEntity">The parent entity of the entity.</param>
        ///<param name="parentChildPropertyName">The property name on the parent entity for the entity.</param>
        ///<param name="references">The xml references.</param>
        ///<param name="xmlReader">The xmlReader.</param>
        ///<param name="elementImportMode">The import mode.</param>
        ///<returns>Returns the element state.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(CustomizedViewTypeExtension entity, object entityId,
            string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references,
            XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Any outcome other than Success from the shared importer is reported as waiting, so
            // the caller retries once dependencies are available.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity,
                parentChildPropertyName, references, xmlReader, elementImportMode, context) != RequiredReferencesState.Success)
            {
                return RequiredReferencesState.WaitingForDependencies;
            }
            return RequiredReferencesState.Success;
        }

        ///<summary>
        ///Updates all attribtues of the entity.
        ///</summary>
        ///<param name="entity">The entity to update.</param>
        ///<param name="attributes">The xml attributes.</param>
        public override void UpdateAttributes(CustomizedViewTypeExtension entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The shared element attributes are applied first; the two identifiers below are set
            // afterwards.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            // Each identifier is merged unless the shared ignore list excludes it. A missing
            // attribute resets the value to Guid.Empty rather than keeping the old one, so an
            // absent value in the file clears the target.
            if (ExecuteAttributeMerge("ExtensionUuid", attributesToIgnore))
            {
                if (attributes.ContainsKey("ExtensionUuid"))
                {
                    // XmlConvert.ToGuid throws FormatException on a malformed value, which aborts
                    // this update after the shared element attributes were already applied.
                    entity.ExtensionUuid = XmlConvert.ToGuid(attributes["ExtensionUuid"]);
                }
                else
                {
                    entity.ExtensionUuid = Guid.Empty;
                }
            }

            if (ExecuteAttributeMerge("CustomizedExtensionUuid", attributesToIgnore))
            {
                if (attributes.ContainsKey("CustomizedExtensionUuid"))
                {
                    entity.CustomizedExtensionUuid = XmlConvert.ToGuid(attributes["CustomizedExtensionUuid"]);
                }
                else
                {
                    entity.CustomizedExtensionUuid = Guid.Empty;
                }
            }
        }

        ///<summary>
        ///Reads file stream which should be updated later.
        ///</summary>
        ///<param name="entity">The entitiy to update.</param>
        ///<param name="reader">The xml reader which contains the file stream container element.</param>
        ///<param name="context">The import context.</param> 
        public override void ReadFileStreamReference(CustomizedViewTypeExtension entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        ///<summary>
        ///Updates a file stream of the entity.
        ///</summary>
        ///<param name="entity">The entity to update.</param>
        ///<param name="fileStreamColumnName">The name of the file stream column.</param>
        ///<param name="reader">The xml reader which contains the new file stream as base64 string.</param>
        public override void UpdateFileStream(CustomizedViewTypeExtension entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        ///<summary>
        ///Updates all references of the entity.
        ///</summary>
        ///<param name="entity">The entity to update.</param>
        ///<param name="oldId">The old id of the entity.</param>
        ///<param name="references">The xml references.</param>
        ///<param name="removeReferences">True, if old references should be removed.</param>
        public override void UpdateReferences(CustomizedViewTypeExtension entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier,
            string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier,
                xmiId, uuid, ouid, cuid, context, parentImportMode);
            // Results that stop the merge are passed on unchanged; every other result ends in
            // IsHandlingRequired.
            if (state == ChildMergeState.NotMerged || state == ChildMergeState.WaitingForDependencies)
            {
                return state;
            }

            // Children outside the configured entities namespace need handling but are not checked
            // for a type name.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.IsHandlingRequired;
            }

            string entityTypeName = GetEntityTypeName(xmlReader);

            // A child in the entities namespace without a type name cannot be resolved to an
            // importer, so the import stops here.
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.IsHandlingRequired;
        }

        public override void SetParent(CustomizedViewTypeExtension entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }




        ///<summary>
        ///Indicates if this import declaration supports unique identifiers.
        ///</summary>
        ///<returns>True if unique identifiers are supported, else otherwise.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        ///<summary>
        ///Sets a unique identifier on the entity.
        ///</summary>
        public override void SetUuid(CustomizedViewTypeExtension entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        ///<summary>
        ///Gets a unique identifier on the entity.
        ///</summary>
        public override string GetUuid(CustomizedViewTypeExtension entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        ///<summary>
        ///Sets an original unique identifier on the entity.
        ///</summary>
        public override void SetOuid(CustomizedViewTypeExtension entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        ///<summary>
        ///Gets an original unique identifier on the entity.
        ///</summary>
        public override string GetOuid(CustomizedViewTypeExtension entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        ///<summary>
        ///Sets a current unique identifier on the entity.
        ///</summary>
        public override void SetCuid(CustomizedViewTypeExtension entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        ///<summary>
        ///Gets a current unique identifier on the entity.
        ///</summary>
        public override string GetCuid(CustomizedViewTypeExtension entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(CustomizedViewTypeExtension entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            return false;
        }


        ///<summary>
        ///Checks if there is a modifications on target entity.
        ///</summary>
        ///<param name="entity">The entitiy to check.</param>
        ///<returns>True if a target modification exists, else otherwise.</returns>
        public override bool CheckForModificationsOnTarget(CustomizedViewTypeExtension entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // A revision exists only if the entity was recorded at the merge replication point; a
            // version newer than that revision means the target changed since then. No revision
            // means no detectable change, so false.
            CustomizedViewTypeExtensionRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // Strictly less: an entity whose version equals the recorded one counts as unmodified.
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }

        ///<summary>
        ///Checks if attributes of the entity are equal to the xml attributes.
        ///</summary>
        ///<param name="entity">The entity to check.</param>
        ///<param name="attributes">The xml attribtues to check.</param>
        ///<returns>True, if they are equal, else otherwise.</returns>
        public override bool CheckEqualityOnAttributes(CustomizedViewTypeExtension entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Must use the same ignore list and the same missing-means-Guid.Empty rule as
            // UpdateAttributes, otherwise an update followed by a comparison would report a
            // difference.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("ExtensionUuid", attributesToIgnore))
            {
                if (attributes.ContainsKey("ExtensionUuid"))
                {
                    if (entity.ExtensionUuid != XmlConvert.ToGuid(attributes["ExtensionUuid"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing attribute is equal only to an entity holding Guid.Empty.
                    if (entity.ExtensionUuid != Guid.Empty)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("CustomizedExtensionUuid", attributesToIgnore))
            {
                if (attributes.ContainsKey("CustomizedExtensionUuid"))
                {
                    if (entity.CustomizedExtensionUuid != XmlConvert.ToGuid(attributes["CustomizedExtensionUuid"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CustomizedExtensionUuid != Guid.Empty)
                    {
                        return false;
                    }
                }
            }
            // The shared element attributes are checked last, after both identifiers match.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            return true;
        }

        ///<summary>
        ///Checks if references of the entity are equal to the xml references.
        ///</summary>
        ///<param name="entity">The entity to check.</param>
        ///<param name="references">The xml references to check.</param>
        ///<returns>True, if they are equal, else otherwise.</returns>
        public override ComparisionState CheckEqualityOnReferences(CustomizedViewTypeExtension entity, Dictionary<string, string> references, ImportContext context)
        {
            var state = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (state != ComparisionState.Equal)
            {
                return state;
            }

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(CustomizedViewTypeExtension entity, XmlReader reader, ImportContext context)
        {
            var state = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (state != ComparisionState.Equal)
            {
                return state;
            }

            return ComparisionState.Equal;
        }

        ///<summary>
        ///Checks if a file stream of the entity is equal to a given file stream.
        ///</summary>
        ///<param name="entity">The entity to check.</param>
        ///<param name="fileStreamColumnName">The column name of the file stream.</param>
        ///<param name="reader">The xml reader with the file stream.</param>
        ///<returns>True, if they are equal, else otherwise.</returns>
        public override bool CheckEqualityOnFileStreams(CustomizedViewTypeExtension entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            return true;
        }

        ///<summary>
        ///Gets all attributes and become their value.
        ///</summary>
        ///<param name="xmlAttributes">The attributes from the entity xml.</param>
        ///<param name="context">The import context.</param>
        ///<returns>A dictionary with attribute names as key and attribtue values as value.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(item.Key, item.Value);
            }
            // Absent identifiers are filled with the text form of Guid.Empty, so the returned
            // dictionary always holds both keys. Add throws ArgumentException if the shared
            // importer already returned either key.
            if (xmlAttributes.ContainsKey("ExtensionUuid"))
            {
                attributes.Add("ExtensionUuid", xmlAttributes["ExtensionUuid"]);
            }
            else
            {
                attributes.Add("ExtensionUuid", XmlConvert.ToString(Guid.Empty));
            }
            if (xmlAttributes.ContainsKey("CustomizedExtensionUuid"))
            {
                attributes.Add("CustomizedExtensionUuid", xmlAttributes["CustomizedExtensionUuid"]);
            }
            else
            {
                attributes.Add("CustomizedExtensionUuid", XmlConvert.ToString(Guid.Empty));
            }
            return attributes;
        }

        ///<summary>
        ///Gets the references of the entity.
        ///</summary>
        ///<param name="xmlReferences">The required references from the entity xml.</param>
        ///<param name="context">The import context.</param>
        ///<returns>A dictionary with reference as key and xmireferences as value.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(item.Key, item.Value);
            }
            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        ///<summary>
        ///Tries to convert a xml attribute value to target property value
        ///</summary>
        ///<param name="attributeName">The name of the current attribute.</param>
        ///<param name="attributeValue">The value to convert.</param>
        ///<param name="value">Will contain the new property value on true.</param>
        ///<returns>True if value could be converted, else otherwise.</returns> 
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            // Both identifiers are parsed here before the shared importer is asked; a malformed
            // value throws FormatException instead of returning false.
            if (attributeName == "ExtensionUuid")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            if (attributeName == "CustomizedExtensionUuid")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }

        ///<summary>
        ///Gets the last revision id of the entity.
        ///</summary>
        ///<param name="entity">The entity to get the last revision id from.</param>
        ///<param name="context">The import context.</param>
        ///<returns>The last revision id of the entity.</returns>
        public override long GetLastRevisionId(CustomizedViewTypeExtension entity, ImportContext context)
        {
            // Prefers the revision point of the newest recorded revision; with no revision at all
            // the base class value is used.
            CustomizedViewTypeExtensionRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.CustomizedViewTypeExtensionRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        ///<summary>
        ///Initializes the import context with specific data.
        ///</summary>
        ///<param name="context">The import context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only when the source wins conflicts and the import is
            // not a clone; in every other mode the deletion list stays untouched.
            if (context.Configuration.ImportMode != ImportMode.Clone &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.SourceOverTarget)
            {
                // The null cast only selects the overload for this entity type; the lookup is
                // scoped by session and target project, not by an instance.
                foreach (CustomizedViewTypeExtensionRevision revision in CustomizedViewTypeExtensionRevisionExtension.GetDeletedEntities(
                                                                                                            (CustomizedViewTypeExtension)null,
                                                                                                            context.NHibernateSession,
                                                                                                            context.TargetProjectUuid)
                                                                                                        )
                {
                    // Only the type, entity id and revision point are known for a deleted entity,
                    // so the three identifier strings are left empty.
                    EntityRevisionImportIdentifier deletedEntity
                        = new EntityRevisionImportIdentifier(typeof(CustomizedViewTypeExtension),
                                                                   revision.CustomizedViewTypeExtensionId,
                                                                   String.Empty,
                                                                   String.Empty,
                                                                   String.Empty,
                                                                   revision.CustomizedViewTypeExtensionRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedEntity);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (string item in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return item;
            }
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The two identifier names come before the shared element names; this type adds no
            // reference names of its own.
            yield return "ExtensionUuid";
            yield return "CustomizedExtensionUuid";
            foreach (string item in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return item;
            }
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return item;
            }
            
        }

        public override void ResetRequiredReferences(CustomizedViewTypeExtension entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }



        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        #endregion

    }
}
