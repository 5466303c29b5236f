/*
 * A dated snapshot of cost, workload, earned-value and performance-index figures for an activity;
 * it is not an IElement and has its own identity fields.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class KeyPerformanceIndicator
    {
        public KeyPerformanceIndicator()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual Activity Activity { get; set; }

        /// <summary>
        /// Every figure is a plain stored double; no member computes one from the others, so the
        /// index values hold whatever was assigned.
        /// </summary>
        public virtual double ActualCosts { get; set; }

        public virtual double ActualWorkload { get; set; }

        public virtual double CostsPerformanceIndex { get; set; }

        /// <summary>
        /// Not nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public virtual DateTime Date { get; set; }

        public virtual double EarnedValue { get; set; }

        public virtual double EarnedValueCosts { get; set; }

        public virtual double EstimateAtComplete { get; set; }

        public virtual double EstimateAtCompleteCosts { get; set; }

        public virtual double EstimatedCompletion { get; set; }

        public virtual double EstimatedCompletionCosts { get; set; }

        public virtual double PlannedValue { get; set; }

        public virtual double PlannedValueCosts { get; set; }

        public virtual double ScheduledPerformanceIndex { get; set; }

        public virtual double ScheduledPerformanceIndexCosts { get; set; }

        public virtual double StoriesCompletedWorkload { get; set; }

        public virtual double StoriesPlannedWorkload { get; set; }

        public virtual double WorkloadPerformanceIndex { get; set; }
    }
}
