using System;
using System.Linq;
using System.Xml;
using log4net;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for EmployeePresenceEntry records. The entry has no outgoing references and no
    /// child entities, so it only merges six attributes, its three identifiers, the stub flag and
    /// its parent link.
    /// </summary>
    public class EmployeePresenceEntryImport : EntityImportBase<EmployeePresenceEntry, ImportContext>
    {
        /// <summary>
        /// Updates required references such as non-optional one-to-many relationships
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(EmployeePresenceEntry entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // There are no required references to resolve, so every entry counts as updated at
            // once.
            return RequiredReferencesState.Updated;
        }
        /// <summary>
        /// Updates entity attributes.
        /// </summary>
        /// <param name="entity">Entity that is updated with values from exported XML.</param>
        /// <param name="attributes">Attribute values from exported file. XML-attribute names are mapped to concepts with the same name in the EntityMetaModel if they are applicable to the entity type.</param>
        /// <param name="context">Merge context.</param>
        public override void UpdateAttributes(EmployeePresenceEntry entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // An attribute on the ignore list is left as it is on the target. This check comes
            // first, so an ignored attribute is neither overwritten nor reset to its default.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("TimeFrom", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TimeFrom"))
                {
                    // Any offset in the text is converted to UTC. TimeFrom, TimeTo and Date keep
                    // their current value when the attribute is absent, unlike the numeric and
                    // text fields below.
                    entity.TimeFrom = XmlConvert.ToDateTime(attributes["TimeFrom"], XmlDateTimeSerializationMode.Utc);
                }
            }
            if (ExecuteAttributeMerge("TimeTo", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TimeTo"))
                {
                    entity.TimeTo = XmlConvert.ToDateTime(attributes["TimeTo"], XmlDateTimeSerializationMode.Utc);
                }
            }
            if (ExecuteAttributeMerge("ActualWorkingTime", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ActualWorkingTime"))
                {
                    // XmlConvert.ToInt64 throws a FormatException on text that is not an integer
                    // and an OverflowException beyond the long range, which aborts the merge of
                    // this entry.
                    entity.ActualWorkingTime = XmlConvert.ToInt64(attributes["ActualWorkingTime"]);
                }
                else
                {
                    // An absent ActualWorkingTime resets the field to 0 rather than keeping the
                    // old value. CheckEqualityOnAttributes and GetAttributes treat an absent value
                    // as 0 in the same way, and the three must stay in step.
                    entity.ActualWorkingTime = 0L;
                }
            }
            if (ExecuteAttributeMerge("Break", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Break"))
                {
                    entity.Break = XmlConvert.ToInt64(attributes["Break"]);
                }
                else
                {
                    // An absent Break is reset to 0, the same default used in
                    // CheckEqualityOnAttributes and GetAttributes.
                    entity.Break = 0L;
                }
            }
            if (ExecuteAttributeMerge("Date", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Date"))
                {
                    entity.Date = XmlConvert.ToDateTime(attributes["Date"], XmlDateTimeSerializationMode.Utc);
                }
            }
            if (ExecuteAttributeMerge("Note", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Note"))
                {
                    entity.Note = attributes["Note"];
                }
                else
                {
                    // An absent Note becomes an empty string, not null. CheckEqualityOnAttributes
                    // compares against string.Empty, so a null would show up as a difference.
                    entity.Note = string.Empty;
                }
            }

        }
        /// <summary>
        /// Reads file stream where only a reference to the fileStream is included.
        /// </summary>
        public override void ReadFileStreamReference(EmployeePresenceEntry entity, XmlReader reader, ImportContext context)
        {
        }
        /// <summary>
        /// Updates file stream column.
        /// </summary>
        /// <param name="entity">Entity to be updated.</param>
        /// <param name="fileStreamColumnName">Column name of file stream to be updated.</param>
        /// <param name="reader">The XML reader, located at XmlNodeType.Element of the attribute/element to be imported.</param>
        /// <param name="context">Import process state and functionalities.</param>
        public override void UpdateFileStream(EmployeePresenceEntry entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }
        /// <summary>
        /// Updates single references.
        /// </summary>
        public override void UpdateReferences(EmployeePresenceEntry entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }
        /// <summary>
        /// Merges a child element that is an entity.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var childNamespaceURI = xmlReader.NamespaceURI;
            if (childNamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // ignore, not an entity
                return ChildMergeState.None;
            }
            // Reading the type name still enforces the rule that an entity child must carry one,
            // even though the result is then not used.
            var typeName = GetEntityTypeName(xmlReader);
            if (typeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }


            // EmployeePresenceEntry can't be written as child element and this method should never be called.
            return ChildMergeState.None;
        }
        /// <summary>
        /// Sets entity parent, used in merging depending on a specific relationship type.
        /// </summary>
        /// <param name="context">Merge context data.</param>
        public override void SetParent(EmployeePresenceEntry entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is linked only for the EmployeePresenceEntries collection of an
            // EmployeePresence. Any other parent or property name is ignored without an error.
            if (parent is EmployeePresence && parentChildPropertyName == "EmployeePresenceEntries")
            {
                entity.EmployeePresence = (EmployeePresence)parent;
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Sets Uuid
        /// </summary>
        public override void SetUuid(EmployeePresenceEntry entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException for text that is not a GUID, so an
            // identifier that cannot be read stops the import of this entity.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets Uuid attribute
        /// </summary>
        public override string GetUuid(EmployeePresenceEntry entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets Ouid
        /// </summary>
        public override void SetOuid(EmployeePresenceEntry entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets Ouid attribute
        /// </summary>
        public override string GetOuid(EmployeePresenceEntry entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets Cuid
        /// </summary>
        public override void SetCuid(EmployeePresenceEntry entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets Cuid attribute
        /// </summary>
        public override string GetCuid(EmployeePresenceEntry entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets IsStub
        /// </summary>
        public override void SetIsStub(EmployeePresenceEntry entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false; 
        }

        /// <summary>
        /// Checks if there are modifications on target System which need to be kept.
        /// </summary>
        public override bool CheckForModificationsOnTarget(EmployeePresenceEntry entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // The target entity counts as modified when its version has moved past the version
            // stored at the merge replication point. For example, stored version 3 and current
            // version 5 returns true. If no revision exists at that point, the result is false.
            EmployeePresenceEntryRevision replicationPointRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (replicationPointRevision != null && replicationPointRevision.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks if entity attributes of import and imported tmporary entity are equal when not ignored.
        /// </summary>
        /// <param name="entity">Entity to be compared to attributes.</param>
        /// <param name="attributes">Attribute values from exported file. XML-attribute names are mapped to concepts with the same name in the EntityMetaModel if they are applicable to the entity type.</param>
        /// <param name="context">Merge context.</param>
        /// <returns>True if all not ignored values are equal.</returns>
        public override bool CheckEqualityOnAttributes(EmployeePresenceEntry entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The same ignore list is used here as in UpdateAttributes, so an attribute that the
            // update would skip never counts as a difference.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("TimeFrom", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TimeFrom"))
                {
                    // The value is parsed as UTC, so that equal instants written with different
                    // offsets compare as equal.
                    if (entity.TimeFrom != XmlConvert.ToDateTime(attributes["TimeFrom"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("TimeTo", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TimeTo"))
                {
                    if (entity.TimeTo != XmlConvert.ToDateTime(attributes["TimeTo"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("ActualWorkingTime", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ActualWorkingTime"))
                {
                    if (entity.ActualWorkingTime != XmlConvert.ToInt64(attributes["ActualWorkingTime"]))
                    {
                        return false;
                    }
                }
                else if (entity.ActualWorkingTime != 0L)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("Break", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Break"))
                {
                    if (entity.Break != XmlConvert.ToInt64(attributes["Break"]))
                    {
                        return false;
                    }
                }
                else if (entity.Break != 0L)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("Date", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Date"))
                {
                    if (entity.Date != XmlConvert.ToDateTime(attributes["Date"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("Note", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Note"))
                {
                    if (entity.Note != attributes["Note"])
                    {
                        return false;
                    }
                }
                else if (entity.Note != string.Empty)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Checks if entity references of import and imported entity are equal.
        /// </summary>
        /// <param name="entity">Entity to be compared to references.</param>
        /// <param name="context">Merge context.</param>
        /// <returns>State of comparison one-to-one required, one-to-many required, one-to-many optional relationships as well as single references and generalizations.</returns>
        public override ComparisionState CheckEqualityOnReferences(EmployeePresenceEntry entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.Equal;
        }
        /// <summary>
        /// Manual comparision of filestreams.
        /// Before processing of filestreams with EqualityPreliminaryCheck being false for all, this method is executed.
        /// In case of negative result meaning that entities are for sure different, import can finish,
        /// there is no need to check each single filestream. In case of positive result imported data is compared to
        /// the existing entity and for each filestream the EqualityPreliminaryCheck and CheckEqualityOnFileStreams()
        /// methods are executed.
        /// If IsEqual is selected, true is expected to be returned from this method, otherwise nothing will happen
        /// even if the filestreams are in fact identical.
        /// </summary>
        /// <param name="entity">Entity to be compared to file stream.</param>
        /// <param name="reader">XmlReader containing the leading import XmlNodeType.Element of the file stream to compare.</param>
        /// <param name="context">Merge context.</param>
        /// <returns>Result of the comparison of the file streams.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(EmployeePresenceEntry entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }
        /// <summary>
        /// Automatic comparision of filestreams, which have EqualityPreliminaryCheck true.
        /// </summary>
        /// <param name="entity">Entity to be compared to file stream.</param>
        /// <param name="fileStreamColumnName">File stream column name to compare. This value is retrieved using EntityImportBase.GetFileStreamColumnNames().</param>
        /// <param name="reader">XmlReader containing the leading import XmlNodeType.Element of the file stream to compare.</param>
        /// <param name="context">Merge context</param>
        /// <returns>True if the file streams are equal.</returns>

        public override bool CheckEqualityOnFileStreams(EmployeePresenceEntry entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }
        /// <summary>
        /// Gets attribute values as serialized from the XML.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // This builds the attribute set that the rest of the import works from. Each default
            // added here must match the default applied in UpdateAttributes.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("TimeFrom"))
            {
                attributes.Add("TimeFrom", xmlAttributes["TimeFrom"]);
            }
            if (xmlAttributes.ContainsKey("TimeTo"))
            {
                attributes.Add("TimeTo", xmlAttributes["TimeTo"]);
            }

            if (xmlAttributes.ContainsKey("ActualWorkingTime"))
            {
                attributes.Add("ActualWorkingTime", xmlAttributes["ActualWorkingTime"]);
            }
            else
            {
                // A missing ActualWorkingTime is filled in as XmlConvert.ToString(0), which is
                // "0", so later parsing yields 0L.
                attributes.Add("ActualWorkingTime", XmlConvert.ToString(0));
            }
            if (xmlAttributes.ContainsKey("Break"))
            {
                attributes.Add("Break", xmlAttributes["Break"]);
            }
            else
            {
                attributes.Add("Break", XmlConvert.ToString(0));
            }
            if (xmlAttributes.ContainsKey("Date"))
            {
                attributes.Add("Date", xmlAttributes["Date"]);
            }
            if (xmlAttributes.ContainsKey("Note"))
            {
                attributes.Add("Note", xmlAttributes["Note"]);
            }
            else
            {
                attributes.Add("Note", string.Empty);
            }

            return attributes;
        }
        /// <summary>
        /// Gets reference values as serialized from the XML.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            return references;
        }
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }
        /// <summary>
        /// Gives general access to setting values of common primitive concepts such as ARRAY OF CHAR(255)
        /// </summary>
        /// <param name="attributeName">Attribute to set.</param>
        /// <param name="attributeValue">Value to set. XmlConvert.ToXXX methods are to be applied depending what the attribute value is like.</param>
        /// <param name="context">Import configuration.</param>
        /// <param name="value">Output value: If null is the result, setting the value will be suspended.</param>
        /// <returns>True if the attribute name is valid and the result is not null.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Each name maps to the same conversion used in UpdateAttributes. An unknown name
            // returns false and leaves value null.
            value = null;
            if (attributeName == "TimeFrom")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }
            if (attributeName == "TimeTo")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }
            if (attributeName == "ActualWorkingTime")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "Break")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "Date")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }
            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Gets last revision identifier, which is used during mismatch check when copy and read/write import on a publication are performed.
        /// </summary>
        /// <param name="entity">Entity to get last revision identifier for.</param>
        /// <param name="context">Import configuration with session.</param>
        /// <returns>Last revision identifier</returns>
        public override long GetLastRevisionId(EmployeePresenceEntry entity, ImportContext context)
        {
            // The revision point id of the latest revision is preferred. If the entity has no
            // revision yet, the base class supplies the value.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.EmployeePresenceEntryRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entries are collected only for non-automatic imports with default conflict
            // resolution. They are recorded so that the import can tell these entries were removed
            // on the target.
            if (context.Configuration.ImportMode != ImportMode.Automatic && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Default)
            {
                var deletedRevisions = EmployeePresenceEntryRevisionExtension.GetDeletedEntities(default(EmployeePresenceEntry), context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedRevision in deletedRevisions)
                {
                    // Only the id and the revision point are known for a deleted entry, so the
                    // three unique identifier strings are passed as empty.
                    EntityRevisionImportIdentifier importIdentifier = new EntityRevisionImportIdentifier(typeof(EmployeePresenceEntry), deletedRevision.EmployeePresenceEntryId, String.Empty, String.Empty, String.Empty, deletedRevision.EmployeePresenceEntryRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(importIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>
            {
            };
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The order and spelling of these names must match the keys handled in
            // UpdateAttributes, GetAttributes and TryGetValue.
            yield return "TimeFrom";
            yield return "TimeTo";
            yield return "ActualWorkingTime";
            yield return "Break";
            yield return "Date";
            yield return "Note";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Comparison of reference values in entity and reference values in import are different.
        /// </summary>
        /// <param name="context">Context containing the values which shall be reset.</param>
        public override void ResetRequiredReferences(EmployeePresenceEntry entity, ImportContext context)
        {
        }

        /// <summary>
        /// Overrides behavior to ensure all 'required' attributes are actually exported. Check RIAServices serverside update code
        /// VNextPublication and CurrentXml when exporting to xml from a VNextPublication.
        /// Except some data model exceptions, this method doesn't need to be overridden.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

    }
}
