/*
 * Builds one registry of entity importers for an import run and lets callers reach each importer
 * by an entity type name. The constructor creates 271 importers. For each one it stores the
 * importer in its property, attaches the shared OnEntityImported handler to its EntityImported
 * event, and passes this context through RegisterContext. GetImporterInstanceByName maps an exact
 * type-name string to the matching importer property and throws for any other string. The context
 * also keeps a map from a referenced element id to the set of ElementAccess entity ids that point
 * at it. AddReferencingElementAccessIdForElement fills that map and
 * TryReferencingElementAccessIdForElement reads it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Overrides the name lookup of ImportContextBase. Each instance creates its own importer
    /// objects and its own element-access map, so two contexts never share importers or recorded
    /// references.
    /// </summary>
    public class ImportContext : ImportContextBase
    {
        /// <summary>
        /// Maps the id of a referenced element to the ids of ElementAccess entities that refer to
        /// it. Sets are created lazily on the first add for a key, so a key is present only after
        /// at least one id was added for it. No shown code removes keys or ids, so the map only
        /// grows for the life of the context. It is initialized in its declaration, so it already
        /// exists before the constructor body hands this context to any importer.
        /// </summary>
        private IDictionary<long /* referencedElementId */, HashSet<long /* ElementAccess */>> _referencingElementAccessEntityIdsPerElementId = new Dictionary<long, HashSet<long>>();

        /// <summary>
        /// Wires each importer in three steps: create it and store it in its property, subscribe
        /// the shared handler, then call RegisterContext(this). The assignment must come first
        /// because the next two lines read the property back. Because this is handed out before the
        /// constructor finishes, an early importer sees later importer properties still null during
        /// its own RegisterContext call. If any importer constructor or RegisterContext throws, no
        /// context is returned, even though earlier importers already received a reference to it.
        /// </summary>
        public ImportContext()
        {
            // First of the 271 importers built here. When its RegisterContext call runs, the other
            // 270 importer properties are still null, so nothing it reaches through the context
            // during registration can be another importer. GetImporterInstanceByName returns it
            // for the key 'IDependsRelationship'.
            IDependsRelationshipImportInstance = new IDependsRelationshipImport();
            // Subscribing before RegisterContext means an EntityImported event raised during
            // registration already reaches OnEntityImported. The same handler is attached to every
            // importer in this constructor, so it receives events from all entity types and cannot
            // tell them apart by subscription alone.
            IDependsRelationshipImportInstance.EntityImported +=OnEntityImported;
            // Passes this context to the importer while the constructor is still running. Fields
            // with initializers, such as the element-access map, already exist here because
            // initializers run before the constructor body.
            IDependsRelationshipImportInstance.RegisterContext(this);
            // Second importer, reachable as 'IElement'. When it registers, only the importer above
            // is assigned and 269 importer properties are still null.
            IElementImportInstance = new IElementImport();
            // Reads back the property assigned on the line above. If that assignment were moved
            // below this line, the subscription would dereference null and the constructor would
            // throw a NullReferenceException.
            IElementImportInstance.EntityImported +=OnEntityImported;
            IElementImportInstance.RegisterContext(this);
            // Third importer, key 'IType'. The lookup compares keys ordinally and
            // case-sensitively, so 'itype', or 'IType' with a trailing space, falls through to the
            // exception in GetImporterInstanceByName.
            ITypeImportInstance = new ITypeImport();
            ITypeImportInstance.EntityImported +=OnEntityImported;
            ITypeImportInstance.RegisterContext(this);
            // Key 'IClassProperty'. Each case matches the whole string, so the shorter key
            // 'IClass' never returns this importer, and this key never returns the IClass
            // importer.
            IClassPropertyImportInstance = new IClassPropertyImport();
            IClassPropertyImportInstance.EntityImported +=OnEntityImported;
            IClassPropertyImportInstance.RegisterContext(this);
            // Key 'IPackage'. Construction order here differs from the order of the lookup switch
            // and the property list. Only construction order decides which sibling importers are
            // already set when each one registers.
            IPackageImportInstance = new IPackageImport();
            IPackageImportInstance.EntityImported +=OnEntityImported;
            IPackageImportInstance.RegisterContext(this);
            // Key 'IEnumPropertyTypeValue'. It is built sixth and 'IEnumPropertyType' thirteenth,
            // so the IEnumPropertyType importer is still null during this importer's
            // RegisterContext call.
            IEnumPropertyTypeValueImportInstance = new IEnumPropertyTypeValueImport();
            IEnumPropertyTypeValueImportInstance.EntityImported +=OnEntityImported;
            IEnumPropertyTypeValueImportInstance.RegisterContext(this);
            // Seventh importer, key 'IParameter'; 264 importer properties remain unassigned when
            // it registers.
            IParameterImportInstance = new IParameterImport();
            IParameterImportInstance.EntityImported +=OnEntityImported;
            IParameterImportInstance.RegisterContext(this);
            // Key 'IStereoType' with an upper-case T. Keys such as 'StereotypeSettings' use a
            // lower-case t, and the lookup keeps each spelling exactly as written.
            IStereoTypeImportInstance = new IStereoTypeImport();
            IStereoTypeImportInstance.EntityImported +=OnEntityImported;
            IStereoTypeImportInstance.RegisterContext(this);
            // Key 'IMethod'. It is built ninth, after 'IParameter' (seventh), so the parameter
            // importer is already assigned when this one registers.
            IMethodImportInstance = new IMethodImport();
            IMethodImportInstance.EntityImported +=OnEntityImported;
            IMethodImportInstance.RegisterContext(this);
            // Key 'IPropertyType'. 'IProperty' is a separate key whose importer is built
            // fifteenth, and the two never share an instance.
            IPropertyTypeImportInstance = new IPropertyTypeImport();
            IPropertyTypeImportInstance.EntityImported +=OnEntityImported;
            IPropertyTypeImportInstance.RegisterContext(this);
            // Key 'IAggregation'. No subscription made in this constructor is removed in this
            // class, so the handler stays attached for as long as each importer lives.
            IAggregationImportInstance = new IAggregationImport();
            IAggregationImportInstance.EntityImported +=OnEntityImported;
            IAggregationImportInstance.RegisterContext(this);
            // Twelfth importer, key 'IClass'. When it registers, IClassProperty (fourth) and
            // IStereoType (eighth) are already assigned, but IClassEvent (forty-eighth) is not.
            IClassImportInstance = new IClassImport();
            IClassImportInstance.EntityImported +=OnEntityImported;
            IClassImportInstance.RegisterContext(this);
            // Key 'IEnumPropertyType'. In the lookup switch it sits after the 'IEnumeration' keys,
            // but the order of cases there has no effect on which case matches.
            IEnumPropertyTypeImportInstance = new IEnumPropertyTypeImport();
            IEnumPropertyTypeImportInstance.EntityImported +=OnEntityImported;
            IEnumPropertyTypeImportInstance.RegisterContext(this);
            // Key 'IAssociation', fourteenth in construction; 257 properties are still null when
            // it registers.
            IAssociationImportInstance = new IAssociationImport();
            IAssociationImportInstance.EntityImported +=OnEntityImported;
            IAssociationImportInstance.RegisterContext(this);
            // Key 'IProperty'. It is reached only by that exact string; 'IPropertyType' maps to
            // the importer built tenth.
            IPropertyImportInstance = new IPropertyImport();
            IPropertyImportInstance.EntityImported +=OnEntityImported;
            IPropertyImportInstance.RegisterContext(this);
            // Key 'IAttribute'. GetImporterInstanceByName returns this object typed as
            // IEntityImport, so IAttributeImport must be convertible to that interface for this
            // class to compile; the same holds for every importer here.
            IAttributeImportInstance = new IAttributeImport();
            IAttributeImportInstance.EntityImported +=OnEntityImported;
            IAttributeImportInstance.RegisterContext(this);
            // Key 'IDomainElementProperty'. It is built seventeenth, one step before
            // 'IDomainElement', so that importer is still null while this one registers.
            IDomainElementPropertyImportInstance = new IDomainElementPropertyImport();
            IDomainElementPropertyImportInstance.EntityImported +=OnEntityImported;
            IDomainElementPropertyImportInstance.RegisterContext(this);
            // Key 'IDomainElement', the eighteenth importer. IDomainElementProperty above is
            // already assigned by now.
            IDomainElementImportInstance = new IDomainElementImport();
            IDomainElementImportInstance.EntityImported +=OnEntityImported;
            IDomainElementImportInstance.RegisterContext(this);
            // Key 'IAbstractDiagramNode'. The node importer is built before 'IAbstractDiagram'
            // itself (twenty-third), so the diagram importer is null during this registration.
            IAbstractDiagramNodeImportInstance = new IAbstractDiagramNodeImport();
            IAbstractDiagramNodeImportInstance.EntityImported +=OnEntityImported;
            IAbstractDiagramNodeImportInstance.RegisterContext(this);
            // Key 'IDiagramElement', the twentieth importer; 251 properties are still unassigned
            // at its RegisterContext call.
            IDiagramElementImportInstance = new IDiagramElementImport();
            IDiagramElementImportInstance.EntityImported +=OnEntityImported;
            IDiagramElementImportInstance.RegisterContext(this);
            // Key 'IDomainDependency'. Its companion 'IDomainDependencyProperty' follows later as
            // the twenty-fifth importer.
            IDomainDependencyImportInstance = new IDomainDependencyImport();
            IDomainDependencyImportInstance.EntityImported +=OnEntityImported;
            IDomainDependencyImportInstance.RegisterContext(this);
            // Key 'IDiagramElementProperty'. IDiagramElement was assigned two importers earlier,
            // so it is already set here.
            IDiagramElementPropertyImportInstance = new IDiagramElementPropertyImport();
            IDiagramElementPropertyImportInstance.EntityImported +=OnEntityImported;
            IDiagramElementPropertyImportInstance.RegisterContext(this);
            // Key 'IAbstractDiagram', the twenty-third importer. The node, element and
            // element-property diagram importers above are already set.
            IAbstractDiagramImportInstance = new IAbstractDiagramImport();
            IAbstractDiagramImportInstance.EntityImported +=OnEntityImported;
            IAbstractDiagramImportInstance.RegisterContext(this);
            // Key 'IAbstractDiagramEdge'. The edge-part importers 'IAbstractSharedEdgePart' and
            // 'IAbstractUniqueEdgePart' come later (thirty-sixth and thirty-seventh), so they are
            // null during this registration.
            IAbstractDiagramEdgeImportInstance = new IAbstractDiagramEdgeImport();
            IAbstractDiagramEdgeImportInstance.EntityImported +=OnEntityImported;
            IAbstractDiagramEdgeImportInstance.RegisterContext(this);
            // Key 'IDomainDependencyProperty', the twenty-fifth importer; 246 properties remain
            // null while it registers.
            IDomainDependencyPropertyImportInstance = new IDomainDependencyPropertyImport();
            IDomainDependencyPropertyImportInstance.EntityImported +=OnEntityImported;
            IDomainDependencyPropertyImportInstance.RegisterContext(this);
            // Key 'IUseCase'. The whole-string match keeps it apart from 'IUseCaseGeneralization'
            // and from the 'UseCase...' keys without the leading I.
            IUseCaseImportInstance = new IUseCaseImport();
            IUseCaseImportInstance.EntityImported +=OnEntityImported;
            IUseCaseImportInstance.RegisterContext(this);
            // Key 'IActorGeneralization', spelled with a z. It is built before 'IActor'
            // (twenty-ninth), so the actor importer is null while this one registers.
            IActorGeneralizationImportInstance = new IActorGeneralizationImport();
            IActorGeneralizationImportInstance.EntityImported +=OnEntityImported;
            IActorGeneralizationImportInstance.RegisterContext(this);
            // Key 'IUseCaseGeneralization', also spelled with a z, unlike 'IGeneralisation'
            // further down, which keeps its s. A lookup must use each spelling exactly as written.
            IUseCaseGeneralizationImportInstance = new IUseCaseGeneralizationImport();
            IUseCaseGeneralizationImportInstance.EntityImported +=OnEntityImported;
            IUseCaseGeneralizationImportInstance.RegisterContext(this);
            // Key 'IActor', the twenty-ninth importer. IActorGeneralization is already assigned
            // here.
            IActorImportInstance = new IActorImport();
            IActorImportInstance.EntityImported +=OnEntityImported;
            IActorImportInstance.RegisterContext(this);
            // Key 'ICommunicatesRelationship', the thirtieth importer, leaving 241 properties null
            // during its registration.
            ICommunicatesRelationshipImportInstance = new ICommunicatesRelationshipImport();
            ICommunicatesRelationshipImportInstance.EntityImported +=OnEntityImported;
            ICommunicatesRelationshipImportInstance.RegisterContext(this);
            // Key 'IUsesRelationship'. Like the depends, communicates and extends relationship
            // importers near it, it has its own instance and its own subscription to the shared
            // handler.
            IUsesRelationshipImportInstance = new IUsesRelationshipImport();
            IUsesRelationshipImportInstance.EntityImported +=OnEntityImported;
            IUsesRelationshipImportInstance.RegisterContext(this);
            // Key 'IExtendsRelationship'. 'ClassExtendsRelationship' is a different key that
            // returns the importer built sixty-ninth.
            IExtendsRelationshipImportInstance = new IExtendsRelationshipImport();
            IExtendsRelationshipImportInstance.EntityImported +=OnEntityImported;
            IExtendsRelationshipImportInstance.RegisterContext(this);
            // Key 'ModelActivity', the thirty-third in construction and the first importer whose
            // key lacks the leading I.
            ModelActivityImportInstance = new ModelActivityImport();
            ModelActivityImportInstance.EntityImported +=OnEntityImported;
            ModelActivityImportInstance.RegisterContext(this);
            // Key 'Profile'. The many 'Profile...' keys, such as 'ProfileStereoType', are separate
            // whole-string matches that never return this instance.
            ProfileImportInstance = new ProfileImport();
            ProfileImportInstance.EntityImported +=OnEntityImported;
            ProfileImportInstance.RegisterContext(this);
            // Importer for the Import entity type. Its lookup key is just 'Import', so
            // GetImporterInstanceByName("Import") returns ImportImportInstance.
            ImportImportInstance = new ImportImport();
            ImportImportInstance.EntityImported +=OnEntityImported;
            ImportImportInstance.RegisterContext(this);
            // Key 'IAbstractSharedEdgePart', the thirty-sixth importer. 'IAbstractDiagramEdge'
            // (twenty-fourth) is already assigned.
            IAbstractSharedEdgePartImportInstance = new IAbstractSharedEdgePartImport();
            IAbstractSharedEdgePartImportInstance.EntityImported +=OnEntityImported;
            IAbstractSharedEdgePartImportInstance.RegisterContext(this);
            // Key 'IAbstractUniqueEdgePart', the thirty-seventh importer, built right after the
            // shared edge part, which is therefore set here.
            IAbstractUniqueEdgePartImportInstance = new IAbstractUniqueEdgePartImport();
            IAbstractUniqueEdgePartImportInstance.EntityImported +=OnEntityImported;
            IAbstractUniqueEdgePartImportInstance.RegisterContext(this);
            // Key 'ProfileStereoType' with an upper-case T, matching 'IStereoType' rather than the
            // lower-case 'Stereotype...' keys.
            ProfileStereoTypeImportInstance = new ProfileStereoTypeImport();
            ProfileStereoTypeImportInstance.EntityImported +=OnEntityImported;
            ProfileStereoTypeImportInstance.RegisterContext(this);
            // Key 'StaticProperty', the thirty-ninth importer; 232 properties are still unassigned
            // when it registers.
            StaticPropertyImportInstance = new StaticPropertyImport();
            StaticPropertyImportInstance.EntityImported +=OnEntityImported;
            StaticPropertyImportInstance.RegisterContext(this);
            // Key 'IGeneralisation', spelled with an s. A lookup for 'IGeneralization' matches no
            // case and throws.
            IGeneralisationImportInstance = new IGeneralisationImport();
            IGeneralisationImportInstance.EntityImported +=OnEntityImported;
            IGeneralisationImportInstance.RegisterContext(this);
            // Key 'INamedCode'. It is built before 'ICode' (forty-third), so the ICode importer is
            // null during this registration.
            INamedCodeImportInstance = new INamedCodeImport();
            INamedCodeImportInstance.EntityImported +=OnEntityImported;
            INamedCodeImportInstance.RegisterContext(this);
            // Key 'FromCodeReference', the forty-second importer. It sits between the named-code
            // and code importers, so INamedCode is set and ICode is not when it registers.
            FromCodeReferenceImportInstance = new FromCodeReferenceImport();
            FromCodeReferenceImportInstance.EntityImported +=OnEntityImported;
            FromCodeReferenceImportInstance.RegisterContext(this);
            // Key 'ICode'. A lookup for 'ICode' never returns the INamedCode importer, because
            // each case compares whole strings.
            ICodeImportInstance = new ICodeImport();
            ICodeImportInstance.EntityImported +=OnEntityImported;
            ICodeImportInstance.RegisterContext(this);
            // Key 'IAbstractDiagramLane'. The lane node-reference importer follows two steps
            // later, as the forty-sixth.
            IAbstractDiagramLaneImportInstance = new IAbstractDiagramLaneImport();
            IAbstractDiagramLaneImportInstance.EntityImported +=OnEntityImported;
            IAbstractDiagramLaneImportInstance.RegisterContext(this);
            // Key 'IAbstractDiagramRegion', the forty-fifth importer. Its region node-reference
            // companion is built forty-seventh.
            IAbstractDiagramRegionImportInstance = new IAbstractDiagramRegionImport();
            IAbstractDiagramRegionImportInstance.EntityImported +=OnEntityImported;
            IAbstractDiagramRegionImportInstance.RegisterContext(this);
            // Key 'IAbstractDiagramLaneNodeReference'. Both the lane importer and the
            // 'IAbstractDiagramNode' importer (nineteenth) are already assigned here.
            IAbstractDiagramLaneNodeReferenceImportInstance = new IAbstractDiagramLaneNodeReferenceImport();
            IAbstractDiagramLaneNodeReferenceImportInstance.EntityImported +=OnEntityImported;
            IAbstractDiagramLaneNodeReferenceImportInstance.RegisterContext(this);
            // Key 'IAbstractDiagramRegionNodeReference', the forty-seventh importer. The region
            // importer above is assigned by now.
            IAbstractDiagramRegionNodeReferenceImportInstance = new IAbstractDiagramRegionNodeReferenceImport();
            IAbstractDiagramRegionNodeReferenceImportInstance.EntityImported +=OnEntityImported;
            IAbstractDiagramRegionNodeReferenceImportInstance.RegisterContext(this);
            // Key 'IClassEvent', the forty-eighth importer. IClass, built twelfth, is already set.
            IClassEventImportInstance = new IClassEventImport();
            IClassEventImportInstance.EntityImported +=OnEntityImported;
            IClassEventImportInstance.RegisterContext(this);
            // Key 'IDelegate', the forty-ninth importer, with 222 properties still null while it
            // registers.
            IDelegateImportInstance = new IDelegateImport();
            IDelegateImportInstance.EntityImported +=OnEntityImported;
            IDelegateImportInstance.RegisterContext(this);
            // Key 'IEnumeration'. It is separate from 'IEnumPropertyType', and each has its own
            // importer and key.
            IEnumerationImportInstance = new IEnumerationImport();
            IEnumerationImportInstance.EntityImported +=OnEntityImported;
            IEnumerationImportInstance.RegisterContext(this);
            // Key 'IEnumerationValue', built directly after 'IEnumeration', so that importer is
            // already assigned here.
            IEnumerationValueImportInstance = new IEnumerationValueImport();
            IEnumerationValueImportInstance.EntityImported +=OnEntityImported;
            IEnumerationValueImportInstance.RegisterContext(this);
            // Key 'IUninterpretedTextField', the fifty-second importer and the last I-prefixed key
            // built before 'IStateMachine' at eighty-third.
            IUninterpretedTextFieldImportInstance = new IUninterpretedTextFieldImport();
            IUninterpretedTextFieldImportInstance.EntityImported +=OnEntityImported;
            IUninterpretedTextFieldImportInstance.RegisterContext(this);
            // Key 'SourceFile', the fifty-third importer. 'FileItem' is built next and is still
            // null during this registration.
            SourceFileImportInstance = new SourceFileImport();
            SourceFileImportInstance.EntityImported +=OnEntityImported;
            SourceFileImportInstance.RegisterContext(this);
            // Key 'FileItem'. It is unrelated by key to 'FileProduct' and 'FileProductReference',
            // which are built much later as the 162nd and 207th importers.
            FileItemImportInstance = new FileItemImport();
            FileItemImportInstance.EntityImported +=OnEntityImported;
            FileItemImportInstance.RegisterContext(this);
            // Key 'ElementPosition', the fifty-fifth importer; 216 properties remain null at its
            // RegisterContext call.
            ElementPositionImportInstance = new ElementPositionImport();
            ElementPositionImportInstance.EntityImported +=OnEntityImported;
            ElementPositionImportInstance.RegisterContext(this);
            // Key 'ModelActivityElement'. 'ModelActivity' (thirty-third) is already assigned.
            ModelActivityElementImportInstance = new ModelActivityElementImport();
            ModelActivityElementImportInstance.EntityImported +=OnEntityImported;
            ModelActivityElementImportInstance.RegisterContext(this);
            // Key 'AbstractModelActivityGroup', without a leading I, unlike the
            // 'IAbstractDiagram...' keys; 'IAbstractModelActivityGroup' would throw.
            AbstractModelActivityGroupImportInstance = new AbstractModelActivityGroupImport();
            AbstractModelActivityGroupImportInstance.EntityImported +=OnEntityImported;
            AbstractModelActivityGroupImportInstance.RegisterContext(this);
            // Key 'ModelActivityFlow', the fifty-eighth importer. ModelActivity and
            // ModelActivityElement are set by now.
            ModelActivityFlowImportInstance = new ModelActivityFlowImport();
            ModelActivityFlowImportInstance.EntityImported +=OnEntityImported;
            ModelActivityFlowImportInstance.RegisterContext(this);
            // Key 'ModelActivityPartition'. Its element importer 'ModelActivityPartitionElement'
            // follows as the sixty-first.
            ModelActivityPartitionImportInstance = new ModelActivityPartitionImport();
            ModelActivityPartitionImportInstance.EntityImported +=OnEntityImported;
            ModelActivityPartitionImportInstance.RegisterContext(this);
            // Key 'ModelActivityGroupElementReference'. AbstractModelActivityGroup (fifty-seventh)
            // is already assigned when it registers.
            ModelActivityGroupElementReferenceImportInstance = new ModelActivityGroupElementReferenceImport();
            ModelActivityGroupElementReferenceImportInstance.EntityImported +=OnEntityImported;
            ModelActivityGroupElementReferenceImportInstance.RegisterContext(this);
            // Key 'ModelActivityPartitionElement', the sixty-first importer. The partition
            // importer is set three steps earlier.
            ModelActivityPartitionElementImportInstance = new ModelActivityPartitionElementImport();
            ModelActivityPartitionElementImportInstance.EntityImported +=OnEntityImported;
            ModelActivityPartitionElementImportInstance.RegisterContext(this);
            // Key 'DevelopmentTemplate'. The reference importer uses the shorter key
            // 'DevTemplateReference', so the two keys do not share a prefix.
            DevelopmentTemplateImportInstance = new DevelopmentTemplateImport();
            DevelopmentTemplateImportInstance.EntityImported +=OnEntityImported;
            DevelopmentTemplateImportInstance.RegisterContext(this);
            // Key 'DevTemplateReference' exactly; 'DevelopmentTemplateReference' matches no case.
            DevTemplateReferenceImportInstance = new DevTemplateReferenceImport();
            DevTemplateReferenceImportInstance.EntityImported +=OnEntityImported;
            DevTemplateReferenceImportInstance.RegisterContext(this);
            // Key 'Release', the sixty-fourth importer; 207 properties remain unassigned at its
            // registration.
            ReleaseImportInstance = new ReleaseImport();
            ReleaseImportInstance.EntityImported +=OnEntityImported;
            ReleaseImportInstance.RegisterContext(this);
            TypeParameterImportInstance = new TypeParameterImport();
            TypeParameterImportInstance.EntityImported +=OnEntityImported;
            TypeParameterImportInstance.RegisterContext(this);
            // Key 'ElementPropertyReference', the sixty-sixth importer.
            ElementPropertyReferenceImportInstance = new ElementPropertyReferenceImport();
            ElementPropertyReferenceImportInstance.EntityImported +=OnEntityImported;
            ElementPropertyReferenceImportInstance.RegisterContext(this);
            // Key 'ClassExtensionPoint'. Its constraint importer follows immediately as the
            // sixty-eighth.
            ClassExtensionPointImportInstance = new ClassExtensionPointImport();
            ClassExtensionPointImportInstance.EntityImported +=OnEntityImported;
            ClassExtensionPointImportInstance.RegisterContext(this);
            // Key 'ClassExtensionPointConstraint'. ClassExtensionPoint is assigned one step
            // earlier and is already set here.
            ClassExtensionPointConstraintImportInstance = new ClassExtensionPointConstraintImport();
            ClassExtensionPointConstraintImportInstance.EntityImported +=OnEntityImported;
            ClassExtensionPointConstraintImportInstance.RegisterContext(this);
            // Key 'ClassExtendsRelationship'. It is distinct from 'IExtendsRelationship', built
            // thirty-second.
            ClassExtendsRelationshipImportInstance = new ClassExtendsRelationshipImport();
            ClassExtendsRelationshipImportInstance.EntityImported +=OnEntityImported;
            ClassExtendsRelationshipImportInstance.RegisterContext(this);
            // Key 'DescriptionTemplate'. 'StereotypeDescriptionTemplate' is a different key,
            // mapped to the 205th importer.
            DescriptionTemplateImportInstance = new DescriptionTemplateImport();
            DescriptionTemplateImportInstance.EntityImported +=OnEntityImported;
            DescriptionTemplateImportInstance.RegisterContext(this);
            // Key 'Document', the seventy-first importer. 'DocumentTemplate' is built right after
            // it, and 'DocumentReference' only as the 115th.
            DocumentImportInstance = new DocumentImport();
            DocumentImportInstance.EntityImported +=OnEntityImported;
            DocumentImportInstance.RegisterContext(this);
            // Key 'DocumentTemplate'. Its composition importer comes later as the seventy-ninth
            // and its reference importer as the 114th.
            DocumentTemplateImportInstance = new DocumentTemplateImport();
            DocumentTemplateImportInstance.EntityImported +=OnEntityImported;
            DocumentTemplateImportInstance.RegisterContext(this);
            // Key 'BinaryFile', the seventy-third importer; 198 properties remain null at
            // registration.
            BinaryFileImportInstance = new BinaryFileImport();
            BinaryFileImportInstance.EntityImported +=OnEntityImported;
            BinaryFileImportInstance.RegisterContext(this);
            // Key 'ComponentReference', built seventy-fourth, long before 'Component' (123rd), so
            // the component importer is null during this registration.
            ComponentReferenceImportInstance = new ComponentReferenceImport();
            ComponentReferenceImportInstance.EntityImported +=OnEntityImported;
            ComponentReferenceImportInstance.RegisterContext(this);
            // Key 'DocumentComposition'. Document (seventy-first) is already assigned.
            DocumentCompositionImportInstance = new DocumentCompositionImport();
            DocumentCompositionImportInstance.EntityImported +=OnEntityImported;
            DocumentCompositionImportInstance.RegisterContext(this);
            // Key 'Update'. 'SystemTemplateUpdate' is a different key, built as the 175th
            // importer.
            UpdateImportInstance = new UpdateImport();
            UpdateImportInstance.EntityImported +=OnEntityImported;
            UpdateImportInstance.RegisterContext(this);
            // Key 'Patch', the seventy-seventh importer; 194 properties are still unassigned when
            // it registers.
            PatchImportInstance = new PatchImport();
            PatchImportInstance.EntityImported +=OnEntityImported;
            PatchImportInstance.RegisterContext(this);
            // Key 'ProductionSnapshot'. The binary companion 'ProductionSnapshotBinary' is built
            // later, as the eighty-second.
            ProductionSnapshotImportInstance = new ProductionSnapshotImport();
            ProductionSnapshotImportInstance.EntityImported +=OnEntityImported;
            ProductionSnapshotImportInstance.RegisterContext(this);
            // Key 'DocumentTemplateComposition', the seventy-ninth importer. DocumentTemplate
            // (seventy-second) is already assigned.
            DocumentTemplateCompositionImportInstance = new DocumentTemplateCompositionImport();
            DocumentTemplateCompositionImportInstance.EntityImported +=OnEntityImported;
            DocumentTemplateCompositionImportInstance.RegisterContext(this);
            // Key 'SoftwareProduct', the eightieth importer; 191 properties remain null while it
            // registers.
            SoftwareProductImportInstance = new SoftwareProductImport();
            SoftwareProductImportInstance.EntityImported +=OnEntityImported;
            SoftwareProductImportInstance.RegisterContext(this);
            // Key 'SystemTemplate'. 'SystemTemplateUpdate' has its own importer and key.
            SystemTemplateImportInstance = new SystemTemplateImport();
            SystemTemplateImportInstance.EntityImported +=OnEntityImported;
            SystemTemplateImportInstance.RegisterContext(this);
            // Key 'ProductionSnapshotBinary'. ProductionSnapshot is assigned by now.
            ProductionSnapshotBinaryImportInstance = new ProductionSnapshotBinaryImport();
            ProductionSnapshotBinaryImportInstance.EntityImported +=OnEntityImported;
            ProductionSnapshotBinaryImportInstance.RegisterContext(this);
            // Key 'IStateMachine', the eighty-third importer. The state-related importers follow
            // in a run up to the ninetieth.
            IStateMachineImportInstance = new IStateMachineImport();
            IStateMachineImportInstance.EntityImported +=OnEntityImported;
            IStateMachineImportInstance.RegisterContext(this);
            // Key 'IStateElement'. It is built before 'IState', so that importer is null during
            // this registration.
            IStateElementImportInstance = new IStateElementImport();
            IStateElementImportInstance.EntityImported +=OnEntityImported;
            IStateElementImportInstance.RegisterContext(this);
            // Key 'IState'. The whole-string match keeps it apart from 'IStateElement' and the
            // 'IStateMachine...' keys.
            IStateImportInstance = new IStateImport();
            IStateImportInstance.EntityImported +=OnEntityImported;
            IStateImportInstance.RegisterContext(this);
            PseudoStateImportInstance = new PseudoStateImport();
            PseudoStateImportInstance.EntityImported +=OnEntityImported;
            PseudoStateImportInstance.RegisterContext(this);
            // Key 'ITransitionType'. 'ProjectGroupTransitionTypeAvailibility' is a separate key
            // for the 229th importer.
            ITransitionTypeImportInstance = new ITransitionTypeImport();
            ITransitionTypeImportInstance.EntityImported +=OnEntityImported;
            ITransitionTypeImportInstance.RegisterContext(this);
            // Key 'IEventType', the eighty-eighth importer.
            IEventTypeImportInstance = new IEventTypeImport();
            IEventTypeImportInstance.EntityImported +=OnEntityImported;
            IEventTypeImportInstance.RegisterContext(this);
            // Key 'IStateMachineGuard'. IStateMachine (eighty-third) is already assigned.
            IStateMachineGuardImportInstance = new IStateMachineGuardImport();
            IStateMachineGuardImportInstance.EntityImported +=OnEntityImported;
            IStateMachineGuardImportInstance.RegisterContext(this);
            // Key 'IStateMachineAction', the ninetieth importer; 181 properties remain unassigned
            // when it registers.
            IStateMachineActionImportInstance = new IStateMachineActionImport();
            IStateMachineActionImportInstance.EntityImported +=OnEntityImported;
            IStateMachineActionImportInstance.RegisterContext(this);
            // Key 'Activity'. The 'Activity...' keys that follow are whole-string matches, so
            // 'Activity' never returns their importers and they never return this one.
            ActivityImportInstance = new ActivityImport();
            ActivityImportInstance.EntityImported +=OnEntityImported;
            ActivityImportInstance.RegisterContext(this);
            // Key 'ActivityCost', the ninety-second importer. Activity is set one step earlier.
            ActivityCostImportInstance = new ActivityCostImport();
            ActivityCostImportInstance.EntityImported +=OnEntityImported;
            ActivityCostImportInstance.RegisterContext(this);
            // Key 'ActivityPort'. 'AcceptedActivityPortState' is a different key, built as the
            // 158th importer.
            ActivityPortImportInstance = new ActivityPortImport();
            ActivityPortImportInstance.EntityImported +=OnEntityImported;
            ActivityPortImportInstance.RegisterContext(this);
            // Key 'ActivityResource'. Its working-time companion is built next and is null during
            // this registration.
            ActivityResourceImportInstance = new ActivityResourceImport();
            ActivityResourceImportInstance.EntityImported +=OnEntityImported;
            ActivityResourceImportInstance.RegisterContext(this);
            // Key 'ActivityResourceWorkingTime'. ActivityResource is assigned one step earlier.
            ActivityResourceWorkingTimeImportInstance = new ActivityResourceWorkingTimeImport();
            ActivityResourceWorkingTimeImportInstance.EntityImported +=OnEntityImported;
            ActivityResourceWorkingTimeImportInstance.RegisterContext(this);
            // Key 'ActivityWorkingTime', the ninety-sixth importer; the shorter key does not reach
            // 'ActivityResourceWorkingTime'.
            ActivityWorkingTimeImportInstance = new ActivityWorkingTimeImport();
            ActivityWorkingTimeImportInstance.EntityImported +=OnEntityImported;
            ActivityWorkingTimeImportInstance.RegisterContext(this);
            // Key 'ControlFlow', the ninety-seventh importer.
            ControlFlowImportInstance = new ControlFlowImport();
            ControlFlowImportInstance.EntityImported +=OnEntityImported;
            ControlFlowImportInstance.RegisterContext(this);
            // Key 'CostCategory'. 'CostCenter' is a separate key, built much later as the 257th
            // importer.
            CostCategoryImportInstance = new CostCategoryImport();
            CostCategoryImportInstance.EntityImported +=OnEntityImported;
            CostCategoryImportInstance.RegisterContext(this);
            // Key 'GlobalSetting'. Its group importer is built next and is null during this
            // registration.
            GlobalSettingImportInstance = new GlobalSettingImport();
            GlobalSettingImportInstance.EntityImported +=OnEntityImported;
            GlobalSettingImportInstance.RegisterContext(this);
            // Key 'GlobalSettingGroup', the hundredth importer; 171 properties are still null when
            // it registers.
            GlobalSettingGroupImportInstance = new GlobalSettingGroupImport();
            GlobalSettingGroupImportInstance.EntityImported +=OnEntityImported;
            GlobalSettingGroupImportInstance.RegisterContext(this);
            // Key 'Project', the 101st importer. Keys starting with 'Project', such as
            // 'ProjectGroup', each need their full string.
            ProjectImportInstance = new ProjectImport();
            ProjectImportInstance.EntityImported +=OnEntityImported;
            ProjectImportInstance.RegisterContext(this);
            // Key 'ProjectGroup'. Its member importer follows directly.
            ProjectGroupImportInstance = new ProjectGroupImport();
            ProjectGroupImportInstance.EntityImported +=OnEntityImported;
            ProjectGroupImportInstance.RegisterContext(this);
            // Key 'ProjectGroupMember'. Project and ProjectGroup are already assigned.
            ProjectGroupMemberImportInstance = new ProjectGroupMemberImport();
            ProjectGroupMemberImportInstance.EntityImported +=OnEntityImported;
            ProjectGroupMemberImportInstance.RegisterContext(this);
            // Key 'ProjectUser'. 'ProjectUserAccessRights' and 'ProjectUserProfileRshp' are
            // separate keys, built much later.
            ProjectUserImportInstance = new ProjectUserImport();
            ProjectUserImportInstance.EntityImported +=OnEntityImported;
            ProjectUserImportInstance.RegisterContext(this);
            // Key 'ResourcePool'. 'AssignedResourcePool' has its own key and is built as the 232nd
            // importer.
            ResourcePoolImportInstance = new ResourcePoolImport();
            ResourcePoolImportInstance.EntityImported +=OnEntityImported;
            ResourcePoolImportInstance.RegisterContext(this);
            // Key 'ResourcePoolUser', the 106th importer. ResourcePool is set one step earlier.
            ResourcePoolUserImportInstance = new ResourcePoolUserImport();
            ResourcePoolUserImportInstance.EntityImported +=OnEntityImported;
            ResourcePoolUserImportInstance.RegisterContext(this);
            // Key 'ResourceRequest', the 107th importer.
            ResourceRequestImportInstance = new ResourceRequestImport();
            ResourceRequestImportInstance.EntityImported +=OnEntityImported;
            ResourceRequestImportInstance.RegisterContext(this);
            // Key 'User'. It is an exact match, so 'UserPrompt', 'UserAccessRights' and
            // 'UserProfileRshp' each reach their own importers.
            UserImportInstance = new UserImport();
            UserImportInstance.EntityImported +=OnEntityImported;
            UserImportInstance.RegisterContext(this);
            // Key 'ViewGroup'. Its project-group and user-relationship companions are built much
            // later, as the 172nd and 173rd.
            ViewGroupImportInstance = new ViewGroupImport();
            ViewGroupImportInstance.EntityImported +=OnEntityImported;
            ViewGroupImportInstance.RegisterContext(this);
            // Key 'QueryType', the 110th importer. The query join, instance and property importers
            // follow in that order.
            QueryTypeImportInstance = new QueryTypeImport();
            QueryTypeImportInstance.EntityImported +=OnEntityImported;
            QueryTypeImportInstance.RegisterContext(this);
            // Key 'QueryJoin'. 'HierarchicalQueryJoin' is a different key, for the 225th importer.
            QueryJoinImportInstance = new QueryJoinImport();
            QueryJoinImportInstance.EntityImported +=OnEntityImported;
            QueryJoinImportInstance.RegisterContext(this);
            // Key 'QueryInstance'. Its reference and context-element companions come later, as the
            // 117th and 216th.
            QueryInstanceImportInstance = new QueryInstanceImport();
            QueryInstanceImportInstance.EntityImported +=OnEntityImported;
            QueryInstanceImportInstance.RegisterContext(this);
            // Key 'QueryProperty', the 113th importer.
            QueryPropertyImportInstance = new QueryPropertyImport();
            QueryPropertyImportInstance.EntityImported +=OnEntityImported;
            QueryPropertyImportInstance.RegisterContext(this);
            // Key 'DocumentTemplateReference'. DocumentTemplate is assigned by now.
            DocumentTemplateReferenceImportInstance = new DocumentTemplateReferenceImport();
            DocumentTemplateReferenceImportInstance.EntityImported +=OnEntityImported;
            DocumentTemplateReferenceImportInstance.RegisterContext(this);
            // Key 'DocumentReference', the 115th importer. Document is already set.
            DocumentReferenceImportInstance = new DocumentReferenceImport();
            DocumentReferenceImportInstance.EntityImported +=OnEntityImported;
            DocumentReferenceImportInstance.RegisterContext(this);
            // Key 'RevisionPoint', the 116th importer; 155 properties remain null at its
            // registration.
            RevisionPointImportInstance = new RevisionPointImport();
            RevisionPointImportInstance.EntityImported +=OnEntityImported;
            RevisionPointImportInstance.RegisterContext(this);
            // Key 'QueryInstanceReference'. QueryInstance (112th) is already assigned.
            QueryInstanceReferenceImportInstance = new QueryInstanceReferenceImport();
            QueryInstanceReferenceImportInstance.EntityImported +=OnEntityImported;
            QueryInstanceReferenceImportInstance.RegisterContext(this);
            // Key 'UseCaseFlow'. 'UseCaseFlowRshp' is a distinct key, built as the 180th importer.
            UseCaseFlowImportInstance = new UseCaseFlowImport();
            UseCaseFlowImportInstance.EntityImported +=OnEntityImported;
            UseCaseFlowImportInstance.RegisterContext(this);
            // Key 'UseCaseFlowStep'. UseCaseFlow is assigned one step earlier.
            UseCaseFlowStepImportInstance = new UseCaseFlowStepImport();
            UseCaseFlowStepImportInstance.EntityImported +=OnEntityImported;
            UseCaseFlowStepImportInstance.RegisterContext(this);
            // Key 'ModelActivityUseCaseReference', the 120th importer.
            ModelActivityUseCaseReferenceImportInstance = new ModelActivityUseCaseReferenceImport();
            ModelActivityUseCaseReferenceImportInstance.EntityImported +=OnEntityImported;
            ModelActivityUseCaseReferenceImportInstance.RegisterContext(this);
            // Key 'ProfilePropertyType'. 'IPropertyType' is a different key, for the tenth
            // importer.
            ProfilePropertyTypeImportInstance = new ProfilePropertyTypeImport();
            ProfilePropertyTypeImportInstance.EntityImported +=OnEntityImported;
            ProfilePropertyTypeImportInstance.RegisterContext(this);
            // Key 'ProfileComponent'. It is built just before 'Component', so that importer is
            // null while this one registers.
            ProfileComponentImportInstance = new ProfileComponentImport();
            ProfileComponentImportInstance.EntityImported +=OnEntityImported;
            ProfileComponentImportInstance.RegisterContext(this);
            // Key 'Component', the 123rd importer. ComponentReference and ProfileComponent are
            // already assigned.
            ComponentImportInstance = new ComponentImport();
            ComponentImportInstance.EntityImported +=OnEntityImported;
            ComponentImportInstance.RegisterContext(this);
            // Key 'ViewType'. The 'ViewType...' and 'CustomizedViewType...' keys are separate
            // whole-string matches.
            ViewTypeImportInstance = new ViewTypeImport();
            ViewTypeImportInstance.EntityImported +=OnEntityImported;
            ViewTypeImportInstance.RegisterContext(this);
            // Key 'ViewTypeComposition', the 125th importer. ViewType is assigned one step
            // earlier.
            ViewTypeCompositionImportInstance = new ViewTypeCompositionImport();
            ViewTypeCompositionImportInstance.EntityImported +=OnEntityImported;
            ViewTypeCompositionImportInstance.RegisterContext(this);
            // Key 'ViewTypeExtension'. 'ProfileViewTypeExtension' and
            // 'CustomizedViewTypeExtension' are other keys with their own importers.
            ViewTypeExtensionImportInstance = new ViewTypeExtensionImport();
            ViewTypeExtensionImportInstance.EntityImported +=OnEntityImported;
            ViewTypeExtensionImportInstance.RegisterContext(this);
            // Key 'CommandExtensionViewType', the 127th importer. ViewType and its extension
            // importer are already set.
            CommandExtensionViewTypeImportInstance = new CommandExtensionViewTypeImport();
            CommandExtensionViewTypeImportInstance.EntityImported +=OnEntityImported;
            CommandExtensionViewTypeImportInstance.RegisterContext(this);
            // Key 'ViewAttribute'. 'ProfileViewAttribute' and 'CustomizedViewAttribute' are
            // separate keys.
            ViewAttributeImportInstance = new ViewAttributeImport();
            ViewAttributeImportInstance.EntityImported +=OnEntityImported;
            ViewAttributeImportInstance.RegisterContext(this);
            // Key 'ViewCommandType', the 129th importer.
            ViewCommandTypeImportInstance = new ViewCommandTypeImport();
            ViewCommandTypeImportInstance.EntityImported +=OnEntityImported;
            ViewCommandTypeImportInstance.RegisterContext(this);
            // Key 'ProfileViewType', the 130th importer; 141 properties are still null when it
            // registers.
            ProfileViewTypeImportInstance = new ProfileViewTypeImport();
            ProfileViewTypeImportInstance.EntityImported +=OnEntityImported;
            ProfileViewTypeImportInstance.RegisterContext(this);
            // Key 'ProfileViewAttribute'. ProfileViewType is set one step earlier.
            ProfileViewAttributeImportInstance = new ProfileViewAttributeImport();
            ProfileViewAttributeImportInstance.EntityImported +=OnEntityImported;
            ProfileViewAttributeImportInstance.RegisterContext(this);
            // Key 'ProfileCommandType', the 132nd importer.
            ProfileCommandTypeImportInstance = new ProfileCommandTypeImport();
            ProfileCommandTypeImportInstance.EntityImported +=OnEntityImported;
            ProfileCommandTypeImportInstance.RegisterContext(this);
            // Key 'ElementLock', the 133rd importer.
            ElementLockImportInstance = new ElementLockImport();
            ElementLockImportInstance.EntityImported +=OnEntityImported;
            ElementLockImportInstance.RegisterContext(this);
            // Key 'DatabaseSchema'. 'DatabaseUser' is built later, as the 174th importer.
            DatabaseSchemaImportInstance = new DatabaseSchemaImport();
            DatabaseSchemaImportInstance.EntityImported +=OnEntityImported;
            DatabaseSchemaImportInstance.RegisterContext(this);
            // Key 'ProjectUserProfileRshp', with the suffix 'Rshp'; lookups must match that suffix
            // exactly.
            ProjectUserProfileRshpImportInstance = new ProjectUserProfileRshpImport();
            ProjectUserProfileRshpImportInstance.EntityImported +=OnEntityImported;
            ProjectUserProfileRshpImportInstance.RegisterContext(this);
            // Key 'ProjectGroupProfileRshp', with the same 'Rshp' suffix.
            ProjectGroupProfileRshpImportInstance = new ProjectGroupProfileRshpImport();
            ProjectGroupProfileRshpImportInstance.EntityImported +=OnEntityImported;
            ProjectGroupProfileRshpImportInstance.RegisterContext(this);
            // Key 'ProfileViewTypeComposition', the 137th importer.
            ProfileViewTypeCompositionImportInstance = new ProfileViewTypeCompositionImport();
            ProfileViewTypeCompositionImportInstance.EntityImported +=OnEntityImported;
            ProfileViewTypeCompositionImportInstance.RegisterContext(this);
            // Key 'ProfileViewTypeExtension'. ProfileViewType (130th) is already assigned.
            ProfileViewTypeExtensionImportInstance = new ProfileViewTypeExtensionImport();
            ProfileViewTypeExtensionImportInstance.EntityImported +=OnEntityImported;
            ProfileViewTypeExtensionImportInstance.RegisterContext(this);
            // Key 'ViewTypePath'. 'CustomizedViewTypePath' is built four steps later, as the
            // 143rd.
            ViewTypePathImportInstance = new ViewTypePathImport();
            ViewTypePathImportInstance.EntityImported +=OnEntityImported;
            ViewTypePathImportInstance.RegisterContext(this);
            // Key 'CustomizedViewType', the 140th importer. The customized extension, attribute,
            // path and composition importers follow right after it; its context importer comes
            // only as the 184th.
            CustomizedViewTypeImportInstance = new CustomizedViewTypeImport();
            CustomizedViewTypeImportInstance.EntityImported +=OnEntityImported;
            CustomizedViewTypeImportInstance.RegisterContext(this);
            CustomizedViewTypeExtensionImportInstance = new CustomizedViewTypeExtensionImport();
            CustomizedViewTypeExtensionImportInstance.EntityImported +=OnEntityImported;
            CustomizedViewTypeExtensionImportInstance.RegisterContext(this);
            CustomizedViewAttributeImportInstance = new CustomizedViewAttributeImport();
            CustomizedViewAttributeImportInstance.EntityImported +=OnEntityImported;
            CustomizedViewAttributeImportInstance.RegisterContext(this);
            CustomizedViewTypePathImportInstance = new CustomizedViewTypePathImport();
            CustomizedViewTypePathImportInstance.EntityImported +=OnEntityImported;
            CustomizedViewTypePathImportInstance.RegisterContext(this);
            CustomizedViewTypeCompositionImportInstance = new CustomizedViewTypeCompositionImport();
            CustomizedViewTypeCompositionImportInstance.EntityImported +=OnEntityImported;
            CustomizedViewTypeCompositionImportInstance.RegisterContext(this);
            // Key 'UniqueId'. 'UniqueIdSettings' is built as the 171st and is null during this
            // registration.
            UniqueIdImportInstance = new UniqueIdImport();
            UniqueIdImportInstance.EntityImported +=OnEntityImported;
            UniqueIdImportInstance.RegisterContext(this);
            // Key 'Calendar', the 146th importer. The working-weekday, working-day, working-type
            // and time-interval importers follow directly.
            CalendarImportInstance = new CalendarImport();
            CalendarImportInstance.EntityImported +=OnEntityImported;
            CalendarImportInstance.RegisterContext(this);
            WorkingWeekdayImportInstance = new WorkingWeekdayImport();
            WorkingWeekdayImportInstance.EntityImported +=OnEntityImported;
            WorkingWeekdayImportInstance.RegisterContext(this);
            WorkingDayImportInstance = new WorkingDayImport();
            WorkingDayImportInstance.EntityImported +=OnEntityImported;
            WorkingDayImportInstance.RegisterContext(this);
            // Key 'WorkingType', the 149th importer.
            WorkingTypeImportInstance = new WorkingTypeImport();
            WorkingTypeImportInstance.EntityImported +=OnEntityImported;
            WorkingTypeImportInstance.RegisterContext(this);
            // Key 'WorkingDayTimeInterval'. WorkingDay (148th) is already assigned.
            WorkingDayTimeIntervalImportInstance = new WorkingDayTimeIntervalImport();
            WorkingDayTimeIntervalImportInstance.EntityImported +=OnEntityImported;
            WorkingDayTimeIntervalImportInstance.RegisterContext(this);
            // Key 'ReplicationPoint'. Its entity importer is built next.
            ReplicationPointImportInstance = new ReplicationPointImport();
            ReplicationPointImportInstance.EntityImported +=OnEntityImported;
            ReplicationPointImportInstance.RegisterContext(this);
            ReplicationPointEntityImportInstance = new ReplicationPointEntityImport();
            ReplicationPointEntityImportInstance.EntityImported +=OnEntityImported;
            ReplicationPointEntityImportInstance.RegisterContext(this);
            // Key 'Organization', the 153rd importer; 118 properties remain null when it
            // registers.
            OrganizationImportInstance = new OrganizationImport();
            OrganizationImportInstance.EntityImported +=OnEntityImported;
            OrganizationImportInstance.RegisterContext(this);
            // Key 'VariationPoint'. 'Variation', 'VariationAsset' and 'VariationConfiguration'
            // follow in that order, so all three are null here.
            VariationPointImportInstance = new VariationPointImport();
            VariationPointImportInstance.EntityImported +=OnEntityImported;
            VariationPointImportInstance.RegisterContext(this);
            VariationImportInstance = new VariationImport();
            VariationImportInstance.EntityImported +=OnEntityImported;
            VariationImportInstance.RegisterContext(this);
            VariationAssetImportInstance = new VariationAssetImport();
            VariationAssetImportInstance.EntityImported +=OnEntityImported;
            VariationAssetImportInstance.RegisterContext(this);
            VariationConfigurationImportInstance = new VariationConfigurationImport();
            VariationConfigurationImportInstance.EntityImported +=OnEntityImported;
            VariationConfigurationImportInstance.RegisterContext(this);
            // Key 'AcceptedActivityPortState'. ActivityPort (93rd) is already assigned.
            AcceptedActivityPortStateImportInstance = new AcceptedActivityPortStateImport();
            AcceptedActivityPortStateImportInstance.EntityImported +=OnEntityImported;
            AcceptedActivityPortStateImportInstance.RegisterContext(this);
            // Key 'GeographicalRegion', the 159th importer.
            GeographicalRegionImportInstance = new GeographicalRegionImport();
            GeographicalRegionImportInstance.EntityImported +=OnEntityImported;
            GeographicalRegionImportInstance.RegisterContext(this);
            // Key 'YearlyHolidays', plural as written; 'YearlyHoliday' would throw.
            YearlyHolidaysImportInstance = new YearlyHolidaysImport();
            YearlyHolidaysImportInstance.EntityImported +=OnEntityImported;
            YearlyHolidaysImportInstance.RegisterContext(this);
            // Key 'DirectoryProduct'. Its reference importer is built only as the 212th.
            DirectoryProductImportInstance = new DirectoryProductImport();
            DirectoryProductImportInstance.EntityImported +=OnEntityImported;
            DirectoryProductImportInstance.RegisterContext(this);
            FileProductImportInstance = new FileProductImport();
            FileProductImportInstance.EntityImported +=OnEntityImported;
            FileProductImportInstance.RegisterContext(this);
            // Key 'WorkingFolder', the 163rd importer.
            WorkingFolderImportInstance = new WorkingFolderImport();
            WorkingFolderImportInstance.EntityImported +=OnEntityImported;
            WorkingFolderImportInstance.RegisterContext(this);
            // Key 'ElementGroup'. The item importer follows; the criterion importer comes only as
            // the 182nd.
            ElementGroupImportInstance = new ElementGroupImport();
            ElementGroupImportInstance.EntityImported +=OnEntityImported;
            ElementGroupImportInstance.RegisterContext(this);
            ElementGroupItemImportInstance = new ElementGroupItemImport();
            ElementGroupItemImportInstance.EntityImported +=OnEntityImported;
            ElementGroupItemImportInstance.RegisterContext(this);
            // Key 'Pattern'. 'PatternComposition' follows; 'PatternElementConfiguration' comes as
            // the 217th.
            PatternImportInstance = new PatternImport();
            PatternImportInstance.EntityImported +=OnEntityImported;
            PatternImportInstance.RegisterContext(this);
            PatternCompositionImportInstance = new PatternCompositionImport();
            PatternCompositionImportInstance.EntityImported +=OnEntityImported;
            PatternCompositionImportInstance.RegisterContext(this);
            // Key 'SettingGroup'. 'GlobalSettingGroup' (100th) is a different key.
            SettingGroupImportInstance = new SettingGroupImport();
            SettingGroupImportInstance.EntityImported +=OnEntityImported;
            SettingGroupImportInstance.RegisterContext(this);
            // Key 'RecentlySetting', the 169th importer.
            RecentlySettingImportInstance = new RecentlySettingImport();
            RecentlySettingImportInstance.EntityImported +=OnEntityImported;
            RecentlySettingImportInstance.RegisterContext(this);
            // Key 'StereoTypeBehaviour', with an upper-case T and the spelling Behaviour.
            StereoTypeBehaviourImportInstance = new StereoTypeBehaviourImport();
            StereoTypeBehaviourImportInstance.EntityImported +=OnEntityImported;
            StereoTypeBehaviourImportInstance.RegisterContext(this);
            // Key 'UniqueIdSettings'. UniqueId (145th) is already assigned.
            UniqueIdSettingsImportInstance = new UniqueIdSettingsImport();
            UniqueIdSettingsImportInstance.EntityImported +=OnEntityImported;
            UniqueIdSettingsImportInstance.RegisterContext(this);
            ViewGroupProjectGroupImportInstance = new ViewGroupProjectGroupImport();
            ViewGroupProjectGroupImportInstance.EntityImported +=OnEntityImported;
            ViewGroupProjectGroupImportInstance.RegisterContext(this);
            ViewGroupUserRelationshipImportInstance = new ViewGroupUserRelationshipImport();
            ViewGroupUserRelationshipImportInstance.EntityImported +=OnEntityImported;
            ViewGroupUserRelationshipImportInstance.RegisterContext(this);
            // Key 'DatabaseUser', the 174th importer; 97 properties are still null when it
            // registers.
            DatabaseUserImportInstance = new DatabaseUserImport();
            DatabaseUserImportInstance.EntityImported +=OnEntityImported;
            DatabaseUserImportInstance.RegisterContext(this);
            // Key 'SystemTemplateUpdate'. Both SystemTemplate and Update are assigned by now.
            SystemTemplateUpdateImportInstance = new SystemTemplateUpdateImport();
            SystemTemplateUpdateImportInstance.EntityImported +=OnEntityImported;
            SystemTemplateUpdateImportInstance.RegisterContext(this);
            // Key 'Glossary'. The entry importer is built next.
            GlossaryImportInstance = new GlossaryImport();
            GlossaryImportInstance.EntityImported +=OnEntityImported;
            GlossaryImportInstance.RegisterContext(this);
            GlossaryEntryImportInstance = new GlossaryEntryImport();
            GlossaryEntryImportInstance.EntityImported +=OnEntityImported;
            GlossaryEntryImportInstance.RegisterContext(this);
            // Key 'UserProfileRshp', with the 'Rshp' suffix.
            UserProfileRshpImportInstance = new UserProfileRshpImport();
            UserProfileRshpImportInstance.EntityImported +=OnEntityImported;
            UserProfileRshpImportInstance.RegisterContext(this);
            // Key 'UseCaseStory', the 179th importer.
            UseCaseStoryImportInstance = new UseCaseStoryImport();
            UseCaseStoryImportInstance.EntityImported +=OnEntityImported;
            UseCaseStoryImportInstance.RegisterContext(this);
            // Key 'UseCaseFlowRshp' ends in 'Rshp', while the next key, 'UseCaseAttachRship', ends
            // in 'Rship'; each must be passed exactly as written.
            UseCaseFlowRshpImportInstance = new UseCaseFlowRshpImport();
            UseCaseFlowRshpImportInstance.EntityImported +=OnEntityImported;
            UseCaseFlowRshpImportInstance.RegisterContext(this);
            UseCaseAttachRshipImportInstance = new UseCaseAttachRshipImport();
            UseCaseAttachRshipImportInstance.EntityImported +=OnEntityImported;
            UseCaseAttachRshipImportInstance.RegisterContext(this);
            // Key 'ElementGroupCriterion'. ElementGroup (164th) is already assigned.
            ElementGroupCriterionImportInstance = new ElementGroupCriterionImport();
            ElementGroupCriterionImportInstance.EntityImported +=OnEntityImported;
            ElementGroupCriterionImportInstance.RegisterContext(this);
            // Key 'KeyPerformanceIndicator', the 183rd importer.
            KeyPerformanceIndicatorImportInstance = new KeyPerformanceIndicatorImport();
            KeyPerformanceIndicatorImportInstance.EntityImported +=OnEntityImported;
            KeyPerformanceIndicatorImportInstance.RegisterContext(this);
            // Key 'CustomizedViewTypeContext'. CustomizedViewType (140th) is set by now.
            CustomizedViewTypeContextImportInstance = new CustomizedViewTypeContextImport();
            CustomizedViewTypeContextImportInstance.EntityImported +=OnEntityImported;
            CustomizedViewTypeContextImportInstance.RegisterContext(this);
            // Key 'ActivityRealizePackageRship', with 'Rship'. Its use-case counterpart follows.
            ActivityRealizePackageRshipImportInstance = new ActivityRealizePackageRshipImport();
            ActivityRealizePackageRshipImportInstance.EntityImported +=OnEntityImported;
            ActivityRealizePackageRshipImportInstance.RegisterContext(this);
            ActivityRealizeUseCaseRshipImportInstance = new ActivityRealizeUseCaseRshipImport();
            ActivityRealizeUseCaseRshipImportInstance.EntityImported +=OnEntityImported;
            ActivityRealizeUseCaseRshipImportInstance.RegisterContext(this);
            // Key 'ElementRank', the 187th importer; 84 properties remain null while it registers.
            ElementRankImportInstance = new ElementRankImport();
            ElementRankImportInstance.EntityImported +=OnEntityImported;
            ElementRankImportInstance.RegisterContext(this);
            // Key 'Form'. The whole-string match means 'Form' never returns the FormReference
            // importer built next.
            FormImportInstance = new FormImport();
            FormImportInstance.EntityImported +=OnEntityImported;
            FormImportInstance.RegisterContext(this);
            FormReferenceImportInstance = new FormReferenceImport();
            FormReferenceImportInstance.EntityImported +=OnEntityImported;
            FormReferenceImportInstance.RegisterContext(this);
            // Key 'Artifact'. Its relationship importer follows directly.
            ArtifactImportInstance = new ArtifactImport();
            ArtifactImportInstance.EntityImported +=OnEntityImported;
            ArtifactImportInstance.RegisterContext(this);
            ArtifactRelationshipImportInstance = new ArtifactRelationshipImport();
            ArtifactRelationshipImportInstance.EntityImported +=OnEntityImported;
            ArtifactRelationshipImportInstance.RegisterContext(this);
            // Key 'StereoTypeAggregation', with an upper-case T like 'StereoTypeBehaviour'.
            StereoTypeAggregationImportInstance = new StereoTypeAggregationImport();
            StereoTypeAggregationImportInstance.EntityImported +=OnEntityImported;
            StereoTypeAggregationImportInstance.RegisterContext(this);
            ObjectifTaskConfigurationImportInstance = new ObjectifTaskConfigurationImport();
            ObjectifTaskConfigurationImportInstance.EntityImported +=OnEntityImported;
            ObjectifTaskConfigurationImportInstance.RegisterContext(this);
            // Key 'Review'. 'MultiReview' is a separate key, built as the 250th importer.
            ReviewImportInstance = new ReviewImport();
            ReviewImportInstance.EntityImported +=OnEntityImported;
            ReviewImportInstance.RegisterContext(this);
            ReviewAttachmentImportInstance = new ReviewAttachmentImport();
            ReviewAttachmentImportInstance.EntityImported +=OnEntityImported;
            ReviewAttachmentImportInstance.RegisterContext(this);
            // Key 'ReviewCommentRship'. Review and ReviewAttachment are assigned by now.
            ReviewCommentRshipImportInstance = new ReviewCommentRshipImport();
            ReviewCommentRshipImportInstance.EntityImported +=OnEntityImported;
            ReviewCommentRshipImportInstance.RegisterContext(this);
            // Key 'Mailbox' with a lower-case b; 'MailBox' would throw.
            MailboxImportInstance = new MailboxImport();
            MailboxImportInstance.EntityImported +=OnEntityImported;
            MailboxImportInstance.RegisterContext(this);
            // Key 'Mail'. It is never returned for 'Mailbox' or 'MailAttachmentRship'.
            MailImportInstance = new MailImport();
            MailImportInstance.EntityImported +=OnEntityImported;
            MailImportInstance.RegisterContext(this);
            MailAttachmentRshipImportInstance = new MailAttachmentRshipImport();
            MailAttachmentRshipImportInstance.EntityImported +=OnEntityImported;
            MailAttachmentRshipImportInstance.RegisterContext(this);
            // Key 'ProjectReference', the 200th importer; 71 properties remain null.
            ProjectReferenceImportInstance = new ProjectReferenceImport();
            ProjectReferenceImportInstance.EntityImported +=OnEntityImported;
            ProjectReferenceImportInstance.RegisterContext(this);
            // Key 'RemoteProject'. The two remote service authentication importers follow.
            RemoteProjectImportInstance = new RemoteProjectImport();
            RemoteProjectImportInstance.EntityImported +=OnEntityImported;
            RemoteProjectImportInstance.RegisterContext(this);
            RemoteServiceAuthenticationImportInstance = new RemoteServiceAuthenticationImport();
            RemoteServiceAuthenticationImportInstance.EntityImported +=OnEntityImported;
            RemoteServiceAuthenticationImportInstance.RegisterContext(this);
            // Key 'RemoteServiceEndpointAuthentication'. RemoteServiceAuthentication is assigned
            // one step earlier.
            RemoteServiceEndpointAuthenticationImportInstance = new RemoteServiceEndpointAuthenticationImport();
            RemoteServiceEndpointAuthenticationImportInstance.EntityImported +=OnEntityImported;
            RemoteServiceEndpointAuthenticationImportInstance.RegisterContext(this);
            // Key 'StereotypeSettings', with a lower-case t, unlike 'IStereoType'.
            StereotypeSettingsImportInstance = new StereotypeSettingsImport();
            StereotypeSettingsImportInstance.EntityImported +=OnEntityImported;
            StereotypeSettingsImportInstance.RegisterContext(this);
            StereotypeDescriptionTemplateImportInstance = new StereotypeDescriptionTemplateImport();
            StereotypeDescriptionTemplateImportInstance.EntityImported +=OnEntityImported;
            StereotypeDescriptionTemplateImportInstance.RegisterContext(this);
            // Key 'ElementHierarchyAccess'. 'ElementAccess' is a different key, for the 242nd
            // importer.
            ElementHierarchyAccessImportInstance = new ElementHierarchyAccessImport();
            ElementHierarchyAccessImportInstance.EntityImported +=OnEntityImported;
            ElementHierarchyAccessImportInstance.RegisterContext(this);
            // Key 'FileProductReference'. FileProduct (162nd) is already assigned.
            FileProductReferenceImportInstance = new FileProductReferenceImport();
            FileProductReferenceImportInstance.EntityImported +=OnEntityImported;
            FileProductReferenceImportInstance.RegisterContext(this);
            // Key 'Extension', the 208th importer. The schema, command and parameter importers
            // come after it, interleaved with others.
            ExtensionImportInstance = new ExtensionImport();
            ExtensionImportInstance.EntityImported +=OnEntityImported;
            ExtensionImportInstance.RegisterContext(this);
            // Key 'StereotypeExtensionRship'. Extension was assigned one step earlier.
            StereotypeExtensionRshipImportInstance = new StereotypeExtensionRshipImport();
            StereotypeExtensionRshipImportInstance.EntityImported +=OnEntityImported;
            StereotypeExtensionRshipImportInstance.RegisterContext(this);
            ExtensionSchemaImportInstance = new ExtensionSchemaImport();
            ExtensionSchemaImportInstance.EntityImported +=OnEntityImported;
            ExtensionSchemaImportInstance.RegisterContext(this);
            ExtensionCommandImportInstance = new ExtensionCommandImport();
            ExtensionCommandImportInstance.EntityImported +=OnEntityImported;
            ExtensionCommandImportInstance.RegisterContext(this);
            // Key 'DirectoryProductReference'. DirectoryProduct (161st) is assigned.
            DirectoryProductReferenceImportInstance = new DirectoryProductReferenceImport();
            DirectoryProductReferenceImportInstance.EntityImported +=OnEntityImported;
            DirectoryProductReferenceImportInstance.RegisterContext(this);
            ExtensionParameterImportInstance = new ExtensionParameterImport();
            ExtensionParameterImportInstance.EntityImported +=OnEntityImported;
            ExtensionParameterImportInstance.RegisterContext(this);
            // Key 'HourlyRate', the 214th importer.
            HourlyRateImportInstance = new HourlyRateImport();
            HourlyRateImportInstance.EntityImported +=OnEntityImported;
            HourlyRateImportInstance.RegisterContext(this);
            // Key 'ActivityBudget'. 'ProjectBudget' is built as the 230th.
            ActivityBudgetImportInstance = new ActivityBudgetImport();
            ActivityBudgetImportInstance.EntityImported +=OnEntityImported;
            ActivityBudgetImportInstance.RegisterContext(this);
            // Key 'QueryInstanceContextElement'. 'HierarchicalQueryContextElement' is a separate
            // key.
            QueryInstanceContextElementImportInstance = new QueryInstanceContextElementImport();
            QueryInstanceContextElementImportInstance.EntityImported +=OnEntityImported;
            QueryInstanceContextElementImportInstance.RegisterContext(this);
            PatternElementConfigurationImportInstance = new PatternElementConfigurationImport();
            PatternElementConfigurationImportInstance.EntityImported +=OnEntityImported;
            PatternElementConfigurationImportInstance.RegisterContext(this);
            // Key 'TextSnippet', the 218th importer; 53 properties remain null.
            TextSnippetImportInstance = new TextSnippetImport();
            TextSnippetImportInstance.EntityImported +=OnEntityImported;
            TextSnippetImportInstance.RegisterContext(this);
            // Key 'FunctionalScope'. The composition, project-group assignment and stereotype
            // configuration importers follow in that order.
            FunctionalScopeImportInstance = new FunctionalScopeImport();
            FunctionalScopeImportInstance.EntityImported +=OnEntityImported;
            FunctionalScopeImportInstance.RegisterContext(this);
            FunctionalScopeCompositionImportInstance = new FunctionalScopeCompositionImport();
            FunctionalScopeCompositionImportInstance.EntityImported +=OnEntityImported;
            FunctionalScopeCompositionImportInstance.RegisterContext(this);
            // Key 'ProjectGroupFunctionalScopeAssignment'. Both ProjectGroup and FunctionalScope
            // are assigned.
            ProjectGroupFunctionalScopeAssignmentImportInstance = new ProjectGroupFunctionalScopeAssignmentImport();
            ProjectGroupFunctionalScopeAssignmentImportInstance.EntityImported +=OnEntityImported;
            ProjectGroupFunctionalScopeAssignmentImportInstance.RegisterContext(this);
            FunctionalScopeStereotypeConfigurationImportInstance = new FunctionalScopeStereotypeConfigurationImport();
            FunctionalScopeStereotypeConfigurationImportInstance.EntityImported +=OnEntityImported;
            FunctionalScopeStereotypeConfigurationImportInstance.RegisterContext(this);
            // Key 'HierarchicalQuery'. Its context-element, join, property and navigation-info
            // importers follow directly, each with its own 'HierarchicalQuery...' key.
            HierarchicalQueryImportInstance = new HierarchicalQueryImport();
            HierarchicalQueryImportInstance.EntityImported +=OnEntityImported;
            HierarchicalQueryImportInstance.RegisterContext(this);
            HierarchicalQueryContextElementImportInstance = new HierarchicalQueryContextElementImport();
            HierarchicalQueryContextElementImportInstance.EntityImported +=OnEntityImported;
            HierarchicalQueryContextElementImportInstance.RegisterContext(this);
            HierarchicalQueryJoinImportInstance = new HierarchicalQueryJoinImport();
            HierarchicalQueryJoinImportInstance.EntityImported +=OnEntityImported;
            HierarchicalQueryJoinImportInstance.RegisterContext(this);
            HierarchicalQueryPropertyImportInstance = new HierarchicalQueryPropertyImport();
            HierarchicalQueryPropertyImportInstance.EntityImported +=OnEntityImported;
            HierarchicalQueryPropertyImportInstance.RegisterContext(this);
            HierarchicalQueryNavigationInfoImportInstance = new HierarchicalQueryNavigationInfoImport();
            HierarchicalQueryNavigationInfoImportInstance.EntityImported +=OnEntityImported;
            HierarchicalQueryNavigationInfoImportInstance.RegisterContext(this);
            // Key 'StateAccess', the 228th importer.
            StateAccessImportInstance = new StateAccessImport();
            StateAccessImportInstance.EntityImported +=OnEntityImported;
            StateAccessImportInstance.RegisterContext(this);
            // Key 'ProjectGroupTransitionTypeAvailibility', spelled exactly so; 'Availability'
            // matches no case.
            ProjectGroupTransitionTypeAvailibilityImportInstance = new ProjectGroupTransitionTypeAvailibilityImport();
            ProjectGroupTransitionTypeAvailibilityImportInstance.EntityImported +=OnEntityImported;
            ProjectGroupTransitionTypeAvailibilityImportInstance.RegisterContext(this);
            // Key 'ProjectBudget', the 230th importer.
            ProjectBudgetImportInstance = new ProjectBudgetImport();
            ProjectBudgetImportInstance.EntityImported +=OnEntityImported;
            ProjectBudgetImportInstance.RegisterContext(this);
            // Key 'ValueStream', the 231st importer; 40 properties remain null.
            ValueStreamImportInstance = new ValueStreamImport();
            ValueStreamImportInstance.EntityImported +=OnEntityImported;
            ValueStreamImportInstance.RegisterContext(this);
            AssignedResourcePoolImportInstance = new AssignedResourcePoolImport();
            AssignedResourcePoolImportInstance.EntityImported +=OnEntityImported;
            AssignedResourcePoolImportInstance.RegisterContext(this);
            // Key 'ElementNotification'. 'NotificationMessage' is built as the 239th.
            ElementNotificationImportInstance = new ElementNotificationImport();
            ElementNotificationImportInstance.EntityImported +=OnEntityImported;
            ElementNotificationImportInstance.RegisterContext(this);
            // Key 'ChatProjectGroup'. It is built before 'Chat', so the chat importer is null
            // during this registration.
            ChatProjectGroupImportInstance = new ChatProjectGroupImport();
            ChatProjectGroupImportInstance.EntityImported +=OnEntityImported;
            ChatProjectGroupImportInstance.RegisterContext(this);
            // Key 'Chat'. The exact match keeps it apart from 'ChatUser', 'ChatMessage' and
            // 'ChatProjectGroup'.
            ChatImportInstance = new ChatImport();
            ChatImportInstance.EntityImported +=OnEntityImported;
            ChatImportInstance.RegisterContext(this);
            ChatUserImportInstance = new ChatUserImport();
            ChatUserImportInstance.EntityImported +=OnEntityImported;
            ChatUserImportInstance.RegisterContext(this);
            ChatMessageImportInstance = new ChatMessageImport();
            ChatMessageImportInstance.EntityImported +=OnEntityImported;
            ChatMessageImportInstance.RegisterContext(this);
            // Key 'Message'. 'ChatMessage' and 'NotificationMessage' are other keys.
            MessageImportInstance = new MessageImport();
            MessageImportInstance.EntityImported +=OnEntityImported;
            MessageImportInstance.RegisterContext(this);
            NotificationMessageImportInstance = new NotificationMessageImport();
            NotificationMessageImportInstance.EntityImported +=OnEntityImported;
            NotificationMessageImportInstance.RegisterContext(this);
            // Key 'ReceivingUserMessageNotificationStatus', the 240th importer.
            ReceivingUserMessageNotificationStatusImportInstance = new ReceivingUserMessageNotificationStatusImport();
            ReceivingUserMessageNotificationStatusImportInstance.EntityImported +=OnEntityImported;
            ReceivingUserMessageNotificationStatusImportInstance.RegisterContext(this);
            // Key 'ElementAccessHistory'. It is built one step before 'ElementAccess', so that
            // importer is null while this one registers.
            ElementAccessHistoryImportInstance = new ElementAccessHistoryImport();
            ElementAccessHistoryImportInstance.EntityImported +=OnEntityImported;
            ElementAccessHistoryImportInstance.RegisterContext(this);
            // Key 'ElementAccess', the 242nd importer. Per its declaration, the element-access map
            // of this context holds ids of this entity type.
            ElementAccessImportInstance = new ElementAccessImport();
            ElementAccessImportInstance.EntityImported +=OnEntityImported;
            ElementAccessImportInstance.RegisterContext(this);
            // Key 'ProjectUserAccessRights'. 'UserAccessRights' is the next importer.
            ProjectUserAccessRightsImportInstance = new ProjectUserAccessRightsImport();
            ProjectUserAccessRightsImportInstance.EntityImported +=OnEntityImported;
            ProjectUserAccessRightsImportInstance.RegisterContext(this);
            UserAccessRightsImportInstance = new UserAccessRightsImport();
            UserAccessRightsImportInstance.EntityImported +=OnEntityImported;
            UserAccessRightsImportInstance.RegisterContext(this);
            // Key 'EntityDuplicationSettings'. The EntityDuplicationExportInfo property of this
            // context is separate state that this constructor does not set.
            EntityDuplicationSettingsImportInstance = new EntityDuplicationSettingsImport();
            EntityDuplicationSettingsImportInstance.EntityImported +=OnEntityImported;
            EntityDuplicationSettingsImportInstance.RegisterContext(this);
            // Key 'Newsfeed'. Its entry importer follows.
            NewsfeedImportInstance = new NewsfeedImport();
            NewsfeedImportInstance.EntityImported +=OnEntityImported;
            NewsfeedImportInstance.RegisterContext(this);
            NewsfeedEntryImportInstance = new NewsfeedEntryImport();
            NewsfeedEntryImportInstance.EntityImported +=OnEntityImported;
            NewsfeedEntryImportInstance.RegisterContext(this);
            // Key 'VersionControlCommit', the 248th importer.
            VersionControlCommitImportInstance = new VersionControlCommitImport();
            VersionControlCommitImportInstance.EntityImported +=OnEntityImported;
            VersionControlCommitImportInstance.RegisterContext(this);
            // Key 'AccessToken', the 249th importer; 22 properties remain null.
            AccessTokenImportInstance = new AccessTokenImport();
            AccessTokenImportInstance.EntityImported +=OnEntityImported;
            AccessTokenImportInstance.RegisterContext(this);
            // Key 'MultiReview'. Its comment and attachment importers are built as the 255th and
            // 256th.
            MultiReviewImportInstance = new MultiReviewImport();
            MultiReviewImportInstance.EntityImported +=OnEntityImported;
            MultiReviewImportInstance.RegisterContext(this);
            // Key 'AuthenticatedClient', the 251st importer.
            AuthenticatedClientImportInstance = new AuthenticatedClientImport();
            AuthenticatedClientImportInstance.EntityImported +=OnEntityImported;
            AuthenticatedClientImportInstance.RegisterContext(this);
            // Key 'AvailableHierarchicalQueryForStereotype', with a lower-case t at the end.
            // HierarchicalQuery (223rd) is already assigned.
            AvailableHierarchicalQueryForStereotypeImportInstance = new AvailableHierarchicalQueryForStereotypeImport();
            AvailableHierarchicalQueryForStereotypeImportInstance.EntityImported +=OnEntityImported;
            AvailableHierarchicalQueryForStereotypeImportInstance.RegisterContext(this);
            // Key 'AvailableDocumentTemplateForStereotype'. DocumentTemplate is long since
            // assigned.
            AvailableDocumentTemplateForStereotypeImportInstance = new AvailableDocumentTemplateForStereotypeImport();
            AvailableDocumentTemplateForStereotypeImportInstance.EntityImported +=OnEntityImported;
            AvailableDocumentTemplateForStereotypeImportInstance.RegisterContext(this);       
            // Key 'ContextElementConfiguration', the 254th importer.
            ContextElementConfigurationImportInstance = new ContextElementConfigurationImport();
            ContextElementConfigurationImportInstance.EntityImported +=OnEntityImported;
            ContextElementConfigurationImportInstance.RegisterContext(this);
            MultiReviewCommentImportInstance = new MultiReviewCommentImport();
            MultiReviewCommentImportInstance.EntityImported +=OnEntityImported;
            MultiReviewCommentImportInstance.RegisterContext(this);
            // Key 'MultiReviewAttachmentRship'. MultiReview is assigned by now.
            MultiReviewAttachmentRshipImportInstance = new MultiReviewAttachmentRshipImport();
            MultiReviewAttachmentRshipImportInstance.EntityImported +=OnEntityImported;
            MultiReviewAttachmentRshipImportInstance.RegisterContext(this);
            // Key 'CostCenter'. The resource and working-time companions follow.
            CostCenterImportInstance = new CostCenterImport();
            CostCenterImportInstance.EntityImported +=OnEntityImported;
            CostCenterImportInstance.RegisterContext(this);
            CostCenterResourceImportInstance = new CostCenterResourceImport();
            CostCenterResourceImportInstance.EntityImported +=OnEntityImported;
            CostCenterResourceImportInstance.RegisterContext(this);
            CostCenterWorkingTimeImportInstance = new CostCenterWorkingTimeImport();
            CostCenterWorkingTimeImportInstance.EntityImported +=OnEntityImported;
            CostCenterWorkingTimeImportInstance.RegisterContext(this);
            // Key 'EmployeePresenceEntry'. It is built before 'EmployeePresence' (264th), so that
            // importer is null here.
            EmployeePresenceEntryImportInstance = new EmployeePresenceEntryImport();
            EmployeePresenceEntryImportInstance.EntityImported +=OnEntityImported;
            EmployeePresenceEntryImportInstance.RegisterContext(this);
            // Key 'PasswordHistory', the 261st importer.
            PasswordHistoryImportInstance = new PasswordHistoryImport();
            PasswordHistoryImportInstance.EntityImported +=OnEntityImported;
            PasswordHistoryImportInstance.RegisterContext(this);
            // Key 'LoginAttemptHistory'. It is built before 'LoginAttempt', which is next.
            LoginAttemptHistoryImportInstance = new LoginAttemptHistoryImport();
            LoginAttemptHistoryImportInstance.EntityImported +=OnEntityImported;
            LoginAttemptHistoryImportInstance.RegisterContext(this);
            LoginAttemptImportInstance = new LoginAttemptImport();
            LoginAttemptImportInstance.EntityImported +=OnEntityImported;
            LoginAttemptImportInstance.RegisterContext(this);
            EmployeePresenceImportInstance = new EmployeePresenceImport();
            EmployeePresenceImportInstance.EntityImported +=OnEntityImported;
            EmployeePresenceImportInstance.RegisterContext(this);
            // Key 'EmployeeDataAuthorization', the 265th importer.
            EmployeeDataAuthorizationImportInstance = new EmployeeDataAuthorizationImport();
            EmployeeDataAuthorizationImportInstance.EntityImported +=OnEntityImported;
            EmployeeDataAuthorizationImportInstance.RegisterContext(this);
            // Key 'ConfigurableAiAssistant'. The prompt, user-prompt and thread-id importers
            // follow, and the command importer comes last of all.
            ConfigurableAiAssistantImportInstance = new ConfigurableAiAssistantImport();
            ConfigurableAiAssistantImportInstance.EntityImported +=OnEntityImported;
            ConfigurableAiAssistantImportInstance.RegisterContext(this);
            ConfigurableAiAssistantPromptImportInstance = new ConfigurableAiAssistantPromptImport();
            ConfigurableAiAssistantPromptImportInstance.EntityImported +=OnEntityImported;
            ConfigurableAiAssistantPromptImportInstance.RegisterContext(this);
            // Key 'UserPrompt'. 'ConfigurableAiAssistantUserPrompts' ends in a plural s and is a
            // different key.
            UserPromptImportInstance = new UserPromptImport();
            UserPromptImportInstance.EntityImported +=OnEntityImported;
            UserPromptImportInstance.RegisterContext(this);
            ConfigurableAiAssistantUserPromptsImportInstance = new ConfigurableAiAssistantUserPromptsImport();
            ConfigurableAiAssistantUserPromptsImportInstance.EntityImported +=OnEntityImported;
            ConfigurableAiAssistantUserPromptsImportInstance.RegisterContext(this);
            // Key 'AiAssistantThreadIdMapping', the 270th importer.
            AiAssistantThreadIdMappingImportInstance = new AiAssistantThreadIdMappingImport();
            AiAssistantThreadIdMappingImportInstance.EntityImported +=OnEntityImported;
            AiAssistantThreadIdMappingImportInstance.RegisterContext(this);
            // Key 'ConfigurableAiAssistantCommand', the 271st and last importer. In the lookup
            // switch it sits among the other 'ConfigurableAiAssistant' keys, since construction
            // order and lookup order are independent.
            ConfigurableAiAssistantCommandImportInstance = new ConfigurableAiAssistantCommandImport();
            ConfigurableAiAssistantCommandImportInstance.EntityImported += OnEntityImported;
            // Last registration. Every importer property, this one included, is assigned when it
            // runs, so this is the only RegisterContext call that sees the full set.
            ConfigurableAiAssistantCommandImportInstance.RegisterContext(this);
        }

        /// <summary>
        /// Returns a specific import instance by name
        /// </summary> 
        public override IEntityImport GetImporterInstanceByName(string name)
        {
            // Matches name against constant keys with ordinal, case-sensitive string equality.
            // Each key is the importer type's name without its trailing 'Import'. C# does not
            // allow two case labels with the same constant, so each string reaches at most one
            // case and the order of cases has no effect. A null name matches no case and reaches
            // the throw below.
            switch (name)
            {
                // Adding an entity needs a property, a creation block in the constructor and a
                // case here. Without the case, the lookup throws; without the creation block, the
                // property stays null and the case returns null.
                case "AbstractModelActivityGroup":
                    // Returns the instance created in the constructor rather than a new one, so
                    // every lookup for the same name in one context yields the same object.
                    return AbstractModelActivityGroupImportInstance;
                case "AcceptedActivityPortState":
                    return AcceptedActivityPortStateImportInstance;
                case "AccessToken":
                    return AccessTokenImportInstance;
                // 'Activity' matches only that exact string; 'ActivityBudget', 'ActivityCost' and
                // the other longer keys below are not reached by prefix.
                case "Activity":
                    return ActivityImportInstance;
                case "ActivityBudget":
                    return ActivityBudgetImportInstance;
                case "ActivityCost":
                    return ActivityCostImportInstance;
                case "ActivityPort":
                    return ActivityPortImportInstance;
                case "ActivityRealizePackageRship":
                    return ActivityRealizePackageRshipImportInstance;
                case "ActivityRealizeUseCaseRship":
                    return ActivityRealizeUseCaseRshipImportInstance;
                case "ActivityResource":
                    return ActivityResourceImportInstance;
                case "ActivityResourceWorkingTime":
                    return ActivityResourceWorkingTimeImportInstance;
                case "ActivityWorkingTime":
                    return ActivityWorkingTimeImportInstance;
                // This key begins with 'AiAssistant', while the other assistant keys begin with
                // 'ConfigurableAiAssistant'.
                case "AiAssistantThreadIdMapping":
                    return AiAssistantThreadIdMappingImportInstance;
                case "Artifact":
                    return ArtifactImportInstance;
                case "ArtifactRelationship":
                    return ArtifactRelationshipImportInstance;
                case "AssignedResourcePool":
                    return AssignedResourcePoolImportInstance;
                case "AuthenticatedClient":
                    return AuthenticatedClientImportInstance;
                case "AvailableDocumentTemplateForStereotype":
                    return AvailableDocumentTemplateForStereotypeImportInstance;
                case "AvailableHierarchicalQueryForStereotype":
                    return AvailableHierarchicalQueryForStereotypeImportInstance;
                case "BinaryFile":
                    return BinaryFileImportInstance;
                case "Calendar":
                    return CalendarImportInstance;
                case "Chat":
                    return ChatImportInstance;
                case "ChatMessage":
                    return ChatMessageImportInstance;
                case "ChatProjectGroup":
                    return ChatProjectGroupImportInstance;
                case "ChatUser":
                    return ChatUserImportInstance;
                case "ClassExtendsRelationship":
                    return ClassExtendsRelationshipImportInstance;
                case "ClassExtensionPoint":
                    return ClassExtensionPointImportInstance;
                case "ClassExtensionPointConstraint":
                    return ClassExtensionPointConstraintImportInstance;
                case "CommandExtensionViewType":
                    return CommandExtensionViewTypeImportInstance;
                case "Component":
                    return ComponentImportInstance;
                case "ComponentReference":
                    return ComponentReferenceImportInstance;
                // The four 'ConfigurableAiAssistant...' keys are whole strings; this bare key
                // returns only the assistant importer.
                case "ConfigurableAiAssistant":
                    return ConfigurableAiAssistantImportInstance;
                // Listed here among its siblings, although its importer is the last one built.
                case "ConfigurableAiAssistantCommand":
                    return ConfigurableAiAssistantCommandImportInstance;
                case "ConfigurableAiAssistantPrompt":
                    return ConfigurableAiAssistantPromptImportInstance;
                case "ConfigurableAiAssistantUserPrompts":
                    return ConfigurableAiAssistantUserPromptsImportInstance;
                case "ContextElementConfiguration":
                    return ContextElementConfigurationImportInstance;
                case "ControlFlow":
                    return ControlFlowImportInstance;
                case "CostCategory":
                    return CostCategoryImportInstance;
                case "CostCenter":
                    return CostCenterImportInstance;
                case "CostCenterResource":
                    return CostCenterResourceImportInstance;
                case "CostCenterWorkingTime":
                    return CostCenterWorkingTimeImportInstance;
                case "CustomizedViewAttribute":
                    return CustomizedViewAttributeImportInstance;
                case "CustomizedViewType":
                    return CustomizedViewTypeImportInstance;
                case "CustomizedViewTypeComposition":
                    return CustomizedViewTypeCompositionImportInstance;
                case "CustomizedViewTypeContext":
                    return CustomizedViewTypeContextImportInstance;
                case "CustomizedViewTypeExtension":
                    return CustomizedViewTypeExtensionImportInstance;
                case "CustomizedViewTypePath":
                    return CustomizedViewTypePathImportInstance;
                case "DatabaseSchema":
                    return DatabaseSchemaImportInstance;
                case "DatabaseUser":
                    return DatabaseUserImportInstance;
                case "DescriptionTemplate":
                    return DescriptionTemplateImportInstance;
                case "DevelopmentTemplate":
                    return DevelopmentTemplateImportInstance;
                case "DevTemplateReference":
                    return DevTemplateReferenceImportInstance;
                case "DirectoryProduct":
                    return DirectoryProductImportInstance;
                case "DirectoryProductReference":
                    return DirectoryProductReferenceImportInstance;
                case "Document":
                    return DocumentImportInstance;
                case "DocumentComposition":
                    return DocumentCompositionImportInstance;
                case "DocumentReference":
                    return DocumentReferenceImportInstance;
                case "DocumentTemplate":
                    return DocumentTemplateImportInstance;
                case "DocumentTemplateComposition":
                    return DocumentTemplateCompositionImportInstance;
                case "DocumentTemplateReference":
                    return DocumentTemplateReferenceImportInstance;
                case "ElementAccess":
                    return ElementAccessImportInstance;
                case "ElementAccessHistory":
                    return ElementAccessHistoryImportInstance;
                case "ElementGroup":
                    return ElementGroupImportInstance;
                case "ElementGroupCriterion":
                    return ElementGroupCriterionImportInstance;
                case "ElementGroupItem":
                    return ElementGroupItemImportInstance;
                case "ElementHierarchyAccess":
                    return ElementHierarchyAccessImportInstance;
                case "ElementLock":
                    return ElementLockImportInstance;
                case "ElementNotification":
                    return ElementNotificationImportInstance;
                case "ElementPosition":
                    return ElementPositionImportInstance;
                case "ElementPropertyReference":
                    return ElementPropertyReferenceImportInstance;
                case "ElementRank":
                    return ElementRankImportInstance;
                case "EmployeeDataAuthorization":
                    return EmployeeDataAuthorizationImportInstance;
                case "EmployeePresence":
                    return EmployeePresenceImportInstance;
                case "EmployeePresenceEntry":
                    return EmployeePresenceEntryImportInstance;
                case "EntityDuplicationSettings":
                    return EntityDuplicationSettingsImportInstance;
                case "Extension":
                    return ExtensionImportInstance;
                case "ExtensionCommand":
                    return ExtensionCommandImportInstance;
                case "ExtensionParameter":
                    return ExtensionParameterImportInstance;
                case "ExtensionSchema":
                    return ExtensionSchemaImportInstance;
                case "FileItem":
                    return FileItemImportInstance;
                case "FileProduct":
                    return FileProductImportInstance;
                case "FileProductReference":
                    return FileProductReferenceImportInstance;
                case "Form":
                    return FormImportInstance;
                case "FormReference":
                    return FormReferenceImportInstance;
                case "FromCodeReference":
                    return FromCodeReferenceImportInstance;
                case "FunctionalScope":
                    return FunctionalScopeImportInstance;
                case "FunctionalScopeComposition":
                    return FunctionalScopeCompositionImportInstance;
                case "FunctionalScopeStereotypeConfiguration":
                    return FunctionalScopeStereotypeConfigurationImportInstance;
                case "GeographicalRegion":
                    return GeographicalRegionImportInstance;
                case "GlobalSetting":
                    return GlobalSettingImportInstance;
                case "GlobalSettingGroup":
                    return GlobalSettingGroupImportInstance;
                case "Glossary":
                    return GlossaryImportInstance;
                case "GlossaryEntry":
                    return GlossaryEntryImportInstance;
                case "HierarchicalQuery":
                    return HierarchicalQueryImportInstance;
                case "HierarchicalQueryContextElement":
                    return HierarchicalQueryContextElementImportInstance;
                case "HierarchicalQueryJoin":
                    return HierarchicalQueryJoinImportInstance;
                case "HierarchicalQueryNavigationInfo":
                    return HierarchicalQueryNavigationInfoImportInstance;
                case "HierarchicalQueryProperty":
                    return HierarchicalQueryPropertyImportInstance;
                case "HourlyRate":
                    return HourlyRateImportInstance;
                case "IAbstractDiagram":
                    return IAbstractDiagramImportInstance;
                case "IAbstractDiagramEdge":
                    return IAbstractDiagramEdgeImportInstance;
                case "IAbstractDiagramLane":
                    return IAbstractDiagramLaneImportInstance;
                case "IAbstractDiagramLaneNodeReference":
                    return IAbstractDiagramLaneNodeReferenceImportInstance;
                case "IAbstractDiagramNode":
                    return IAbstractDiagramNodeImportInstance;
                case "IAbstractDiagramRegion":
                    return IAbstractDiagramRegionImportInstance;
                case "IAbstractDiagramRegionNodeReference":
                    return IAbstractDiagramRegionNodeReferenceImportInstance;
                case "IAbstractSharedEdgePart":
                    return IAbstractSharedEdgePartImportInstance;
                case "IAbstractUniqueEdgePart":
                    return IAbstractUniqueEdgePartImportInstance;
                case "IActor":
                    return IActorImportInstance;
                case "IActorGeneralization":
                    return IActorGeneralizationImportInstance;
                case "IAggregation":
                    return IAggregationImportInstance;
                case "IAssociation":
                    return IAssociationImportInstance;
                case "IAttribute":
                    return IAttributeImportInstance;
                case "IClass":
                    return IClassImportInstance;
                case "IClassEvent":
                    return IClassEventImportInstance;
                case "IClassProperty":
                    return IClassPropertyImportInstance;
                case "ICode":
                    return ICodeImportInstance;
                case "ICommunicatesRelationship":
                    return ICommunicatesRelationshipImportInstance;
                case "IDelegate":
                    return IDelegateImportInstance;
                case "IDependsRelationship":
                    return IDependsRelationshipImportInstance;
                case "IDiagramElement":
                    return IDiagramElementImportInstance;
                case "IDiagramElementProperty":
                    return IDiagramElementPropertyImportInstance;
                case "IDomainDependency":
                    return IDomainDependencyImportInstance;
                case "IDomainDependencyProperty":
                    return IDomainDependencyPropertyImportInstance;
                case "IDomainElement":
                    return IDomainElementImportInstance;
                case "IDomainElementProperty":
                    return IDomainElementPropertyImportInstance;
                case "IElement":
                    return IElementImportInstance;
                // 'IEnumeration' and 'IEnumerationValue' precede 'IEnumPropertyType' here, but the
                // order has no effect on matching.
                case "IEnumeration":
                    return IEnumerationImportInstance;
                case "IEnumerationValue":
                    return IEnumerationValueImportInstance;
                case "IEnumPropertyType":
                    return IEnumPropertyTypeImportInstance;
                case "IEnumPropertyTypeValue":
                    return IEnumPropertyTypeValueImportInstance;
                case "IEventType":
                    return IEventTypeImportInstance;
                case "IExtendsRelationship":
                    return IExtendsRelationshipImportInstance;
                // The only 'Generalisation' key spelled with an s; the actor and use-case keys
                // above use a z.
                case "IGeneralisation":
                    return IGeneralisationImportInstance;
                case "IMethod":
                    return IMethodImportInstance;
                // The key is the single word 'Import', which returns the importer whose type is
                // ImportImport.
                case "Import":
                    return ImportImportInstance;
                case "INamedCode":
                    return INamedCodeImportInstance;
                case "IPackage":
                    return IPackageImportInstance;
                case "IParameter":
                    return IParameterImportInstance;
                case "IProperty":
                    return IPropertyImportInstance;
                case "IPropertyType":
                    return IPropertyTypeImportInstance;
                case "IState":
                    return IStateImportInstance;
                case "IStateElement":
                    return IStateElementImportInstance;
                case "IStateMachine":
                    return IStateMachineImportInstance;
                case "IStateMachineAction":
                    return IStateMachineActionImportInstance;
                case "IStateMachineGuard":
                    return IStateMachineGuardImportInstance;
                // 'IStereoType' keeps its capital T; 'IStereotype' falls through to the exception.
                case "IStereoType":
                    return IStereoTypeImportInstance;
                case "ITransitionType":
                    return ITransitionTypeImportInstance;
                case "IType":
                    return ITypeImportInstance;
                case "IUninterpretedTextField":
                    return IUninterpretedTextFieldImportInstance;
                case "IUseCase":
                    return IUseCaseImportInstance;
                case "IUseCaseGeneralization":
                    return IUseCaseGeneralizationImportInstance;
                case "IUsesRelationship":
                    return IUsesRelationshipImportInstance;
                case "KeyPerformanceIndicator":
                    return KeyPerformanceIndicatorImportInstance;
                case "LoginAttempt":
                    return LoginAttemptImportInstance;
                case "LoginAttemptHistory":
                    return LoginAttemptHistoryImportInstance;
                case "Mail":
                    return MailImportInstance;
                case "MailAttachmentRship":
                    return MailAttachmentRshipImportInstance;
                // 'Mailbox' is listed after 'MailAttachmentRship'; the position has no effect,
                // only the exact string does.
                case "Mailbox":
                    return MailboxImportInstance;
                case "Message":
                    return MessageImportInstance;
                case "ModelActivity":
                    return ModelActivityImportInstance;
                case "ModelActivityElement":
                    return ModelActivityElementImportInstance;
                case "ModelActivityFlow":
                    return ModelActivityFlowImportInstance;
                case "ModelActivityGroupElementReference":
                    return ModelActivityGroupElementReferenceImportInstance;
                case "ModelActivityPartition":
                    return ModelActivityPartitionImportInstance;
                case "ModelActivityPartitionElement":
                    return ModelActivityPartitionElementImportInstance;
                case "ModelActivityUseCaseReference":
                    return ModelActivityUseCaseReferenceImportInstance;
                case "MultiReview":
                    return MultiReviewImportInstance;
                case "MultiReviewAttachmentRship":
                    return MultiReviewAttachmentRshipImportInstance;
                case "MultiReviewComment":
                    return MultiReviewCommentImportInstance;
                case "Newsfeed":
                    return NewsfeedImportInstance;
                case "NewsfeedEntry":
                    return NewsfeedEntryImportInstance;
                case "NotificationMessage":
                    return NotificationMessageImportInstance;
                case "ObjectifTaskConfiguration":
                    return ObjectifTaskConfigurationImportInstance;
                case "Organization":
                    return OrganizationImportInstance;
                case "PasswordHistory":
                    return PasswordHistoryImportInstance;
                case "Patch":
                    return PatchImportInstance;
                case "Pattern":
                    return PatternImportInstance;
                case "PatternComposition":
                    return PatternCompositionImportInstance;
                case "PatternElementConfiguration":
                    return PatternElementConfigurationImportInstance;
                case "ProductionSnapshot":
                    return ProductionSnapshotImportInstance;
                case "ProductionSnapshotBinary":
                    return ProductionSnapshotBinaryImportInstance;
                case "Profile":
                    return ProfileImportInstance;
                case "ProfileCommandType":
                    return ProfileCommandTypeImportInstance;
                case "ProfileComponent":
                    return ProfileComponentImportInstance;
                case "ProfilePropertyType":
                    return ProfilePropertyTypeImportInstance;
                case "ProfileStereoType":
                    return ProfileStereoTypeImportInstance;
                case "ProfileViewAttribute":
                    return ProfileViewAttributeImportInstance;
                case "ProfileViewType":
                    return ProfileViewTypeImportInstance;
                case "ProfileViewTypeComposition":
                    return ProfileViewTypeCompositionImportInstance;
                case "ProfileViewTypeExtension":
                    return ProfileViewTypeExtensionImportInstance;
                case "Project":
                    return ProjectImportInstance;
                case "ProjectBudget":
                    return ProjectBudgetImportInstance;
                case "ProjectGroup":
                    return ProjectGroupImportInstance;
                case "ProjectGroupFunctionalScopeAssignment":
                    return ProjectGroupFunctionalScopeAssignmentImportInstance;
                case "ProjectGroupMember":
                    return ProjectGroupMemberImportInstance;
                case "ProjectGroupProfileRshp":
                    return ProjectGroupProfileRshpImportInstance;
                // Spelled 'Availibility' in both the key and the property; callers must pass this
                // spelling.
                case "ProjectGroupTransitionTypeAvailibility":
                    return ProjectGroupTransitionTypeAvailibilityImportInstance;
                case "ProjectReference":
                    return ProjectReferenceImportInstance;
                case "ProjectUser":
                    return ProjectUserImportInstance;
                case "ProjectUserAccessRights":
                    return ProjectUserAccessRightsImportInstance;
                case "ProjectUserProfileRshp":
                    return ProjectUserProfileRshpImportInstance;
                case "PseudoState":
                    return PseudoStateImportInstance;
                case "QueryInstance":
                    return QueryInstanceImportInstance;
                case "QueryInstanceContextElement":
                    return QueryInstanceContextElementImportInstance;
                case "QueryInstanceReference":
                    return QueryInstanceReferenceImportInstance;
                case "QueryJoin":
                    return QueryJoinImportInstance;
                case "QueryProperty":
                    return QueryPropertyImportInstance;
                case "QueryType":
                    return QueryTypeImportInstance;
                case "ReceivingUserMessageNotificationStatus":
                    return ReceivingUserMessageNotificationStatusImportInstance;
                case "RecentlySetting":
                    return RecentlySettingImportInstance;
                case "Release":
                    return ReleaseImportInstance;
                case "RemoteProject":
                    return RemoteProjectImportInstance;
                case "RemoteServiceAuthentication":
                    return RemoteServiceAuthenticationImportInstance;
                case "RemoteServiceEndpointAuthentication":
                    return RemoteServiceEndpointAuthenticationImportInstance;
                case "ReplicationPoint":
                    return ReplicationPointImportInstance;
                case "ReplicationPointEntity":
                    return ReplicationPointEntityImportInstance;
                case "ResourcePool":
                    return ResourcePoolImportInstance;
                case "ResourcePoolUser":
                    return ResourcePoolUserImportInstance;
                case "ResourceRequest":
                    return ResourceRequestImportInstance;
                case "Review":
                    return ReviewImportInstance;
                case "ReviewAttachment":
                    return ReviewAttachmentImportInstance;
                case "ReviewCommentRship":
                    return ReviewCommentRshipImportInstance;
                case "RevisionPoint":
                    return RevisionPointImportInstance;
                case "SettingGroup":
                    return SettingGroupImportInstance;
                case "SoftwareProduct":
                    return SoftwareProductImportInstance;
                case "SourceFile":
                    return SourceFileImportInstance;
                case "StateAccess":
                    return StateAccessImportInstance;
                case "StaticProperty":
                    return StaticPropertyImportInstance;
                // 'StereoTypeAggregation' and 'StereoTypeBehaviour' use a capital T, and the three
                // 'Stereotype...' keys after them do not; each form must be matched exactly.
                case "StereoTypeAggregation":
                    return StereoTypeAggregationImportInstance;
                case "StereoTypeBehaviour":
                    return StereoTypeBehaviourImportInstance;
                case "StereotypeDescriptionTemplate":
                    return StereotypeDescriptionTemplateImportInstance;
                case "StereotypeExtensionRship":
                    return StereotypeExtensionRshipImportInstance;
                case "StereotypeSettings":
                    return StereotypeSettingsImportInstance;
                case "SystemTemplate":
                    return SystemTemplateImportInstance;
                case "SystemTemplateUpdate":
                    return SystemTemplateUpdateImportInstance;
                case "TextSnippet":
                    return TextSnippetImportInstance;
                case "TypeParameter":
                    return TypeParameterImportInstance;
                // 'UniqueId' never matches 'UniqueIdSettings', or the reverse, since each case
                // compares the whole string.
                case "UniqueId":
                    return UniqueIdImportInstance;
                case "UniqueIdSettings":
                    return UniqueIdSettingsImportInstance;
                case "Update":
                    return UpdateImportInstance;
                // 'UseCaseAttachRship' ends in Rship, while 'UseCaseFlowRshp' below ends in Rshp.
                case "UseCaseAttachRship":
                    return UseCaseAttachRshipImportInstance;
                case "UseCaseFlow":
                    return UseCaseFlowImportInstance;
                case "UseCaseFlowRshp":
                    return UseCaseFlowRshpImportInstance;
                case "UseCaseFlowStep":
                    return UseCaseFlowStepImportInstance;
                case "UseCaseStory":
                    return UseCaseStoryImportInstance;
                // 'User' is an exact match; 'UserAccessRights', 'UserProfileRshp' and 'UserPrompt'
                // have their own cases.
                case "User":
                    return UserImportInstance;
                case "UserAccessRights":
                    return UserAccessRightsImportInstance;
                case "UserProfileRshp":
                    return UserProfileRshpImportInstance;
                case "UserPrompt":
                    return UserPromptImportInstance;
                case "ValueStream":
                    return ValueStreamImportInstance;
                case "Variation":
                    return VariationImportInstance;
                case "VariationAsset":
                    return VariationAssetImportInstance;
                case "VariationConfiguration":
                    return VariationConfigurationImportInstance;
                case "VariationPoint":
                    return VariationPointImportInstance;
                case "VersionControlCommit":
                    return VersionControlCommitImportInstance;
                case "ViewAttribute":
                    return ViewAttributeImportInstance;
                case "ViewCommandType":
                    return ViewCommandTypeImportInstance;
                case "ViewGroup":
                    return ViewGroupImportInstance;
                case "ViewGroupProjectGroup":
                    return ViewGroupProjectGroupImportInstance;
                case "ViewGroupUserRelationship":
                    return ViewGroupUserRelationshipImportInstance;
                case "ViewType":
                    return ViewTypeImportInstance;
                case "ViewTypeComposition":
                    return ViewTypeCompositionImportInstance;
                case "ViewTypeExtension":
                    return ViewTypeExtensionImportInstance;
                case "ViewTypePath":
                    return ViewTypePathImportInstance;
                case "WorkingDay":
                    return WorkingDayImportInstance;
                case "WorkingDayTimeInterval":
                    return WorkingDayTimeIntervalImportInstance;
                case "WorkingFolder":
                    return WorkingFolderImportInstance;
                case "WorkingType":
                    return WorkingTypeImportInstance;
                case "WorkingWeekday":
                    return WorkingWeekdayImportInstance;
                // Last case. Any name not listed above leaves the switch and reaches the throw.
                case "YearlyHolidays":
                    return YearlyHolidaysImportInstance;
            }
            // Reached for null, empty, differently cased or unknown names. string.Format renders a
            // null argument as an empty string, so a null name yields the message Couldn't find
            // Importer for ''. The base Exception type is thrown, so callers cannot catch this
            // miss by a narrower exception type.
            throw new Exception(string.Format("Couldn't find Importer for '{0}'", name));
        }

        /// <summary>
        /// Records that the ElementAccess entity elementAccessEntityId refers to
        /// referencedElementId. For example, adding (5, 100), (5, 100) and (5, 101) leaves key 5
        /// with the set {100, 101}: the second call for key 5 reuses the set made by the first, and
        /// the HashSet drops the repeated 100.
        /// </summary>
        public void AddReferencingElementAccessIdForElement(long referencedElementId, long elementAccessEntityId)
        {
            // TryGetValue finds an existing set in one lookup; a new set is made only on a miss.
            // As a result, a key never maps to an empty set after this method returns.
            if (!_referencingElementAccessEntityIdsPerElementId.TryGetValue(referencedElementId, out HashSet<long> referencingElementAccessEntityIds))
            {
                referencingElementAccessEntityIds = new HashSet<long>();
                // Stores the set before adding to it. Because the dictionary holds this same set
                // object, the Add below updates the stored entry without a second write.
                _referencingElementAccessEntityIdsPerElementId[referencedElementId] = referencingElementAccessEntityIds;
            }

            // HashSet.Add returns false for an id already present. The result is ignored, so
            // repeated registrations leave the set unchanged and raise no error.
            referencingElementAccessEntityIds.Add(elementAccessEntityId);
        }

        /// <summary>
        /// Returns true with the stored set when at least one id was added for referencedElementId;
        /// otherwise it returns false and the out value is null. The set handed out is the live one
        /// held in the map, not a copy. A caller that modifies it changes what later lookups see,
        /// and later adds for the same key show up in a set the caller already holds.
        /// </summary>
        public bool TryReferencingElementAccessIdForElement(long referencedElementId, out HashSet<long> referencingElementAccessEntityIds)
        {
            return _referencingElementAccessEntityIdsPerElementId.TryGetValue(referencedElementId, out referencingElementAccessEntityIds);
        }

        /// <summary>
        /// Settable only from within this assembly. As a long, it holds 0 until some code assigns
        /// it.
        /// </summary>
        public long MergeContextEntityId { get; internal set; }

        /// <summary>
        /// Also settable only within this assembly. It stays null until assigned, so readers must
        /// handle that case.
        /// </summary>
        public EntityDuplicationExportInfo EntityDuplicationExportInfo { get; internal set; }
        
        /// <summary>
        /// All importer properties below have private setters and are assigned only in the
        /// constructor, so after construction each holds the object created there, never null. This
        /// one is returned for 'AbstractModelActivityGroup' and was built 57th.
        /// </summary>
        public AbstractModelActivityGroupImport AbstractModelActivityGroupImportInstance { get; private set; }
        
        public AcceptedActivityPortStateImport AcceptedActivityPortStateImportInstance { get; private set; }
        
        public AccessTokenImport AccessTokenImportInstance { get; private set; }
        
        /// <summary>
        /// Typed as the concrete ActivityImport, so code reading the property gets the concrete
        /// members, while GetImporterInstanceByName("Activity") exposes the same object only as
        /// IEntityImport.
        /// </summary>
        public ActivityImport ActivityImportInstance { get; private set; }
        
        public ActivityBudgetImport ActivityBudgetImportInstance { get; private set; }
        
        public ActivityCostImport ActivityCostImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'ActivityPort'; built 93rd.
        /// </summary>
        public ActivityPortImport ActivityPortImportInstance { get; private set; }
        
        public ActivityRealizePackageRshipImport ActivityRealizePackageRshipImportInstance { get; private set; }
        
        public ActivityRealizeUseCaseRshipImport ActivityRealizeUseCaseRshipImportInstance { get; private set; }
        
        public ActivityResourceImport ActivityResourceImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'ActivityResourceWorkingTime'; built 95th.
        /// </summary>
        public ActivityResourceWorkingTimeImport ActivityResourceWorkingTimeImportInstance { get; private set; }
        
        public ActivityWorkingTimeImport ActivityWorkingTimeImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'AiAssistantThreadIdMapping'; built 270th, next to last.
        /// </summary>
        public AiAssistantThreadIdMappingImport AiAssistantThreadIdMappingImportInstance { get; private set; }
        
        public ArtifactImport ArtifactImportInstance { get; private set; }
        
        public ArtifactRelationshipImport ArtifactRelationshipImportInstance { get; private set; }
        
        public AssignedResourcePoolImport AssignedResourcePoolImportInstance { get; private set; }
        
        public AuthenticatedClientImport AuthenticatedClientImportInstance { get; private set; }
        
        public AvailableDocumentTemplateForStereotypeImport AvailableDocumentTemplateForStereotypeImportInstance { get; private set; }
        
        public AvailableHierarchicalQueryForStereotypeImport AvailableHierarchicalQueryForStereotypeImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'BinaryFile'; built 73rd.
        /// </summary>
        public BinaryFileImport BinaryFileImportInstance { get; private set; }
        
        public CalendarImport CalendarImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'Chat'; built 235th, one after ChatProjectGroup.
        /// </summary>
        public ChatImport ChatImportInstance { get; private set; }
        
        public ChatMessageImport ChatMessageImportInstance { get; private set; }
        
        public ChatProjectGroupImport ChatProjectGroupImportInstance { get; private set; }
        
        public ChatUserImport ChatUserImportInstance { get; private set; }
        
        public ClassExtendsRelationshipImport ClassExtendsRelationshipImportInstance { get; private set; }
        
        public ClassExtensionPointImport ClassExtensionPointImportInstance { get; private set; }
        
        public ClassExtensionPointConstraintImport ClassExtensionPointConstraintImportInstance { get; private set; }
        
        public CommandExtensionViewTypeImport CommandExtensionViewTypeImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'Component'; built 123rd.
        /// </summary>
        public ComponentImport ComponentImportInstance { get; private set; }
        
        public ComponentReferenceImport ComponentReferenceImportInstance { get; private set; }
        
        public ConfigurableAiAssistantImport ConfigurableAiAssistantImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'ConfigurableAiAssistantCommand'. It is assigned last in the constructor,
        /// so it is still null during every other importer's RegisterContext call.
        /// </summary>
        public ConfigurableAiAssistantCommandImport ConfigurableAiAssistantCommandImportInstance { get; private set; }
        
        public ConfigurableAiAssistantPromptImport ConfigurableAiAssistantPromptImportInstance { get; private set; }

        public ConfigurableAiAssistantUserPromptsImport ConfigurableAiAssistantUserPromptsImportInstance { get; private set; }
        
        public ContextElementConfigurationImport ContextElementConfigurationImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'ControlFlow'; built 97th.
        /// </summary>
        public ControlFlowImport ControlFlowImportInstance { get; private set; }
        
        public CostCategoryImport CostCategoryImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'CostCenter'; built 257th.
        /// </summary>
        public CostCenterImport CostCenterImportInstance { get; private set; }
        
        public CostCenterResourceImport CostCenterResourceImportInstance { get; private set; }
        
        public CostCenterWorkingTimeImport CostCenterWorkingTimeImportInstance { get; private set; }
        
        public CustomizedViewAttributeImport CustomizedViewAttributeImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'CustomizedViewType'; built 140th.
        /// </summary>
        public CustomizedViewTypeImport CustomizedViewTypeImportInstance { get; private set; }
        
        public CustomizedViewTypeCompositionImport CustomizedViewTypeCompositionImportInstance { get; private set; }
        
        public CustomizedViewTypeContextImport CustomizedViewTypeContextImportInstance { get; private set; }
        
        public CustomizedViewTypeExtensionImport CustomizedViewTypeExtensionImportInstance { get; private set; }
        
        public CustomizedViewTypePathImport CustomizedViewTypePathImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'DatabaseSchema'; built 134th.
        /// </summary>
        public DatabaseSchemaImport DatabaseSchemaImportInstance { get; private set; }
        
        public DatabaseUserImport DatabaseUserImportInstance { get; private set; }
        
        public DescriptionTemplateImport DescriptionTemplateImportInstance { get; private set; }
        
        public DevelopmentTemplateImport DevelopmentTemplateImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'DevTemplateReference'; built 63rd.
        /// </summary>
        public DevTemplateReferenceImport DevTemplateReferenceImportInstance { get; private set; }
        
        public DirectoryProductImport DirectoryProductImportInstance { get; private set; }
        
        public DirectoryProductReferenceImport DirectoryProductReferenceImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'Document'; built 71st.
        /// </summary>
        public DocumentImport DocumentImportInstance { get; private set; }
        
        public DocumentCompositionImport DocumentCompositionImportInstance { get; private set; }
        
        public DocumentReferenceImport DocumentReferenceImportInstance { get; private set; }
        
        public DocumentTemplateImport DocumentTemplateImportInstance { get; private set; }
        
        public DocumentTemplateCompositionImport DocumentTemplateCompositionImportInstance { get; private set; }
        
        public DocumentTemplateReferenceImport DocumentTemplateReferenceImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'ElementAccess'; built 242nd. This property is distinct from the
        /// element-access map of this context, which lives in the private field at the top of the
        /// class.
        /// </summary>
        public ElementAccessImport ElementAccessImportInstance { get; private set; }
        
        public ElementAccessHistoryImport ElementAccessHistoryImportInstance { get; private set; }
        
        public ElementGroupImport ElementGroupImportInstance { get; private set; }
        
        public ElementGroupCriterionImport ElementGroupCriterionImportInstance { get; private set; }
        
        public ElementGroupItemImport ElementGroupItemImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'ElementHierarchyAccess'; built 206th.
        /// </summary>
        public ElementHierarchyAccessImport ElementHierarchyAccessImportInstance { get; private set; }
        
        public ElementLockImport ElementLockImportInstance { get; private set; }
        
        public ElementNotificationImport ElementNotificationImportInstance { get; private set; }
        
        public ElementPositionImport ElementPositionImportInstance { get; private set; }
        
        public ElementPropertyReferenceImport ElementPropertyReferenceImportInstance { get; private set; }
        
        public ElementRankImport ElementRankImportInstance { get; private set; }
        
        public EmployeeDataAuthorizationImport EmployeeDataAuthorizationImportInstance { get; private set; }
        
        public EmployeePresenceImport EmployeePresenceImportInstance { get; private set; }
        
        public EmployeePresenceEntryImport EmployeePresenceEntryImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'EntityDuplicationSettings'; built 245th.
        /// </summary>
        public EntityDuplicationSettingsImport EntityDuplicationSettingsImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'Extension'; built 208th.
        /// </summary>
        public ExtensionImport ExtensionImportInstance { get; private set; }
        
        public ExtensionCommandImport ExtensionCommandImportInstance { get; private set; }
        
        public ExtensionParameterImport ExtensionParameterImportInstance { get; private set; }
        
        public ExtensionSchemaImport ExtensionSchemaImportInstance { get; private set; }
        
        public FileItemImport FileItemImportInstance { get; private set; }
        
        public FileProductImport FileProductImportInstance { get; private set; }
        
        public FileProductReferenceImport FileProductReferenceImportInstance { get; private set; }
        
        public FormImport FormImportInstance { get; private set; }
        
        public FormReferenceImport FormReferenceImportInstance { get; private set; }
        
        public FromCodeReferenceImport FromCodeReferenceImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'FunctionalScope'; built 219th.
        /// </summary>
        public FunctionalScopeImport FunctionalScopeImportInstance { get; private set; }
        
        public FunctionalScopeCompositionImport FunctionalScopeCompositionImportInstance { get; private set; }
        
        public FunctionalScopeStereotypeConfigurationImport FunctionalScopeStereotypeConfigurationImportInstance { get; private set; }
        
        public GeographicalRegionImport GeographicalRegionImportInstance { get; private set; }
        
        public GlobalSettingImport GlobalSettingImportInstance { get; private set; }
        
        public GlobalSettingGroupImport GlobalSettingGroupImportInstance { get; private set; }
        
        public GlossaryImport GlossaryImportInstance { get; private set; }
        
        public GlossaryEntryImport GlossaryEntryImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'HierarchicalQuery'; built 223rd.
        /// </summary>
        public HierarchicalQueryImport HierarchicalQueryImportInstance { get; private set; }
        
        public HierarchicalQueryContextElementImport HierarchicalQueryContextElementImportInstance { get; private set; }
        
        public HierarchicalQueryJoinImport HierarchicalQueryJoinImportInstance { get; private set; }
        
        public HierarchicalQueryNavigationInfoImport HierarchicalQueryNavigationInfoImportInstance { get; private set; }
        
        public HierarchicalQueryPropertyImport HierarchicalQueryPropertyImportInstance { get; private set; }
        
        public HourlyRateImport HourlyRateImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'IAbstractDiagram'; built 23rd, after its node, element and
        /// element-property importers.
        /// </summary>
        public IAbstractDiagramImport IAbstractDiagramImportInstance { get; private set; }
        
        public IAbstractDiagramEdgeImport IAbstractDiagramEdgeImportInstance { get; private set; }
        
        public IAbstractDiagramLaneImport IAbstractDiagramLaneImportInstance { get; private set; }
        
        public IAbstractDiagramLaneNodeReferenceImport IAbstractDiagramLaneNodeReferenceImportInstance { get; private set; }
        
        public IAbstractDiagramNodeImport IAbstractDiagramNodeImportInstance { get; private set; }
        
        public IAbstractDiagramRegionImport IAbstractDiagramRegionImportInstance { get; private set; }
        
        public IAbstractDiagramRegionNodeReferenceImport IAbstractDiagramRegionNodeReferenceImportInstance { get; private set; }
        
        public IAbstractSharedEdgePartImport IAbstractSharedEdgePartImportInstance { get; private set; }
        
        public IAbstractUniqueEdgePartImport IAbstractUniqueEdgePartImportInstance { get; private set; }
        
        public IActorImport IActorImportInstance { get; private set; }
        
        public IActorGeneralizationImport IActorGeneralizationImportInstance { get; private set; }
        
        public IAggregationImport IAggregationImportInstance { get; private set; }
        
        public IAssociationImport IAssociationImportInstance { get; private set; }
        
        public IAttributeImport IAttributeImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'IClass'; built 12th.
        /// </summary>
        public IClassImport IClassImportInstance { get; private set; }
        
        public IClassEventImport IClassEventImportInstance { get; private set; }
        
        public IClassPropertyImport IClassPropertyImportInstance { get; private set; }
        
        public ICodeImport ICodeImportInstance { get; private set; }
        
        public ICommunicatesRelationshipImport ICommunicatesRelationshipImportInstance { get; private set; }
        
        public IDelegateImport IDelegateImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'IDependsRelationship'. It is assigned first, so it is the only importer
        /// property set when its own RegisterContext runs.
        /// </summary>
        public IDependsRelationshipImport IDependsRelationshipImportInstance { get; private set; }
        
        public IDiagramElementImport IDiagramElementImportInstance { get; private set; }
        
        public IDiagramElementPropertyImport IDiagramElementPropertyImportInstance { get; private set; }
        
        public IDomainDependencyImport IDomainDependencyImportInstance { get; private set; }
        
        public IDomainDependencyPropertyImport IDomainDependencyPropertyImportInstance { get; private set; }
        
        public IDomainElementImport IDomainElementImportInstance { get; private set; }
        
        public IDomainElementPropertyImport IDomainElementPropertyImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'IElement'; built second.
        /// </summary>
        public IElementImport IElementImportInstance { get; private set; }
        
        public IEnumerationImport IEnumerationImportInstance { get; private set; }
        
        public IEnumerationValueImport IEnumerationValueImportInstance { get; private set; }
        
        public IEnumPropertyTypeImport IEnumPropertyTypeImportInstance { get; private set; }
        
        public IEnumPropertyTypeValueImport IEnumPropertyTypeValueImportInstance { get; private set; }
        
        public IEventTypeImport IEventTypeImportInstance { get; private set; }
        
        public IExtendsRelationshipImport IExtendsRelationshipImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'IGeneralisation' only; built 40th.
        /// </summary>
        public IGeneralisationImport IGeneralisationImportInstance { get; private set; }
        
        public IMethodImport IMethodImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'Import'; built 35th.
        /// </summary>
        public ImportImport ImportImportInstance { get; private set; }
        
        public INamedCodeImport INamedCodeImportInstance { get; private set; }
        
        public IPackageImport IPackageImportInstance { get; private set; }
        
        public IParameterImport IParameterImportInstance { get; private set; }
        
        public IPropertyImport IPropertyImportInstance { get; private set; }
        
        public IPropertyTypeImport IPropertyTypeImportInstance { get; private set; }
        
        public IStateImport IStateImportInstance { get; private set; }
        
        public IStateElementImport IStateElementImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'IStateMachine'; built 83rd.
        /// </summary>
        public IStateMachineImport IStateMachineImportInstance { get; private set; }
        
        public IStateMachineActionImport IStateMachineActionImportInstance { get; private set; }
        
        public IStateMachineGuardImport IStateMachineGuardImportInstance { get; private set; }
        
        public IStereoTypeImport IStereoTypeImportInstance { get; private set; }
        
        public ITransitionTypeImport ITransitionTypeImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'IType'; built third.
        /// </summary>
        public ITypeImport ITypeImportInstance { get; private set; }
        
        public IUninterpretedTextFieldImport IUninterpretedTextFieldImportInstance { get; private set; }
        
        public IUseCaseImport IUseCaseImportInstance { get; private set; }
        
        public IUseCaseGeneralizationImport IUseCaseGeneralizationImportInstance { get; private set; }
        
        public IUsesRelationshipImport IUsesRelationshipImportInstance { get; private set; }
        
        public KeyPerformanceIndicatorImport KeyPerformanceIndicatorImportInstance { get; private set; }
        
        public LoginAttemptImport LoginAttemptImportInstance { get; private set; }
        
        public LoginAttemptHistoryImport LoginAttemptHistoryImportInstance { get; private set; }
        
        public MailImport MailImportInstance { get; private set; }
        
        public MailAttachmentRshipImport MailAttachmentRshipImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'Mailbox'; built 197th.
        /// </summary>
        public MailboxImport MailboxImportInstance { get; private set; }
        
        public MessageImport MessageImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'ModelActivity'; built 33rd.
        /// </summary>
        public ModelActivityImport ModelActivityImportInstance { get; private set; }
        
        public ModelActivityElementImport ModelActivityElementImportInstance { get; private set; }
        
        public ModelActivityFlowImport ModelActivityFlowImportInstance { get; private set; }
        
        public ModelActivityGroupElementReferenceImport ModelActivityGroupElementReferenceImportInstance { get; private set; }
        
        public ModelActivityPartitionImport ModelActivityPartitionImportInstance { get; private set; }
        
        public ModelActivityPartitionElementImport ModelActivityPartitionElementImportInstance { get; private set; }
        
        public ModelActivityUseCaseReferenceImport ModelActivityUseCaseReferenceImportInstance { get; private set; }
        
        public MultiReviewImport MultiReviewImportInstance { get; private set; }
        
        public MultiReviewAttachmentRshipImport MultiReviewAttachmentRshipImportInstance { get; private set; }
        
        public MultiReviewCommentImport MultiReviewCommentImportInstance { get; private set; }
        
        public NewsfeedImport NewsfeedImportInstance { get; private set; }
        
        public NewsfeedEntryImport NewsfeedEntryImportInstance { get; private set; }
        
        public NotificationMessageImport NotificationMessageImportInstance { get; private set; }
        
        public ObjectifTaskConfigurationImport ObjectifTaskConfigurationImportInstance { get; private set; }
        
        public OrganizationImport OrganizationImportInstance { get; private set; }
        
        public PasswordHistoryImport PasswordHistoryImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'Patch'; built 77th.
        /// </summary>
        public PatchImport PatchImportInstance { get; private set; }
        
        public PatternImport PatternImportInstance { get; private set; }
        
        public PatternCompositionImport PatternCompositionImportInstance { get; private set; }
        
        public PatternElementConfigurationImport PatternElementConfigurationImportInstance { get; private set; }
        
        public ProductionSnapshotImport ProductionSnapshotImportInstance { get; private set; }
        
        public ProductionSnapshotBinaryImport ProductionSnapshotBinaryImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'Profile'; built 34th.
        /// </summary>
        public ProfileImport ProfileImportInstance { get; private set; }
        
        public ProfileCommandTypeImport ProfileCommandTypeImportInstance { get; private set; }
        
        public ProfileComponentImport ProfileComponentImportInstance { get; private set; }
        
        public ProfilePropertyTypeImport ProfilePropertyTypeImportInstance { get; private set; }
        
        public ProfileStereoTypeImport ProfileStereoTypeImportInstance { get; private set; }
        
        public ProfileViewAttributeImport ProfileViewAttributeImportInstance { get; private set; }
        
        public ProfileViewTypeImport ProfileViewTypeImportInstance { get; private set; }
        
        public ProfileViewTypeCompositionImport ProfileViewTypeCompositionImportInstance { get; private set; }
        
        public ProfileViewTypeExtensionImport ProfileViewTypeExtensionImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'Project'; built 101st.
        /// </summary>
        public ProjectImport ProjectImportInstance { get; private set; }
        
        public ProjectBudgetImport ProjectBudgetImportInstance { get; private set; }
        
        public ProjectGroupImport ProjectGroupImportInstance { get; private set; }
        
        public ProjectGroupFunctionalScopeAssignmentImport ProjectGroupFunctionalScopeAssignmentImportInstance { get; private set; }
        
        public ProjectGroupMemberImport ProjectGroupMemberImportInstance { get; private set; }
        
        public ProjectGroupProfileRshpImport ProjectGroupProfileRshpImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'ProjectGroupTransitionTypeAvailibility'; built 229th.
        /// </summary>
        public ProjectGroupTransitionTypeAvailibilityImport ProjectGroupTransitionTypeAvailibilityImportInstance { get; private set; }
        
        public ProjectReferenceImport ProjectReferenceImportInstance { get; private set; }
        
        public ProjectUserImport ProjectUserImportInstance { get; private set; }
        
        public ProjectUserAccessRightsImport ProjectUserAccessRightsImportInstance { get; private set; }
        
        public ProjectUserProfileRshpImport ProjectUserProfileRshpImportInstance { get; private set; }
        
        public PseudoStateImport PseudoStateImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'QueryInstance'; built 112th.
        /// </summary>
        public QueryInstanceImport QueryInstanceImportInstance { get; private set; }
        
        public QueryInstanceContextElementImport QueryInstanceContextElementImportInstance { get; private set; }
        
        public QueryInstanceReferenceImport QueryInstanceReferenceImportInstance { get; private set; }
        
        public QueryJoinImport QueryJoinImportInstance { get; private set; }
        
        public QueryPropertyImport QueryPropertyImportInstance { get; private set; }
        
        public QueryTypeImport QueryTypeImportInstance { get; private set; }
        
        public ReceivingUserMessageNotificationStatusImport ReceivingUserMessageNotificationStatusImportInstance { get; private set; }
        
        public RecentlySettingImport RecentlySettingImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'Release'; built 64th.
        /// </summary>
        public ReleaseImport ReleaseImportInstance { get; private set; }
        
        public RemoteProjectImport RemoteProjectImportInstance { get; private set; }
        
        public RemoteServiceAuthenticationImport RemoteServiceAuthenticationImportInstance { get; private set; }
        
        public RemoteServiceEndpointAuthenticationImport RemoteServiceEndpointAuthenticationImportInstance { get; private set; }
        
        public ReplicationPointImport ReplicationPointImportInstance { get; private set; }
        
        public ReplicationPointEntityImport ReplicationPointEntityImportInstance { get; private set; }
        
        public ResourcePoolImport ResourcePoolImportInstance { get; private set; }
        
        public ResourcePoolUserImport ResourcePoolUserImportInstance { get; private set; }
        
        public ResourceRequestImport ResourceRequestImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'Review'; built 194th.
        /// </summary>
        public ReviewImport ReviewImportInstance { get; private set; }
        
        public ReviewAttachmentImport ReviewAttachmentImportInstance { get; private set; }
        
        public ReviewCommentRshipImport ReviewCommentRshipImportInstance { get; private set; }
        
        public RevisionPointImport RevisionPointImportInstance { get; private set; }
        
        public SettingGroupImport SettingGroupImportInstance { get; private set; }
        
        public SoftwareProductImport SoftwareProductImportInstance { get; private set; }
        
        public SourceFileImport SourceFileImportInstance { get; private set; }
        
        public StateAccessImport StateAccessImportInstance { get; private set; }
        
        public StaticPropertyImport StaticPropertyImportInstance { get; private set; }
        
        public StereoTypeAggregationImport StereoTypeAggregationImportInstance { get; private set; }
        
        public StereoTypeBehaviourImport StereoTypeBehaviourImportInstance { get; private set; }
        
        public StereotypeDescriptionTemplateImport StereotypeDescriptionTemplateImportInstance { get; private set; }
        
        public StereotypeExtensionRshipImport StereotypeExtensionRshipImportInstance { get; private set; }
        
        public StereotypeSettingsImport StereotypeSettingsImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'SystemTemplate'; built 81st.
        /// </summary>
        public SystemTemplateImport SystemTemplateImportInstance { get; private set; }
        
        public SystemTemplateUpdateImport SystemTemplateUpdateImportInstance { get; private set; }
        
        public TextSnippetImport TextSnippetImportInstance { get; private set; }
        
        public TypeParameterImport TypeParameterImportInstance { get; private set; }

        /// <summary>
        /// Returned for 'UniqueId'; built 145th.
        /// </summary>
        public UniqueIdImport UniqueIdImportInstance { get; private set; }
        
        public UniqueIdSettingsImport UniqueIdSettingsImportInstance { get; private set; }
        
        public UpdateImport UpdateImportInstance { get; private set; }
        
        public UseCaseAttachRshipImport UseCaseAttachRshipImportInstance { get; private set; }
        
        public UseCaseFlowImport UseCaseFlowImportInstance { get; private set; }
        
        public UseCaseFlowRshpImport UseCaseFlowRshpImportInstance { get; private set; }
        
        public UseCaseFlowStepImport UseCaseFlowStepImportInstance { get; private set; }
        
        public UseCaseStoryImport UseCaseStoryImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'User'; built 108th.
        /// </summary>
        public UserImport UserImportInstance { get; private set; }
        
        public UserAccessRightsImport UserAccessRightsImportInstance { get; private set; }
        
        public UserProfileRshpImport UserProfileRshpImportInstance { get; private set; }
        
        public UserPromptImport UserPromptImportInstance { get; private set; }
        
        public ValueStreamImport ValueStreamImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'Variation'; built 155th.
        /// </summary>
        public VariationImport VariationImportInstance { get; private set; }
        
        public VariationAssetImport VariationAssetImportInstance { get; private set; }
        
        public VariationConfigurationImport VariationConfigurationImportInstance { get; private set; }
        
        public VariationPointImport VariationPointImportInstance { get; private set; }
        
        public VersionControlCommitImport VersionControlCommitImportInstance { get; private set; }
        
        public ViewAttributeImport ViewAttributeImportInstance { get; private set; }
        
        public ViewCommandTypeImport ViewCommandTypeImportInstance { get; private set; }
        
        public ViewGroupImport ViewGroupImportInstance { get; private set; }
        
        public ViewGroupProjectGroupImport ViewGroupProjectGroupImportInstance { get; private set; }
        
        public ViewGroupUserRelationshipImport ViewGroupUserRelationshipImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'ViewType'; built 124th.
        /// </summary>
        public ViewTypeImport ViewTypeImportInstance { get; private set; }
        
        public ViewTypeCompositionImport ViewTypeCompositionImportInstance { get; private set; }
        
        public ViewTypeExtensionImport ViewTypeExtensionImportInstance { get; private set; }
        
        public ViewTypePathImport ViewTypePathImportInstance { get; private set; }
        
        public WorkingDayImport WorkingDayImportInstance { get; private set; }
        
        public WorkingDayTimeIntervalImport WorkingDayTimeIntervalImportInstance { get; private set; }
        
        public WorkingFolderImport WorkingFolderImportInstance { get; private set; }
        
        public WorkingTypeImport WorkingTypeImportInstance { get; private set; }
        
        public WorkingWeekdayImport WorkingWeekdayImportInstance { get; private set; }
        
        /// <summary>
        /// Returned for 'YearlyHolidays'; built 160th. A new importer needs its property in this
        /// list, its creation block in the constructor and its case in the switch.
        /// </summary>
        public YearlyHolidaysImport YearlyHolidaysImportInstance { get; private set; }
    }
}
