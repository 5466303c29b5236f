/*
 * Named string value that belongs to a GlobalSettingGroup; both Name and Value may stay null.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class GlobalSetting
    {
        public GlobalSetting()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual GlobalSettingGroup GlobalSettingGroup { get; set; }

        public virtual string Name { get; set; }

        public virtual string Value { get; set; }
    }
}
