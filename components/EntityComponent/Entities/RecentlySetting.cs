/*
 * One remembered setting inside a SettingGroup. It records the element that was set, the context
 * element it was set in, a pattern kind, a default flag and the time it happened. The two
 * _MemberName constants give string names for its two IElement references.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class RecentlySetting
    {
        public RecentlySetting()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual bool IsDefaultSetting { get; set; }

        public virtual PatternKind PatternExecutionKind { get; set; }

        public virtual IElement RecentlySettingElement { get; set; }

        public virtual IElement SettingContextElement { get; set; }

        public virtual SettingGroup SettingGroup { get; set; }

        /// <summary>
        /// Non-nullable, so an instance that was never set holds default(DateTime), the minimum
        /// DateTime value.
        /// </summary>
        public virtual DateTime SettingTime { get; set; }

        /// <summary>
        /// Each constant must match its property name exactly, since it stands in for that member
        /// wherever code refers to members by string.
        /// </summary>
        public const string RecentlySettingElement_MemberName = "RecentlySettingElement";
        public const string SettingContextElement_MemberName = "SettingContextElement";
    }
}
