/*
 * Holds one cost entry of an Activity and is the item type of Activity.ActivityCosts. It carries
 * planned and actual amounts, a CostCategory, a payment-due kind and an optional ProjectUser.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ActivityCost
    {
        public ActivityCost()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// This back-reference and Activity.ActivityCosts are not kept in step here, so setting one
        /// leaves the other unchanged.
        /// </summary>
        public virtual Activity Activity { get; set; }

        public virtual double ActualCosts { get; set; }

        public virtual CostCategory CostCategory { get; set; }

        public virtual string Name { get; set; }

        public virtual PaymentDueKind PaymentDue { get; set; }

        public virtual double PlannedCosts { get; set; }

        public virtual ProjectUser ProjectUser { get; set; }

        /// <summary>
        /// Nullable, so null means no registration date was recorded.
        /// </summary>
        public virtual DateTime? RegistrationDate { get; set; }
    }
}
