/*
 * Links a development template to a patch, a release and an update through three reference
 * properties, all null on a new instance; the class does not check which of them are set.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class DevTemplateReference
    {
        public DevTemplateReference()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual DevelopmentTemplate DevTemplate { get; set; }

        public virtual Patch Patch { get; set; }

        public virtual Release Release { get; set; }

        public virtual Update Update { get; set; }
    }
}
