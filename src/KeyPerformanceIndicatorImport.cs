/*
 * Maps KeyPerformanceIndicator entities between an XML import stream and stored entities, acting
 * as the per-type handler that EntityImportBase calls to create, merge and compare them.
 * GetAttributes first normalizes incoming attributes: its sixteen numeric fields default to "0",
 * and Date is copied only when present. UpdateAttributes then writes those values onto the entity,
 * or CheckEqualityOnAttributes compares them with it, and both consult the same ignore list for
 * the same names. The single Activity reference is resolved through the context's Activity
 * importer, and a target not yet imported is recorded on the context for later. Revisions read
 * through the context's NHibernate session drive change detection since a replication point,
 * last-revision lookup and, in Initialize, the registration of deleted entities.
 */
using System.Collections.Generic;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Declares no fields of its own; every member works only on its arguments and the
    /// ImportContext.
    /// </summary>
    public class KeyPerformanceIndicatorImport : EntityImportBase<KeyPerformanceIndicator, ImportContext>
    {
        #region Overrides

        // Merge
        public override RequiredReferencesState UpdateRequiredReferences(KeyPerformanceIndicator entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // No reference has to be in place before this entity is created, so it reports Filled
            // at once; Activity is set later in UpdateReferences, where an unresolved target is
            // deferred rather than blocking.
            return RequiredReferencesState.Filled;
        }

        // Merge
        public override void UpdateAttributes(KeyPerformanceIndicator entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore list is computed once per call and consulted before every field; a name
            // excluded by ExecuteAttributeMerge leaves that property untouched, whatever the
            // incoming dictionary holds.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("PlannedValue", attributesToIgnore))
            {
                if (attributes.ContainsKey("PlannedValue"))
                {
                    entity.PlannedValue = XmlConvert.ToDouble(attributes["PlannedValue"]);
                }
                else
                {
                    // A field missing from the source therefore ends up as 0 on the target, not as
                    // its previous value.
                    entity.PlannedValue = 0;
                }
            }
            if (ExecuteAttributeMerge("EarnedValue", attributesToIgnore))
            {
                if (attributes.ContainsKey("EarnedValue"))
                {
                    entity.EarnedValue = XmlConvert.ToDouble(attributes["EarnedValue"]);
                }
                else
                {
                    entity.EarnedValue = 0;
                }
            }
            if (ExecuteAttributeMerge("StoriesCompletedWorkload", attributesToIgnore))
            {
                if (attributes.ContainsKey("StoriesCompletedWorkload"))
                {
                    entity.StoriesCompletedWorkload = XmlConvert.ToDouble(attributes["StoriesCompletedWorkload"]);
                }
                else
                {
                    entity.StoriesCompletedWorkload = 0;
                }
            }
            // The same parse-or-zero rule applies; the blocks are independent, and each writes
            // only its own property, so their order has no effect.
            if (ExecuteAttributeMerge("ScheduledPerformanceIndex", attributesToIgnore))
            {
                if (attributes.ContainsKey("ScheduledPerformanceIndex"))
                {
                    entity.ScheduledPerformanceIndex = XmlConvert.ToDouble(attributes["ScheduledPerformanceIndex"]);
                }
                else
                {
                    entity.ScheduledPerformanceIndex = 0;
                }
            }
            // Date is the one attribute without a fallback. When its key is absent the stored Date
            // is kept, whereas every numeric property would be reset to 0.
            if (ExecuteAttributeMerge("Date", attributesToIgnore))
            {
                if (attributes.ContainsKey("Date"))
                {
                    // Utc mode converts an input carrying an offset, such as +02:00, to the
                    // corresponding UTC time before it is assigned.
                    entity.Date = XmlConvert.ToDateTime(attributes["Date"], XmlDateTimeSerializationMode.Utc);
                }
            }
            if (ExecuteAttributeMerge("EstimatedCompletion", attributesToIgnore))
            {
                if (attributes.ContainsKey("EstimatedCompletion"))
                {
                    entity.EstimatedCompletion = XmlConvert.ToDouble(attributes["EstimatedCompletion"]);
                }
                else
                {
                    entity.EstimatedCompletion = 0;
                }
            }
            if (ExecuteAttributeMerge("EstimateAtComplete", attributesToIgnore))
            {
                if (attributes.ContainsKey("EstimateAtComplete"))
                {
                    entity.EstimateAtComplete = XmlConvert.ToDouble(attributes["EstimateAtComplete"]);
                }
                else
                {
                    entity.EstimateAtComplete = 0;
                }
            }
            if (ExecuteAttributeMerge("WorkloadPerformanceIndex", attributesToIgnore))
            {
                if (attributes.ContainsKey("WorkloadPerformanceIndex"))
                {
                    entity.WorkloadPerformanceIndex = XmlConvert.ToDouble(attributes["WorkloadPerformanceIndex"]);
                }
                else
                {
                    entity.WorkloadPerformanceIndex = 0;
                }
            }
            if (ExecuteAttributeMerge("ActualWorkload", attributesToIgnore))
            {
                if (attributes.ContainsKey("ActualWorkload"))
                {
                    entity.ActualWorkload = XmlConvert.ToDouble(attributes["ActualWorkload"]);
                }
                else
                {
                    entity.ActualWorkload = 0;
                }
            }
            if (ExecuteAttributeMerge("StoriesPlannedWorkload", attributesToIgnore))
            {
                if (attributes.ContainsKey("StoriesPlannedWorkload"))
                {
                    entity.StoriesPlannedWorkload = XmlConvert.ToDouble(attributes["StoriesPlannedWorkload"]);
                }
                else
                {
                    entity.StoriesPlannedWorkload = 0;
                }
            }
            // The Costs group mirrors the workload fields one by one and obeys the same rule:
            // parse when present, 0 when absent.
            if (ExecuteAttributeMerge("PlannedValueCosts", attributesToIgnore))
            {
                if (attributes.ContainsKey("PlannedValueCosts"))
                {
                    entity.PlannedValueCosts = XmlConvert.ToDouble(attributes["PlannedValueCosts"]);
                }
                else
                {
                    entity.PlannedValueCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("EarnedValueCosts", attributesToIgnore))
            {
                if (attributes.ContainsKey("EarnedValueCosts"))
                {
                    entity.EarnedValueCosts = XmlConvert.ToDouble(attributes["EarnedValueCosts"]);
                }
                else
                {
                    entity.EarnedValueCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("ScheduledPerformanceIndexCosts", attributesToIgnore))
            {
                if (attributes.ContainsKey("ScheduledPerformanceIndexCosts"))
                {
                    entity.ScheduledPerformanceIndexCosts = XmlConvert.ToDouble(attributes["ScheduledPerformanceIndexCosts"]);
                }
                else
                {
                    entity.ScheduledPerformanceIndexCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("EstimatedCompletionCosts", attributesToIgnore))
            {
                if (attributes.ContainsKey("EstimatedCompletionCosts"))
                {
                    entity.EstimatedCompletionCosts = XmlConvert.ToDouble(attributes["EstimatedCompletionCosts"]);
                }
                else
                {
                    entity.EstimatedCompletionCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("EstimateAtCompleteCosts", attributesToIgnore))
            {
                if (attributes.ContainsKey("EstimateAtCompleteCosts"))
                {
                    entity.EstimateAtCompleteCosts = XmlConvert.ToDouble(attributes["EstimateAtCompleteCosts"]);
                }
                else
                {
                    entity.EstimateAtCompleteCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("ActualCosts", attributesToIgnore))
            {
                if (attributes.ContainsKey("ActualCosts"))
                {
                    entity.ActualCosts = XmlConvert.ToDouble(attributes["ActualCosts"]);
                }
                else
                {
                    entity.ActualCosts = 0;
                }
            }
            // Last field written; any FormatException from an earlier block stops the method with
            // the earlier properties already assigned.
            if (ExecuteAttributeMerge("CostsPerformanceIndex", attributesToIgnore))
            {
                if (attributes.ContainsKey("CostsPerformanceIndex"))
                {
                    entity.CostsPerformanceIndex = XmlConvert.ToDouble(attributes["CostsPerformanceIndex"]);
                }
                else
                {
                    entity.CostsPerformanceIndex = 0;
                }
            }
        }

        // Create
        public override void ReadFileStreamReference(KeyPerformanceIndicator entity, XmlReader reader, ImportContext context)
        {
        }

        // Merge
        public override void UpdateFileStream(KeyPerformanceIndicator entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        // Merge
        public override void UpdateReferences(KeyPerformanceIndicator entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // The dictionary maps reference names to ids from the source file; key presence, not
            // the value, decides whether Activity is touched at all.
            if (references.ContainsKey("Activity"))
            {
                string importId = references["Activity"];
                // A present key with a null id leaves the current Activity unchanged; it neither
                // clears the link nor records a missing reference.
                if (importId != null)
                {
                     // QueryNewEntityForOldId maps the id from the source file to the entity
                     // created for it during this import; null means that Activity is not
                     // available yet.
                     Activity relatedEntity = context.ActivityImportInstance.QueryNewEntityForOldId(importId, context);
                     if (relatedEntity != null)
                     {
                         entity.Activity = relatedEntity;
                     }
                     else
                     {
                         // Related entity import will be executed later
                         context.AddMissingReferenceAttribute(importId, entity, oldId, "Activity");
                     }
                }
            }
            else if (removeReferences)
            {
                // The link is cleared only when the caller asks for removal; without
                // removeReferences, a reference missing from the source keeps the existing link.
                entity.Activity = null;
            }
        }

        // Merge
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Children outside the configured entities namespace are skipped before any other
            // check, so foreign XML inside the element never raises an error here.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.IgnoreChild;
            }

            // Within the entities namespace, every child must state its entity type; one that does
            // not aborts with ImportException instead of being skipped.
            string entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // No child element names are matched for this type, so every child that passes the
            // type check still ends with IgnoreChild.
            switch (xmlReader.LocalName)
            {
            }
            return ChildMergeState.IgnoreChild;
        }

        // Create
        public override void SetParent(KeyPerformanceIndicator entity, object parent, string parentChildPropertyName, ImportContext context)
        {
        }

        // Create
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Declares support for unique identifiers; the accessors below keep Uuid, Ouid and
            // Cuid as Guid properties and exchange them as strings.
            return true;
        }

        // Create
        public override void SetUuid(KeyPerformanceIndicator entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid accepts the standard hyphenated GUID text and throws
            // FormatException on anything else, so a malformed identifier stops the entity here.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        // Create
        public override string GetUuid(KeyPerformanceIndicator entity, ImportContext context)
        {
            // XmlConvert.ToString writes the Guid in lowercase hyphenated form
            // (xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx), which SetUuid parses back to the same value.
            return XmlConvert.ToString(entity.Uuid);
        }

        // Create
        public override void SetOuid(KeyPerformanceIndicator entity, string ouid, ImportContext context)
        {
            // Same parse rules as SetUuid, applied to the Ouid property.
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        // Create
        public override string GetOuid(KeyPerformanceIndicator entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        // Create
        public override void SetCuid(KeyPerformanceIndicator entity, string cuid, ImportContext context)
        {
            // Same parse rules as SetUuid, applied to the Cuid property; GetCuid formats it back
            // in the same way.
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        // Create
        public override string GetCuid(KeyPerformanceIndicator entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        // Merge
        public override void SetIsStub(KeyPerformanceIndicator entity, bool value, ImportContext context)
        {
            // Stub simply mirrors the caller's flag; nothing here derives it from the entity's
            // content.
            entity.Stub = value;
        }

        // Check
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // No child name counts as an XMI child for this type, which agrees with
            // MergeChildElement ignoring every child.
            return false;
        }

        // Check
        public override bool CheckForModificationsOnTarget(KeyPerformanceIndicator entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up, through the session, the revision saved for the given replication point.
            KeyPerformanceIndicatorRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // The target counts as modified only when such a revision exists and its EntityVersion
            // is lower than entity.Version. Example: 3 against 5 gives true; equal versions give
            // false, and a missing revision also gives false.
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }

        // Check
        public override bool CheckEqualityOnAttributes(KeyPerformanceIndicator entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Mirrors UpdateAttributes field for field, with the same ignore list, names and parse
            // rules. True means applying the attributes would leave every non-ignored property as
            // it is.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // The first mismatch returns false immediately, so later fields are neither parsed nor
            // compared; a malformed value further down throws only if all earlier fields matched.
            if (ExecuteAttributeMerge("PlannedValue", attributesToIgnore))
            {
                if (attributes.ContainsKey("PlannedValue"))
                {
                    // This is exact double equality on the parsed value: "2.50" and "2.5" both
                    // parse to 2.5 and match, while 2.5000001 does not. A stored NaN never equals
                    // a parsed NaN, so that case always reports a difference.
                    if (entity.PlannedValue != XmlConvert.ToDouble(attributes["PlannedValue"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent key counts as 0, so a stored 0 matches a missing attribute and any
                    // other stored value does not.
                    if (entity.PlannedValue != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("EarnedValue", attributesToIgnore))
            {
                if (attributes.ContainsKey("EarnedValue"))
                {
                    if (entity.EarnedValue != XmlConvert.ToDouble(attributes["EarnedValue"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EarnedValue != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("StoriesCompletedWorkload", attributesToIgnore))
            {
                if (attributes.ContainsKey("StoriesCompletedWorkload"))
                {
                    if (entity.StoriesCompletedWorkload != XmlConvert.ToDouble(attributes["StoriesCompletedWorkload"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.StoriesCompletedWorkload != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("ScheduledPerformanceIndex", attributesToIgnore))
            {
                if (attributes.ContainsKey("ScheduledPerformanceIndex"))
                {
                    if (entity.ScheduledPerformanceIndex != XmlConvert.ToDouble(attributes["ScheduledPerformanceIndex"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ScheduledPerformanceIndex != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("Date", attributesToIgnore))
            {
                if (attributes.ContainsKey("Date"))
                {
                    // Without a Date key no comparison is made, matching UpdateAttributes keeping
                    // the stored Date. DateTime inequality compares ticks only, so Kind takes no
                    // part once the input has been converted to UTC.
                    if (entity.Date != XmlConvert.ToDateTime(attributes["Date"], XmlDateTimeSerializationMode.Utc)) return false;
                }
            }
            if (ExecuteAttributeMerge("EstimatedCompletion", attributesToIgnore))
            {
                if (attributes.ContainsKey("EstimatedCompletion"))
                {
                    if (entity.EstimatedCompletion != XmlConvert.ToDouble(attributes["EstimatedCompletion"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EstimatedCompletion != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("EstimateAtComplete", attributesToIgnore))
            {
                if (attributes.ContainsKey("EstimateAtComplete"))
                {
                    if (entity.EstimateAtComplete != XmlConvert.ToDouble(attributes["EstimateAtComplete"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EstimateAtComplete != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("WorkloadPerformanceIndex", attributesToIgnore))
            {
                if (attributes.ContainsKey("WorkloadPerformanceIndex"))
                {
                    if (entity.WorkloadPerformanceIndex != XmlConvert.ToDouble(attributes["WorkloadPerformanceIndex"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.WorkloadPerformanceIndex != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("ActualWorkload", attributesToIgnore))
            {
                if (attributes.ContainsKey("ActualWorkload"))
                {
                    if (entity.ActualWorkload != XmlConvert.ToDouble(attributes["ActualWorkload"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ActualWorkload != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("StoriesPlannedWorkload", attributesToIgnore))
            {
                if (attributes.ContainsKey("StoriesPlannedWorkload"))
                {
                    if (entity.StoriesPlannedWorkload != XmlConvert.ToDouble(attributes["StoriesPlannedWorkload"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.StoriesPlannedWorkload != 0) return false;
                }
            }
            // The Costs fields are compared under the same rules as the workload fields above.
            if (ExecuteAttributeMerge("PlannedValueCosts", attributesToIgnore))
            {
                if (attributes.ContainsKey("PlannedValueCosts"))
                {
                    if (entity.PlannedValueCosts != XmlConvert.ToDouble(attributes["PlannedValueCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.PlannedValueCosts != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("EarnedValueCosts", attributesToIgnore))
            {
                if (attributes.ContainsKey("EarnedValueCosts"))
                {
                    if (entity.EarnedValueCosts != XmlConvert.ToDouble(attributes["EarnedValueCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EarnedValueCosts != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("ScheduledPerformanceIndexCosts", attributesToIgnore))
            {
                if (attributes.ContainsKey("ScheduledPerformanceIndexCosts"))
                {
                    if (entity.ScheduledPerformanceIndexCosts != XmlConvert.ToDouble(attributes["ScheduledPerformanceIndexCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ScheduledPerformanceIndexCosts != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("EstimatedCompletionCosts", attributesToIgnore))
            {
                if (attributes.ContainsKey("EstimatedCompletionCosts"))
                {
                    if (entity.EstimatedCompletionCosts != XmlConvert.ToDouble(attributes["EstimatedCompletionCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EstimatedCompletionCosts != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("EstimateAtCompleteCosts", attributesToIgnore))
            {
                if (attributes.ContainsKey("EstimateAtCompleteCosts"))
                {
                    if (entity.EstimateAtCompleteCosts != XmlConvert.ToDouble(attributes["EstimateAtCompleteCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EstimateAtCompleteCosts != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("ActualCosts", attributesToIgnore))
            {
                if (attributes.ContainsKey("ActualCosts"))
                {
                    if (entity.ActualCosts != XmlConvert.ToDouble(attributes["ActualCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ActualCosts != 0) return false;
                }
            }
            if (ExecuteAttributeMerge("CostsPerformanceIndex", attributesToIgnore))
            {
                if (attributes.ContainsKey("CostsPerformanceIndex"))
                {
                    if (entity.CostsPerformanceIndex != XmlConvert.ToDouble(attributes["CostsPerformanceIndex"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CostsPerformanceIndex != 0) return false;
                }
            }
            // Reached only when every non-ignored field matched, including the zero defaults for
            // absent keys.
            return true;
        }

        // Check
        public override ComparisionState CheckEqualityOnReferences(KeyPerformanceIndicator entity, Dictionary<string, string> references, ImportContext context)
        {
            // A present key means the source names an Activity; an absent key means it has none,
            // and then only a null Activity on the target matches.
            if (references.ContainsKey("Activity"))
            {
                // A target without an Activity differs from any present key, including one whose
                // value is null.
                if (entity.Activity == null)
                {
                    return ComparisionState.NotEqual;
                }
                // With a null id, past the check above, the result falls through to Equal
                // whichever Activity the target holds.
                if (references["Activity"] != null)
                {
                     Activity relatedEntity = context.ActivityImportInstance.QueryNewEntityForOldId(references["Activity"], context);
                     if (relatedEntity == null)
                     {
                         // NotImported signals that the Activity to compare with does not exist in
                         // this import yet, which is kept distinct from a real mismatch.
                         return ComparisionState.NotImported;
                     }
                     // Entities are compared by Id rather than by object reference, so two loaded
                     // instances of the same row count as equal.
                     if (entity.Activity.Id != relatedEntity.Id)
                     {
                         return ComparisionState.NotEqual;
                     }
                }
            }
            else
            {
                if (entity.Activity != null)
                {
                    return ComparisionState.NotEqual;
                }
            }
            return ComparisionState.Equal;
        }

        // Check
        public override ComparisionState PerformPreliminaryFileStreamCheck(KeyPerformanceIndicator entity, XmlReader reader, ImportContext context)
        {
            // No file stream data is read for this type; the preliminary check always reports
            // Equal, in line with the empty file stream read and update methods.
            return ComparisionState.Equal;
        }

        // Check
        public override bool CheckEqualityOnFileStreams(KeyPerformanceIndicator entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
#pragma warning disable 162
            // Returns true without touching the reader, so file stream comparison never reports a
            // difference for this type.
            return true;
#pragma warning restore 162
        }
        #endregion

        // Merge
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Builds a new dictionary instead of changing xmlAttributes. Only the 17 known names
            // are carried over, so any other attribute in the XML is dropped here.
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("PlannedValue"))
            {
                attributes.Add("PlannedValue", xmlAttributes["PlannedValue"]);
            }
            else
            {
                attributes.Add("PlannedValue", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("EarnedValue"))
            {
                attributes.Add("EarnedValue", xmlAttributes["EarnedValue"]);
            }
            else
            {
                attributes.Add("EarnedValue", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("StoriesCompletedWorkload"))
            {
                attributes.Add("StoriesCompletedWorkload", xmlAttributes["StoriesCompletedWorkload"]);
            }
            else
            {
                attributes.Add("StoriesCompletedWorkload", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("ScheduledPerformanceIndex"))
            {
                attributes.Add("ScheduledPerformanceIndex", xmlAttributes["ScheduledPerformanceIndex"]);
            }
            else
            {
                attributes.Add("ScheduledPerformanceIndex", XmlConvert.ToString(0));
            }

            // Date gets no default: when it is missing the result lacks the key, and the Date
            // blocks in the update and equality methods then do nothing.
            if (xmlAttributes.ContainsKey("Date"))
            {
                attributes.Add("Date", xmlAttributes["Date"]);
            }

            if (xmlAttributes.ContainsKey("EstimatedCompletion"))
            {
                attributes.Add("EstimatedCompletion", xmlAttributes["EstimatedCompletion"]);
            }
            else
            {
                attributes.Add("EstimatedCompletion", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("EstimateAtComplete"))
            {
                attributes.Add("EstimateAtComplete", xmlAttributes["EstimateAtComplete"]);
            }
            else
            {
                attributes.Add("EstimateAtComplete", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("WorkloadPerformanceIndex"))
            {
                attributes.Add("WorkloadPerformanceIndex", xmlAttributes["WorkloadPerformanceIndex"]);
            }
            else
            {
                attributes.Add("WorkloadPerformanceIndex", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("ActualWorkload"))
            {
                attributes.Add("ActualWorkload", xmlAttributes["ActualWorkload"]);
            }
            else
            {
                attributes.Add("ActualWorkload", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("StoriesPlannedWorkload"))
            {
                attributes.Add("StoriesPlannedWorkload", xmlAttributes["StoriesPlannedWorkload"]);
            }
            else
            {
                attributes.Add("StoriesPlannedWorkload", XmlConvert.ToString(0));
            }

            // Values are copied as strings without parsing, so a malformed number passes through
            // here and fails only when it is converted later.
            if (xmlAttributes.ContainsKey("PlannedValueCosts"))
            {
                attributes.Add("PlannedValueCosts", xmlAttributes["PlannedValueCosts"]);
            }
            else
            {
                attributes.Add("PlannedValueCosts", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("EarnedValueCosts"))
            {
                attributes.Add("EarnedValueCosts", xmlAttributes["EarnedValueCosts"]);
            }
            else
            {
                attributes.Add("EarnedValueCosts", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("ScheduledPerformanceIndexCosts"))
            {
                attributes.Add("ScheduledPerformanceIndexCosts", xmlAttributes["ScheduledPerformanceIndexCosts"]);
            }
            else
            {
                attributes.Add("ScheduledPerformanceIndexCosts", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("EstimatedCompletionCosts"))
            {
                attributes.Add("EstimatedCompletionCosts", xmlAttributes["EstimatedCompletionCosts"]);
            }
            else
            {
                attributes.Add("EstimatedCompletionCosts", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("EstimateAtCompleteCosts"))
            {
                attributes.Add("EstimateAtCompleteCosts", xmlAttributes["EstimateAtCompleteCosts"]);
            }
            else
            {
                attributes.Add("EstimateAtCompleteCosts", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("ActualCosts"))
            {
                attributes.Add("ActualCosts", xmlAttributes["ActualCosts"]);
            }
            else
            {
                attributes.Add("ActualCosts", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("CostsPerformanceIndex"))
            {
                attributes.Add("CostsPerformanceIndex", xmlAttributes["CostsPerformanceIndex"]);
            }
            else
            {
                attributes.Add("CostsPerformanceIndex", XmlConvert.ToString(0));
            }

            // The result has 17 entries when Date is present and 16 otherwise. Add cannot hit a
            // duplicate, since each name is added once to a fresh dictionary.
            return attributes;
        }

        // Merge
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Only Activity is carried over. A present key is copied even with a null value, and
            // UpdateReferences and CheckEqualityOnReferences treat that differently from an absent
            // key.
            Dictionary<string, string> references = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("Activity"))
            {
                references.Add("Activity", xmlReferences["Activity"]);
            }

            return references;
        }

        // Merge
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        /// <summary>
        /// Nothing is removed here; MergeChildElement ignores every child, and
        /// GetSingleChildCollectionNames returns an empty list.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        // Merge
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Set first so the out parameter is defined when the name is unknown and false is
            // returned.
            value = null;

            // Names map to the types UpdateAttributes uses: Date to a UTC DateTime and every other
            // known name to double. Example: ("ActualCosts", "1200.5") yields a boxed 1200.5 and
            // true, while a malformed number throws FormatException instead of returning false.
            switch (attributeName)
            {
                case "PlannedValue":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "EarnedValue":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "StoriesCompletedWorkload":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "ScheduledPerformanceIndex":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                // Utc mode matches UpdateAttributes, so a value produced here is directly
                // comparable with entity.Date.
                case "Date":
                    value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                    return true;

                case "EstimatedCompletion":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "EstimateAtComplete":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "WorkloadPerformanceIndex":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "ActualWorkload":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "StoriesPlannedWorkload":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "PlannedValueCosts":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "EarnedValueCosts":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "ScheduledPerformanceIndexCosts":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "EstimatedCompletionCosts":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "EstimateAtCompleteCosts":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "ActualCosts":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

                case "CostsPerformanceIndex":
                    value = XmlConvert.ToDouble(attributeValue);
                    return true;

            }
            // Unknown names return false with value null; this includes Activity, which is handled
            // as a reference, not an attribute.
            return false;
        }

        public override long GetLastRevisionId(KeyPerformanceIndicator entity, ImportContext context)
        {
            // The latest revision is read through the context's NHibernate session, and its
            // revision point id is returned.
            KeyPerformanceIndicatorRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.KeyPerformanceIndicatorRevisionPointId;
            }
            else
            {
                // When no revision is stored, the base class supplies the id.
                return base.GetLastRevisionId(entity, context);
            }
        }

        /// <summary>
        /// Registers deletions only for a non-partial import whose conflict resolution mode is
        /// UseSource; every other combination leaves ImportInformation unchanged.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            // Handle deletions
            if (context.Configuration.ImportMode != ImportMode.Partial && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UseSource)
            {
                // Deleted revisions are looked up for the target project only, and the first
                // argument is passed as null.
                IList<KeyPerformanceIndicatorRevision> deletedEntities = KeyPerformanceIndicatorRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (KeyPerformanceIndicatorRevision deletedEntity in deletedEntities)
                {
                    // The identifier combines the entity type, the deleted entity's id and its
                    // revision point id; the three string arguments are empty.
                    EntityRevisionImportIdentifier importIdentifier = new EntityRevisionImportIdentifier(typeof(KeyPerformanceIndicator), deletedEntity.KeyPerformanceIndicatorId, string.Empty, string.Empty, string.Empty, deletedEntity.KeyPerformanceIndicatorRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(importIdentifier);
                }
            }
        }

        // Merge
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Activity is the only reference name, matching GetReferences, UpdateReferences and
            // CheckEqualityOnReferences.
            yield return "Activity";
        }

        // Merge
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Yields the same 17 attribute names, in the same order, that GetAttributes,
            // UpdateAttributes, CheckEqualityOnAttributes and TryGetValue handle; adding a field
            // means extending all of them together.
            yield return "PlannedValue";
            yield return "EarnedValue";
            yield return "StoriesCompletedWorkload";
            yield return "ScheduledPerformanceIndex";
            yield return "Date";
            yield return "EstimatedCompletion";
            yield return "EstimateAtComplete";
            yield return "WorkloadPerformanceIndex";
            yield return "ActualWorkload";
            yield return "StoriesPlannedWorkload";
            yield return "PlannedValueCosts";
            yield return "EarnedValueCosts";
            yield return "ScheduledPerformanceIndexCosts";
            yield return "EstimatedCompletionCosts";
            yield return "EstimateAtCompleteCosts";
            yield return "ActualCosts";
            yield return "CostsPerformanceIndex";
        }

        // Merge
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // A new empty list on every call, since this type lists no single-child collections.
            return new List<string>();
        }

        // Merge
        public override void ResetRequiredReferences(KeyPerformanceIndicator entity, ImportContext context)
        {
        }

        // Merge
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds nothing beyond the base behaviour; GetAttributes fills this type's per-field
            // defaults instead.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
