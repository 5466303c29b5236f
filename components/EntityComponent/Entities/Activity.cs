/*
 * Holds the schedule, workload, cost and status values of one activity within a Project, plus its
 * lists of cost entries, working-time entries and budgets. It is a plain data holder in which no
 * member computes anything. The cumulated costs, the critical-path flag, PercentageDone and the
 * remaining time are all stored values that other code must keep consistent with the lists and
 * dates.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Activity : IElement
    {
        public Activity()
        {
            // Each collection starts empty rather than null, so a new activity can take items at
            // once; the public setters can still replace them.
            ActivityCosts = new List<ActivityCost>();
            ActivityWorkingTimes = new List<ActivityWorkingTime>();
            Budgets = new List<ActivityBudget>();
        }

        /// <summary>
        /// Each ActivityCost points back through ActivityCost.Activity, and adding one here does
        /// not set that reference.
        /// </summary>
        public virtual IList<ActivityCost> ActivityCosts { get; set; }

        public virtual ActivityKind ActivityKind { get; set; }

        public virtual IList<ActivityWorkingTime> ActivityWorkingTimes { get; set; }

        public virtual long ActualWorkTime { get; set; }

        /// <summary>
        /// Costs are doubles in planned or actual and plain or cumulated variants per category;
        /// nothing in this class sums ActivityCosts or ActivityWorkingTimes into them.
        /// </summary>
        public virtual double AdditionalActualCosts { get; set; }

        public virtual double AdditionalActualCumulatedCosts { get; set; }

        public virtual double AdditionalPlannedCosts { get; set; }

        public virtual double AdditionalPlannedCumulatedCosts { get; set; }

        public virtual IList<ActivityBudget> Budgets { get; set; }

        public virtual ActivityCalculationMode CalculationMode { get; set; }

        public virtual double CumulatedBudget { get; set; }

        public virtual long? CustomColor { get; set; }

        /// <summary>
        /// A whole number stored as long that is read together with DurationUnit, so comparing two
        /// durations needs both fields.
        /// </summary>
        public virtual long Duration { get; set; }

        public virtual TimeUnit DurationUnit { get; set; }

        public virtual EarnedValueActivityCalculationKind EarnedValueCalculationKind { get; set; }

        public virtual EarnedValueCalculationMode EarnedValueProgressCalculationKind { get; set; }

        /// <summary>
        /// StartDate and EndDate are non-nullable, so an unset activity holds DateTime.MinValue
        /// rather than null; RestrictionDate, by contrast, is nullable.
        /// </summary>
        public virtual DateTime EndDate { get; set; }

        public virtual double ExternalPersonalActualCosts { get; set; }

        public virtual double ExternalPersonalActualCumulatedCosts { get; set; }

        public virtual double ExternalPersonalPlannedCosts { get; set; }

        public virtual double ExternalPersonalPlannedCumulatedCosts { get; set; }

        public virtual long FixedPlannedWorkload { get; set; }

        public virtual long FreeBuffer { get; set; }

        public virtual string Identifier { get; set; } = string.Empty;

        public virtual bool IgnoreChildren { get; set; }

        public virtual double InternalPersonalActualCosts { get; set; }

        public virtual double InternalPersonalActualCumulatedCosts { get; set; }

        public virtual double InternalPersonalPlannedCosts { get; set; }

        public virtual double InternalPersonalPlannedCumulatedCosts { get; set; }

        public virtual bool IsCriticalPath { get; set; }

        public virtual bool IsFinished { get; set; }

        public virtual bool IsPublic { get; set; }

        public virtual bool IsStarted { get; set; }

        public virtual string Note { get; set; }

        public virtual long PercentageDone { get; set; }

        public virtual long Position { get; set; }

        public virtual Project Project { get; set; }

        public virtual long RemainingWorkTime { get; set; }

        /// <summary>
        /// Nullable Guid kept beside the RemoteProject reference; null means no remote activity id
        /// is stored.
        /// </summary>
        public virtual Guid? RemoteActivityUuid { get; set; }

        public virtual RemoteProject RemoteProject { get; set; }

        public virtual ActivityRestrictionKind Restriction { get; set; }

        public virtual DateTime? RestrictionDate { get; set; }

        public virtual bool RestrictionNotPossible { get; set; }

        public virtual ActivitySchedulingKind SchedulingKind { get; set; }

        public virtual DateTime StartDate { get; set; }

        public virtual long Workload { get; set; }

        public virtual long WorkloadFromRequirements { get; set; }

        public virtual WorkloadUnit WorkloadUnit { get; set; }
    }
}
