/*
 * Holds an organization's settings and its owned collections: child organizations, projects, task
 * configurations, setting groups, stereotype settings and unique-id settings. It also holds
 * display, paging, file-size and migration values. The constructor creates all eight lists empty,
 * so a new organization never starts with a null collection, though any setter can replace one.
 * Font size, paging and maximum file size are nullable, so null stays distinct from any value.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Organization : IElement
    {
        public Organization()
        {
            ChildOrganizations = new List<Organization>();
            ContextStereoTypes = new List<IStereoType>();
            ObjectifTaskConfigurations = new List<ObjectifTaskConfiguration>();
            Projects = new List<Project>();
            SettingGroups = new List<SettingGroup>();
            StereotypeSettings = new List<StereotypeSettings>();
            UniqueIdSettings = new List<UniqueIdSettings>();
            UniqueIds = new List<UniqueId>();
        }

        public virtual DateTime? AllocationDateTime { get; set; }

        /// <summary>
        /// This list holds Organization instances, so organizations can nest to any depth.
        /// </summary>
        public virtual IList<Organization> ChildOrganizations { get; set; }

        public virtual IList<IStereoType> ContextStereoTypes { get; set; }

        public virtual string CurrencyUnit { get; set; }

        public virtual string DefaultFontName { get; set; }

        public virtual double? DefaultFontSize { get; set; }

        public virtual bool DeleteProtectionDisabled { get; set; }

        public virtual GeographicalRegion GeographicalRegion { get; set; }

        public virtual long? GridPagingDefaultSize { get; set; }

        public virtual bool? GridPagingIsEnabled { get; set; }

        public virtual bool IsMigratedFromOtherSystem { get; set; }

        public virtual double? MaxFileSize { get; set; }

        public virtual Guid MigrationGuid { get; set; }

        public virtual string Note { get; set; }

        public virtual IList<ObjectifTaskConfiguration> ObjectifTaskConfigurations { get; set; }

        public virtual string OrgWizardConfiguration { get; set; }

        public virtual ContextElementConfiguration OrganizationConfiguration { get; set; }

        public virtual OrganizationKind OrganizationKind { get; set; }

        public virtual IList<Project> Projects { get; set; }

        public virtual IList<SettingGroup> SettingGroups { get; set; }

        public virtual string ShortName { get; set; }

        public virtual IList<StereotypeSettings> StereotypeSettings { get; set; }

        public virtual IList<UniqueIdSettings> UniqueIdSettings { get; set; }

        public virtual IList<UniqueId> UniqueIds { get; set; }

        public virtual UploadFileSizeLimit UploadFileSizeLimit { get; set; }

        /// <summary>
        /// This is a literal rather than nameof, so renaming SettingGroups leaves this string
        /// unchanged and it would no longer match the property; Project has the same constant.
        /// </summary>
        public const string SettingGroups_MemberName = "SettingGroups";
    }
}
