/*
 * Imports generalisation entities from XML into an NHibernate-backed store. It handles four
 * attributes (AccessType, Virtual, IsImplementsRelationship, Note) and one SuperClass reference on
 * top of the element-level handling in context.IElementImportInstance, which most methods call
 * first or last. Raw XML values are normalised by GetAttributes and GetReferences, written onto an
 * entity by UpdateAttributes and UpdateRequiredReferences, and compared against an existing entity
 * by the CheckEquality methods, which use the same defaults. SuperClass ids from the file are
 * mapped through context.IClassImportInstance; if the class is not imported yet, the entity is
 * recorded as dependent and Invalid is reported. Revision helpers read the NHibernate session to
 * detect target-side changes and deleted generalisations.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Resources;
    using System.Xml;
    using log4net;

    /// <summary>
    /// The attribute defaults (AccessType All, Virtual 0, IsImplementsRelationship false, Note
    /// null) appear separately in UpdateAttributes, CheckEqualityOnAttributes and GetAttributes,
    /// and must be kept in step, or a freshly imported entity would later compare as not equal.
    /// </summary>
    public class IGeneralisationImport : EntityImportBase<IGeneralisation, ImportContext>
    {
        
        public override RequiredReferencesState UpdateRequiredReferences(IGeneralisation entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            #region [IElement]
            // The element's required references are resolved first; if they are Invalid the method
            // returns at once, so entity.SuperClass is left untouched on that call.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Invalid)
            {
                return RequiredReferencesState.Invalid;
            }

            #endregion

            // SuperClass
            IClass SuperClass = null;
            // When the file has no SuperClass entry the local stays null, and the assignment below
            // clears any existing SuperClass on the entity.
            if (references.ContainsKey("SuperClass"))
            {
                string oldSuperClassId = references["SuperClass"];
                if (!this.CheckReferenceIsValid(entity, entityId, oldId, oldSuperClassId, parentEntity, references, context))
                {
                    // A reference that fails CheckReferenceIsValid still yields Valid, but returns
                    // before the assignment, so the entity keeps whatever SuperClass it already
                    // had.
                    return RequiredReferencesState.Valid;
                }

                // Maps the old id from the file to the class entity already created during this
                // import; null means that class has not been imported yet.
                SuperClass = context.IClassImportInstance.QueryNewEntityForOldId(oldSuperClassId, context);
                if (SuperClass == null)
                {
                    // Records this entity as waiting on the old SuperClass id, keeping parent,
                    // property name, mode and reader position, and reports Invalid so the entity
                    // is not completed now.
                    context.AddDependentUnsavedEntity(oldSuperClassId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Invalid;
                }

                // After the class has been found, any dependency entry kept for this pair is
                // dropped if one exists.
                context.RemoveDependentUnsavedEntityIfExists(oldSuperClassId, oldId, parentEntity, xmlReader);
            }

            entity.SuperClass = SuperClass;
            
            return RequiredReferencesState.Valid;
        }

        /// <summary>
        /// Element attributes are applied first, then each own attribute unless excluded; an
        /// attribute missing from the file resets the property to its default instead of keeping
        /// the current value.
        /// </summary>
        public override void UpdateAttributes(IGeneralisation entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // ExecuteAttributeMerge checks each attribute name against this list; names it rejects
            // leave the entity's value unchanged.
            IList<string> ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);

            // AccessType
            if (this.ExecuteAttributeMerge("AccessType", ignoreAttributes))
            {
                if (attributes.ContainsKey("AccessType"))
                {
                    entity.AccessType = context.XmlEnumConvert.ToEnum<AccessRight>(attributes["AccessType"]);
                }
                else
                {
                    entity.AccessType = AccessRight.All;
                }
            }

            // Virtual
            if (this.ExecuteAttributeMerge("Virtual", ignoreAttributes))
            {
                if (attributes.ContainsKey("Virtual"))
                {
                    // XmlConvert.ToInt64 throws FormatException for non-integer text and
                    // OverflowException for values outside the long range, so a bad value aborts
                    // the update; "42" becomes 42.
                    entity.Virtual = XmlConvert.ToInt64(attributes["Virtual"]);
                }
                else
                {
                    entity.Virtual = 0;
                }
            }

            // IsImplementsRelationship
            if (this.ExecuteAttributeMerge("IsImplementsRelationship", ignoreAttributes))
            {
                if (attributes.ContainsKey("IsImplementsRelationship"))
                {
                    // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0" (surrounding
                    // whitespace allowed); any other text throws FormatException.
                    entity.IsImplementsRelationship = XmlConvert.ToBoolean(attributes["IsImplementsRelationship"]);
                }
                else
                {
                    entity.IsImplementsRelationship = false;
                }
            }

            // Note
            if (this.ExecuteAttributeMerge("Note", ignoreAttributes))
            {
                if (attributes.ContainsKey("Note"))
                {
                    entity.Note = attributes["Note"];
                }
                else
                {
                    entity.Note = null;
                }
            }
        }
        
        /// <summary>
        /// A generalisation adds no file streams or optional references of its own, so this and the
        /// next two methods pass straight to the element importer.
        /// </summary>
        public override void ReadFileStreamReference(IGeneralisation entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IGeneralisation entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(IGeneralisation entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Child elements are offered to the element importer first; its Processed and
        /// AllChildElementsProcessingCompleted results are passed back unchanged.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // check if child element was processed in base class
            var state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (state == ChildMergeState.Processed ||
                state == ChildMergeState.AllChildElementsProcessingCompleted)
            {
                return state;
            }
            else if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // no entities namespace
                return ChildMergeState.NotProcessed;
            }

            // An element in the entities namespace without a type name is treated as malformed
            // input and stops the import with an ImportException.
            string entityTypeName = this.GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }


            // Even a named child reports NotProcessed, because a generalisation defines no child
            // collections of its own.
            return ChildMergeState.NotProcessed;
        }
        
        public override void SetParent(IGeneralisation entity, object parent, string parentChildPropertyName, ImportContext context)
        {          
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Identifier support and the uuid, ouid, cuid and stub setters below are handled entirely
        /// at element level.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IGeneralisation entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IGeneralisation entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IGeneralisation entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IGeneralisation entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IGeneralisation entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IGeneralisation entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IGeneralisation entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Returns true only for names the element importer recognises; a generalisation
        /// contributes no XMI child elements.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up the revision stored at the merge replication point; if its EntityVersion is
        /// lower than the current Version the target was changed since then, e.g. revision version
        /// 3 and entity version 5 gives true. No revision gives false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IGeneralisation entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            IGeneralisationRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors UpdateAttributes with the same defaults and ignore list, returning false at the
        /// first difference; e.g. Virtual absent from the file but entity.Virtual is 2 gives false.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IGeneralisation entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);

            // AccessType
            if (this.ExecuteAttributeMerge("AccessType", ignoreAttributes))
            {
                if (attributes.ContainsKey("AccessType"))
                {
                    if (entity.AccessType != context.XmlEnumConvert.ToEnum<AccessRight>(attributes["AccessType"]))
                    {
                        return false;
                    }
                }
                else if (entity.AccessType != AccessRight.All)
                {
                    return false;
                }
            }

            // Virtual
            if (this.ExecuteAttributeMerge("Virtual", ignoreAttributes))
            {
                if (attributes.ContainsKey("Virtual"))
                {
                    if (entity.Virtual != XmlConvert.ToInt64(attributes["Virtual"]))
                    {
                        return false;
                    }
                }
                else if (entity.Virtual != 0)
                {
                    return false;
                }
            }

            // IsImplementsRelationship
            if (this.ExecuteAttributeMerge("IsImplementsRelationship", ignoreAttributes))
            {
                if (attributes.ContainsKey("IsImplementsRelationship"))
                {
                    if (entity.IsImplementsRelationship != XmlConvert.ToBoolean(attributes["IsImplementsRelationship"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsImplementsRelationship == true)
                {
                    return false;
                }
            }

            // Note
            if (this.ExecuteAttributeMerge("Note", ignoreAttributes))
            {
                if (attributes.ContainsKey("Note"))
                {
                    // Uses ordinal string comparison; an entity Note of null against a present
                    // attribute counts as different.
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


            // The element's attributes are compared only after all own attributes matched.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// SuperClass is compared by the Id of the mapped class entity rather than by the old id
        /// text.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IGeneralisation entity, Dictionary<string, string> references, ImportContext context)
        {
            #region [IElement]

            // SuperClass                                                                               
            if (references.ContainsKey("SuperClass"))
            {
                string oldSuperClassId = references["SuperClass"];

                IClass SuperClassEntity = entity.SuperClass;
                // A SuperClass key in the file with no SuperClass on the entity is NotEqual, even
                // when the key's value is null.
                if (SuperClassEntity == null)
                {
                    return ComparisionState.NotEqual;
                }

                IClass traceSuperClass = null;
                // With a null old id only the presence of a SuperClass on the entity is checked,
                // not which class it is.
                if (oldSuperClassId != null)
                {
                    traceSuperClass = context.IClassImportInstance.QueryNewEntityForOldId(oldSuperClassId, context);
                    if (traceSuperClass == null)
                    {
                        // entity is dependent from another entity
                        return ComparisionState.Unknown;
                    }

                    if (SuperClassEntity.Id != traceSuperClass.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else if (entity.SuperClass != null)
            {
                // No SuperClass in import file but SuperClass in import target
                return ComparisionState.NotEqual;
            }
                                                                                                        
            // Element references are compared only once SuperClass matched; any result other than
            // Equal, including Unknown, is returned as-is.
            ComparisionState comparisionState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (comparisionState != ComparisionState.Equal)
            {
                return comparisionState;
            }

            #endregion

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Both branches return the element importer's result, so this method behaves as a plain
        /// forward.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IGeneralisation entity, XmlReader reader, ImportContext context)
        {
            ComparisionState comparisionState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (comparisionState != ComparisionState.Equal)
            {
                return comparisionState;
            }

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(IGeneralisation entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
           
            return true;
        }

        /// <summary>
        /// Builds the normalised attribute set: the element's entries first, then the own
        /// attributes with defaults written as XML strings. Add throws ArgumentException if the
        /// element's set already holds one of these keys.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            
            foreach (KeyValuePair<string, string> item in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(item.Key, item.Value);
            }

            // AccessType
            if (xmlAttributes.ContainsKey("AccessType"))
            {
                attributes.Add("AccessType", xmlAttributes["AccessType"]);
            }
            else
            {
                // The default AccessType is written through XmlEnumConvert so the string form
                // matches what ToEnum reads back in UpdateAttributes.
                attributes.Add("AccessType", context.XmlEnumConvert.ToString(AccessRight.All));
            }

            // Virtual
            if (xmlAttributes.ContainsKey("Virtual"))
            {
                attributes.Add("Virtual", xmlAttributes["Virtual"]);
            }
            else
            {
                // XmlConvert.ToString(0) yields "0" and XmlConvert.ToString(false) below yields
                // "false", the forms the readers above parse back.
                attributes.Add("Virtual", XmlConvert.ToString(0));
            }

            // IsImplementsRelationship
            if (xmlAttributes.ContainsKey("IsImplementsRelationship"))
            {
                attributes.Add("IsImplementsRelationship", xmlAttributes["IsImplementsRelationship"]);
            }
            else
            {
                attributes.Add("IsImplementsRelationship", XmlConvert.ToString(false));
            }

            // Note
            if (xmlAttributes.ContainsKey("Note"))
            {
                // Note gets no default entry; readers treat its absence as null.
                attributes.Add("Note", xmlAttributes["Note"]);
            }


            return attributes;
        }

        /// <summary>
        /// SuperClass is copied only when present, with no default, so its absence still clears it
        /// in UpdateRequiredReferences and is checked in CheckEqualityOnReferences.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> item in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(item.Key, item.Value);
            }

            // SuperClass
            if (xmlReferences.ContainsKey("SuperClass"))
            {
                references.Add("SuperClass", xmlReferences["SuperClass"]);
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

        /// <summary>
        /// Converts one attribute's text to its typed value, checking own names before the
        /// element's; conversion errors throw instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            #region Attributes

            // AccessType
            if (attributeName == "AccessType")
            {
                value = context.XmlEnumConvert.ToEnum<AccessRight>(attributeValue);
                return true;
            }

            // Virtual
            if (attributeName == "Virtual")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            // IsImplementsRelationship
            if (attributeName == "IsImplementsRelationship")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            // Note
            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }


            #endregion

            // When neither this importer nor the element importer knows the name, false is
            // returned and value holds whatever the element importer set.
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the revision point id of the entity's latest revision, falling back to the base
        /// result when the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(IGeneralisation entity, ImportContext context)
        {
            IGeneralisationRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.IGeneralisationRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted-entity tracking is skipped in CopyLastRevision mode and runs only when
            // conflicts resolve in favour of target changes.
            if (context.Configuration.ImportMode != ImportMode.CopyLastRevision)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UseTargetChanges)
                {
                    // deleted
                    foreach (IGeneralisationRevision revision in IGeneralisationRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                    {
                        // Each deleted generalisation in the target project is registered by its
                        // type, id and revision point id, so the import can see that the target
                        // deleted it.
                        EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(IGeneralisation), revision.IGeneralisationId, string.Empty, string.Empty, string.Empty, revision.IGeneralisationRevisionPointId);
                        context.ImportInformation.AddDeletedEntity(identifier);
                    }
                }
            }
        }

        /// <summary>
        /// Evaluated lazily through yield: the element's reference names come first, then
        /// SuperClass, and the element importer is called only when the sequence is enumerated.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (string referenceName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return referenceName;
            }

            yield return "SuperClass";
        }

        /// <summary>
        /// Unlike GetReferenceNames, own attribute names are yielded before the element's names.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "AccessType";
            yield return "Virtual";
            yield return "IsImplementsRelationship";
            yield return "Note";

            foreach (string attributeName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return attributeName;
            }
        }

        /// <summary>
        /// A generalisation has no single-child collections of its own, so only the element's names
        /// are yielded.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string singleChildCollectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return singleChildCollectionName;
            }
        }

        /// <summary>
        /// Counterpart of UpdateRequiredReferences: clears the element's required references and
        /// then SuperClass.
        /// </summary>
        public override void ResetRequiredReferences(IGeneralisation entity, ImportContext context)
        {
            
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
            entity.SuperClass = null;
        }
        
        /// <summary>
        /// Adds nothing to the base behaviour; none of this importer's attributes get extra
        /// handling here.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
