/*
 * Groups settings into a tree: each group points to its parent through ParentGlobalSettingGroup
 * and lists its children in GlobalSettingGroups. Nothing here ties the two sides together, so each
 * is set on its own.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class GlobalSettingGroup
    {
        public GlobalSettingGroup()
        {
            // Created here so that a new group never has a null child list.
            GlobalSettingGroups = new List<GlobalSettingGroup>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string Description { get; set; }

        public virtual IList<GlobalSettingGroup> GlobalSettingGroups { get; set; }

        public virtual string Name { get; set; }

        public virtual GlobalSettingGroup ParentGlobalSettingGroup { get; set; }
    }
}
