/*
 * Reads an Activity element from an import stream into an Activity entity, and compares a stored
 * Activity with incoming data when an import merges instead of creating. Most overrides first pass
 * the call to context.IElementImportInstance, the handler for base-element data. They then deal
 * with the Activity-specific attributes, the Project and RemoteProject references, and the
 * ActivityCosts, ActivityWorkingTimes and Budgets child collections. GetAttributes fills defaults
 * into the raw attribute dictionary, UpdateAttributes writes the values onto the entity and
 * CheckEqualityOnAttributes tests them, all with matching defaults, so a change to one attribute
 * must be repeated in each. Project is bound in UpdateRequiredReferences, which can hold the
 * entity back until its project has been imported, while RemoteProject is bound later in
 * UpdateReferences.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Typed import handler for Activity. Helpers such as ExecuteAttributeMerge,
    /// MergeChildCollection, MergeOrCreateEntity, RemoveChildrenFromCollection and
    /// CheckReferenceIsValid are called unqualified and are not defined here, so they come from
    /// EntityImportBase or its ancestors. The context carries the other handlers used here:
    /// ProjectImportInstance, RemoteProjectImportInstance and the three child handlers. It also
    /// carries the session through which entities and revisions are loaded.
    /// </summary>
    public class ActivityImport : EntityImportBase<Activity, ImportContext>
    {
        /// <summary>
        /// Binds the required Project reference and reports whether the entity's required
        /// references are settled. A False result means the entity waits for a referenced project
        /// that has no target entity yet. True means it can go ahead, either with Project bound or
        /// with the reference skipped. When references has no Project key, Project ends up null.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(Activity entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The base element's required references are checked before Activity's own, and a
            // False from the base returns before Project is touched.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.False)
            {
                return RequiredReferencesState.False;
            }

            // Stays null when no Project key is present, so the assignment at the end of the
            // method clears any project the entity had in that case.
            Project projectReference = null;
            if (references.ContainsKey("Project"))
            {
                // This is the id the project carries in the imported data; the project handler
                // maps it below to the entity created for it in the target.
                var referencedOldId = references["Project"];

                // When the reference check rejects this id, the method returns True without
                // assigning Project. The entity keeps whatever project it had and is not held back
                // waiting on this reference.
                if (!this.CheckReferenceIsValid(entity, entityId, oldId, referencedOldId, parentEntity,
                                                references, context))
                {
                    return RequiredReferencesState.True;
                }

                // A null result means no target entity is mapped yet for this old project id, for
                // example because the project element has not been processed at this point.
                projectReference = context.ProjectImportInstance.QueryNewEntityForOldId(referencedOldId, context);
                if (projectReference == null)
                {
                    // Records this activity as waiting on referencedOldId, together with its
                    // parent, property name, import mode and reader. Returning False tells the
                    // caller the required references are not met yet.
                    context.AddDependentUnsavedEntity(referencedOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.False;
                }

                // Once the project resolves, any waiting registration for this pair is removed, so
                // a registration made on an earlier pass through this method does not stay listed.
                context.RemoveDependentUnsavedEntityIfExists(referencedOldId, oldId, parentEntity, xmlReader);
            }

            entity.Project = projectReference;

            return RequiredReferencesState.True;
        }

        /// <summary>
        /// Copies Activity's own attribute values from the dictionary onto the entity after the
        /// base handler has applied its shared ones. Each attribute is first checked by
        /// ExecuteAttributeMerge against the ignore list. When it passes, a present value is parsed
        /// with XmlConvert or context.XmlEnumConvert, and an absent value resets the property to
        /// its default, so an update overwrites fields the element leaves out. XmlConvert failures
        /// surface as FormatException or OverflowException part way through, after earlier
        /// properties have already been changed.
        /// </summary>
        public override void UpdateAttributes(Activity entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // Null unless the configuration marks a variant in a project and the entity is a
            // persisted Activity with a non-null Identifier; in that case the list holds only
            // Identifier. The same list is consulted for every attribute below.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("PercentageDone", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("PercentageDone"))
                {
                    // XmlConvert parses with invariant XML rules. "75" becomes 75 and " 75 " is
                    // trimmed to 75, while "75.0" or "75%" throws FormatException and any value
                    // above 9223372036854775807 throws OverflowException.
                    entity.PercentageDone = XmlConvert.ToInt64(attributes["PercentageDone"]);
                }
                else
                {
                    // An element without PercentageDone resets the stored value to 0 rather than
                    // keeping it, so a partial element can lower progress already recorded.
                    entity.PercentageDone = 0;
                }
            }
            if (ExecuteAttributeMerge("Restriction", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("Restriction"))
                {
                    // Enum text is read through context.XmlEnumConvert, not Enum.Parse.
                    // GetAttributes renders its defaults with the same converter's ToString, so
                    // both directions share one mapping between text and enum member.
                    entity.Restriction = context.XmlEnumConvert.ToEnum<ActivityRestrictionKind>(attributes["Restriction"]);
                }
                else
                {
                    // Earliest is the same member GetAttributes inserts for a missing Restriction
                    // and CheckEqualityOnAttributes expects, so the three methods agree on an
                    // element without it.
                    entity.Restriction = ActivityRestrictionKind.Earliest;
                }
            }
            if (ExecuteAttributeMerge("WorkloadUnit", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("WorkloadUnit"))
                {
                    // WorkloadUnit defaults to Hours while DurationUnit further down defaults to
                    // Days, so the two unit attributes need separate defaults even though both are
                    // time-like enums.
                    entity.WorkloadUnit = context.XmlEnumConvert.ToEnum<WorkloadUnit>(attributes["WorkloadUnit"]);
                }
                else
                {
                    entity.WorkloadUnit = WorkloadUnit.Hours;
                }
            }
            if (ExecuteAttributeMerge("IsStarted", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("IsStarted"))
                {
                    // XmlConvert.ToBoolean accepts only true, false, 1 and 0, with surrounding
                    // whitespace trimmed. "True" with a capital letter or "yes" throws
                    // FormatException.
                    entity.IsStarted = XmlConvert.ToBoolean(attributes["IsStarted"]);
                }
                else
                {
                    entity.IsStarted = false;
                }
            }
            if (ExecuteAttributeMerge("IsFinished", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("IsFinished"))
                {
                    entity.IsFinished = XmlConvert.ToBoolean(attributes["IsFinished"]);
                }
                else
                {
                    entity.IsFinished = false;
                }
            }
            if (ExecuteAttributeMerge("InternalPersonalPlannedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("InternalPersonalPlannedCosts"))
                {
                    // Cost fields are doubles parsed in invariant format. "1234.5" gives 1234.5
                    // and "1e3" gives 1000, while a comma decimal such as "1234,5" throws
                    // FormatException. XmlConvert also accepts INF, -INF and NaN.
                    entity.InternalPersonalPlannedCosts = XmlConvert.ToDouble(attributes["InternalPersonalPlannedCosts"]);
                }
                else
                {
                    entity.InternalPersonalPlannedCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("IgnoreChildren", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("IgnoreChildren"))
                {
                    entity.IgnoreChildren = XmlConvert.ToBoolean(attributes["IgnoreChildren"]);
                }
                else
                {
                    entity.IgnoreChildren = false;
                }
            }
            if (ExecuteAttributeMerge("RestrictionNotPossible", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("RestrictionNotPossible"))
                {
                    entity.RestrictionNotPossible = XmlConvert.ToBoolean(attributes["RestrictionNotPossible"]);
                }
                else
                {
                    entity.RestrictionNotPossible = false;
                }
            }
            if (ExecuteAttributeMerge("InternalPersonalActualCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("InternalPersonalActualCosts"))
                {
                    entity.InternalPersonalActualCosts = XmlConvert.ToDouble(attributes["InternalPersonalActualCosts"]);
                }
                else
                {
                    entity.InternalPersonalActualCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("ActualWorkTime", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("ActualWorkTime"))
                {
                    // Work-time values are whole Int64 numbers: "480" becomes 480 and "480.5"
                    // throws FormatException. An absent value resets to 0, not to the previous
                    // value.
                    entity.ActualWorkTime = XmlConvert.ToInt64(attributes["ActualWorkTime"]);
                }
                else
                {
                    entity.ActualWorkTime = 0;
                }
            }
            if (ExecuteAttributeMerge("RemainingWorkTime", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("RemainingWorkTime"))
                {
                    entity.RemainingWorkTime = XmlConvert.ToInt64(attributes["RemainingWorkTime"]);
                }
                else
                {
                    entity.RemainingWorkTime = 0;
                }
            }
            if (ExecuteAttributeMerge("Position", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("Position"))
                {
                    // A negative text such as "-1" parses to -1, because XmlConvert accepts a
                    // leading sign; only the absent case forces 0.
                    entity.Position = XmlConvert.ToInt64(attributes["Position"]);
                }
                else
                {
                    entity.Position = 0;
                }
            }
            if (ExecuteAttributeMerge("CalculationMode", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("CalculationMode"))
                {
                    // A missing CalculationMode falls back to Manually, the same member
                    // GetAttributes supplies, so a reimported element without it switches a stored
                    // activity back to Manually.
                    entity.CalculationMode = context.XmlEnumConvert.ToEnum<ActivityCalculationMode>(attributes["CalculationMode"]);
                }
                else
                {
                    entity.CalculationMode = ActivityCalculationMode.Manually;
                }
            }
            if (ExecuteAttributeMerge("IsPublic", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("IsPublic"))
                {
                    entity.IsPublic = XmlConvert.ToBoolean(attributes["IsPublic"]);
                }
                else
                {
                    entity.IsPublic = false;
                }
            }
            // Unlike most attributes, StartDate has no else branch. When the element leaves it
            // out, the entity keeps its current start date instead of being reset. EndDate below
            // follows the same rule.
            if (ExecuteAttributeMerge("StartDate", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("StartDate"))
                {
                    // Utc mode converts a value carrying an offset to UTC: a time of 10:00 written
                    // with a +02:00 offset is stored as 08:00 UTC.
                    entity.StartDate = XmlConvert.ToDateTime(attributes["StartDate"], XmlDateTimeSerializationMode.Utc);
                }
            }
            if (ExecuteAttributeMerge("EndDate", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("EndDate"))
                {
                    entity.EndDate = XmlConvert.ToDateTime(attributes["EndDate"], XmlDateTimeSerializationMode.Utc);
                }
            }
            if (ExecuteAttributeMerge("DurationUnit", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("DurationUnit"))
                {
                    // Days here has to stay in line with the default written by GetAttributes and
                    // the one expected by CheckEqualityOnAttributes.
                    entity.DurationUnit = context.XmlEnumConvert.ToEnum<TimeUnit>(attributes["DurationUnit"]);
                }
                else
                {
                    entity.DurationUnit = TimeUnit.Days;
                }
            }
            if (ExecuteAttributeMerge("Duration", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("Duration"))
                {
                    // Duration is assigned on its own; nothing in this method derives it from
                    // StartDate and EndDate or checks it against them. An element carrying
                    // Duration 5 with dates four days apart is copied as given.
                    entity.Duration = XmlConvert.ToInt64(attributes["Duration"]);
                }
                else
                {
                    entity.Duration = 0;
                }
            }
            if (ExecuteAttributeMerge("RestrictionDate", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("RestrictionDate"))
                {
                    // RestrictionDate, unlike StartDate and EndDate, is reset to null when absent;
                    // assigning null here requires the property to be a nullable DateTime.
                    entity.RestrictionDate = XmlConvert.ToDateTime(attributes["RestrictionDate"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    entity.RestrictionDate = null;
                }
            }
            if (ExecuteAttributeMerge("Workload", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("Workload"))
                {
                    // Workload follows the Int64 rule: "40" gives 40, and an absent value resets
                    // to 0 even if FixedPlannedWorkload or WorkloadFromRequirements below carry
                    // values.
                    entity.Workload = XmlConvert.ToInt64(attributes["Workload"]);
                }
                else
                {
                    entity.Workload = 0;
                }
            }
            if (ExecuteAttributeMerge("Note", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("Note"))
                {
                    // Note is copied verbatim with no parsing. An absent Note clears the property
                    // to null rather than to an empty string, while Identifier below uses
                    // string.Empty.
                    entity.Note = attributes["Note"];
                }
                else
                {
                    entity.Note = null;
                }
            }
            // In a variant project where the stored Activity already has an Identifier, the ignore
            // list names this attribute, and ExecuteAttributeMerge decides whether the incoming
            // identifier may replace the stored one.
            if (ExecuteAttributeMerge("Identifier", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("Identifier"))
                {
                    entity.Identifier = attributes["Identifier"];
                }
                else
                {
                    entity.Identifier = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("FixedPlannedWorkload", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("FixedPlannedWorkload"))
                {
                    // FixedPlannedWorkload is set independently of Workload; each attribute resets
                    // to 0 on its own when absent.
                    entity.FixedPlannedWorkload = XmlConvert.ToInt64(attributes["FixedPlannedWorkload"]);
                }
                else
                {
                    entity.FixedPlannedWorkload = 0;
                }
            }
            if (ExecuteAttributeMerge("SchedulingKind", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("SchedulingKind"))
                {
                    // A missing SchedulingKind falls back to WithWorkload, the default also
                    // produced by GetAttributes and expected by CheckEqualityOnAttributes.
                    entity.SchedulingKind = context.XmlEnumConvert.ToEnum<ActivitySchedulingKind>(attributes["SchedulingKind"]);
                }
                else
                {
                    entity.SchedulingKind = ActivitySchedulingKind.WithWorkload;
                }
            }
            if (ExecuteAttributeMerge("WorkloadFromRequirements", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("WorkloadFromRequirements"))
                {
                    entity.WorkloadFromRequirements = XmlConvert.ToInt64(attributes["WorkloadFromRequirements"]);
                }
                else
                {
                    entity.WorkloadFromRequirements = 0;
                }
            }
            if (ExecuteAttributeMerge("EarnedValueCalculationKind", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("EarnedValueCalculationKind"))
                {
                    // EarnedValueCalculationKind and EarnedValueProgressCalculationKind use
                    // different enum types, EarnedValueActivityCalculationKind and
                    // EarnedValueCalculationMode, so each needs its own converter call and
                    // default.
                    entity.EarnedValueCalculationKind = context.XmlEnumConvert.ToEnum<EarnedValueActivityCalculationKind>(attributes["EarnedValueCalculationKind"]);
                }
                else
                {
                    entity.EarnedValueCalculationKind = EarnedValueActivityCalculationKind.NotConsidered;
                }
            }
            if (ExecuteAttributeMerge("EarnedValueProgressCalculationKind", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("EarnedValueProgressCalculationKind"))
                {
                    entity.EarnedValueProgressCalculationKind = context.XmlEnumConvert.ToEnum<EarnedValueCalculationMode>(attributes["EarnedValueProgressCalculationKind"]);
                }
                else
                {
                    entity.EarnedValueProgressCalculationKind = EarnedValueCalculationMode.PreviousValuePointwise;
                }
            }
            if (ExecuteAttributeMerge("RemoteActivityUuid", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("RemoteActivityUuid"))
                {
                    // A malformed GUID text throws FormatException. An absent attribute clears the
                    // property to null, so the property must be a nullable Guid.
                    entity.RemoteActivityUuid = XmlConvert.ToGuid(attributes["RemoteActivityUuid"]);
                }
                else
                {
                    entity.RemoteActivityUuid = null;
                }
            }
            if (ExecuteAttributeMerge("ActivityKind", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("ActivityKind"))
                {
                    // ActivityKind falls back to Work when absent, matching the default in
                    // GetAttributes.
                    entity.ActivityKind = context.XmlEnumConvert.ToEnum<ActivityKind>(attributes["ActivityKind"]);
                }
                else
                {
                    entity.ActivityKind = ActivityKind.Work;
                }
            }
            if (ExecuteAttributeMerge("CustomColor", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("CustomColor"))
                {
                    // CustomColor is a nullable 64-bit number. Present values are parsed as Int64,
                    // and absent ones clear it to null rather than to 0, unlike the count and cost
                    // fields.
                    entity.CustomColor = XmlConvert.ToInt64(attributes["CustomColor"]);
                }
                else
                {
                    entity.CustomColor = null;
                }
            }
            if (ExecuteAttributeMerge("IsCriticalPath", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("IsCriticalPath"))
                {
                    // IsCriticalPath is taken from the element like any other flag; this method
                    // does not compute it from the schedule, and an absent value resets it to
                    // false.
                    entity.IsCriticalPath = XmlConvert.ToBoolean(attributes["IsCriticalPath"]);
                }
                else
                {
                    entity.IsCriticalPath = false;
                }
            }
            if (ExecuteAttributeMerge("FreeBuffer", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("FreeBuffer"))
                {
                    // FreeBuffer accepts negative values such as "-3", which parses to -3, and
                    // resets to 0 when absent.
                    entity.FreeBuffer = XmlConvert.ToInt64(attributes["FreeBuffer"]);
                }
                else
                {
                    entity.FreeBuffer = 0;
                }
            }
            if (ExecuteAttributeMerge("InternalPersonalPlannedCumulatedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("InternalPersonalPlannedCumulatedCosts"))
                {
                    // The cumulated cost fields from here on follow the double pattern above, each
                    // defaulting to 0 when absent. They are assigned independently, and nothing in
                    // this method keeps cumulated and non-cumulated values consistent with each
                    // other.
                    entity.InternalPersonalPlannedCumulatedCosts = XmlConvert.ToDouble(attributes["InternalPersonalPlannedCumulatedCosts"]);
                }
                else
                {
                    entity.InternalPersonalPlannedCumulatedCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("ExternalPersonalPlannedCumulatedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("ExternalPersonalPlannedCumulatedCosts"))
                {
                    entity.ExternalPersonalPlannedCumulatedCosts = XmlConvert.ToDouble(attributes["ExternalPersonalPlannedCumulatedCosts"]);
                }
                else
                {
                    entity.ExternalPersonalPlannedCumulatedCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("ExternalPersonalActualCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("ExternalPersonalActualCosts"))
                {
                    entity.ExternalPersonalActualCosts = XmlConvert.ToDouble(attributes["ExternalPersonalActualCosts"]);
                }
                else
                {
                    entity.ExternalPersonalActualCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("ExternalPersonalPlannedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("ExternalPersonalPlannedCosts"))
                {
                    entity.ExternalPersonalPlannedCosts = XmlConvert.ToDouble(attributes["ExternalPersonalPlannedCosts"]);
                }
                else
                {
                    entity.ExternalPersonalPlannedCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("AdditionalPlannedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("AdditionalPlannedCosts"))
                {
                    entity.AdditionalPlannedCosts = XmlConvert.ToDouble(attributes["AdditionalPlannedCosts"]);
                }
                else
                {
                    entity.AdditionalPlannedCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("AdditionalPlannedCumulatedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("AdditionalPlannedCumulatedCosts"))
                {
                    entity.AdditionalPlannedCumulatedCosts = XmlConvert.ToDouble(attributes["AdditionalPlannedCumulatedCosts"]);
                }
                else
                {
                    entity.AdditionalPlannedCumulatedCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("AdditionalActualCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("AdditionalActualCosts"))
                {
                    entity.AdditionalActualCosts = XmlConvert.ToDouble(attributes["AdditionalActualCosts"]);
                }
                else
                {
                    entity.AdditionalActualCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("AdditionalActualCumulatedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("AdditionalActualCumulatedCosts"))
                {
                    entity.AdditionalActualCumulatedCosts = XmlConvert.ToDouble(attributes["AdditionalActualCumulatedCosts"]);
                }
                else
                {
                    entity.AdditionalActualCumulatedCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("InternalPersonalActualCumulatedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("InternalPersonalActualCumulatedCosts"))
                {
                    entity.InternalPersonalActualCumulatedCosts = XmlConvert.ToDouble(attributes["InternalPersonalActualCumulatedCosts"]);
                }
                else
                {
                    entity.InternalPersonalActualCumulatedCosts = 0;
                }
            }
            if (ExecuteAttributeMerge("ExternalPersonalActualCumulatedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("ExternalPersonalActualCumulatedCosts"))
                {
                    entity.ExternalPersonalActualCumulatedCosts = XmlConvert.ToDouble(attributes["ExternalPersonalActualCumulatedCosts"]);
                }
                else
                {
                    entity.ExternalPersonalActualCumulatedCosts = 0;
                }
            }
            // CumulatedBudget is the last attribute handled here. A new Activity attribute must
            // also be added to CheckEqualityOnAttributes, GetAttributes, TryGetValue and
            // GetAttributeNames, or the methods fall out of step.
            if (ExecuteAttributeMerge("CumulatedBudget", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("CumulatedBudget"))
                {
                    entity.CumulatedBudget = XmlConvert.ToDouble(attributes["CumulatedBudget"]);
                }
                else
                {
                    entity.CumulatedBudget = 0;
                }
            }
        }

        /// <summary>
        /// Activity handles no file-stream columns itself, so this and UpdateFileStream pass
        /// straight through to the base handler.
        /// </summary>
        public override void ReadFileStreamReference(Activity entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(Activity entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Binds the optional RemoteProject reference. Unlike Project, an unresolved RemoteProject
        /// does not hold the entity back; it is recorded as missing and the import continues. The
        /// removeReferences flag only matters when the key is absent: then an existing link is
        /// cleared, otherwise the link is left as it is.
        /// </summary>
        public override void UpdateReferences(Activity entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            if (references.ContainsKey("RemoteProject"))
            {
                var referencedOldId = references["RemoteProject"];
                // A key that is present with a null value leaves RemoteProject unchanged, even
                // when removeReferences is true, because the clearing branch only runs when the
                // key is missing.
                if (referencedOldId != null)
                {
                    var remoteProjectReference = context.RemoteProjectImportInstance.QueryNewEntityForOldId(referencedOldId, context);
                    if (remoteProjectReference != null)
                    {
                        entity.RemoteProject = remoteProjectReference;
                    }
                    else
                    {
                        // Registers the old id, the entity and the property name with the context
                        // as a missing reference; the current RemoteProject value is left
                        // untouched here.
                        context.AddMissingReferenceAttribute(referencedOldId, entity, oldId, "RemoteProject");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.RemoteProject = null;
            }
        }

        /// <summary>
        /// Routes one child element of an Activity to the right child collection during a merge.
        /// The base handler goes first, and its False and CollectionMergeRequired results come back
        /// unchanged, while any other base result still lets Activity try its own collections.
        /// Elements outside the configured entities namespace are Skipped, and a child without a
        /// type name aborts with ImportException. Only ActivityCosts, ActivityWorkingTimes and
        /// Budgets are merged; other local names are Skipped.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if(result == ChildMergeState.False || result == ChildMergeState.CollectionMergeRequired)
            {
                return result;
            }

            // The namespace is checked before the type name, so elements from other namespaces are
            // skipped without needing a type.
            if(xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.Skipped;

            // The type name is required even for local names the switch does not know, because the
            // throw comes before the switch. A child in the entities namespace without one fails
            // the element even if it would otherwise be Skipped.
            var entityTypeName = GetEntityTypeName(xmlReader);
            if(entityTypeName == null)
                throw new ImportException("Child entity must provide a type name.");

            // Stays null in NoMerge mode, so MergeOrCreateEntity receives no existing target. In
            // other modes MergeChildCollection may fill it, through the ref parameter, with the
            // existing child to merge into.
            EntityImportIdentifier targetEntityIdentifier = null;
            switch(xmlReader.LocalName)
            {
                case "ActivityCosts":
                    // The three cases differ only in the collection name. A new child collection
                    // needs a case here, a name in IsXmiChildElement, a reader called from
                    // ReadChildEntities and a call in RemoveChildren.
                    if(context.Configuration.ImportMode != ImportMode.NoMerge)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ActivityCosts", entityTypeName, xmiId,
                                             uuid, ouid, cuid, context, parentImportMode,
                                             ref targetEntityIdentifier);
                    }

                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ActivityCosts",
                                               targetEntityIdentifier, context, parentImportMode);

                case "ActivityWorkingTimes":
                    if(context.Configuration.ImportMode != ImportMode.NoMerge)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ActivityWorkingTimes", entityTypeName, xmiId,
                                             uuid, ouid, cuid, context, parentImportMode,
                                             ref targetEntityIdentifier);
                    }

                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ActivityWorkingTimes",
                                               targetEntityIdentifier, context, parentImportMode);

                case "Budgets":
                    if(context.Configuration.ImportMode != ImportMode.NoMerge)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "Budgets", entityTypeName, xmiId,
                                             uuid, ouid, cuid, context, parentImportMode,
                                             ref targetEntityIdentifier);
                    }

                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "Budgets",
                                               targetEntityIdentifier, context, parentImportMode);
            }

            // Reached for entities-namespace children whose local name is none of Activity's
            // collections.
            return ChildMergeState.Skipped;
        }

        /// <summary>
        /// SetParent and the identifier members that follow (SupportsUniqueIdentifiers, the Uuid,
        /// Ouid and Cuid accessors and SetIsStub) keep no Activity-specific state. Each call passes
        /// straight to the base handler, so these values are stored wherever that handler stores
        /// them.
        /// </summary>
        public override void SetParent(Activity entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(Activity entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(Activity entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(Activity entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(Activity entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(Activity entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(Activity entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(Activity entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Tells the reader which child element names are collections. The base handler's names are
        /// accepted first. The three names here must match the cases in MergeChildElement and the
        /// collections read in ReadChildEntities and cleared in RemoveChildren, or a child would be
        /// recognised in one step and ignored in another.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if(context.IElementImportInstance.IsXmiChildElement(localName, context))
                return true;
            var result = false;
            switch(localName)
            {
                case "ActivityCosts":
                    result = true;
                    break;

                case "ActivityWorkingTimes":
                    result = true;
                    break;

                case "Budgets":
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Reports whether the target Activity changed since the given replication point. It loads,
        /// through the session, the revision recorded for that point and compares version numbers.
        /// A revision at version 3 against a current version of 5 gives true; equal versions give
        /// false. With no revision for the point the result is false, so the entity counts as
        /// unmodified.
        /// </summary>
        public override bool CheckForModificationsOnTarget(Activity entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if(revision != null)
            {
                if (revision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether the incoming attributes would leave the entity unchanged, using the same
        /// parsing, defaults and ignore list as UpdateAttributes. It returns false at the first
        /// difference, and asks the base handler only after every Activity attribute matched. An
        /// unparsable value throws here just as it does during an update.
        /// </summary>
        public override bool CheckEqualityOnAttributes(Activity entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            // When ExecuteAttributeMerge excludes an attribute, it is neither compared here nor
            // written by UpdateAttributes, so a difference in it never makes the entity unequal.
            if(ExecuteAttributeMerge("PercentageDone", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("PercentageDone"))
                {
                    // A missing attribute is compared with the default UpdateAttributes would
                    // write: a stored PercentageDone of 0 equals an element without the attribute,
                    // while a stored 40 does not.
                    if(entity.PercentageDone != XmlConvert.ToInt64(attributes["PercentageDone"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.PercentageDone != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("Restriction", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("Restriction"))
                {
                    // Enum text that XmlEnumConvert cannot map fails here as it would during an
                    // update; a missing Restriction equals only a stored Earliest.
                    if(entity.Restriction != context.XmlEnumConvert.ToEnum<ActivityRestrictionKind>(attributes["Restriction"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.Restriction != ActivityRestrictionKind.Earliest)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("WorkloadUnit", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("WorkloadUnit"))
                {
                    if(entity.WorkloadUnit != context.XmlEnumConvert.ToEnum<WorkloadUnit>(attributes["WorkloadUnit"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.WorkloadUnit != WorkloadUnit.Hours)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("IsStarted", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("IsStarted"))
                {
                    // Parsed values are compared, not the raw text, so "1" and "true" both equal a
                    // stored true.
                    if(entity.IsStarted != XmlConvert.ToBoolean(attributes["IsStarted"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.IsStarted != false)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("IsFinished", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("IsFinished"))
                {
                    if(entity.IsFinished != XmlConvert.ToBoolean(attributes["IsFinished"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.IsFinished != false)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("InternalPersonalPlannedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("InternalPersonalPlannedCosts"))
                {
                    // Doubles are compared with exact equality after parsing, so a stored 0.1 +
                    // 0.2 (0.30000000000000004) differs from an incoming "0.3".
                    if(entity.InternalPersonalPlannedCosts != XmlConvert.ToDouble(attributes["InternalPersonalPlannedCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.InternalPersonalPlannedCosts != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("IgnoreChildren", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("IgnoreChildren"))
                {
                    if(entity.IgnoreChildren != XmlConvert.ToBoolean(attributes["IgnoreChildren"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.IgnoreChildren != false)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("RestrictionNotPossible", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("RestrictionNotPossible"))
                {
                    if(entity.RestrictionNotPossible != XmlConvert.ToBoolean(attributes["RestrictionNotPossible"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.RestrictionNotPossible != false)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("InternalPersonalActualCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("InternalPersonalActualCosts"))
                {
                    if(entity.InternalPersonalActualCosts != XmlConvert.ToDouble(attributes["InternalPersonalActualCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.InternalPersonalActualCosts != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ActualWorkTime", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("ActualWorkTime"))
                {
                    // Because both sides are compared after parsing, a stored 480 equals "480",
                    // "+480" and " 480 ".
                    if(entity.ActualWorkTime != XmlConvert.ToInt64(attributes["ActualWorkTime"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.ActualWorkTime != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("RemainingWorkTime", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("RemainingWorkTime"))
                {
                    if(entity.RemainingWorkTime != XmlConvert.ToInt64(attributes["RemainingWorkTime"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.RemainingWorkTime != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("Position", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("Position"))
                {
                    // Position takes part in equality, so an activity that only moved in its list
                    // counts as changed.
                    if(entity.Position != XmlConvert.ToInt64(attributes["Position"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.Position != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("CalculationMode", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("CalculationMode"))
                {
                    if(entity.CalculationMode != context.XmlEnumConvert.ToEnum<ActivityCalculationMode>(attributes["CalculationMode"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.CalculationMode != ActivityCalculationMode.Manually)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("IsPublic", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("IsPublic"))
                {
                    if(entity.IsPublic != XmlConvert.ToBoolean(attributes["IsPublic"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.IsPublic != false)
                    {
                        return false;
                    }
                }
            }

            // With StartDate absent there is nothing to compare, matching UpdateAttributes, which
            // keeps the stored start date; the same holds for EndDate.
            if(ExecuteAttributeMerge("StartDate", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("StartDate"))
                {
                    // DateTime equality compares ticks and ignores Kind, so the stored value
                    // matches only when its ticks equal those of the UTC-converted incoming value.
                    if(entity.StartDate != XmlConvert.ToDateTime(attributes["StartDate"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("EndDate", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("EndDate"))
                {
                    if(entity.EndDate != XmlConvert.ToDateTime(attributes["EndDate"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("DurationUnit", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("DurationUnit"))
                {
                    if(entity.DurationUnit != context.XmlEnumConvert.ToEnum<TimeUnit>(attributes["DurationUnit"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.DurationUnit != TimeUnit.Days)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("Duration", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("Duration"))
                {
                    if(entity.Duration != XmlConvert.ToInt64(attributes["Duration"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.Duration != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("RestrictionDate", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("RestrictionDate"))
                {
                    // The stored RestrictionDate is nullable: a stored null is unequal to any
                    // present date, and a missing attribute requires the stored value to be null.
                    if(entity.RestrictionDate != XmlConvert.ToDateTime(attributes["RestrictionDate"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.RestrictionDate != null)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("Workload", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("Workload"))
                {
                    if(entity.Workload != XmlConvert.ToInt64(attributes["Workload"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.Workload != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("Note", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("Note"))
                {
                    // String comparison is ordinal and case-sensitive, so "Draft" and "draft"
                    // differ. A missing Note matches only null, not an empty string.
                    if(entity.Note != attributes["Note"])
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.Note != null)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("Identifier", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("Identifier"))
                {
                    if(entity.Identifier != attributes["Identifier"])
                    {
                        return false;
                    }
                }
                else
                {
                    // A stored Identifier of null is unequal to a missing attribute, because the
                    // default here is string.Empty, not null.
                    if(entity.Identifier != string.Empty)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("FixedPlannedWorkload", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("FixedPlannedWorkload"))
                {
                    if(entity.FixedPlannedWorkload != XmlConvert.ToInt64(attributes["FixedPlannedWorkload"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.FixedPlannedWorkload != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("SchedulingKind", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("SchedulingKind"))
                {
                    // The missing-attribute default WithWorkload mirrors UpdateAttributes;
                    // changing it in one method without the other would make a freshly updated
                    // entity compare as unequal.
                    if(entity.SchedulingKind != context.XmlEnumConvert.ToEnum<ActivitySchedulingKind>(attributes["SchedulingKind"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.SchedulingKind != ActivitySchedulingKind.WithWorkload)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("WorkloadFromRequirements", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("WorkloadFromRequirements"))
                {
                    if(entity.WorkloadFromRequirements != XmlConvert.ToInt64(attributes["WorkloadFromRequirements"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.WorkloadFromRequirements != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("EarnedValueCalculationKind", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("EarnedValueCalculationKind"))
                {
                    if(entity.EarnedValueCalculationKind != context.XmlEnumConvert.ToEnum<EarnedValueActivityCalculationKind>(attributes["EarnedValueCalculationKind"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.EarnedValueCalculationKind != EarnedValueActivityCalculationKind.NotConsidered)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("EarnedValueProgressCalculationKind", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("EarnedValueProgressCalculationKind"))
                {
                    if(entity.EarnedValueProgressCalculationKind != context.XmlEnumConvert.ToEnum<EarnedValueCalculationMode>(attributes["EarnedValueProgressCalculationKind"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.EarnedValueProgressCalculationKind != EarnedValueCalculationMode.PreviousValuePointwise)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("RemoteActivityUuid", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("RemoteActivityUuid"))
                {
                    // With the nullable Guid comparison, a stored null is unequal to any present
                    // GUID, and a malformed incoming GUID throws FormatException.
                    if(entity.RemoteActivityUuid != XmlConvert.ToGuid(attributes["RemoteActivityUuid"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.RemoteActivityUuid != null)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ActivityKind", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("ActivityKind"))
                {
                    if(entity.ActivityKind != context.XmlEnumConvert.ToEnum<ActivityKind>(attributes["ActivityKind"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.ActivityKind != ActivityKind.Work)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("CustomColor", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("CustomColor"))
                {
                    // CustomColor's missing-attribute case expects null, not 0, so a stored color
                    // of 0 is unequal to an element without the attribute.
                    if(entity.CustomColor != XmlConvert.ToInt64(attributes["CustomColor"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.CustomColor != null)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("IsCriticalPath", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("IsCriticalPath"))
                {
                    if(entity.IsCriticalPath != XmlConvert.ToBoolean(attributes["IsCriticalPath"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.IsCriticalPath != false)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("FreeBuffer", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("FreeBuffer"))
                {
                    // FreeBuffer compares as Int64, so "-3" equals a stored -3 and an absent
                    // attribute requires a stored 0.
                    if(entity.FreeBuffer != XmlConvert.ToInt64(attributes["FreeBuffer"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.FreeBuffer != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("InternalPersonalPlannedCumulatedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("InternalPersonalPlannedCumulatedCosts"))
                {
                    if(entity.InternalPersonalPlannedCumulatedCosts != XmlConvert.ToDouble(attributes["InternalPersonalPlannedCumulatedCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.InternalPersonalPlannedCumulatedCosts != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ExternalPersonalPlannedCumulatedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("ExternalPersonalPlannedCumulatedCosts"))
                {
                    if(entity.ExternalPersonalPlannedCumulatedCosts != XmlConvert.ToDouble(attributes["ExternalPersonalPlannedCumulatedCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.ExternalPersonalPlannedCumulatedCosts != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ExternalPersonalActualCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("ExternalPersonalActualCosts"))
                {
                    if(entity.ExternalPersonalActualCosts != XmlConvert.ToDouble(attributes["ExternalPersonalActualCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.ExternalPersonalActualCosts != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ExternalPersonalPlannedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("ExternalPersonalPlannedCosts"))
                {
                    if(entity.ExternalPersonalPlannedCosts != XmlConvert.ToDouble(attributes["ExternalPersonalPlannedCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.ExternalPersonalPlannedCosts != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("AdditionalPlannedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("AdditionalPlannedCosts"))
                {
                    if(entity.AdditionalPlannedCosts != XmlConvert.ToDouble(attributes["AdditionalPlannedCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.AdditionalPlannedCosts != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("AdditionalPlannedCumulatedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("AdditionalPlannedCumulatedCosts"))
                {
                    if(entity.AdditionalPlannedCumulatedCosts != XmlConvert.ToDouble(attributes["AdditionalPlannedCumulatedCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.AdditionalPlannedCumulatedCosts != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("AdditionalActualCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("AdditionalActualCosts"))
                {
                    if(entity.AdditionalActualCosts != XmlConvert.ToDouble(attributes["AdditionalActualCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.AdditionalActualCosts != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("AdditionalActualCumulatedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("AdditionalActualCumulatedCosts"))
                {
                    if(entity.AdditionalActualCumulatedCosts != XmlConvert.ToDouble(attributes["AdditionalActualCumulatedCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.AdditionalActualCumulatedCosts != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("InternalPersonalActualCumulatedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("InternalPersonalActualCumulatedCosts"))
                {
                    if(entity.InternalPersonalActualCumulatedCosts != XmlConvert.ToDouble(attributes["InternalPersonalActualCumulatedCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.InternalPersonalActualCumulatedCosts != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ExternalPersonalActualCumulatedCosts", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("ExternalPersonalActualCumulatedCosts"))
                {
                    if(entity.ExternalPersonalActualCumulatedCosts != XmlConvert.ToDouble(attributes["ExternalPersonalActualCumulatedCosts"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.ExternalPersonalActualCumulatedCosts != 0)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("CumulatedBudget", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("CumulatedBudget"))
                {
                    if(entity.CumulatedBudget != XmlConvert.ToDouble(attributes["CumulatedBudget"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.CumulatedBudget != 0)
                    {
                        return false;
                    }
                }
            }

            // The base element's attributes are compared last and only once every Activity
            // attribute has matched; UpdateAttributes applies the base ones first.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the entity's Project and RemoteProject links with the references read from the
        /// element. Each link is NotEqual when exactly one side has a link or the two point at
        /// different ids. It is Indeterminate when the referenced old id has no mapped target
        /// entity yet, so equality cannot be decided. The base handler's references are checked
        /// only after both links are Equal, and a non-Equal base result is passed through.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(Activity entity, Dictionary<string, string> references, ImportContext context)
        {
            if(references.ContainsKey("Project"))
            {
                // A present key with a stored null link is NotEqual even when the key's value is
                // null, because this check comes before the null check on referencedOldId.
                if(entity.Project == null)
                {
                    return ComparisionState.NotEqual;
                }
                var referencedOldId = references["Project"];
                // A null value with a stored link passes this block as equal, since nothing
                // further is compared for it.
                if(referencedOldId != null)
                {
                    var projectReferenceToCompare = context.ProjectImportInstance.QueryNewEntityForOldId(referencedOldId, context);
                    // Indeterminate rather than NotEqual: with no target entity mapped for the old
                    // id, there is nothing to compare the stored link against.
                    if(projectReferenceToCompare == null)
                    {
                        return ComparisionState.Indeterminate;
                    }
                    // Links are compared by Id, not by object identity, so two loaded instances of
                    // the same project count as equal.
                    if(entity.Project.Id != projectReferenceToCompare.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if(entity.Project != null)
                {
                    return ComparisionState.NotEqual;
                }
            }

            // RemoteProject follows the same rules as Project, using the remote project handler
            // for the lookup.
            if(references.ContainsKey("RemoteProject"))
            {
                if(entity.RemoteProject == null)
                {
                    return ComparisionState.NotEqual;
                }
                var referencedOldId = references["RemoteProject"];
                if(referencedOldId != null)
                {
                    var remoteProjectReferenceToCompare = context.RemoteProjectImportInstance.QueryNewEntityForOldId(referencedOldId, context);
                    if(remoteProjectReferenceToCompare == null)
                    {
                        return ComparisionState.Indeterminate;
                    }
                    if(entity.RemoteProject.Id != remoteProjectReferenceToCompare.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if(entity.RemoteProject != null)
                {
                    return ComparisionState.NotEqual;
                }
            }

            var result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if(result != ComparisionState.Equal)
            {
                return result;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Activity adds no file-stream checks; this method and CheckEqualityOnFileStreams return
        /// the base handler's result unchanged.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(Activity entity, XmlReader reader, ImportContext context)
        {
            var result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if(result != ComparisionState.Equal)
            {
                return result;
            }

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(Activity entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if(!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the normalised attribute dictionary for an element: the base handler's entries
        /// first, then each Activity attribute, either copied from xmlAttributes or filled with its
        /// default as XML text. StartDate, EndDate, RestrictionDate, Note, RemoteActivityUuid and
        /// CustomColor get no default and stay absent when missing. UpdateAttributes then keeps the
        /// stored StartDate and EndDate and clears the other four to null.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var result = new Dictionary<string, string>();

            // Dictionary.Add throws ArgumentException on a duplicate key, so no name returned by
            // the base handler may also be one of Activity's attribute names.
            foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(attribute.Key, attribute.Value);
            }

            if(xmlAttributes.ContainsKey("PercentageDone"))
            {
                result.Add("PercentageDone", xmlAttributes["PercentageDone"]);
            }
            else
            {
                // Numeric defaults are written as text, XmlConvert.ToString(0) giving "0", so the
                // later parse in UpdateAttributes turns them back into 0.
                result.Add("PercentageDone", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("Restriction"))
            {
                result.Add("Restriction", xmlAttributes["Restriction"]);
            }
            else
            {
                // Enum defaults are rendered by context.XmlEnumConvert, the converter
                // UpdateAttributes uses to read them, so the default text parses back to Earliest.
                result.Add("Restriction", context.XmlEnumConvert.ToString(ActivityRestrictionKind.Earliest));
            }

            if(xmlAttributes.ContainsKey("WorkloadUnit"))
            {
                result.Add("WorkloadUnit", xmlAttributes["WorkloadUnit"]);
            }
            else
            {
                result.Add("WorkloadUnit", context.XmlEnumConvert.ToString(WorkloadUnit.Hours));
            }

            if(xmlAttributes.ContainsKey("IsStarted"))
            {
                result.Add("IsStarted", xmlAttributes["IsStarted"]);
            }
            else
            {
                // XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean accepts
                // when the value is read back.
                result.Add("IsStarted", XmlConvert.ToString(false));
            }

            if(xmlAttributes.ContainsKey("IsFinished"))
            {
                result.Add("IsFinished", xmlAttributes["IsFinished"]);
            }
            else
            {
                result.Add("IsFinished", XmlConvert.ToString(false));
            }

            if(xmlAttributes.ContainsKey("InternalPersonalPlannedCosts"))
            {
                result.Add("InternalPersonalPlannedCosts", xmlAttributes["InternalPersonalPlannedCosts"]);
            }
            else
            {
                result.Add("InternalPersonalPlannedCosts", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("IgnoreChildren"))
            {
                result.Add("IgnoreChildren", xmlAttributes["IgnoreChildren"]);
            }
            else
            {
                result.Add("IgnoreChildren", XmlConvert.ToString(false));
            }

            if(xmlAttributes.ContainsKey("RestrictionNotPossible"))
            {
                result.Add("RestrictionNotPossible", xmlAttributes["RestrictionNotPossible"]);
            }
            else
            {
                result.Add("RestrictionNotPossible", XmlConvert.ToString(false));
            }

            if(xmlAttributes.ContainsKey("InternalPersonalActualCosts"))
            {
                result.Add("InternalPersonalActualCosts", xmlAttributes["InternalPersonalActualCosts"]);
            }
            else
            {
                result.Add("InternalPersonalActualCosts", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("ActualWorkTime"))
            {
                result.Add("ActualWorkTime", xmlAttributes["ActualWorkTime"]);
            }
            else
            {
                result.Add("ActualWorkTime", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("RemainingWorkTime"))
            {
                result.Add("RemainingWorkTime", xmlAttributes["RemainingWorkTime"]);
            }
            else
            {
                result.Add("RemainingWorkTime", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("Position"))
            {
                result.Add("Position", xmlAttributes["Position"]);
            }
            else
            {
                result.Add("Position", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("CalculationMode"))
            {
                result.Add("CalculationMode", xmlAttributes["CalculationMode"]);
            }
            else
            {
                result.Add("CalculationMode", context.XmlEnumConvert.ToString(ActivityCalculationMode.Manually));
            }

            if(xmlAttributes.ContainsKey("IsPublic"))
            {
                result.Add("IsPublic", xmlAttributes["IsPublic"]);
            }
            else
            {
                result.Add("IsPublic", XmlConvert.ToString(false));
            }

            // No default for StartDate: an element without it yields a dictionary without the key,
            // which is what lets UpdateAttributes keep the stored date.
            if(xmlAttributes.ContainsKey("StartDate"))
            {
                result.Add("StartDate", xmlAttributes["StartDate"]);
            }

            if(xmlAttributes.ContainsKey("EndDate"))
            {
                result.Add("EndDate", xmlAttributes["EndDate"]);
            }

            if(xmlAttributes.ContainsKey("DurationUnit"))
            {
                result.Add("DurationUnit", xmlAttributes["DurationUnit"]);
            }
            else
            {
                result.Add("DurationUnit", context.XmlEnumConvert.ToString(TimeUnit.Days));
            }

            if(xmlAttributes.ContainsKey("Duration"))
            {
                result.Add("Duration", xmlAttributes["Duration"]);
            }
            else
            {
                result.Add("Duration", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("RestrictionDate"))
            {
                result.Add("RestrictionDate", xmlAttributes["RestrictionDate"]);
            }

            if(xmlAttributes.ContainsKey("Workload"))
            {
                result.Add("Workload", xmlAttributes["Workload"]);
            }
            else
            {
                result.Add("Workload", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("Note"))
            {
                result.Add("Note", xmlAttributes["Note"]);
            }

            if(xmlAttributes.ContainsKey("Identifier"))
            {
                result.Add("Identifier", xmlAttributes["Identifier"]);
            }
            else
            {
                // Identifier defaults to the empty string, the same value UpdateAttributes writes
                // and CheckEqualityOnAttributes expects for a missing Identifier.
                result.Add("Identifier", string.Empty);
            }

            if(xmlAttributes.ContainsKey("FixedPlannedWorkload"))
            {
                result.Add("FixedPlannedWorkload", xmlAttributes["FixedPlannedWorkload"]);
            }
            else
            {
                result.Add("FixedPlannedWorkload", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("SchedulingKind"))
            {
                result.Add("SchedulingKind", xmlAttributes["SchedulingKind"]);
            }
            else
            {
                result.Add("SchedulingKind", context.XmlEnumConvert.ToString(ActivitySchedulingKind.WithWorkload));
            }

            if(xmlAttributes.ContainsKey("WorkloadFromRequirements"))
            {
                result.Add("WorkloadFromRequirements", xmlAttributes["WorkloadFromRequirements"]);
            }
            else
            {
                result.Add("WorkloadFromRequirements", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("EarnedValueCalculationKind"))
            {
                result.Add("EarnedValueCalculationKind", xmlAttributes["EarnedValueCalculationKind"]);
            }
            else
            {
                result.Add("EarnedValueCalculationKind", context.XmlEnumConvert.ToString(EarnedValueActivityCalculationKind.NotConsidered));
            }

            if(xmlAttributes.ContainsKey("EarnedValueProgressCalculationKind"))
            {
                result.Add("EarnedValueProgressCalculationKind", xmlAttributes["EarnedValueProgressCalculationKind"]);
            }
            else
            {
                result.Add("EarnedValueProgressCalculationKind", context.XmlEnumConvert.ToString(EarnedValueCalculationMode.PreviousValuePointwise));
            }

            if(xmlAttributes.ContainsKey("RemoteActivityUuid"))
            {
                result.Add("RemoteActivityUuid", xmlAttributes["RemoteActivityUuid"]);
            }

            if(xmlAttributes.ContainsKey("ActivityKind"))
            {
                result.Add("ActivityKind", xmlAttributes["ActivityKind"]);
            }
            else
            {
                result.Add("ActivityKind", context.XmlEnumConvert.ToString(ActivityKind.Work));
            }

            if(xmlAttributes.ContainsKey("CustomColor"))
            {
                result.Add("CustomColor", xmlAttributes["CustomColor"]);
            }

            if(xmlAttributes.ContainsKey("IsCriticalPath"))
            {
                result.Add("IsCriticalPath", xmlAttributes["IsCriticalPath"]);
            }
            else
            {
                result.Add("IsCriticalPath", XmlConvert.ToString(false));
            }

            if(xmlAttributes.ContainsKey("FreeBuffer"))
            {
                result.Add("FreeBuffer", xmlAttributes["FreeBuffer"]);
            }
            else
            {
                result.Add("FreeBuffer", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("InternalPersonalPlannedCumulatedCosts"))
            {
                result.Add("InternalPersonalPlannedCumulatedCosts", xmlAttributes["InternalPersonalPlannedCumulatedCosts"]);
            }
            else
            {
                result.Add("InternalPersonalPlannedCumulatedCosts", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("ExternalPersonalPlannedCumulatedCosts"))
            {
                result.Add("ExternalPersonalPlannedCumulatedCosts", xmlAttributes["ExternalPersonalPlannedCumulatedCosts"]);
            }
            else
            {
                result.Add("ExternalPersonalPlannedCumulatedCosts", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("ExternalPersonalActualCosts"))
            {
                result.Add("ExternalPersonalActualCosts", xmlAttributes["ExternalPersonalActualCosts"]);
            }
            else
            {
                result.Add("ExternalPersonalActualCosts", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("ExternalPersonalPlannedCosts"))
            {
                result.Add("ExternalPersonalPlannedCosts", xmlAttributes["ExternalPersonalPlannedCosts"]);
            }
            else
            {
                result.Add("ExternalPersonalPlannedCosts", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("AdditionalPlannedCosts"))
            {
                result.Add("AdditionalPlannedCosts", xmlAttributes["AdditionalPlannedCosts"]);
            }
            else
            {
                result.Add("AdditionalPlannedCosts", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("AdditionalPlannedCumulatedCosts"))
            {
                result.Add("AdditionalPlannedCumulatedCosts", xmlAttributes["AdditionalPlannedCumulatedCosts"]);
            }
            else
            {
                result.Add("AdditionalPlannedCumulatedCosts", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("AdditionalActualCosts"))
            {
                result.Add("AdditionalActualCosts", xmlAttributes["AdditionalActualCosts"]);
            }
            else
            {
                result.Add("AdditionalActualCosts", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("AdditionalActualCumulatedCosts"))
            {
                result.Add("AdditionalActualCumulatedCosts", xmlAttributes["AdditionalActualCumulatedCosts"]);
            }
            else
            {
                result.Add("AdditionalActualCumulatedCosts", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("InternalPersonalActualCumulatedCosts"))
            {
                result.Add("InternalPersonalActualCumulatedCosts", xmlAttributes["InternalPersonalActualCumulatedCosts"]);
            }
            else
            {
                result.Add("InternalPersonalActualCumulatedCosts", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("ExternalPersonalActualCumulatedCosts"))
            {
                result.Add("ExternalPersonalActualCumulatedCosts", xmlAttributes["ExternalPersonalActualCumulatedCosts"]);
            }
            else
            {
                result.Add("ExternalPersonalActualCumulatedCosts", XmlConvert.ToString(0));
            }

            if(xmlAttributes.ContainsKey("CumulatedBudget"))
            {
                result.Add("CumulatedBudget", xmlAttributes["CumulatedBudget"]);
            }
            else
            {
                result.Add("CumulatedBudget", XmlConvert.ToString(0));
            }

            return result;
        }

        /// <summary>
        /// Collects reference ids: base references first, then Project and RemoteProject only when
        /// present. They get no defaults because an absent key has its own meaning:
        /// UpdateRequiredReferences clears Project, and UpdateReferences clears RemoteProject when
        /// removeReferences is set.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var result = new Dictionary<string, string>();

            foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(reference.Key, reference.Value);
            }

            if(xmlReferences.ContainsKey("Project"))
            {
                result.Add("Project", xmlReferences["Project"]);
            }

            if(xmlReferences.ContainsKey("RemoteProject"))
            {
                result.Add("RemoteProject", xmlReferences["RemoteProject"]);
            }

            return result;
        }

        /// <summary>
        /// Registers every existing child of a stored Activity with the import information: the
        /// base handler's children first, then the three Activity collections. Each reader loads
        /// the Activity again by id through EntityManager and uses the result directly, so an
        /// Activity with entityIdentifier.Id must already exist in the target.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);

            ReadActivityCostsChild(entityIdentifier, context);
            ReadActivityWorkingTimesChild(entityIdentifier, context);
            ReadBudgetsChild(entityIdentifier, context);
        }

        /// <summary>
        /// Removes children from Activity's three collections against the replication point, then
        /// lets the base handler remove its own; this is the reverse of the order in
        /// ReadChildEntities.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            RemoveChildrenFromCollection("ActivityCosts", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("ActivityWorkingTimes", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("Budgets", entityIdentifier, context, replicationPoint);

            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Parses one named attribute value into its typed form for callers that have only a name
        /// and a string. Each Activity attribute uses the same converter as UpdateAttributes, for
        /// example Duration "5" becomes the Int64 5 and IsPublic "1" becomes true. Names not listed
        /// fall through to the base handler, whose answer is returned. Bad text throws from the
        /// converter rather than producing false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if(attributeName == "PercentageDone")
            {
                // Values are boxed into object as long, not int, so callers must unbox with the
                // matching type: (int)value on a boxed long throws InvalidCastException.
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if(attributeName == "Restriction")
            {
                value = context.XmlEnumConvert.ToEnum<ActivityRestrictionKind>(attributeValue);
                return true;
            }

            if(attributeName == "WorkloadUnit")
            {
                value = context.XmlEnumConvert.ToEnum<WorkloadUnit>(attributeValue);
                return true;
            }

            if(attributeName == "IsStarted")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if(attributeName == "IsFinished")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if(attributeName == "InternalPersonalPlannedCosts")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "IgnoreChildren")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if(attributeName == "RestrictionNotPossible")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if(attributeName == "InternalPersonalActualCosts")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "ActualWorkTime")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if(attributeName == "RemainingWorkTime")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if(attributeName == "Position")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if(attributeName == "CalculationMode")
            {
                value = context.XmlEnumConvert.ToEnum<ActivityCalculationMode>(attributeValue);
                return true;
            }

            if(attributeName == "IsPublic")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if(attributeName == "StartDate")
            {
                // Dates come back UTC-converted as in UpdateAttributes, as a plain DateTime even
                // for RestrictionDate.
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }

            if(attributeName == "EndDate")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }

            if(attributeName == "DurationUnit")
            {
                value = context.XmlEnumConvert.ToEnum<TimeUnit>(attributeValue);
                return true;
            }

            if(attributeName == "Duration")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if(attributeName == "RestrictionDate")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }

            if(attributeName == "Workload")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if(attributeName == "Note")
            {
                // Strings are passed through unchanged; a null attributeValue yields null and
                // still returns true.
                value = attributeValue;
                return true;
            }

            if(attributeName == "Identifier")
            {
                value = attributeValue;
                return true;
            }

            if(attributeName == "FixedPlannedWorkload")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if(attributeName == "SchedulingKind")
            {
                value = context.XmlEnumConvert.ToEnum<ActivitySchedulingKind>(attributeValue);
                return true;
            }

            if(attributeName == "WorkloadFromRequirements")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if(attributeName == "EarnedValueCalculationKind")
            {
                value = context.XmlEnumConvert.ToEnum<EarnedValueActivityCalculationKind>(attributeValue);
                return true;
            }

            if(attributeName == "EarnedValueProgressCalculationKind")
            {
                value = context.XmlEnumConvert.ToEnum<EarnedValueCalculationMode>(attributeValue);
                return true;
            }

            if(attributeName == "RemoteActivityUuid")
            {
                // RemoteActivityUuid yields a Guid, not a nullable Guid, so an empty string throws
                // FormatException rather than mapping to null.
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }

            if(attributeName == "ActivityKind")
            {
                value = context.XmlEnumConvert.ToEnum<ActivityKind>(attributeValue);
                return true;
            }

            if(attributeName == "CustomColor")
            {
                // CustomColor is boxed as a plain long here, although the entity property accepts
                // null.
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if(attributeName == "IsCriticalPath")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if(attributeName == "FreeBuffer")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if(attributeName == "InternalPersonalPlannedCumulatedCosts")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "ExternalPersonalPlannedCumulatedCosts")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "ExternalPersonalActualCosts")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "ExternalPersonalPlannedCosts")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "AdditionalPlannedCosts")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "AdditionalPlannedCumulatedCosts")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "AdditionalActualCosts")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "AdditionalActualCumulatedCosts")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "InternalPersonalActualCumulatedCosts")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "ExternalPersonalActualCumulatedCosts")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "CumulatedBudget")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            // The base handler sets value through its own out parameter, replacing the null
            // assigned at the start.
            if(context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the revision-point id of the Activity's last revision, read through the session;
        /// an Activity without any revision falls back to the base implementation's id.
        /// </summary>
        public override long GetLastRevisionId(Activity entity, ImportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            return revision != null ? revision.ActivityRevisionPointId : base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Prepares an import by registering Activities deleted in the target project as deleted
        /// entities. For each deleted revision it records the Activity type, the activity id and
        /// the revision point id, with uuid, ouid and cuid passed as empty strings.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            // Only in merging modes where the outer side wins conflicts; in NoMerge mode or with
            // any other conflict resolution mode nothing is registered.
            if(context.Configuration.ImportMode != ImportMode.NoMerge && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.OuterWins)
            {
                var deletedEntities = ActivityRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var revision in deletedEntities)
                {
                    var entityImportIdentifier = new EntityRevisionImportIdentifier(typeof(Activity), revision.ActivityId, string.Empty, string.Empty, string.Empty, revision.ActivityRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityImportIdentifier);
                }
            }
        }

        /// <summary>
        /// Base reference names come first and Activity's after. The iterator is lazy, so the base
        /// handler is only asked when the sequence is enumerated.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var referenceName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return referenceName;
            }
            yield return "Project";
            yield return "RemoteProject";
        }

        /// <summary>
        /// Activity's attribute names come before the base handler's, the reverse of
        /// GetReferenceNames. This list must stay in step with the attributes handled in
        /// GetAttributes, UpdateAttributes, CheckEqualityOnAttributes and TryGetValue.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "PercentageDone";
            yield return "Restriction";
            yield return "WorkloadUnit";
            yield return "IsStarted";
            yield return "IsFinished";
            yield return "InternalPersonalPlannedCosts";
            yield return "IgnoreChildren";
            yield return "RestrictionNotPossible";
            yield return "InternalPersonalActualCosts";
            yield return "ActualWorkTime";
            yield return "RemainingWorkTime";
            yield return "Position";
            yield return "CalculationMode";
            yield return "IsPublic";
            yield return "StartDate";
            yield return "EndDate";
            yield return "DurationUnit";
            yield return "Duration";
            yield return "RestrictionDate";
            yield return "Workload";
            yield return "Note";
            yield return "Identifier";
            yield return "FixedPlannedWorkload";
            yield return "SchedulingKind";
            yield return "WorkloadFromRequirements";
            yield return "EarnedValueCalculationKind";
            yield return "EarnedValueProgressCalculationKind";
            yield return "RemoteActivityUuid";
            yield return "ActivityKind";
            yield return "CustomColor";
            yield return "IsCriticalPath";
            yield return "FreeBuffer";
            yield return "InternalPersonalPlannedCumulatedCosts";
            yield return "ExternalPersonalPlannedCumulatedCosts";
            yield return "ExternalPersonalActualCosts";
            yield return "ExternalPersonalPlannedCosts";
            yield return "AdditionalPlannedCosts";
            yield return "AdditionalPlannedCumulatedCosts";
            yield return "AdditionalActualCosts";
            yield return "AdditionalActualCumulatedCosts";
            yield return "InternalPersonalActualCumulatedCosts";
            yield return "ExternalPersonalActualCumulatedCosts";
            yield return "CumulatedBudget";

            foreach (var attributeName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return attributeName;
            }
        }

        /// <summary>
        /// Activity declares no single-child collections of its own, so only the base handler's
        /// names are yielded.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var collectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return collectionName;
            }
        }

        /// <summary>
        /// Clears the required Project link after the base handler clears its own required
        /// references; RemoteProject is left untouched.
        /// </summary>
        public override void ResetRequiredReferences(Activity entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);

            entity.Project = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Loads the parent Activity and registers each ActivityCost under the ActivityCosts
        /// collection. Each entry is identified by its runtime type, its entity id, and the uuid,
        /// ouid, cuid and deviance identifier supplied by the ActivityCost handler.
        /// </summary>
        private void ReadActivityCostsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var parent = EntityManager.Load<Activity>(entityIdentifier.Id, context);
            // The predicate accepts every child, so the Where call filters nothing and every cost
            // is registered.
            Func<ActivityCost, bool> predicate = childEntityInstance =>  true;
            foreach (var activityCost in parent.ActivityCosts.Where(predicate))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "ActivityCosts",
                                                         new EntityImportIdentifier(activityCost.GetType(),
                                                                                    EntityManager.GetIdentifier(activityCost, context),
                                                                                    context.ActivityCostImportInstance.GetUuid(activityCost, context),
                                                                                    context.ActivityCostImportInstance.GetOuid(activityCost, context),
                                                                                    context.ActivityCostImportInstance.GetCuid(activityCost, context),
                                                                                    context.ActivityCostImportInstance.GetDevianceEntityIdentifier(activityCost, context)));
            }
        }

        /// <summary>
        /// Same registration as ReadActivityCostsChild, for ActivityWorkingTimes, with the
        /// working-time handler supplying the identifiers.
        /// </summary>
        private void ReadActivityWorkingTimesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var parent = EntityManager.Load<Activity>(entityIdentifier.Id, context);
            Func<ActivityWorkingTime, bool> predicate = childEntityInstance =>  true;
            foreach (var activityWorkingTime in parent.ActivityWorkingTimes.Where(predicate))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "ActivityWorkingTimes",
                                                         new EntityImportIdentifier(activityWorkingTime.GetType(),
                                                                                    EntityManager.GetIdentifier(activityWorkingTime, context),
                                                                                    context.ActivityWorkingTimeImportInstance.GetUuid(activityWorkingTime, context),
                                                                                    context.ActivityWorkingTimeImportInstance.GetOuid(activityWorkingTime, context),
                                                                                    context.ActivityWorkingTimeImportInstance.GetCuid(activityWorkingTime, context),
                                                                                    context.ActivityWorkingTimeImportInstance.GetDevianceEntityIdentifier(activityWorkingTime, context)));
            }
        }

        /// <summary>
        /// Same registration for Budgets; the collection name is Budgets while the element type and
        /// its handler are ActivityBudget.
        /// </summary>
        private void ReadBudgetsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var parent = EntityManager.Load<Activity>(entityIdentifier.Id, context);
            Func<ActivityBudget, bool> predicate = childEntityInstance =>  true;
            foreach (var activityBudget in parent.Budgets.Where(predicate))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "Budgets",
                                                         new EntityImportIdentifier(activityBudget.GetType(),
                                                                                    EntityManager.GetIdentifier(activityBudget, context),
                                                                                    context.ActivityBudgetImportInstance.GetUuid(activityBudget, context),
                                                                                    context.ActivityBudgetImportInstance.GetOuid(activityBudget, context),
                                                                                    context.ActivityBudgetImportInstance.GetCuid(activityBudget, context),
                                                                                    context.ActivityBudgetImportInstance.GetDevianceEntityIdentifier(activityBudget, context)));
            }
        }

        /// <summary>
        /// Decides which attributes an update must leave alone. Outside variant projects, and for
        /// anything that is not a persisted Activity with a non-null Identifier, the answer is
        /// null. Otherwise it is the shared list holding Identifier. A transient entity, or one
        /// whose Identifier is null, therefore gets no ignore list.
        /// </summary>
        public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
        {
            if(context.Configuration.IsVariantInProject == false)
            {
                return null;
            }

            var entity = entityInstance as Activity;
            if(entity == null || entity.IsEntityTransient || entity.Identifier == null)
            {
                return null;
            }

            // Callers receive the same static list instance on every call, so it must not be
            // modified.
            return AttributesToIgnore;
        }

        /// <summary>
        /// One list shared by all calls and all handler instances; its only entry is Identifier.
        /// </summary>
        private static readonly IList<string> AttributesToIgnore = new List<string>
        {
            "Identifier"
        };
    }
}
