using System.Collections.Generic;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using NHibernate.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Implements the import/update strategy for <see cref="WorkingDayTimeInterval"/> instances.
    /// </summary>
    public class WorkingDayTimeIntervalImport : EntityImportBase<WorkingDayTimeInterval, ImportContext>
    {
        /// <summary>
        /// Update required references of an entity with information obtained from the import stream.
        /// </summary>
        /// <returns>State of required references after setting.</returns>
        /// <param name="entity">Entity with required references.</param>
        /// <param name="entityId">Id of the entity.</param>
        /// <param name="oldId">Old id of the entity.</param>
        /// <param name="parentEntity">Parent entity of the entity.</param>
        /// <param name="parentChildPropertyName">Name of the child property name on parent side.</param>
        /// <param name="references">References and corresponding ids of the entity to be updated.</param>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="elementImportMode">Import mode of the element.</param>
        /// <param name="context">Import context.</param>
        public override RequiredReferencesState UpdateRequiredReferences(WorkingDayTimeInterval entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// Updates the attributes of <see cref="WorkingDayTimeInterval"/> with information obtained from import stream.
        /// </summary>
        /// <param name="entity">Entity with attributes.</param>
        /// <param name="attributes">Attributes and corresponding values of the entity to be updated.</param>
        /// <param name="context">Import context.</param>
        public override void UpdateAttributes(WorkingDayTimeInterval entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("StartTime", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("StartTime"))
                {
                    entity.StartTime = XmlConvert.ToDateTime(attributes["StartTime"], XmlDateTimeSerializationMode.Utc);
                }
            }

            if (ExecuteAttributeMerge("EndTime", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("EndTime"))
                {
                    entity.EndTime = XmlConvert.ToDateTime(attributes["EndTime"], XmlDateTimeSerializationMode.Utc);
                }
            }

            if (ExecuteAttributeMerge("WorkingDayTimeIntervalType", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WorkingDayTimeIntervalType"))
                {
                    entity.WorkingDayTimeIntervalType = context.XmlEnumConvert.ToEnum<WorkingDayTimeIntervalType>(attributes["WorkingDayTimeIntervalType"]); // WorkingDayTimeIntervalType
                }
                else
                {
                    entity.WorkingDayTimeIntervalType = WorkingDayTimeIntervalType.Work; // WorkingDayTimeIntervalType
                }
            }
        }

        /// <summary>
        /// Reads the file stream reference.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">Import context.</param>
        public override void ReadFileStreamReference(WorkingDayTimeInterval entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the file stream.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">Import context.</param>
        public override void UpdateFileStream(WorkingDayTimeInterval entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the references of an entity with information obtained from the import stream.
        /// </summary>
        /// <param name="entity">Entity with references.</param>
        /// <param name="oldId">The old entity id.</param>
        /// <param name="references">Reference Names and corresponding values of the entity to be updated.</param>
        /// <param name="removeReferences">True if there is a need to remove old references.</param>
        /// <param name="context">Import context.</param>
        public override void UpdateReferences(WorkingDayTimeInterval entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Merges child entity if found in xml and returns an indicator whether it should be read in context or not.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="entityIdentifier">The identifier.</param>
        /// <param name="xmiId">The XMI id.</param>
        /// <param name="uuid">The UUID.</param>
        /// <param name="ouid">The Ouid.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">Import context.</param>
        /// <param name="parentImportMode">Import mode of the parent element.</param>
        /// <returns>Indicator whether the child element should be read in this context or not.</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.ImportChildIfRead;
            }

            string typeName = GetEntityTypeName(xmlReader);

            if (typeName == null)
            {
                // Child entity must provide a type name.  Write descriptive text and stop import.
                throw new ImportException("Child entity must provide a type name.");
            }

            switch (xmlReader.LocalName)
            {
                default:
                    return ChildMergeState.ImportChildIfRead;
            }
        }

        /// <summary>
        /// Set parent entity if one exists.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent entity.</param>
        /// <param name="parentChildPropertyName">Name of the parent's child property that contains the entity being written. Null if the entity is not a child of either another supported entity or object entity metadata type.</param>
        /// <param name="context">Import context.</param>
        public override void SetParent(WorkingDayTimeInterval entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is WorkingWeekday && parentChildPropertyName == "WorkingDayTimeIntervals")
            {
                entity.WorkingWeekday = (WorkingWeekday)parent; // WorkingWeekday
            }
            else if (parent is WorkingDay && parentChildPropertyName == "WorkingDayTimeIntervals")
            {
                entity.WorkingDay = (WorkingDay)parent; // WorkingDay
            }
        }

        /// <summary>
        /// A value indicating whether this entity supports unique identifiers or not.
        /// </summary>
        /// <param name="context">Import context.</param>
        /// <returns>Boolean value indicating whether the entity supports UUIDs or not.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Sets the identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="context">Import context.</param>
        public override void SetUuid(WorkingDayTimeInterval entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Identifier of the entity to be read from entity.</returns>
        public override string GetUuid(WorkingDayTimeInterval entity, ImportContext context)
        {
           return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the original identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="context">Import context.</param>
        public override void SetOuid(WorkingDayTimeInterval entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the original identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Original identifier of the entity to be read from entity.</returns>
        public override string GetOuid(WorkingDayTimeInterval entity, ImportContext context)
        {
           return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the copy identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The copy identifier.</param>
        /// <param name="context">Import context.</param>
        public override void SetCuid(WorkingDayTimeInterval entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the copy identifier.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Copy identifier of the entity to be read from entity.</returns>
        public override string GetCuid(WorkingDayTimeInterval entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets whether the entity is a stub.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">A value indicating whether the entity is stub.</param>
        /// <param name="context">Import context.</param>
        public override void SetIsStub(WorkingDayTimeInterval entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// Indicates whether the specified local name represents a child element of the entity instance.
        /// </summary>
        /// <param name="localName">Local name of the element</param>
        /// <param name="context">The import context.</param>
        /// <returns>
        /// True if the specified local name represents a child element, otherwise false.
        /// </returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            switch (localName)
            {
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks for modifications to the items in the target database.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The import context.</param>
        /// <param name="mergeReplicationPoint">The replication point for merge.</param>
        /// <returns>True if entity has been modified in target database, otherwise false.</returns>
        public override bool CheckForModificationsOnTarget(WorkingDayTimeInterval entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            WorkingDayTimeIntervalRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null)
            {
                if (revision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks for equality on attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes dictionary obtained from import stream.</param>
        /// <param name="context">The import context.</param>
        /// <returns>
        /// True if equal, otherwise false.
        /// </returns>
        public override bool CheckEqualityOnAttributes(WorkingDayTimeInterval entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("StartTime", attributesToIgnoreByUpdate) && attributes.ContainsKey("StartTime"))
            {
                if (entity.StartTime != XmlConvert.ToDateTime(attributes["StartTime"], XmlDateTimeSerializationMode.Utc))
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("EndTime", attributesToIgnoreByUpdate) && attributes.ContainsKey("EndTime"))
            {
                if (entity.EndTime != XmlConvert.ToDateTime(attributes["EndTime"], XmlDateTimeSerializationMode.Utc))
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("WorkingDayTimeIntervalType", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WorkingDayTimeIntervalType"))
                {
                    if (entity.WorkingDayTimeIntervalType != context.XmlEnumConvert.ToEnum<WorkingDayTimeIntervalType>(attributes["WorkingDayTimeIntervalType"]))
                    {
                        return false;
                    }
                }
                else if (entity.WorkingDayTimeIntervalType != WorkingDayTimeIntervalType.Work)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks for equality on references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="references">The references dictionary obtained from import stream.</param>
        /// <param name="context">The import context.</param>
        /// <returns>
        /// ComparisionState indicating whether attributes are equal,
        /// not equal or there is a need to evaluate further.
        /// </returns>
        public override ComparisionState CheckEqualityOnReferences(WorkingDayTimeInterval entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Performs preliminary file stream check.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">Import context.</param>
        /// <returns>True if entity file stream is equal otherwise false.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(WorkingDayTimeInterval entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks for equality on FileStreams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">Import context.</param>
        /// <returns>True if entity file stream is equal otherwise false.</returns>
        public override bool CheckEqualityOnFileStreams(WorkingDayTimeInterval entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Builds the dictionary of attributes for the entity being read or merged.
        /// </summary>
        /// <param name="xmlAttributes">Attributes dictionary obtained from XML reader.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Dictionary with entity attribute names and corresponding values.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("StartTime"))
            {
                attributes.Add("StartTime", xmlAttributes["StartTime"]);
            }

            if (xmlAttributes.ContainsKey("EndTime"))
            {
                attributes.Add("EndTime", xmlAttributes["EndTime"]);
            }

            if (xmlAttributes.ContainsKey("WorkingDayTimeIntervalType"))
            {
                attributes.Add("WorkingDayTimeIntervalType", xmlAttributes["WorkingDayTimeIntervalType"]);
            }
            else
            {
                attributes.Add("WorkingDayTimeIntervalType", context.XmlEnumConvert.ToString(WorkingDayTimeIntervalType.Work));
            }

            return attributes;
        }

        /// <summary>
        /// Builds the dictionary of references for the entity being read or merged.
        /// </summary>
        /// <param name="xmlReferences">References dictionary obtained from XML reader.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Dictionary with entity reference names and corresponding values.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();

            return references;
        }

        /// <summary>
        /// Reads the child entities.
        /// </summary>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Import context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        /// <summary>
        /// Removes the children.
        /// </summary>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Import context.</param>
        /// <param name="replicationPoint">Replication point information to be removed or remain.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Tries to get converted value for the specified attribute value.
        /// </summary>
        /// <param name="attributeName">Name of the attribute being read or merged.</param>
        /// <param name="attributeValue">Value of the attribute being read.</param>
        /// <param name="context">Import context.</param>
        /// <param name="value">Converted value to be set.</param>
        /// <returns>True if the attribute has a valid value; otherwise false.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            switch (attributeName)
            {
                case "StartTime":
                    value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                    return true;
                case "EndTime":
                    value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                    return true;
                case "WorkingDayTimeIntervalType":
                    value = context.XmlEnumConvert.ToEnum<WorkingDayTimeIntervalType>(attributeValue); // WorkingDayTimeIntervalType
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Get identifier of the last revision of the entity.
        /// </summary>
        /// <param name="entity">The entity object.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Identifier of the latest revision event.</returns>
        public override long GetLastRevisionId(WorkingDayTimeInterval entity, ImportContext context)
        {
            WorkingDayTimeIntervalRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.WorkingDayTimeIntervalRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes operations that should be performed before import process starts.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.ExportWithRevisions
                && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.KeepTarget)
            {
                foreach (WorkingDayTimeIntervalRevision deletedEntity in WorkingDayTimeIntervalRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    EntityRevisionImportIdentifier deletedEntityIdentifier = new EntityRevisionImportIdentifier(typeof(WorkingDayTimeInterval), deletedEntity.WorkingDayTimeIntervalId, string.Empty, string.Empty, string.Empty, deletedEntity.WorkingDayTimeIntervalRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
                }
            }
        }

        /// <summary>
        /// Gets the reference names.
        /// </summary>
        /// <param name="context">Import context.</param>
        /// <returns>The reference names.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Gets the attribute names.
        /// </summary>
        /// <param name="context">Import context.</param>
        /// <returns>The attribute names.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "StartTime";

            yield return "EndTime";

            yield return "WorkingDayTimeIntervalType";
        }

        /// <summary>
        /// Gets the single child collection names.
        /// </summary>
        /// <param name="context">Import context.</param>
        /// <returns>The single child collection names.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Resets the required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">Import context.</param>
        public override void ResetRequiredReferences(WorkingDayTimeInterval entity, ImportContext context)
        {
        }

        /// <summary>
        /// Ensures the attribute exists.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The import context.</param>
        /// <autogenerated>true</autogenerated>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            global::System.Diagnostics.Debug.Assert(attributes != null, "attributes must not be null.");

            base.EnsureAttributeExists(attributes, context);
        }
    }
}
