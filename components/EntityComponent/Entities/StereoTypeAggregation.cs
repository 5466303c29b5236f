/*
 * Relationship entity pairing a parent stereotype with a child stereotype, with a version number
 * and a built-in flag.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class StereoTypeAggregation
    {
        public StereoTypeAggregation()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual bool BuildIn { get; set; }

        /// <summary>
        /// Both ends are typed as IStereoType, so either side can hold any implementation of that
        /// interface.
        /// </summary>
        public virtual IStereoType ChildElementStereoType { get; set; }

        public virtual IStereoType ParentElementStereoType { get; set; }
    }
}
