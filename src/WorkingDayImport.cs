/*
 * Merges a WorkingDay read from XML into its stored entity and compares the two, supplying the
 * per-entity pieces that EntityImportBase calls. GetAttributes normalises the raw XML attributes,
 * adding defaults for WorkingKind and IsHolidayICalImport. UpdateAttributes and
 * CheckEqualityOnAttributes then apply or compare them with the same missing-value rules. The
 * WorkingType reference is resolved through the WorkingType importer's old-id mapping in both
 * UpdateReferences and CheckEqualityOnReferences. Child WorkingDayTimeIntervals are routed through
 * MergeChildElement and registered by ReadWorkingDayTimeIntervalsChild, and revision data from the
 * NHibernate session drives the replication and deleted-entity checks.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Merges a xml serialized entity with its database representation.
    /// </summary>
    public class WorkingDayImport : EntityImportBase<WorkingDay, ImportContext>
    {
        /// <inherited/>
        public override RequiredReferencesState UpdateRequiredReferences(WorkingDay entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Returns Updated without reading the XML, because the only reference, WorkingType, is
            // assigned by UpdateReferences instead.
            return RequiredReferencesState.Updated;
        }

        /// <inheritdoc />
        public override void UpdateAttributes(WorkingDay entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Each block below first asks ExecuteAttributeMerge, with this list, whether the
            // attribute may be merged; if it may not, the entity's value is left as it is.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // A missing StartDate keeps the entity's current value, unlike Description,
            // WorkingKind and IsHolidayICalImport, which fall back to defaults. The value is
            // parsed in Utc mode, so the stored date is in UTC.
            if (ExecuteAttributeMerge("StartDate", attributesToIgnore) && attributes.ContainsKey("StartDate"))
            {
                entity.StartDate = System.Xml.XmlConvert.ToDateTime(attributes["StartDate"], XmlDateTimeSerializationMode.Utc);
            }

            if (ExecuteAttributeMerge("Description", attributesToIgnore))
            {
                if (attributes.ContainsKey("Description"))
                {
                    entity.Description = attributes["Description"];
                }
                else
                {
                    // An absent Description clears the stored one, so a description removed at the
                    // source is also removed here.
                    entity.Description = null;
                }
            }

            if (ExecuteAttributeMerge("WorkingKind", attributesToIgnore))
            {
                if (attributes.ContainsKey("WorkingKind"))
                {
                    entity.WorkingKind = context.XmlEnumConvert.ToEnum<WorkingKind>(attributes["WorkingKind"]);
                }
                else
                {
                    // An absent WorkingKind resets the entity to Working, the same default that
                    // GetAttributes inserts and CheckEqualityOnAttributes expects.
                    entity.WorkingKind = WorkingKind.Working;
                }
            }

            // EndDate follows the StartDate rule: when it is missing from the XML, the current
            // value stays.
            if (ExecuteAttributeMerge("EndDate", attributesToIgnore) && attributes.ContainsKey("EndDate"))
            {
                entity.EndDate = System.Xml.XmlConvert.ToDateTime(attributes["EndDate"], XmlDateTimeSerializationMode.Utc);
            }

            if (ExecuteAttributeMerge("IsHolidayICalImport", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsHolidayICalImport"))
                {
                    entity.IsHolidayICalImport = XmlConvert.ToBoolean(attributes["IsHolidayICalImport"]);
                }
                else
                {
                    // An absent flag is read as false, matching the "false" that GetAttributes
                    // adds.
                    entity.IsHolidayICalImport = false;
                }
            }
        }

        /// <inheritdoc />
        public override void ReadFileStreamReference(WorkingDay entity, XmlReader reader, ImportContext context)
        {
        }

        /// <inheritdoc />
        public override void UpdateFileStream(WorkingDay entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <inheritdoc />
        public override void UpdateReferences(WorkingDay entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // If the key is present with a null value, nothing changes. If the key is absent, the
            // reference is cleared only when removeReferences is set.
            if (references.ContainsKey("WorkingType"))
            {
                string xmlId = references["WorkingType"];

                if (xmlId != null)
                {
                    // Maps the old XML id to the WorkingType that the WorkingType importer has
                    // created or matched in this import.
                    WorkingType otherEntity = context.WorkingTypeImportInstance.QueryNewEntityForOldId(xmlId, context);

                    if (otherEntity != null)
                    {
                        entity.WorkingType = otherEntity;

                    }
                    else
                    {
                        // If the target has not been mapped yet, the reference is recorded on the
                        // context with this entity, its old id and the property name, and the
                        // WorkingType is left unchanged for now.
                        context.AddMissingReferenceAttribute(xmlId, entity, oldId, "WorkingType");
                    }
                }
            }
            else if (removeReferences)
            {
                // The key is absent and removal was requested, so any existing WorkingType is
                // dropped.
                entity.WorkingType = null;
            }
        }

        /// <inheritdoc />
        public override ChildMergeState MergeChildElement(XmlReader xmlReader,
                                                          EntityIdentifier entityIdentifier,
                                                          string xmiId,
                                                          string uuid,
                                                          string ouid,
                                                          string cuid,
                                                          ImportContext context,
                                                          ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // Elements outside the configured entities namespace are not child entities of
                // this type; ContinueExecution leaves them to the caller.
                return ChildMergeState.ContinueExecution;
            }

            string typeName = GetEntityTypeName(xmlReader);

            if (typeName == null)
            {
                // A child element that has no readable type name cannot be merged, so the import
                // stops with an exception.
                throw new ImportException("Child entity must provide a type name.");
            }

            EntityImportIdentifier newEntityId = null;

            //---------------------------------------------------------------------
            // WorkingDayTimeIntervals
            //---------------------------------------------------------------------
            if (xmlReader.LocalName == "WorkingDayTimeIntervals")
            {
                // In Replication mode MergeChildCollection is skipped, newEntityId stays null, and
                // MergeOrCreateEntity receives that null.
                if (context.Configuration.ImportMode != Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportMode.Replication)
                {
                    MergeChildCollection(xmlReader,
                                         entityIdentifier,
                                         "WorkingDayTimeIntervals",
                                         typeName,
                                         xmiId,
                                         uuid,
                                         ouid,
                                         cuid,
                                         context,
                                         parentImportMode,
                                         out newEntityId);
                }

                // The state returned by MergeOrCreateEntity becomes this method's result for the
                // WorkingDayTimeIntervals element.
                return MergeOrCreateEntity(xmlReader,
                                           typeName,
                                           entityIdentifier,
                                           "WorkingDayTimeIntervals",
                                           newEntityId,
                                           context,
                                           parentImportMode);
            }

            // Any other child element name is not handled by this importer.
            return ChildMergeState.ContinueExecution;
        }

        /// <summary>
        /// Will only assign the parent entity to the instance if the parent is one of the following types:
        /// User, Project
        /// </summary>
        /// <inheritdoc cref="EntityImportBase{TEntity,TContext}" />
        public override void SetParent(WorkingDay entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Only a User or Project parent combined with the property name "WorkingDays" is
            // assigned. Any other parent type or property name leaves the entity unchanged,
            // without an error.
            if (parent is User)
            {
                if (parentChildPropertyName == "WorkingDays")
                {
                    entity.User = (User) parent;
                }
            }
            else if (parent is Project)
            {
                if (parentChildPropertyName == "WorkingDays")
                {
                    entity.Project = (Project) parent;
                }
            }
        }

        /// <inheritdoc />
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <inheritdoc />
        public override void SetUuid(WorkingDay entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException on malformed text. GetUuid writes the value
            // back with XmlConvert.ToString, so the string form round-trips.
            entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
        }

        /// <inheritdoc />
        public override string GetUuid(WorkingDay entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        /// <inheritdoc />
        public override void SetOuid(WorkingDay entity, string ouid, ImportContext context)
        {
            // Same parsing rule as SetUuid, applied to the Ouid.
            entity.Ouid = System.Xml.XmlConvert.ToGuid(ouid);
        }

        /// <inheritdoc />
        public override string GetOuid(WorkingDay entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

        /// <inheritdoc />
        public override void SetCuid(WorkingDay entity, string cuid, ImportContext context)
        {
            // Same parsing rule as SetUuid, applied to the Cuid.
            entity.Cuid = System.Xml.XmlConvert.ToGuid(cuid);
        }

        /// <inheritdoc />
        public override string GetCuid(WorkingDay entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        /// <inheritdoc />
        public override void SetIsStub(WorkingDay entity, bool value, ImportContext context)
        {
            // Copies the stub flag straight onto the entity.
            entity.Stub = value;
        }

        /// <inheritdoc />
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Only "WorkingDayTimeIntervals" counts as a child element, the same single name that
            // MergeChildElement handles.
            bool isChildElement = false;

            //---------------------------------------------------------------------
            // WorkingDayTimeIntervals
            //---------------------------------------------------------------------
            if (localName == "WorkingDayTimeIntervals")
            {
                isChildElement = true;
            }

            return isChildElement;
        }

        /// <inheritdoc />
        public override bool CheckForModificationsOnTarget(WorkingDay entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision recorded for this entity at the merge replication point.
            WorkingDayRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            if (revision != null)
            {
                // A current Version above the version stored at that point means the target
                // changed after the point. For example, EntityVersion 3 and Version 5 return true.
                // If no revision exists, the result is false.
                if (revision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc />
        public override bool CheckEqualityOnAttributes(WorkingDay entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Mirrors UpdateAttributes block by block and returns false at the first attribute
            // whose stored value differs from the value UpdateAttributes would assign.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // A missing StartDate counts as equal, because UpdateAttributes would not change it
            // either.
            if (ExecuteAttributeMerge("StartDate", attributesToIgnore) && attributes.ContainsKey("StartDate"))
            {
                if (entity.StartDate != XmlConvert.ToDateTime(attributes["StartDate"], XmlDateTimeSerializationMode.Utc))
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("Description", attributesToIgnore))
            {
                if (attributes.ContainsKey("Description"))
                {
                    if (entity.Description != attributes["Description"])
                    {
                        return false;
                    }
                }
                else if (entity.Description != null)
                {
                    // When the XML has no Description, the two count as equal only if the entity's
                    // Description is also null.
                    return false;
                }
            }

            if (ExecuteAttributeMerge("WorkingKind", attributesToIgnore))
            {
                if (attributes.ContainsKey("WorkingKind"))
                {
                    if (entity.WorkingKind != context.XmlEnumConvert.ToEnum<WorkingKind>(attributes["WorkingKind"]))
                    {
                        return false;
                    }
                }
                else if (entity.WorkingKind != WorkingKind.Working)
                {
                    // When WorkingKind is absent, the expected value is the default Working.
                    return false;
                }
            }

            if (ExecuteAttributeMerge("EndDate", attributesToIgnore) && attributes.ContainsKey("EndDate"))
            {
                if (entity.EndDate != XmlConvert.ToDateTime(attributes["EndDate"], XmlDateTimeSerializationMode.Utc))
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("IsHolidayICalImport", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsHolidayICalImport"))
                {
                    if (entity.IsHolidayICalImport != XmlConvert.ToBoolean(attributes["IsHolidayICalImport"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsHolidayICalImport != false)
                {
                    // When the flag is absent, the entity must hold false to count as equal.
                    return false;
                }
            }

            // Every merged attribute either matched or was excluded by the ignore list.
            return true;
        }

        /// <inheritdoc />
        public override ComparisionState CheckEqualityOnReferences(WorkingDay entity, Dictionary<string, string> references, ImportContext context)
        {
            // There are three outcomes: NotEqual, Unknown when the referenced WorkingType is not
            // yet mapped, and Equal.
            if (references.ContainsKey("WorkingType"))
            {
                if (entity.WorkingType == null)
                {
                    // This is checked before the id, so a present key with a null value still
                    // gives NotEqual when the entity has no WorkingType.
                    return ComparisionState.NotEqual;
                }

                string oldId = references["WorkingType"];

                // A null id with an assigned WorkingType falls through to Equal.
                if (oldId != null)
                {
                    WorkingType otherEntity = context.WorkingTypeImportInstance.QueryNewEntityForOldId(oldId, context);

                    if (otherEntity == null)
                    {
                        // The comparison cannot be decided until the WorkingType importer has
                        // mapped this old id.
                        return ComparisionState.Unknown;
                    }


                    // The entities are compared by database Id, not by object instance.
                    if (entity.WorkingType.Id != otherEntity.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else if (entity.WorkingType != null)
            {
                // No WorkingType key while the entity holds one is NotEqual, whether or not
                // references would be removed on update.
                return ComparisionState.NotEqual;
            }



            return ComparisionState.Equal;
        }

        /// <inheritdoc />
        public override ComparisionState PerformPreliminaryFileStreamCheck(WorkingDay entity, XmlReader reader, ImportContext context)
        {
            // WorkingDay has no file-stream columns, so this check reports Equal.
            return ComparisionState.Equal;
        }

        /// <inheritdoc />
        public override bool CheckEqualityOnFileStreams(WorkingDay entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // There are no file streams to compare, so the result is true.
            return true;
        }

        /// <inheritdoc />
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Copies only the five known attributes and drops the rest. For example, {StartDate,
            // Foo} becomes {StartDate, WorkingKind = the string form of Working,
            // IsHolidayICalImport = "false"}.
            Dictionary<string, string> actualAttributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("StartDate"))
            {
                actualAttributes.Add("StartDate", xmlAttributes["StartDate"]);
            }
            // StartDate, Description and EndDate are left out when absent, so the missing-value
            // rules in UpdateAttributes still apply to them.
            if (xmlAttributes.ContainsKey("Description"))
            {
                actualAttributes.Add("Description", xmlAttributes["Description"]);
            }

            if (xmlAttributes.ContainsKey("WorkingKind"))
            {
                actualAttributes.Add("WorkingKind",  xmlAttributes["WorkingKind"]);
            }
            else
            {
                // The default is written through XmlEnumConvert, so UpdateAttributes can parse it
                // back with ToEnum exactly like a value from the XML.
                actualAttributes.Add("WorkingKind", context.XmlEnumConvert.ToString(WorkingKind.Working));
            }

            if (xmlAttributes.ContainsKey("EndDate"))
            {
                actualAttributes.Add("EndDate", xmlAttributes["EndDate"]);
            }

            if (xmlAttributes.ContainsKey("IsHolidayICalImport"))
            {
                actualAttributes.Add("IsHolidayICalImport", xmlAttributes["IsHolidayICalImport"]);
            }
            else
            {
                // XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean reads back
                // as false.
                actualAttributes.Add("IsHolidayICalImport", XmlConvert.ToString(false));
            }

            return actualAttributes;
        }

        /// <inheritdoc />
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Keeps only the WorkingType reference; any other key is discarded.
            Dictionary<string, string>  actualReferences = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("WorkingType"))
            {
                actualReferences.Add("WorkingType", xmlReferences["WorkingType"]);
            }

            return actualReferences;
        }

        /// <inheritdoc />
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            //---------------------------------------------------------------------
            // WorkingDayTimeIntervals
            //---------------------------------------------------------------------
            ReadWorkingDayTimeIntervalsChild(entityIdentifier, context);
        }

        /// <inheritdoc />
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Passes the single child collection name, together with the replication point, to the
            // base removal routine.
            RemoveChildrenFromCollection("WorkingDayTimeIntervals", entityIdentifier, context, replicationPoint);
        }

        /// <inheritdoc />
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The value is null whenever the method returns false.
            value = null;

            // Handles the same names as GetAttributeNames and parses them as UpdateAttributes
            // does. Malformed text raises the converter's exception instead of returning false.
            if (attributeName == "StartDate")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }
            else if (attributeName == "Description")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "WorkingKind")
            {
                value = context.XmlEnumConvert.ToEnum<WorkingKind>(attributeValue);
                return true;
            }
            else if (attributeName == "EndDate")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }
            else if (attributeName == "IsHolidayICalImport")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            // An unknown attribute name is reported as unsupported.
            return false;
        }

        /// <inheritdoc />
        public override long GetLastRevisionId(WorkingDay entity, ImportContext context)
        {
            // Reads the newest revision of this entity from the NHibernate session.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);

            if (lastRevision != null)
            {
                // The result is the revision point id, not the revision's own id.
                return lastRevision.WorkingDayRevisionPointId;
            }
            else
            {
                // An entity without any revision falls back to the base implementation.
                return base.GetLastRevisionId(entity, context);
            }
        }

        /// <inheritdoc />
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only outside Replication mode and only when conflicts
            // are resolved interactively.
            if (context.Configuration.ImportMode != ImportMode.Replication)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Interactive)
                {
                    IList<WorkingDayRevision> revisions;
                    // The extension method is called with a typed null as its entity argument and
                    // returns the revisions of deleted WorkingDays for the target project.
                    revisions = WorkingDayRevisionExtension.GetDeletedEntities((WorkingDay)null, context.NHibernateSession, context.TargetProjectUuid);

                    foreach (WorkingDayRevision revision in revisions)
                    {
                        // The identifier carries the entity id and revision point id, with empty
                        // strings for uuid, ouid and cuid.
                        EntityRevisionImportIdentifier revisionIdentifier = new EntityRevisionImportIdentifier(typeof(WorkingDay),
                                                                                                              revision.WorkingDayId,
                                                                                                              string.Empty,
                                                                                                              string.Empty,
                                                                                                              string.Empty,
                                                                                                              revision.WorkingDayRevisionPointId);

                        // Each deleted revision is registered on the import information.
                        context.ImportInformation.AddDeletedEntity(revisionIdentifier);
                    }
                }
            }
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // WorkingType is the only reference name, matching the single key kept by
            // GetReferences.
            yield return "WorkingType";
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // These five names are the same set that GetAttributes copies and TryGetValue accepts.
            yield return "StartDate";
            yield return "Description";
            yield return "WorkingKind";
            yield return "EndDate";
            yield return "IsHolidayICalImport";
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // WorkingDay declares no single-child collections, so the list stays empty.
            var result = new List<string>();


            return result;
        }

        /// <inheritdoc />
        public override void ResetRequiredReferences(WorkingDay entity, ImportContext context)
        {
        }

        /// <inheritdoc />
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds nothing to the base behaviour.
            base.EnsureAttributeExists(attributes, context);
        }


        #region Helpers

        /// <summary>
        /// Loads the WorkingDay and registers each of its time intervals under
        /// "WorkingDayTimeIntervals", using identifiers taken from the WorkingDayTimeInterval
        /// importer.
        /// </summary>
        private void ReadWorkingDayTimeIntervalsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            WorkingDay workingDay = EntityManager.Load<WorkingDay>(entityIdentifier.Id, context);

            IEnumerable<WorkingDayTimeInterval> children;


            // The predicate accepts every child, so all intervals are registered.
            Func<WorkingDayTimeInterval, bool> where = (WorkingDayTimeInterval childEntityInstance) => true;


            children = workingDay.WorkingDayTimeIntervals.Where(where);


            foreach (WorkingDayTimeInterval childItem in children)
            {
                // Besides the id, uuid, ouid and cuid, the identifier carries the interval
                // importer's deviance entity identifier.
                context.ImportInformation.AddChildEntity(entityIdentifier,
                                                         "WorkingDayTimeIntervals",
                                                         new EntityImportIdentifier(childItem.GetType(),
                                                                                    EntityManager.GetIdentifier(childItem, context),
                                                                                    context.WorkingDayTimeIntervalImportInstance.GetUuid(childItem, context),
                                                                                    context.WorkingDayTimeIntervalImportInstance.GetOuid(childItem, context),
                                                                                    context.WorkingDayTimeIntervalImportInstance.GetCuid(childItem, context),
                                                                                    context.WorkingDayTimeIntervalImportInstance.GetDevianceEntityIdentifier(childItem, context)));
            }
        }
        #endregion
    }
}
