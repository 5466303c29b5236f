using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// XMI import of IDomainDependency entity.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Cohesive, repetitive, generated code.")]
    public class IDomainDependencyImport :
        EntityImportBase<Entities.IDomainDependency, ImportContext>
    {
        /// <summary>
        /// Updates all references for a given instance of a class derived from IEntity.
        /// </summary>
        /// <param name="entity">The instance that needs references updated.</param>
        /// <param name="entityId">The ID value of the new entity</param>
        /// <param name="oldId">The original ID value(if exists) from the element</param>
        /// <param name = "parentEntity" >The parent entity (if exists) of the element</param>
        /// <param name="parentChildPropertyName">The name of the relationship between the element's parent and itself</param>
        /// <param name="references">A dictionary containing as key the xmi name of the reference and as the value the reference data.</param>
        /// <param name="xmlReader">The xml reader in case the entity must load extra data</param>
        /// <param name="elementImportMode">The element import mode.</param>
        /// <param name="context">The context object containing importing data.</param>
        /// <returns>
        /// Value that indicates whether all needed references could be resolved or 
        /// the update has to be postponed to a later point of time.
        /// </returns>
        public override RequiredReferencesState UpdateRequiredReferences(IDomainDependency entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, String> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Required references are resolved entirely by the base relationship import. Any
            // result other than Updated is reported as Pending, so the caller retries later.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Updated)
            {
                return RequiredReferencesState.Updated;
            }

            return RequiredReferencesState.Pending;
        }

        /// <summary>
        /// Update the attributes for a given instance of a class derived from IEntity. Importing dates
        /// are in the local time and have to be converted into UTC time
        /// </summary>
        /// <param name="entity">The instance that needs attributes updated.</param>
        /// <param name="attributes">Dictionary containing as key the xmi name of the attribute and as a value the atttribute data.</param>
        /// <param name="context">The context object containing importing data.</param>
        public override void UpdateAttributes(IDomainDependency entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The base relationship import applies its own attributes first. This type only adds
            // SubtypeName and TemplateName on top of them.
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);

            IList<string> attributesToIgnoreDueComplexConditions = this.GetAttributesToIgnoreByUpdate(entity, context);

            // Attributes excluded by GetAttributesToIgnoreByUpdate are left untouched on the
            // entity. Only the rest are overwritten from the incoming values.
            if (ExecuteAttributeMerge("SubtypeName", attributesToIgnoreDueComplexConditions))
            {
                if (attributes.ContainsKey("SubtypeName"))
                {
                    entity.SubtypeName = attributes["SubtypeName"];
                }
                else
                {
                    // An absent SubtypeName resets the entity to an empty string, not null.
                    // CheckEqualityOnAttributes uses the same default, so a missing attribute
                    // compares equal to an empty name.
                    entity.SubtypeName = String.Empty;
                }
            }

            if (ExecuteAttributeMerge("TemplateName", attributesToIgnoreDueComplexConditions))
            {
                if (attributes.ContainsKey("TemplateName"))
                {
                    entity.TemplateName = attributes["TemplateName"];
                }
                else
                {
                    // An absent TemplateName resets the entity to null, unlike SubtypeName.
                    // GetAttributes adds no default for it, so a missing key here really means "no
                    // template".
                    entity.TemplateName = null;
                }
            }

        }
        /// <summary>
        /// Reads the file stream reference from the xml and brings information regarding the content of the file stream
        /// </summary>
        /// <param name="entity">The imported instance the file streams shall bind to.</param>
        /// <param name="reader">The XmlReader instance of the file stream element</param>
        /// <param name="context">Global import data.</param>
        public override void ReadFileStreamReference(IDomainDependency entity, XmlReader reader, ImportContext context)
        {
            // File streams belong to the base relationship, so reading is delegated entirely.
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);

        }

        /// <summary>
        /// Update the file streams for a given instance of a class derived from IEntity.
        /// </summary>
        /// <param name="entity">The instance that needs file streams updated.</param>
        /// <param name="fileStreamColumnName">The name of the file stream column. 
        /// Needed because different file streams are mapped to the same type.</param>
        /// <param name="reader">The XmlReader instance of the file stream element.</param>
        /// <param name="context">The context object containing importing data.</param>
        /// <remarks>Use the AddFileStream method to update the file stream of the entity</remarks>
        public override void UpdateFileStream(IDomainDependency entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // Delegated as well. This type declares no file stream columns of its own.
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Updates the references for a given instance of a class derived from IEntity.
        /// </summary>
        /// <param name="entity">The instance that needs references updated.</param>
        /// <param name="oldId">The original ID value(if exists) from the element</param>
        /// <param name="references">A dictionary containing as key the xmi name of the reference and as the value the reference data.</param>
        /// <param name="removeReferences">A flag that indicates whether existing references need to be cleared.</param>
        /// <param name="context">The context object containing importing data.</param>
        public override void UpdateReferences(IDomainDependency entity, string oldId, Dictionary<string, String> references, bool removeReferences, ImportContext context)
        {
            // Reference updates, including clearing when removeReferences is set, are left to the
            // base relationship.
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Handles child elements.
        /// </summary>
        /// <param name="xmlReader">The xml reader in the state of node beginning for current node.</param>
        /// <param name="entityIdentifier">The entity identifier containing Id, UUID, OUID and CUID.</param>
        /// <param name="xmiId">The XMI identifier.</param>
        /// <param name="uuid">The UUID of the element.</param>
        /// <param name="ouid">The OUID of the element.</param>
        /// <param name="cuid">The CUID of the element.</param>
        /// <param name="context">The import context.</param>
        /// <param name="parentImportMode">The import mode of the entity which contains the child collection as a property.</param>
        /// <returns>
        /// true if the child xml node has been processed; otherwise, false.
        /// </returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState mergeChildElementResult = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // otherwise continue local XMI element parsing.
            if (mergeChildElementResult == ChildMergeState.Continue || mergeChildElementResult == ChildMergeState.Cancel)
            {
                return mergeChildElementResult;
            }

            // Ignore owl schema elements
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Declined;
            }

            string entityType = this.GetEntityTypeName(xmlReader);

            // A child in the entities namespace without a type name cannot be created, so the
            // import is aborted.
            if (entityType == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // Merge child element.
            EntityImportIdentifier childEntityInstanceIdentifier = null;

            if (xmlReader.LocalName == "DomainDependencyProperties")
            {
                // When the parent is kept as-is on update, its DomainDependencyProperties children
                // are cancelled as well.
                if (parentImportMode == ElementImportMode.IgnoreOnUpdate)
                {
                    return ChildMergeState.Cancel;
                }

                // Import relationship by OUID or by modified new child element has been imported first, but update is allowed.
                if (context.Configuration.ImportMode != ImportMode.Copy)
                {
                    // Try to import child entity by OUID.
                    MergeChildCollection(xmlReader, entityIdentifier, "DomainDependencyProperties", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childEntityInstanceIdentifier);
                }

                // Receives the identifier found by MergeChildCollection, or null if none was found
                // or in Copy mode.
                return MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, "DomainDependencyProperties", childEntityInstanceIdentifier, context, parentImportMode);

            }


            // Any other local name in the entities namespace is not a child of this type.
            return ChildMergeState.Declined;
        }

        /// <summary>
        /// Sets the parent of the given instance of a class derived from IEntity.
        /// </summary>
        /// <param name="entity">The instance for which the parent needs to be set.</param>
        /// <param name="parent">The parent to be set</param>
        /// <param name="parentChildPropertyName">The name of the relationship between the element's parent and itself</param>
        /// <param name="context">The context object containing importing data.</param>
        public override void SetParent(IDomainDependency entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent link is kept by the base relationship import.
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Checks whether the specified entity supports ids.
        /// </summary>
        /// <param name="context">The context object containing importing data.</param>
        /// <returns>
        /// True if supported; otherwise False.
        /// </returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Identifier support follows the base relationship, as do the UUID, OUID and CUID
            // accessors below.
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the UUID of the given instance of a class derived from IEntity.
        /// </summary>
        /// <param name="entity">The instance for which to set the UUID.</param>
        /// <param name="uuid">The UUID value.</param>
        /// <param name="context">The context object containing importing data.</param>
        public override void SetUuid(IDomainDependency entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the the UUID of the given instance of a class derived from IEntity.
        /// </summary>
        /// <param name="entity">The instance for which to get the UUID.</param>
        /// <param name="context">The context object containing importing data.</param>
        /// <returns>
        /// The UUID of the given instance of a class derived from IEntity.
        /// </returns>
        public override string GetUuid(IDomainDependency entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the OUID of the given instance of a class derived from IEntity.
        /// </summary>
        /// <param name="entity">The instance for which to set the OUID.</param>
        /// <param name="ouid">The OUID value.</param>
        /// <param name="context">The context object containing importing data.</param>
        public override void SetOuid(IDomainDependency entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the the OUID of the given instance of a class derived from IEntity.
        /// </summary>
        /// <param name="entity">The instance for which to get the OUID.</param>
        /// <param name="context">The context object containing importing data.</param>
        /// <returns>
        /// The OUID of the given instance of a class derived from IEntity.
        /// </returns>
        public override string GetOuid(IDomainDependency entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the CUID of the given instance of a class derived from IEntity.
        /// </summary>
        /// <param name="entity">The instance for which to set the CUID.</param>
        /// <param name="cuid">The CUID value.</param>
        /// <param name="context">The context object containing importing data.</param>
        public override void SetCuid(IDomainDependency entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the CUID of the given instance of a class derived from IEntity.
        /// </summary>
        /// <param name="entity">The instance for which to get the CUID.</param>
        /// <param name="context">The context object containing importing data.</param>
        /// <returns>
        /// The CUID of the given instance of a class derived from IEntity.
        /// </returns>
        public override string GetCuid(IDomainDependency entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the IsStub value of the given instance of a class derived from IEntity.
        /// </summary>
        /// <param name="entity">The instance for which to set the IsStub value.</param>
        /// <param name="value">The IsStub value.</param>
        /// <param name="context">The context object containing importing data.</param>
        public override void SetIsStub(IDomainDependency entity, bool value, ImportContext context)
        {
            // The stub flag is stored through the base relationship.
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Checks if the element is a child element. If true, then it signifies that the child element must be saved before the parent element.
        /// </summary>
        /// <param name="localName">Name of the local.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// TRUE, if child element; otherwise, FALSE.
        /// </returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // The base relationship's child elements are reported first.
            // DomainDependencyProperties is the only child name this type adds.
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            bool retVal = false;
            if (localName == "DomainDependencyProperties")
            {
                retVal = true;
            }

            return retVal;
        }


        /// <summary>
        /// Checks whether the given model element was modified on the target 
        /// since the last replication with the given merge point.
        /// </summary>
        /// <param name="entity">The element.</param>
        /// <param name="context">The context.</param>
        /// <param name="mergeReplicationPoint">The replication point.</param>
        /// <returns>
        /// true, if the element was modified on the target; otherwise, false.
        /// </returns>
        public override bool CheckForModificationsOnTarget(IDomainDependency entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Uses the revision recorded at the merge replication point. A version on the entity
            // newer than that revision's EntityVersion means the target changed it after the last
            // replication. With no revision at that point, the element counts as unmodified.
            IDomainDependencyRevision revision = revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if ((revision != null) && (revision.EntityVersion < entity.Version))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the values of all primitive attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// True if equal; otherwise false.
        /// </returns>
        public override bool CheckEqualityOnAttributes(IDomainDependency entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreDueComplexConditions = this.GetAttributesToIgnoreByUpdate(entity, context);

            // The two local attributes are checked first and their defaults mirror
            // UpdateAttributes: an empty string for SubtypeName and null for TemplateName. Keep
            // both methods in step, or an unchanged element will be reported as modified.
            if (ExecuteAttributeMerge("SubtypeName", attributesToIgnoreDueComplexConditions))
            {
                if (attributes.ContainsKey("SubtypeName"))
                {
                    if (entity.SubtypeName != attributes["SubtypeName"])
                    {
                        return false;
                    }
                }
                else if (entity.SubtypeName != String.Empty)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("TemplateName", attributesToIgnoreDueComplexConditions))
            {
                if (attributes.ContainsKey("TemplateName"))
                {
                    if (entity.TemplateName != attributes["TemplateName"])
                    {
                        return false;
                    }
                }
                else if (entity.TemplateName != null)
                {
                    return false;
                }
            }
            // The base relationship attributes are compared last. Any difference found earlier has
            // already returned false.
            if (context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the values of all primitive attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="references">A dictionary containing as key the xmi name of the reference and as the value the reference data.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// True if equal; otherwise false.
        /// </returns>
        public override ComparisionState CheckEqualityOnReferences(IDomainDependency entity, Dictionary<string, string> references, ImportContext context)
        {
            ComparisionState checkReferencesResult = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            // Any non-equal state from the base relationship is returned as is, so the caller can
            // tell the kind of difference.
            if (checkReferencesResult != ComparisionState.IsEqual)
            {
                return checkReferencesResult;
            }

            return ComparisionState.IsEqual;
        }

        /// <summary>
        /// Compares the values of all primitive attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">XmlReader containing data regarding the location of the file stream and other secondary information</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// Compare result state.
        /// </returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IDomainDependency entity, XmlReader reader, ImportContext context)
        {
            ComparisionState checkPreliminaryFileStreamResult = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            // Any non-equal state from the base check is returned unchanged.
            if (checkPreliminaryFileStreamResult != ComparisionState.IsEqual)
            {
                return checkPreliminaryFileStreamResult;
            }

            return ComparisionState.IsEqual;
        }
        /// <summary>
        /// Check if the entitiy and the imported entity have same file streams
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Filestream name</param>
        /// <param name="reader">Xml reader</param>
        /// <param name="context">Context of the import</param>
        /// <returns>True if the file streams are the same, otherwise false</returns>
        public override bool CheckEqualityOnFileStreams(IDomainDependency entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // File stream equality is decided entirely by the base relationship import.
            if (context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the attributes of the given XmiAttributes by converting them to their proper type.
        /// </summary>
        /// <param name="xmlAttributes">The xml attributes to convert</param>
        /// <param name="context">The context object containing importing data.</param>
        /// <returns>
        /// A dictionary containing as key the xmi name of the attribute and as value its converted type value.
        /// </returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> retVal = new Dictionary<string, string>();

            Dictionary<string, string> newAttributeDict;


            newAttributeDict = context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context);
            foreach (KeyValuePair<string, string> item in newAttributeDict)
            {
                // Dictionary.Add throws on a duplicate key. If the base import ever returned
                // SubtypeName or TemplateName, the Add calls below would fail.
                retVal.Add(item.Key, item.Value);
            }


            // A missing SubtypeName is stored as an empty string, so the key is always present. A
            // missing TemplateName is left out, so UpdateAttributes later sees no key and sets
            // null.
            if (xmlAttributes.ContainsKey("SubtypeName"))
            {
                retVal.Add("SubtypeName", xmlAttributes["SubtypeName"]);
            }
            else
            {
                retVal.Add("SubtypeName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("TemplateName"))
            {
                retVal.Add("TemplateName", xmlAttributes["TemplateName"]);
            }

            return retVal;

        }

        /// <summary>
        /// Gets the references of the given xmlReferences by converting them to their identifiers.
        /// </summary>
        /// <param name="xmlReferences">The references to convert.</param>
        /// <param name="context">The context object containing importing data.</param>
        /// <returns>
        /// A dictionary containing as key the xmi name of the reference and as value its converted Id value.
        /// </returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> retVal = new Dictionary<string, string>();

            Dictionary<string, string> newReferences;


            newReferences = context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context);
            foreach (KeyValuePair<string, string> item in newReferences)
            {
                // The key set comes entirely from the base relationship import, since this type
                // declares no references of its own.
                retVal.Add(item.Key, item.Value);
            }

            return retVal;

        }


        /// <summary>
        /// Read Children.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier containing Id, UUID, OUID and CUID.</param>
        /// <param name="context">The context object containing importing data.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);

            // Children are registered after the base relationship's children. Each one is recorded
            // with its UUID, OUID, CUID and deviance identifier so a later merge can match it.
            ReadDomainDependencyPropertiesChild(entityIdentifier, context);
        }

        /// <summary>
        /// Removes the children.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier containing Id, UUID, OUID and CUID.</param>
        /// <param name="context">The import context.</param>
        /// <param name="replicationPoint">The replication point.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Remove children that are no longer available in the source.
            this.RemoveChildrenFromCollection("DomainDependencyProperties", entityIdentifier, context, replicationPoint);
            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Try get value regarding the specified parameters
        /// </summary>
        /// <param name="attributeName">The attribute name.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <param name="context">The context object containing importing data.</param>
        /// <param name="value">The output value</param> 
        /// <returns>Returns true if the value wasn't set or if the parameters were not specified correctly</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            // Both local attributes are plain strings, so the raw value is returned unchanged.
            // Other names go to the base relationship import.
            if (attributeName == "SubtypeName")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "TemplateName")
            {
                value = attributeValue;
                return true;
            }

            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            // The name belongs neither to this type nor to the base relationship.
            return false;
        }

        /// <summary>
        /// Gets the revision point id with which the imported entity should be compared with.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>The revision point id.</returns>
        public override long GetLastRevisionId(IDomainDependency entity, ImportContext context)
        {
            // Compares against the newest stored revision's point id. Without any revision, the
            // base class decides.
            IDomainDependencyRevision revision = revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                // This is the revision point id, not the entity id.
                return revision.IDomainDependencyRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        ///   Loads initial data.
        /// </summary>
        /// <param name="context">The context object containing importing data.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are only gathered outside Copy mode and only when deletes are to be
            // propagated. Copy mode never matches against existing target data, so deletions there
            // have nothing to be matched against.
            if (context.Configuration.ImportMode != ImportMode.Copy && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.PropogateDelete)
            {
                // Each deleted revision is registered with empty UUID, OUID and CUID, so later
                // matching relies on the stored id and the revision point id alone.
                foreach (IDomainDependencyRevision revision in IDomainDependencyRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(Entities.IDomainDependency), revision.IDomainDependencyId, string.Empty, string.Empty, string.Empty, revision.IDomainDependencyRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        /// <summary>
        /// Returns the specific reference exported by this type of entity.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// An IEnumerable object containing the names all specific references.
        /// </returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // No references are exported beyond those of the base relationship.
            foreach (string item in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
            {
                yield return item;
            }

        }

        /// <summary>
        /// Returns the attributes exported specific for this type of entity.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// An IEnumerable object containing the names of all specific attributes.
        /// </returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The local attribute names come before those of the base relationship.
            yield return "SubtypeName";

            yield return "TemplateName";

            foreach (string item in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
            {
                yield return item;
            }

        }

        /// <summary>
        /// Returns the names of all child collections specific for this type of entity.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// An IEnumerable object containing the names all collection.
        /// </returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // No single child collections are added here. DomainDependencyProperties is handled as
            // a collection in MergeChildElement.
            foreach (string item in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return item;
            }

        }

        /// <summary>
        /// Resets the required references, so that the next call to UpdateRequiredReferences will re-update all required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override void ResetRequiredReferences(IDomainDependency entity, ImportContext context)
        {
            // Only the base relationship holds required references, so only it is reset.
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Ensures the attribute dictionary contains every applicable attribute.
        /// Missing attributes are added without value. 
        /// This allows to check whether an attribute exists or not (e.g. specifying a required attribute while it does not exists on the element).
        /// </summary>
        /// <param name="attributes">The xml attributes.</param>
        /// <param name="context">The import context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds no entries of its own. Defaults for the local attributes are supplied in
            // GetAttributes.
            base.EnsureAttributeExists(attributes, context);
        }


        /// <summary>
        /// Read DomainDependencyProperties child.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier containing Id, UUID, OUID and CUID.</param>
        /// <param name="context">The context object containing importing data.</param>
        private void ReadDomainDependencyPropertiesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // The parent is loaded by its id, and the children come from its
            // DomainDependencyProperties collection.
            IDomainDependency parentEntity = EntityManager.Load<IDomainDependency>(entityIdentifier.Id, context);

            Func<IDomainDependencyProperty, bool> whereCondition = delegate (IDomainDependencyProperty childEntityInstance)
            {
                return true;
            };
            foreach (var childEntityInstance in parentEntity.DomainDependencyProperties.Where(whereCondition))
            {
                // Registered children become the candidate set for matching incoming elements and
                // for RemoveChildren.
                context.ImportInformation.AddChildEntity(entityIdentifier, "DomainDependencyProperties",
                    new EntityImportIdentifier(
                        childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.IDomainDependencyPropertyImportInstance.GetUuid(childEntityInstance, context),
                        context.IDomainDependencyPropertyImportInstance.GetOuid(childEntityInstance, context),
                        context.IDomainDependencyPropertyImportInstance.GetCuid(childEntityInstance, context),
                        context.IDomainDependencyPropertyImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)
                        ));
            }
        }


        /// <summary>
        /// Try to merge child entity by device identifier
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="parentIdentifier">The parent entity identifier.</param>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="collectionName">The child collection name.</param>
        /// <param name="childEntityType">Type of the child entity.</param>
        /// <param name="childCollection">The child collection.</param>
        public override EntityImportIdentifier MergeByDevianceEntityIdentifier(ImportContextBase context, EntityIdentifier parentIdentifier, XmlReader xmlReader, string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
        {
            // A null reader or candidate collection means there is nothing to compare, so the
            // result is null rather than an exception.
            if (xmlReader == null || childCollection == null)
            {
                return null;
            }

            EntityImportIdentifier childEntityInstanceIdentifier = null;

            switch (collectionName)
            {
                case "DomainDependencyProperties":
                {
                    // Children of DomainDependencyProperties are matched by the PropertyName
                    // attribute against each candidate's DevianceEntityIdentifier. A missing,
                    // empty or whitespace-only PropertyName gives no match, and the result stays
                    // null.
                    string xmiValue = xmlReader.GetAttribute("PropertyName");
                    if (String.IsNullOrWhiteSpace(xmiValue) == false)
                    {
                        // With several candidates carrying the same identifier, only the first in
                        // the collection's order is taken.
                        childEntityInstanceIdentifier = childCollection.FirstOrDefault(ie => ie.DevianceEntityIdentifier == xmiValue);
                    }
                    break;
                }
            }

            // Any other collection name falls through the switch, so null is returned.
            return childEntityInstanceIdentifier;

        }
    }
}
