/*
 * Describes a customized view type: the view it customizes, its context element and stereotypes,
 * filter and settings strings, icon bytes, time and workload units, and its child attributes and
 * paths. The constructor gives both collections empty lists, so callers can add to a new instance
 * without null checks.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class CustomizedViewType : IElement
    {
        public CustomizedViewType()
        {
            CustomizedViewAttributes = new List<CustomizedViewAttribute>();
            CustomizedViewTypePaths = new List<CustomizedViewTypePath>();
        }

        public virtual string AdditionalSettings { get; set; }

        public virtual IElement ContextElement { get; set; }

        public virtual string ContextMenuConfiguration { get; set; }

        public virtual IList<CustomizedViewAttribute> CustomizedViewAttributes { get; set; }

        public virtual IList<CustomizedViewTypePath> CustomizedViewTypePaths { get; set; }

        public virtual Guid CustomizedViewUuid { get; set; }

        public virtual string Filter { get; set; }

        /// <summary>
        /// Raw bytes that stay null until set, since the constructor leaves this property
        /// unassigned.
        /// </summary>
        public virtual byte[] Icon { get; set; }

        public virtual IStereoType SourceContextElementStereoType { get; set; }

        public virtual IStereoType TargetContextElementStereoType { get; set; }

        public virtual TimeUnit TimeUnit { get; set; }

        public virtual Guid ViewUuid { get; set; }

        public virtual WorkloadUnit WorkloadUnit { get; set; }
    }
}
