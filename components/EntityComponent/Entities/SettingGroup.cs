/*
 * Group of recently used settings for one element. It can be owned by an organization, a project,
 * a project user or a user through four separate parent references, and it holds its
 * RecentlySetting entries and the last pattern kind.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class SettingGroup
    {
        public SettingGroup()
        {
            // RecentlySettings starts empty; each ParentAs reference starts null, and nothing in
            // this class limits how many of them are set.
            RecentlySettings = new List<RecentlySetting>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IElement Element { get; set; }

        public virtual PatternKind LastPatternExecutionKind { get; set; }

        public virtual Organization ParentAsOrganization { get; set; }

        public virtual Project ParentAsProject { get; set; }

        public virtual ProjectUser ParentAsProjectUser { get; set; }

        public virtual User ParentAsUser { get; set; }

        public virtual IList<RecentlySetting> RecentlySettings { get; set; }

        /// <summary>
        /// Must match the Element and RecentlySettings property names exactly, since code that
        /// reaches members by string uses these values.
        /// </summary>
        public const string Element_MemberName = "Element";
        public const string RecentlySettings_MemberName = "RecentlySettings";
    }
}
