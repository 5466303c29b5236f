/*
 * User element holding login data, administrator and disabled flags, rights values and
 * export/import rights. It also has lists of calendars, hourly rates, project users, setting
 * groups, view group links and working days.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class User : IElement
    {
        public User()
        {
            // Every list starts empty, so a new user can be filled without null checks.
            Calendars = new List<Calendar>();
            HourlyRates = new List<HourlyRate>();
            ProjectUsers = new List<ProjectUser>();
            SettingGroups = new List<SettingGroup>();
            ViewGroupUserRelationships = new List<ViewGroupUserRelationship>();
            WorkingDays = new List<WorkingDay>();
        }

        public virtual IList<Calendar> Calendars { get; set; }

        public virtual DatabaseUser DatabaseUser { get; set; }

        public virtual string DefaultRootPath { get; set; }

        public virtual ExportImportRights ExportImportRights { get; set; }

        public virtual GeographicalRegion GeographicalRegion { get; set; }

        public virtual IList<HourlyRate> HourlyRates { get; set; }

        public virtual bool IsAdministrator { get; set; }

        public virtual bool IsDisabled { get; set; }

        /// <summary>
        /// Kept as a string, not a DateTime, so its format is whatever callers write into it.
        /// </summary>
        public virtual string LastLogin { get; set; }

        public virtual long LockedOut { get; set; }

        /// <summary>
        /// Paired with ExportImportRights; how the override applies is decided outside this class.
        /// </summary>
        public virtual bool OverrideExportImportRights { get; set; }

        public virtual string Password { get; set; }

        public virtual IList<ProjectUser> ProjectUsers { get; set; }

        public virtual long Rights { get; set; }

        public virtual IList<SettingGroup> SettingGroups { get; set; }

        public virtual UserAccessRights UserAccessRights { get; set; }

        public virtual long UserType { get; set; }

        public virtual IList<ViewGroupUserRelationship> ViewGroupUserRelationships { get; set; }

        public virtual IList<WorkingDay> WorkingDays { get; set; }

        /// <summary>
        /// Property name as a string constant, for code that refers to SettingGroups by name, such
        /// as in queries or mappings.
        /// </summary>
        public const string SettingGroups_MemberName = "SettingGroups";
    }
}
