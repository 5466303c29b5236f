/*
 * Carries the state shared across one entity export: optional duplication settings, a
 * per-stereotype cache of default states read through the context's NHibernateSession, a map from
 * variant uuids to original uuids, and one exporter object per entity type exposed as properties.
 * IgnoreChildByExport and GetStateOrInitialState read EntityDuplicationExportInfo on every call,
 * so assigning or clearing it changes the answers of later calls. GetStateOrInitialState queries
 * the database at most once per stereotype id for the life of the context, and it caches a missing
 * default as null so that stereotype is not queried again. AddVariant only fills the uuid map, and
 * a later call for the same variant uuid replaces the earlier entry.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public partial class ExportContext : ExportContextBase
    {
        /// <summary>
        /// Keyed by stereotype id. A value may be null, meaning the stereotype has no behaviour, no
        /// state machine or no initial state, and the key's presence alone prevents a second query.
        /// The field has no initializer, so it holds null until a dictionary is assigned.
        /// GetStateOrInitialState needs it assigned before it reaches the lookup, which happens for
        /// the first element that has a stereotype and does not keep its current state.
        /// </summary>
        private IDictionary<long, IState> stereoTypeIdToDefaultState;

        /// <summary>
        /// Variant element uuid to the uuid of its original, collected before a project export
        /// that checks the variants in the project.
        /// </summary>
        private readonly IDictionary<string, string> variantUuidToOriginalUuid = new Dictionary<string, string>();

        /// <summary>
        /// Set for an export that duplicates entities; tells which children are left out and which
        /// elements get their initial state. Null for a plain export.
        /// </summary>
        public EntityDuplicationExportInfo EntityDuplicationExportInfo { get; set; }

        /// <summary>
        /// True when the duplication info lists the child (by id) to be left out of the collection
        /// ("IElement.OwnedElements", "User.Calendars", ...).
        /// </summary>
        public bool IgnoreChildByExport(string collectionName, long childId)
        {
            // The null check comes first, so a plain export with no duplication info never leaves
            // a child out. With info set, the answer is whatever HasCollectionChildEntityToIgnore
            // returns for that collection name and id. For example, ("User.Calendars", 42) is
            // dropped only when the info lists 42 under that name.
            return EntityDuplicationExportInfo != null && EntityDuplicationExportInfo.HasCollectionChildEntityToIgnore(collectionName, childId);
        }

        /// <summary>
        /// The element's current state; the default state of its stereotype (the initial state of
        /// the state machine that the stereotype's behaviour names) when the element has none or
        /// the duplication info resets it. Each stereotype's default state is looked up once.
        /// </summary>
        public IState GetStateOrInitialState(IElement element)
        {
            // Computed before the current-state check, so ResetCurrentState is asked about every
            // element whenever duplication info is set, even one with no current state. A reset
            // makes the element fall through to its stereotype's default, the same as an element
            // that never had a state.
            bool resetState = EntityDuplicationExportInfo != null && EntityDuplicationExportInfo.ResetCurrentState(element);
            // Example: an element in state S with no reset gets S back unchanged, and neither the
            // cache nor the session is touched. The same element with a reset skips this return
            // and takes the default path below.
            if (element.CurrentState != null && !resetState)
            {
                return element.CurrentState;
            }

            // An element without a stereotype has no default to look up, so it yields null and
            // leaves the cache untouched. A reset element in this case therefore comes back with
            // no state at all, not its old one.
            if (element.StereoType == null)
            {
                return null;
            }

            IState defaultState;
            // TryGetValue also returns true for a cached null, so a stereotype already found to
            // have no initial state is answered from the cache instead of being queried again.
            if (!stereoTypeIdToDefaultState.TryGetValue(element.StereoType.Id, out defaultState))
            {
                // Filters behaviours by stereotype id, orders them by Id ascending and keeps one
                // row. When a stereotype has several behaviours, the one with the lowest Id
                // decides the default. UniqueResult gives null when no row matches.
                StereoTypeBehaviour behaviour = NHibernateSession.CreateCriteria<StereoTypeBehaviour>()
                    .Add(Restrictions.Eq("StereoType.Id", element.StereoType.Id))
                    .AddOrder(Order.Asc("Id"))
                    .SetMaxResults(1)
                    .UniqueResult<StereoTypeBehaviour>();
                // Either missing link gives null: no behaviour row, or a behaviour without a state
                // machine. That null is then cached as the stereotype having no default.
                object initialState = behaviour == null || behaviour.StateMachine == null ? null : behaviour.StateMachine.InitialState;
                if (initialState != null)
                {
                    // Unproxy replaces a lazy-loading proxy with the entity behind it, so the
                    // as-cast below tests the loaded entity's own type rather than the proxy's. It
                    // is skipped for null because there is nothing to resolve.
                    initialState = NHibernateSession.GetSessionImplementation().PersistenceContext.Unproxy(initialState);
                }

                // A non-null value that does not implement IState becomes null here, and that null
                // is what gets cached and returned.
                defaultState = initialState as IState;
                // Stored under the stereotype id whether it is null or not. For example, the first
                // element of stereotype 7 runs the query and stores its result under 7. Every
                // later element of stereotype 7 in this context reuses that result, so a change to
                // that state machine made during the export is not seen.
                stereoTypeIdToDefaultState[element.StereoType.Id] = defaultState;
            }

            // Every element that shares a stereotype and falls through to the default receives the
            // same IState instance, whether it was just loaded or taken from the cache.
            return defaultState;
        }

        /// <summary>
        /// Records that the element with the first uuid is a variant of the one with the second.
        /// </summary>
        public void AddVariant(string variantUuid, string originalUuid)
        {
            // Uses indexer assignment rather than Add, so recording the same variant uuid again
            // replaces its original instead of throwing. Several variant uuids may map to one
            // original. A null variant uuid throws ArgumentNullException from the dictionary.
            variantUuidToOriginalUuid[variantUuid] = originalUuid;
        }

        /// <summary>
        /// The exporter properties below are assigned once in the constructor and never reassigned,
        /// because their setters are private. They are listed in the constructor's order.
        /// </summary>
        public AbstractModelActivityGroupExport AbstractModelActivityGroupExportInstance { get; private set; }
        
        /// <summary>
        /// These are auto-properties with a public getter, so any holder of the context can read an
        /// exporter. Only members of ExportContext can assign one, and until that happens the
        /// getter returns null.
        /// </summary>
        public AcceptedActivityPortStateExport AcceptedActivityPortStateExportInstance { get; private set; }
        
        public AccessTokenExport AccessTokenExportInstance { get; private set; }
        
        public ActivityExport ActivityExportInstance { get; private set; }
        
        public ActivityBudgetExport ActivityBudgetExportInstance { get; private set; }
        
        public ActivityCostExport ActivityCostExportInstance { get; private set; }
        
        public ActivityPortExport ActivityPortExportInstance { get; private set; }
        
        public ActivityRealizePackageRshipExport ActivityRealizePackageRshipExportInstance { get; private set; }
        
        public ActivityRealizeUseCaseRshipExport ActivityRealizeUseCaseRshipExportInstance { get; private set; }
        
        public ActivityResourceExport ActivityResourceExportInstance { get; private set; }
        
        public ActivityResourceWorkingTimeExport ActivityResourceWorkingTimeExportInstance { get; private set; }
        
        public ActivityWorkingTimeExport ActivityWorkingTimeExportInstance { get; private set; }
        
        public AiAssistantThreadIdMappingExport AiAssistantThreadIdMappingExportInstance { get; private set; }
        
        public ArtifactExport ArtifactExportInstance { get; private set; }
        
        public ArtifactRelationshipExport ArtifactRelationshipExportInstance { get; private set; }
        
        public AssignedResourcePoolExport AssignedResourcePoolExportInstance { get; private set; }
        
        public AuthenticatedClientExport AuthenticatedClientExportInstance { get; private set; }
        
        public AvailableDocumentTemplateForStereotypeExport AvailableDocumentTemplateForStereotypeExportInstance { get; private set; }
        
        public AvailableHierarchicalQueryForStereotypeExport AvailableHierarchicalQueryForStereotypeExportInstance { get; private set; }
        
        public BinaryFileExport BinaryFileExportInstance { get; private set; }
        
        public CalendarExport CalendarExportInstance { get; private set; }
        
        public ChatExport ChatExportInstance { get; private set; }
        
        public ChatMessageExport ChatMessageExportInstance { get; private set; }
        
        public ChatProjectGroupExport ChatProjectGroupExportInstance { get; private set; }
        
        public ChatUserExport ChatUserExportInstance { get; private set; }
        
        public ClassExtendsRelationshipExport ClassExtendsRelationshipExportInstance { get; private set; }
        
        public ClassExtensionPointExport ClassExtensionPointExportInstance { get; private set; }
        
        public ClassExtensionPointConstraintExport ClassExtensionPointConstraintExportInstance { get; private set; }
        
        public CommandExtensionViewTypeExport CommandExtensionViewTypeExportInstance { get; private set; }
        
        public ComponentExport ComponentExportInstance { get; private set; }
        
        public ComponentReferenceExport ComponentReferenceExportInstance { get; private set; }
        
        public ConfigurableAiAssistantExport ConfigurableAiAssistantExportInstance { get; private set; }
        
        public ConfigurableAiAssistantCommandExport ConfigurableAiAssistantCommandExportInstance { get; private set; }
        
        public ConfigurableAiAssistantPromptExport ConfigurableAiAssistantPromptExportInstance { get; private set; }
        
        public ConfigurableAiAssistantUserPromptsExport ConfigurableAiAssistantUserPromptsExportInstance { get; private set; }
        
        public ContextElementConfigurationExport ContextElementConfigurationExportInstance { get; private set; }
        
        public ControlFlowExport ControlFlowExportInstance { get; private set; }
        
        public CostCategoryExport CostCategoryExportInstance { get; private set; }
        
        public CostCenterExport CostCenterExportInstance { get; private set; }
        
        public CostCenterResourceExport CostCenterResourceExportInstance { get; private set; }
        
        public CostCenterWorkingTimeExport CostCenterWorkingTimeExportInstance { get; private set; }
        
        public CustomizedViewAttributeExport CustomizedViewAttributeExportInstance { get; private set; }
        
        public CustomizedViewTypeExport CustomizedViewTypeExportInstance { get; private set; }
        
        public CustomizedViewTypeCompositionExport CustomizedViewTypeCompositionExportInstance { get; private set; }
        
        public CustomizedViewTypeContextExport CustomizedViewTypeContextExportInstance { get; private set; }
        
        public CustomizedViewTypeExtensionExport CustomizedViewTypeExtensionExportInstance { get; private set; }
        
        public CustomizedViewTypePathExport CustomizedViewTypePathExportInstance { get; private set; }
        
        public DatabaseSchemaExport DatabaseSchemaExportInstance { get; private set; }
        
        public DatabaseUserExport DatabaseUserExportInstance { get; private set; }
        
        public DescriptionTemplateExport DescriptionTemplateExportInstance { get; private set; }
        
        public DevelopmentTemplateExport DevelopmentTemplateExportInstance { get; private set; }
        
        public DevTemplateReferenceExport DevTemplateReferenceExportInstance { get; private set; }
        
        public DirectoryProductExport DirectoryProductExportInstance { get; private set; }
        
        public DirectoryProductReferenceExport DirectoryProductReferenceExportInstance { get; private set; }
        
        public DocumentExport DocumentExportInstance { get; private set; }
        
        public DocumentCompositionExport DocumentCompositionExportInstance { get; private set; }
        
        public DocumentReferenceExport DocumentReferenceExportInstance { get; private set; }
        
        public DocumentTemplateExport DocumentTemplateExportInstance { get; private set; }
        
        public DocumentTemplateCompositionExport DocumentTemplateCompositionExportInstance { get; private set; }
        
        public DocumentTemplateReferenceExport DocumentTemplateReferenceExportInstance { get; private set; }
        
        public ElementAccessExport ElementAccessExportInstance { get; private set; }
        
        public ElementAccessHistoryExport ElementAccessHistoryExportInstance { get; private set; }
        
        public ElementGroupExport ElementGroupExportInstance { get; private set; }
        
        public ElementGroupCriterionExport ElementGroupCriterionExportInstance { get; private set; }
        
        public ElementGroupItemExport ElementGroupItemExportInstance { get; private set; }
        
        public ElementHierarchyAccessExport ElementHierarchyAccessExportInstance { get; private set; }
        
        public ElementLockExport ElementLockExportInstance { get; private set; }
        
        public ElementNotificationExport ElementNotificationExportInstance { get; private set; }
        
        public ElementPositionExport ElementPositionExportInstance { get; private set; }
        
        public ElementPropertyReferenceExport ElementPropertyReferenceExportInstance { get; private set; }
        
        public ElementRankExport ElementRankExportInstance { get; private set; }
        
        public EmployeeDataAuthorizationExport EmployeeDataAuthorizationExportInstance { get; private set; }
        
        public EmployeePresenceExport EmployeePresenceExportInstance { get; private set; }
        
        public EmployeePresenceEntryExport EmployeePresenceEntryExportInstance { get; private set; }
        
        public EntityDuplicationSettingsExport EntityDuplicationSettingsExportInstance { get; private set; }
        
        public ExtensionExport ExtensionExportInstance { get; private set; }
        
        public ExtensionCommandExport ExtensionCommandExportInstance { get; private set; }
        
        public ExtensionParameterExport ExtensionParameterExportInstance { get; private set; }
        
        public ExtensionSchemaExport ExtensionSchemaExportInstance { get; private set; }
        
        public FileItemExport FileItemExportInstance { get; private set; }
        
        public FileProductExport FileProductExportInstance { get; private set; }
        
        public FileProductReferenceExport FileProductReferenceExportInstance { get; private set; }
        
        public FormExport FormExportInstance { get; private set; }
        
        public FormReferenceExport FormReferenceExportInstance { get; private set; }
        
        public FromCodeReferenceExport FromCodeReferenceExportInstance { get; private set; }
        
        public FunctionalScopeExport FunctionalScopeExportInstance { get; private set; }
        
        public FunctionalScopeCompositionExport FunctionalScopeCompositionExportInstance { get; private set; }
        
        public FunctionalScopeStereotypeConfigurationExport FunctionalScopeStereotypeConfigurationExportInstance { get; private set; }
        
        public GeographicalRegionExport GeographicalRegionExportInstance { get; private set; }
        
        public GlobalSettingExport GlobalSettingExportInstance { get; private set; }
        
        public GlobalSettingGroupExport GlobalSettingGroupExportInstance { get; private set; }
        
        public GlossaryExport GlossaryExportInstance { get; private set; }
        
        public GlossaryEntryExport GlossaryEntryExportInstance { get; private set; }
        
        public HierarchicalQueryExport HierarchicalQueryExportInstance { get; private set; }
        
        public HierarchicalQueryContextElementExport HierarchicalQueryContextElementExportInstance { get; private set; }
        
        public HierarchicalQueryJoinExport HierarchicalQueryJoinExportInstance { get; private set; }
        
        public HierarchicalQueryNavigationInfoExport HierarchicalQueryNavigationInfoExportInstance { get; private set; }
        
        public HierarchicalQueryPropertyExport HierarchicalQueryPropertyExportInstance { get; private set; }
        
        public HourlyRateExport HourlyRateExportInstance { get; private set; }
        
        public IAbstractDiagramExport IAbstractDiagramExportInstance { get; private set; }
        
        public IAbstractDiagramEdgeExport IAbstractDiagramEdgeExportInstance { get; private set; }
        
        public IAbstractDiagramLaneExport IAbstractDiagramLaneExportInstance { get; private set; }
        
        public IAbstractDiagramLaneNodeReferenceExport IAbstractDiagramLaneNodeReferenceExportInstance { get; private set; }
        
        public IAbstractDiagramNodeExport IAbstractDiagramNodeExportInstance { get; private set; }
        
        public IAbstractDiagramRegionExport IAbstractDiagramRegionExportInstance { get; private set; }
        
        public IAbstractDiagramRegionNodeReferenceExport IAbstractDiagramRegionNodeReferenceExportInstance { get; private set; }
        
        public IAbstractSharedEdgePartExport IAbstractSharedEdgePartExportInstance { get; private set; }
        
        public IAbstractUniqueEdgePartExport IAbstractUniqueEdgePartExportInstance { get; private set; }
        
        public IActorExport IActorExportInstance { get; private set; }
        
        public IActorGeneralizationExport IActorGeneralizationExportInstance { get; private set; }
        
        public IAggregationExport IAggregationExportInstance { get; private set; }
        
        public IAssociationExport IAssociationExportInstance { get; private set; }
        
        public IAttributeExport IAttributeExportInstance { get; private set; }
        
        public IClassExport IClassExportInstance { get; private set; }
        
        public IClassEventExport IClassEventExportInstance { get; private set; }
        
        public IClassPropertyExport IClassPropertyExportInstance { get; private set; }
        
        public ICodeExport ICodeExportInstance { get; private set; }
        
        public ICommunicatesRelationshipExport ICommunicatesRelationshipExportInstance { get; private set; }
        
        public IDelegateExport IDelegateExportInstance { get; private set; }
        
        public IDependsRelationshipExport IDependsRelationshipExportInstance { get; private set; }
        
        public IDiagramElementExport IDiagramElementExportInstance { get; private set; }
        
        public IDiagramElementPropertyExport IDiagramElementPropertyExportInstance { get; private set; }
        
        public IDomainDependencyExport IDomainDependencyExportInstance { get; private set; }
        
        public IDomainDependencyPropertyExport IDomainDependencyPropertyExportInstance { get; private set; }
        
        public IDomainElementExport IDomainElementExportInstance { get; private set; }
        
        public IDomainElementPropertyExport IDomainElementPropertyExportInstance { get; private set; }
        
        public IElementExport IElementExportInstance { get; private set; }
        
        public IEnumerationExport IEnumerationExportInstance { get; private set; }
        
        public IEnumerationValueExport IEnumerationValueExportInstance { get; private set; }
        
        public IEnumPropertyTypeExport IEnumPropertyTypeExportInstance { get; private set; }
        
        public IEnumPropertyTypeValueExport IEnumPropertyTypeValueExportInstance { get; private set; }
        
        public IEventTypeExport IEventTypeExportInstance { get; private set; }
        
        public IExtendsRelationshipExport IExtendsRelationshipExportInstance { get; private set; }
        
        public IGeneralisationExport IGeneralisationExportInstance { get; private set; }
        
        public IMethodExport IMethodExportInstance { get; private set; }
        
        public ImportExport ImportExportInstance { get; private set; }
        
        public INamedCodeExport INamedCodeExportInstance { get; private set; }
        
        public IPackageExport IPackageExportInstance { get; private set; }
        
        public IParameterExport IParameterExportInstance { get; private set; }
        
        public IPropertyExport IPropertyExportInstance { get; private set; }
        
        public IPropertyTypeExport IPropertyTypeExportInstance { get; private set; }
        
        public IStateExport IStateExportInstance { get; private set; }
        
        public IStateElementExport IStateElementExportInstance { get; private set; }
        
        public IStateMachineExport IStateMachineExportInstance { get; private set; }
        
        public IStateMachineActionExport IStateMachineActionExportInstance { get; private set; }
        
        public IStateMachineGuardExport IStateMachineGuardExportInstance { get; private set; }
        
        public IStereoTypeExport IStereoTypeExportInstance { get; private set; }
        
        public ITransitionTypeExport ITransitionTypeExportInstance { get; private set; }
        
        public ITypeExport ITypeExportInstance { get; private set; }
        
        public IUninterpretedTextFieldExport IUninterpretedTextFieldExportInstance { get; private set; }
        
        public IUseCaseExport IUseCaseExportInstance { get; private set; }
        
        public IUseCaseGeneralizationExport IUseCaseGeneralizationExportInstance { get; private set; }
        
        public IUsesRelationshipExport IUsesRelationshipExportInstance { get; private set; }
        
        public KeyPerformanceIndicatorExport KeyPerformanceIndicatorExportInstance { get; private set; }
        
        public LoginAttemptExport LoginAttemptExportInstance { get; private set; }
        
        public LoginAttemptHistoryExport LoginAttemptHistoryExportInstance { get; private set; }
        
        public MailExport MailExportInstance { get; private set; }
        
        public MailAttachmentRshipExport MailAttachmentRshipExportInstance { get; private set; }
        
        public MailboxExport MailboxExportInstance { get; private set; }
        
        public MessageExport MessageExportInstance { get; private set; }
        
        public ModelActivityExport ModelActivityExportInstance { get; private set; }
        
        public ModelActivityElementExport ModelActivityElementExportInstance { get; private set; }
        
        public ModelActivityFlowExport ModelActivityFlowExportInstance { get; private set; }
        
        public ModelActivityGroupElementReferenceExport ModelActivityGroupElementReferenceExportInstance { get; private set; }
        
        public ModelActivityPartitionExport ModelActivityPartitionExportInstance { get; private set; }
        
        public ModelActivityPartitionElementExport ModelActivityPartitionElementExportInstance { get; private set; }
        
        public ModelActivityUseCaseReferenceExport ModelActivityUseCaseReferenceExportInstance { get; private set; }
        
        public MultiReviewExport MultiReviewExportInstance { get; private set; }
        
        public MultiReviewAttachmentRshipExport MultiReviewAttachmentRshipExportInstance { get; private set; }
        
        public MultiReviewCommentExport MultiReviewCommentExportInstance { get; private set; }
        
        public NewsfeedExport NewsfeedExportInstance { get; private set; }
        
        public NewsfeedEntryExport NewsfeedEntryExportInstance { get; private set; }
        
        public NotificationMessageExport NotificationMessageExportInstance { get; private set; }
        
        public ObjectifTaskConfigurationExport ObjectifTaskConfigurationExportInstance { get; private set; }
        
        public OrganizationExport OrganizationExportInstance { get; private set; }
        
        public PasswordHistoryExport PasswordHistoryExportInstance { get; private set; }
        
        public PatchExport PatchExportInstance { get; private set; }
        
        public PatternExport PatternExportInstance { get; private set; }
        
        public PatternCompositionExport PatternCompositionExportInstance { get; private set; }
        
        public PatternElementConfigurationExport PatternElementConfigurationExportInstance { get; private set; }
        
        public ProductionSnapshotExport ProductionSnapshotExportInstance { get; private set; }
        
        public ProductionSnapshotBinaryExport ProductionSnapshotBinaryExportInstance { get; private set; }
        
        public ProfileExport ProfileExportInstance { get; private set; }
        
        public ProfileCommandTypeExport ProfileCommandTypeExportInstance { get; private set; }
        
        public ProfileComponentExport ProfileComponentExportInstance { get; private set; }
        
        public ProfilePropertyTypeExport ProfilePropertyTypeExportInstance { get; private set; }
        
        public ProfileStereoTypeExport ProfileStereoTypeExportInstance { get; private set; }
        
        public ProfileViewAttributeExport ProfileViewAttributeExportInstance { get; private set; }
        
        public ProfileViewTypeExport ProfileViewTypeExportInstance { get; private set; }
        
        public ProfileViewTypeCompositionExport ProfileViewTypeCompositionExportInstance { get; private set; }
        
        public ProfileViewTypeExtensionExport ProfileViewTypeExtensionExportInstance { get; private set; }
        
        public ProjectExport ProjectExportInstance { get; private set; }
        
        public ProjectBudgetExport ProjectBudgetExportInstance { get; private set; }
        
        public ProjectGroupExport ProjectGroupExportInstance { get; private set; }
        
        public ProjectGroupFunctionalScopeAssignmentExport ProjectGroupFunctionalScopeAssignmentExportInstance { get; private set; }
        
        public ProjectGroupMemberExport ProjectGroupMemberExportInstance { get; private set; }
        
        public ProjectGroupProfileRshpExport ProjectGroupProfileRshpExportInstance { get; private set; }
        
        public ProjectGroupTransitionTypeAvailibilityExport ProjectGroupTransitionTypeAvailibilityExportInstance { get; private set; }
        
        public ProjectReferenceExport ProjectReferenceExportInstance { get; private set; }
        
        public ProjectUserExport ProjectUserExportInstance { get; private set; }
        
        public ProjectUserAccessRightsExport ProjectUserAccessRightsExportInstance { get; private set; }
        
        public ProjectUserProfileRshpExport ProjectUserProfileRshpExportInstance { get; private set; }
        
        public PseudoStateExport PseudoStateExportInstance { get; private set; }
        
        public QueryInstanceExport QueryInstanceExportInstance { get; private set; }
        
        public QueryInstanceContextElementExport QueryInstanceContextElementExportInstance { get; private set; }
        
        public QueryInstanceReferenceExport QueryInstanceReferenceExportInstance { get; private set; }
        
        public QueryJoinExport QueryJoinExportInstance { get; private set; }
        
        public QueryPropertyExport QueryPropertyExportInstance { get; private set; }
        
        public QueryTypeExport QueryTypeExportInstance { get; private set; }
        
        public ReceivingUserMessageNotificationStatusExport ReceivingUserMessageNotificationStatusExportInstance { get; private set; }
        
        public RecentlySettingExport RecentlySettingExportInstance { get; private set; }
        
        public ReleaseExport ReleaseExportInstance { get; private set; }
        
        public RemoteProjectExport RemoteProjectExportInstance { get; private set; }
        
        public RemoteServiceAuthenticationExport RemoteServiceAuthenticationExportInstance { get; private set; }
        
        public RemoteServiceEndpointAuthenticationExport RemoteServiceEndpointAuthenticationExportInstance { get; private set; }
        
        public ReplicationPointExport ReplicationPointExportInstance { get; private set; }
        
        public ReplicationPointEntityExport ReplicationPointEntityExportInstance { get; private set; }
        
        public ResourcePoolExport ResourcePoolExportInstance { get; private set; }
        
        public ResourcePoolUserExport ResourcePoolUserExportInstance { get; private set; }
        
        public ResourceRequestExport ResourceRequestExportInstance { get; private set; }
        
        public ReviewExport ReviewExportInstance { get; private set; }
        
        public ReviewAttachmentExport ReviewAttachmentExportInstance { get; private set; }
        
        public ReviewCommentRshipExport ReviewCommentRshipExportInstance { get; private set; }
        
        public RevisionPointExport RevisionPointExportInstance { get; private set; }
        
        public SettingGroupExport SettingGroupExportInstance { get; private set; }
        
        public SoftwareProductExport SoftwareProductExportInstance { get; private set; }
        
        public SourceFileExport SourceFileExportInstance { get; private set; }
        
        public StateAccessExport StateAccessExportInstance { get; private set; }
        
        public StaticPropertyExport StaticPropertyExportInstance { get; private set; }
        
        public StereoTypeAggregationExport StereoTypeAggregationExportInstance { get; private set; }
        
        public StereoTypeBehaviourExport StereoTypeBehaviourExportInstance { get; private set; }
        
        public StereotypeDescriptionTemplateExport StereotypeDescriptionTemplateExportInstance { get; private set; }
        
        public StereotypeExtensionRshipExport StereotypeExtensionRshipExportInstance { get; private set; }
        
        public StereotypeSettingsExport StereotypeSettingsExportInstance { get; private set; }
        
        public SystemTemplateExport SystemTemplateExportInstance { get; private set; }
        
        public SystemTemplateUpdateExport SystemTemplateUpdateExportInstance { get; private set; }
        
        public TextSnippetExport TextSnippetExportInstance { get; private set; }
        
        public TypeParameterExport TypeParameterExportInstance { get; private set; }
        
        public UniqueIdExport UniqueIdExportInstance { get; private set; }
        
        public UniqueIdSettingsExport UniqueIdSettingsExportInstance { get; private set; }
        
        public UpdateExport UpdateExportInstance { get; private set; }
        
        public UseCaseAttachRshipExport UseCaseAttachRshipExportInstance { get; private set; }
        
        public UseCaseFlowExport UseCaseFlowExportInstance { get; private set; }
        
        public UseCaseFlowRshpExport UseCaseFlowRshpExportInstance { get; private set; }
        
        public UseCaseFlowStepExport UseCaseFlowStepExportInstance { get; private set; }
        
        public UseCaseStoryExport UseCaseStoryExportInstance { get; private set; }
        
        public UserExport UserExportInstance { get; private set; }
        
        public UserAccessRightsExport UserAccessRightsExportInstance { get; private set; }
        
        public UserProfileRshpExport UserProfileRshpExportInstance { get; private set; }
        
        public UserPromptExport UserPromptExportInstance { get; private set; }
        
        public ValueStreamExport ValueStreamExportInstance { get; private set; }
        
        public VariationExport VariationExportInstance { get; private set; }
        
        public VariationAssetExport VariationAssetExportInstance { get; private set; }
        
        public VariationConfigurationExport VariationConfigurationExportInstance { get; private set; }
        
        public VariationPointExport VariationPointExportInstance { get; private set; }
        
        public VersionControlCommitExport VersionControlCommitExportInstance { get; private set; }
        
        public ViewAttributeExport ViewAttributeExportInstance { get; private set; }
        
        public ViewCommandTypeExport ViewCommandTypeExportInstance { get; private set; }
        
        public ViewGroupExport ViewGroupExportInstance { get; private set; }
        
        public ViewGroupProjectGroupExport ViewGroupProjectGroupExportInstance { get; private set; }
        
        public ViewGroupUserRelationshipExport ViewGroupUserRelationshipExportInstance { get; private set; }
        
        public ViewTypeExport ViewTypeExportInstance { get; private set; }
        
        public ViewTypeCompositionExport ViewTypeCompositionExportInstance { get; private set; }
        
        public ViewTypeExtensionExport ViewTypeExtensionExportInstance { get; private set; }
        
        public ViewTypePathExport ViewTypePathExportInstance { get; private set; }
        
        public WorkingDayExport WorkingDayExportInstance { get; private set; }
        
        public WorkingDayTimeIntervalExport WorkingDayTimeIntervalExportInstance { get; private set; }
        
        public WorkingFolderExport WorkingFolderExportInstance { get; private set; }
        
        public WorkingTypeExport WorkingTypeExportInstance { get; private set; }
        
        public WorkingWeekdayExport WorkingWeekdayExportInstance { get; private set; }
        
        /// <summary>
        /// Like the exporter properties above it, this has a private setter that only
        /// ExportContext's own members can use; read before assignment, it returns null.
        /// </summary>
        public YearlyHolidaysExport YearlyHolidaysExportInstance { get; private set; }
    }
}
