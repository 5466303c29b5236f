/*
 * Holds a project's settings and its owned collections. The settings cover scheduling defaults,
 * working time, currency, fonts, paging, mailbox and file size. The collections include budgets,
 * calendars, rates, resource pools, task configurations, remote references and per-project
 * settings. The constructor creates all seventeen lists empty, so a new project starts with no
 * null collection, though any setter can replace one. Currency, fonts, paging, file size,
 * migration and the settings lists share names and types with Organization's members.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Project : IElement
    {
        public Project()
        {
            AssignedResourcePools = new List<AssignedResourcePool>();
            Budgets = new List<ProjectBudget>();
            Calendars = new List<Calendar>();
            ConfigurableAiAssistantCommands = new List<ConfigurableAiAssistantCommand>();
            ContextStereoTypes = new List<IStereoType>();
            CostCategories = new List<CostCategory>();
            EntityDuplicationSettings = new List<EntityDuplicationSettings>();
            ExtensionCommands = new List<ExtensionCommand>();
            HourlyRates = new List<HourlyRate>();
            ObjectifTaskConfigurations = new List<ObjectifTaskConfiguration>();
            RemoteProjectReferences = new List<RemoteProject>();
            RemoteServiceAuthentications = new List<RemoteServiceAuthentication>();
            SettingGroups = new List<SettingGroup>();
            StereotypeSettings = new List<StereotypeSettings>();
            UniqueIdSettings = new List<UniqueIdSettings>();
            UniqueIds = new List<UniqueId>();
            WorkingDays = new List<WorkingDay>();
        }

        public virtual IList<AssignedResourcePool> AssignedResourcePools { get; set; }

        public virtual IList<ProjectBudget> Budgets { get; set; }

        public virtual IList<Calendar> Calendars { get; set; }

        public virtual bool CheckInOfficeDocumentsOnDocumentClose { get; set; }

        public virtual IList<ConfigurableAiAssistantCommand> ConfigurableAiAssistantCommands { get; set; }

        public virtual ValueStream ContainedInValueStream { get; set; }

        public virtual IList<IStereoType> ContextStereoTypes { get; set; }

        public virtual IList<CostCategory> CostCategories { get; set; }

        public virtual string CurrencyUnit { get; set; }

        /// <summary>
        /// CustomColor is a nullable long, so null stays distinct from every number, zero included.
        /// </summary>
        public virtual long? CustomColor { get; set; }

        /// <summary>
        /// The default scheduling kinds, calculation modes, project kind and project status all
        /// start at their enum's zero value on a new project.
        /// </summary>
        public virtual ActivityCalculationMode DefaultActivityCalculationMode { get; set; }

        public virtual ActivityRestrictionKind DefaultActivityRestrictionType { get; set; }

        public virtual ActivitySchedulingKind DefaultActivitySchedulingKind { get; set; }

        public virtual string DefaultFontName { get; set; }

        public virtual double? DefaultFontSize { get; set; }

        /// <summary>
        /// Both working-day times are DateTime values that start at DateTime.MinValue on a new
        /// project, and nothing here checks that the start comes before the end.
        /// </summary>
        public virtual DateTime DefaultWorkingDayEndTime { get; set; }

        public virtual DateTime DefaultWorkingDayStartTime { get; set; }

        /// <summary>
        /// This starts at zero on a new project, and nothing here keeps it positive.
        /// </summary>
        public virtual long DefaultWorkingTimePerDay { get; set; }

        public virtual TimeUnit DefaultWorkingTimeUnit { get; set; }

        public virtual bool DeleteProtectionDisabled { get; set; }

        public virtual bool DisableTimeManager { get; set; }

        public virtual EarnedValueCalculationMode EarnedValueCalculationMode { get; set; }

        public virtual IList<EntityDuplicationSettings> EntityDuplicationSettings { get; set; }

        public virtual IList<ExtensionCommand> ExtensionCommands { get; set; }

        public virtual GeographicalRegion GeographicalRegion { get; set; }

        public virtual long? GridPagingDefaultSize { get; set; }

        /// <summary>
        /// Nullable, like the same property on Organization, so null stays distinct from false.
        /// </summary>
        public virtual bool? GridPagingIsEnabled { get; set; }

        public virtual IList<HourlyRate> HourlyRates { get; set; }

        /// <summary>
        /// The icon bytes stay null until they are set.
        /// </summary>
        public virtual byte[] Icon { get; set; }

        /// <summary>
        /// IsDeleted is only a flag on the object; setting it does not remove the project from
        /// Organization.Projects or from any other list.
        /// </summary>
        public virtual bool IsDeleted { get; set; }

        public virtual bool IsMigratedFromOtherSystem { get; set; }

        public virtual bool IsPublic { get; set; }

        public virtual DirectoryProduct MailAttachmentInbox { get; set; }

        public virtual string MailboxConfiguration { get; set; }

        public virtual double? MaxFileSize { get; set; }

        public virtual Guid MigrationGuid { get; set; }

        public virtual string Note { get; set; }

        public virtual IList<ObjectifTaskConfiguration> ObjectifTaskConfigurations { get; set; }

        public virtual ParentActivityProgressCalculationKind ParentActivityProgressCalculation { get; set; }

        /// <summary>
        /// Nullable, like SourceTemplateRevisionPointId and SourceTemplateUuid, so each of the
        /// three can be absent independently of the others.
        /// </summary>
        public virtual long? PlanningRevisionPoint { get; set; }

        public virtual string ProcessName { get; set; }

        public virtual ContextElementConfiguration ProjectConfiguration { get; set; }

        public virtual ProjectKind ProjectKind { get; set; }

        public virtual ProjectStatusKind ProjectStatus { get; set; }

        public virtual string ProjectWizardConfiguration { get; set; }

        public virtual IList<RemoteProject> RemoteProjectReferences { get; set; }

        public virtual IList<RemoteServiceAuthentication> RemoteServiceAuthentications { get; set; }

        public virtual SchedulingDirection SchedulingDirection { get; set; }

        public virtual SchedulingPrecision SchedulingPrecision { get; set; }

        public virtual bool SetIgnoreChildrenForActivities { get; set; }

        public virtual IList<SettingGroup> SettingGroups { get; set; }

        public virtual string ShortName { get; set; }

        public virtual bool ShowEventsInDynamicChangeStateCommands { get; set; }

        public virtual long? SourceTemplateRevisionPointId { get; set; }

        public virtual Guid? SourceTemplateUuid { get; set; }

        public virtual IList<StereotypeSettings> StereotypeSettings { get; set; }

        public virtual IList<UniqueIdSettings> UniqueIdSettings { get; set; }

        public virtual IList<UniqueId> UniqueIds { get; set; }

        public virtual UploadFileSizeLimit UploadFileSizeLimit { get; set; }

        public virtual IList<WorkingDay> WorkingDays { get; set; }

        /// <summary>
        /// This is the same literal as Organization.SettingGroups_MemberName; because it is not
        /// built with nameof, it does not follow a rename of SettingGroups.
        /// </summary>
        public const string SettingGroups_MemberName = "SettingGroups";
    }
}
