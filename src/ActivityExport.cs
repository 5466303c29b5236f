/*
 * Serializes an Activity into XMI-style XML: scalar properties become attributes, the project and
 * remote project become id attributes, and cost, working-time and budget children become nested
 * elements. Every override except GetLastRevisionId first delegates to the context's IElement
 * exporter, so the shared element data is handled before the activity-specific part. Export runs
 * in two phases that share state through the context. MarkDependencies and MarkChildren register
 * related identifiers and record each child under a property name. WriteXmiObjectElements later
 * reads those children back by the same names, so the names used in both places must match.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Xml;
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Exporter for Activity entities, built on the generic entity export base; it holds no fields,
    /// so all per-export state lives in the ExportContext.
    /// </summary>
    public class ActivityExport : EntityExportBase<Activity, ExportContext>
    {
        /// <summary>
        /// Writes the activity's own values as attributes of the current element, after the
        /// IElement exporter has written its attributes on the same element.
        /// </summary>
        public override void WriteXmiValueAttributes(Activity entity, XmlWriter writer, ExportContext context)
        {
            // Runs first so the inherited element attributes precede the activity ones; names
            // written below must not repeat those, since XML forbids two attributes with the same
            // name on one element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            writer.WriteAttributeString("PercentageDone", XmlConvert.ToString(entity.PercentageDone));
            // Enum values go through the context's converter rather than XmlConvert, so the
            // context decides the text form of every enum attribute.
            writer.WriteAttributeString("Restriction", context.XmlEnumConvert.ToString(entity.Restriction));
            writer.WriteAttributeString("WorkloadUnit", context.XmlEnumConvert.ToString(entity.WorkloadUnit));
            writer.WriteAttributeString("IsStarted", XmlConvert.ToString(entity.IsStarted));
            writer.WriteAttributeString("IsFinished", XmlConvert.ToString(entity.IsFinished));
            writer.WriteAttributeString("InternalPersonalPlannedCosts", XmlConvert.ToString(entity.InternalPersonalPlannedCosts));
            writer.WriteAttributeString("IgnoreChildren", XmlConvert.ToString(entity.IgnoreChildren));
            writer.WriteAttributeString("RestrictionNotPossible", XmlConvert.ToString(entity.RestrictionNotPossible));
            writer.WriteAttributeString("InternalPersonalActualCosts", XmlConvert.ToString(entity.InternalPersonalActualCosts));
            writer.WriteAttributeString("ActualWorkTime", XmlConvert.ToString(entity.ActualWorkTime));
            writer.WriteAttributeString("RemainingWorkTime", XmlConvert.ToString(entity.RemainingWorkTime));
            writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
            writer.WriteAttributeString("CalculationMode", context.XmlEnumConvert.ToString(entity.CalculationMode));
            writer.WriteAttributeString("IsPublic", XmlConvert.ToString(entity.IsPublic));
            // Utc mode converts the value to UTC before formatting, so local times are written in
            // UTC; dates with Unspecified kind are treated as local and converted as well.
            writer.WriteAttributeString("StartDate", XmlConvert.ToString(entity.StartDate, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("EndDate", XmlConvert.ToString(entity.EndDate, XmlDateTimeSerializationMode.Utc));
            writer.WriteAttributeString("DurationUnit", context.XmlEnumConvert.ToString(entity.DurationUnit));
            writer.WriteAttributeString("Duration", XmlConvert.ToString(entity.Duration));

            // Optional values are written only when both the context allows the property and a
            // value is present; if either check fails, the attribute is left out entirely rather
            // than written empty.
            if (ExportProperty("RestrictionDate", context) && entity.RestrictionDate != null)
            {
                writer.WriteAttributeString("RestrictionDate", XmlConvert.ToString(entity.RestrictionDate.Value, XmlDateTimeSerializationMode.Utc));
            }

            writer.WriteAttributeString("Workload", XmlConvert.ToString(entity.Workload));

            // Note is free text; XmlWriter escapes characters such as quotes and angle brackets
            // inside the attribute value.
            if (ExportProperty("Note", context) && entity.Note != null)
            {
                writer.WriteAttributeString("Note", entity.Note);
            }

            writer.WriteAttributeString("Identifier", entity.Identifier);
            writer.WriteAttributeString("FixedPlannedWorkload", XmlConvert.ToString(entity.FixedPlannedWorkload));
            writer.WriteAttributeString("SchedulingKind", context.XmlEnumConvert.ToString(entity.SchedulingKind));
            writer.WriteAttributeString("WorkloadFromRequirements", XmlConvert.ToString(entity.WorkloadFromRequirements));
            writer.WriteAttributeString("EarnedValueCalculationKind", context.XmlEnumConvert.ToString(entity.EarnedValueCalculationKind));
            writer.WriteAttributeString("EarnedValueProgressCalculationKind", context.XmlEnumConvert.ToString(entity.EarnedValueProgressCalculationKind));

            // Same two-part guard as RestrictionDate: the context must allow the property and the
            // nullable value must be set.
            if (ExportProperty("RemoteActivityUuid", context) && entity.RemoteActivityUuid != null)
            {
                writer.WriteAttributeString("RemoteActivityUuid", XmlConvert.ToString(entity.RemoteActivityUuid.Value));
            }

            writer.WriteAttributeString("ActivityKind", context.XmlEnumConvert.ToString(entity.ActivityKind));

            // The colour is written only when one has been set and the context exports it.
            if (ExportProperty("CustomColor", context) && entity.CustomColor != null)
            {
                writer.WriteAttributeString("CustomColor", XmlConvert.ToString(entity.CustomColor.Value));
            }

            // The remaining values, including all cost and budget figures, are always written
            // regardless of the context.
            writer.WriteAttributeString("IsCriticalPath", XmlConvert.ToString(entity.IsCriticalPath));
            writer.WriteAttributeString("FreeBuffer", XmlConvert.ToString(entity.FreeBuffer));
            writer.WriteAttributeString("InternalPersonalPlannedCumulatedCosts", XmlConvert.ToString(entity.InternalPersonalPlannedCumulatedCosts));
            writer.WriteAttributeString("ExternalPersonalPlannedCumulatedCosts", XmlConvert.ToString(entity.ExternalPersonalPlannedCumulatedCosts));
            writer.WriteAttributeString("ExternalPersonalActualCosts", XmlConvert.ToString(entity.ExternalPersonalActualCosts));
            writer.WriteAttributeString("ExternalPersonalPlannedCosts", XmlConvert.ToString(entity.ExternalPersonalPlannedCosts));
            writer.WriteAttributeString("AdditionalPlannedCosts", XmlConvert.ToString(entity.AdditionalPlannedCosts));
            writer.WriteAttributeString("AdditionalPlannedCumulatedCosts", XmlConvert.ToString(entity.AdditionalPlannedCumulatedCosts));
            writer.WriteAttributeString("AdditionalActualCosts", XmlConvert.ToString(entity.AdditionalActualCosts));
            writer.WriteAttributeString("AdditionalActualCumulatedCosts", XmlConvert.ToString(entity.AdditionalActualCumulatedCosts));
            writer.WriteAttributeString("InternalPersonalActualCumulatedCosts", XmlConvert.ToString(entity.InternalPersonalActualCumulatedCosts));
            writer.WriteAttributeString("ExternalPersonalActualCumulatedCosts", XmlConvert.ToString(entity.ExternalPersonalActualCumulatedCosts));
            writer.WriteAttributeString("CumulatedBudget", XmlConvert.ToString(entity.CumulatedBudget));
        }

        /// <summary>
        /// Writes reference attributes as XMI ids produced by the target type's exporter, so the
        /// ids match those on the referenced elements.
        /// </summary>
        public override void WriteXmiReferenceAttributes(Activity entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // Project is always written. MarkDependencies marks the same project for export, so
            // the id it refers to also appears in the output.
            writer.WriteAttributeString("Project", context.ProjectExportInstance.GetXmiId(entity.Project, context));

            // Uses the same ExportReferenceEntity check as GetAssociatedRemoteProjectIdentifier,
            // so a remote project is referenced here exactly when it was marked for export.
            if (ExportReferenceEntity(entity, "RemoteProject", context) && entity.RemoteProject != null)
            {
                writer.WriteAttributeString("RemoteProject", context.RemoteProjectExportInstance.GetXmiId(entity.RemoteProject, context));
            }
        }

        /// <summary>
        /// Activity adds no file streams of its own, so this and WriteFileStreams only forward to
        /// the IElement exporter.
        /// </summary>
        public override void WriteFileStreamReferences(Activity entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(Activity entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Writes the child elements in a fixed order: element data, then costs, working times and
        /// budgets. Each group is read back under the name MarkChildren recorded it with.
        /// </summary>
        public override void WriteXmiObjectElements(Activity entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            foreach (var markedChildIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ActivityCosts", context))
            {
                // The exporter is looked up by the child's runtime type, so a subtype is written
                // by its own exporter under the given property name.
                context.GetExporterInstance(markedChildIdentifier.Type).Write(markedChildIdentifier, "ActivityCosts", writer, context);
            }

            foreach (var markedChildIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ActivityWorkingTimes", context))
            {
                context.GetExporterInstance(markedChildIdentifier.Type).Write(markedChildIdentifier, "ActivityWorkingTimes", writer, context);
            }

            foreach (var markedChildIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "Budgets", context))
            {
                context.GetExporterInstance(markedChildIdentifier.Type).Write(markedChildIdentifier, "Budgets", writer, context);
            }
        }
        /// <summary>
        /// Marks the entities this activity refers to, so that the reference attributes written
        /// later resolve to exported elements.
        /// </summary>
        public override void MarkDependencies(Activity entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
            EntityIdentifier projectIdentifier = GetAssociatedProjectIdentifier(entity, context);
            context.GetExporterInstance(projectIdentifier.Type).MarkForExport(projectIdentifier, context);

            // Null when the context excludes the remote project reference or none is set; in
            // either case nothing is marked.
            EntityIdentifier remoteProjectIdentifier = GetAssociatedRemoteProjectIdentifier(entity, context);
            if (remoteProjectIdentifier != null)
            {
                context.GetExporterInstance(remoteProjectIdentifier.Type).MarkForExport(remoteProjectIdentifier, context);
            }
        }
        /// <summary>
        /// Marks every exportable child, recursively with its own children, and records it under
        /// its parent and property name for WriteXmiObjectElements.
        /// </summary>
        public override void MarkChildren(Activity entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

            var activityCostIdentifiers = GetChildActivityCostsIdentifiers(entity, context);
            foreach (var markedEntityIdentifier in activityCostIdentifiers)
            {
                // Marks the child together with its descendants before recording it, so a recorded
                // child is always one that is being exported.
                context.GetExporterInstance(markedEntityIdentifier.Type).MarkForExportWithChildren(markedEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ActivityCosts", markedEntityIdentifier, context);
            }

            var activityWorkingTimeIdentifiers = GetChildActivityWorkingTimesIdentifiers(entity, context);
            foreach (var markedEntityIdentifier in activityWorkingTimeIdentifiers)
            {
                context.GetExporterInstance(markedEntityIdentifier.Type).MarkForExportWithChildren(markedEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ActivityWorkingTimes", markedEntityIdentifier, context);
            }

            var budgetIdentifiers = GetChildBudgetsIdentifiers(entity, context);
            foreach (var markedEntityIdentifier in budgetIdentifiers)
            {
                context.GetExporterInstance(markedEntityIdentifier.Type).MarkForExportWithChildren(markedEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "Budgets", markedEntityIdentifier, context);
            }
        }

        /// <summary>
        /// Uuid, Ouid and Cuid all come from the IElement exporter; activities derive no ids of
        /// their own.
        /// </summary>
        public override string GetUuid(Activity entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Returns identifiers for the costs to export, or an empty sequence when the context
        /// excludes the ActivityCosts property. The validator accepts every cost, so the only
        /// filter is IgnoreChildByExport, keyed by "Activity.ActivityCosts" and the child's Id. For
        /// example, with three costs of which one is ignored, two identifiers are returned.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildActivityCostsIdentifiers(Activity entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ActivityCosts", context))
                return Enumerable.Empty<EntityIdentifier>();

            Func<ActivityCost, bool> validator = (ActivityCost childEntityInstance) => 
            {
                return true;
            };

            Collection<EntityIdentifier> childs = new Collection<EntityIdentifier>();
            foreach (ActivityCost childEntityInstance in entity.ActivityCosts.Where(validator))
            {
                if (context.IgnoreChildByExport("Activity.ActivityCosts", childEntityInstance.Id))
                    continue;

                // The identifier pairs the runtime type with the id from EntityManager; the type
                // later selects the exporter in MarkChildren and WriteXmiObjectElements.
                EntityIdentifier chilIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childs.Add(chilIdentifier);
            }
            // The result is a fully built collection, so the caller's loop does not re-run the
            // filtering.
            return childs;
        }

        public override string GetOuid(Activity entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(Activity entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns the revision point id of the activity's latest revision, read through the
        /// context's NHibernate session, or -1 when the activity has no revision.
        /// </summary>
        public override long GetLastRevisionId(Activity entity, ExportContext context)
        {
            ActivityRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.ActivityRevisionPointId;
            return -1;
        }

        /// <summary>
        /// Returns null when the activity has no project; otherwise the project's runtime type and
        /// id.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectIdentifier(Activity entity, ExportContext context)
        {
            Project entityInstance = entity.Project;

            if (entityInstance == null)
                return null;

            return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
        }

        /// <summary>
        /// Same pattern as for costs: the context gate first, then the per-child ignore check keyed
        /// by "Activity.ActivityWorkingTimes".
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildActivityWorkingTimesIdentifiers(Activity entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ActivityWorkingTimes", context))
                return Enumerable.Empty<EntityIdentifier>();

            Func<ActivityWorkingTime, bool> validator = (ActivityWorkingTime childEntityInstance) => 
            {
                return true;
            };

            Collection<EntityIdentifier> childs = new Collection<EntityIdentifier>();
            foreach (ActivityWorkingTime childEntityInstance in entity.ActivityWorkingTimes.Where(validator))
            {
                if (context.IgnoreChildByExport("Activity.ActivityWorkingTimes", childEntityInstance.Id))
                    continue;

                EntityIdentifier chilIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childs.Add(chilIdentifier);
            }
            return childs;
        }

        /// <summary>
        /// Returns null in two cases: the context excludes the RemoteProject reference, or none is
        /// set. MarkDependencies treats both the same way.
        /// </summary>
        private EntityIdentifier GetAssociatedRemoteProjectIdentifier(Activity entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "RemoteProject", context))
                return null;

            RemoteProject entityInstance = entity.RemoteProject;

            if (entityInstance == null)
                return null;

            return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
        }

        /// <summary>
        /// Budgets are ActivityBudget instances listed under the property name "Budgets"; the
        /// ignore key "Activity.Budgets" and the name recorded in MarkChildren must stay in line
        /// with that name.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildBudgetsIdentifiers(Activity entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "Budgets", context))
                return Enumerable.Empty<EntityIdentifier>();

            Func<ActivityBudget, bool> validator = (ActivityBudget childEntityInstance) => 
            {
                return true;
            };

            Collection<EntityIdentifier> childs = new Collection<EntityIdentifier>();
            foreach (ActivityBudget childEntityInstance in entity.Budgets.Where(validator))
            {
                if (context.IgnoreChildByExport("Activity.Budgets", childEntityInstance.Id))
                    continue;

                EntityIdentifier chilIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childs.Add(chilIdentifier);
            }
            return childs;
        }
    }
}
