/*
 * Per-project user entity that links a User to a Project. It carries that user's calendars,
 * assistant prompts, hourly rates, setting groups and view-group links as lists, together with
 * access rights, export/import rights, hourly-rate defaults and status flags. SettingGroup points
 * back to it through ParentAsProjectUser, and SettingGroups_MemberName names the list for code
 * that addresses members by string.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ProjectUser : IElement
    {
        /// <summary>
        /// Every list starts empty, not null, on a fresh instance; ElementAccessHistory,
        /// ExportImportRights and ProjectUserAccessRights are not created here and stay null until
        /// set.
        /// </summary>
        public ProjectUser()
        {
            Calendars = new List<Calendar>();
            ConfigurableAiAssistantUserPrompts = new List<ConfigurableAiAssistantUserPrompts>();
            HourlyRates = new List<HourlyRate>();
            SettingGroups = new List<SettingGroup>();
            ViewGroupUserRelationships = new List<ViewGroupUserRelationship>();
        }

        public virtual IList<Calendar> Calendars { get; set; }

        public virtual IList<ConfigurableAiAssistantUserPrompts> ConfigurableAiAssistantUserPrompts { get; set; }

        public virtual ElementAccessHistory ElementAccessHistory { get; set; }

        public virtual ExportImportRights ExportImportRights { get; set; }

        public virtual HourlyRateDefaultKind ExternalHourlyRateDefault { get; set; }

        public virtual IList<HourlyRate> HourlyRates { get; set; }

        public virtual HourlyRateDefaultKind InternalHourlyRateDefault { get; set; }

        public virtual bool IsActive { get; set; }

        public virtual bool IsDisabled { get; set; }

        public virtual bool IsProjectAdministrator { get; set; }

        /// <summary>
        /// Stored as a string rather than a DateTime, so this class does no date parsing or
        /// comparison.
        /// </summary>
        public virtual string LastLogin { get; set; }

        public virtual string Note { get; set; }

        public virtual bool OverrideExportImportRights { get; set; }

        public virtual Project Project { get; set; }

        public virtual ProjectUserAccessRights ProjectUserAccessRights { get; set; }

        public virtual long Rights { get; set; }

        public virtual string RootPath { get; set; }

        public virtual IList<SettingGroup> SettingGroups { get; set; }

        public virtual User User { get; set; }

        public virtual IList<ViewGroupUserRelationship> ViewGroupUserRelationships { get; set; }

        /// <summary>
        /// Must equal the property name SettingGroups; renaming the property without changing this
        /// string breaks any lookup that uses it.
        /// </summary>
        public const string SettingGroups_MemberName = "SettingGroups";
    }
}
