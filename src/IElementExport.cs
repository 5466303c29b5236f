/*
 * Exports IElement entities to XMI in two phases that share the ExportContext. In the marking
 * phase, MarkDependencies and MarkChildren find the owner, the referenced entities and the child
 * entities. They mark them on each one's type-specific exporter and record each child under a
 * property-name key with AddMarkedChildEntity. In the writing phase, the XmlWriter gets the
 * element's value and reference attributes. WriteXmiObjectElements then reads back the marked
 * children by the same keys and hands each one to its exporter. The private helpers turn entities
 * into EntityIdentifier values, and the overridden gate methods decide which properties take part.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Fills in the IElement-specific hooks of EntityExportBase; every child and reference is
    /// exported through the exporter that ExportContext.GetExporterInstance returns for the related
    /// entity's runtime type.
    /// </summary>
    public class IElementExport : EntityExportBase<IElement, ExportContext>
    {
        #region xmi datatype item export

        /// <summary>
        /// Writes Name and CalculatedPropertiesEnabled on every element; XmlConvert renders the
        /// boolean as the invariant "true" or "false".
        /// </summary>
        public override void WriteXmiValueAttributes(IElement entity, XmlWriter writer,
            ExportContext context)
        {
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString(
                "CalculatedPropertiesEnabled", XmlConvert.ToString(entity.CalculatedPropertiesEnabled));
            // GeneratedAiAssistantId is optional twice over: it is written only when
            // ExportProperty allows it and the value is non-null, so a missing attribute can mean
            // either case.
            if (ExportProperty("GeneratedAiAssistantId", context))
            {
                if (entity.GeneratedAiAssistantId != null)
                {
                    writer.WriteAttributeString("GeneratedAiAssistantId", entity.GeneratedAiAssistantId);
                }
            }
        }

        /// <summary>
        /// Each reference is written as the XMI id produced by the target type's exporter.
        /// StereoType is written with no gate or null check here, while the other references are
        /// conditional.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IElement entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("StereoType", context.IStereoTypeExportInstance.GetXmiId(entity.StereoType, context));

            if (ExportReferenceEntity(entity, "ReferencedElement", context))
            {
                if (entity.ReferencedElement != null)
                {
                    writer.WriteAttributeString("ReferencedElement", context.IElementExportInstance.GetXmiId(entity.ReferencedElement, context));
                }
            }

            // The state comes from context.GetStateOrInitialState rather than from an entity
            // property, and it is not gated by ExportReferenceEntity;
            // GetAssociatedCurrentStateIdentifier makes the same call, so the state written here
            // is the one marked during MarkDependencies.
            var currentState = context.GetStateOrInitialState(entity);
            if (currentState != null)
            {
                writer.WriteAttributeString("CurrentState",
                    context.IStateExportInstance.GetXmiId(currentState, context));
            }

            // ExportReferenceEntity always returns true in this class, so in practice only the
            // null check decides whether DescribingDocument is written.
            if (ExportReferenceEntity(entity, "DescribingDocument", context))
            {
                if (entity.DescribingDocument != null)
                {
                    writer.WriteAttributeString("DescribingDocument",
                        context.DocumentExportInstance.GetXmiId(entity.DescribingDocument, context));
                }
            }
        }

        /// <summary>
        /// IElement writes no file stream references; this empty override only satisfies the base
        /// contract.
        /// </summary>
        public override void WriteFileStreamReferences(IElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// No file stream content is written for IElement either.
        /// </summary>
        public override void WriteFileStreams(IElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Nested elements come out in a fixed order: OwnedElements, AllProperties, Code,
        /// ElementPosition, ElementRank, ElementHierarchyAccess; moving these blocks changes the
        /// order of child elements in the XMI. Only children recorded under the matching key during
        /// marking are returned here.
        /// </summary>
        public override void WriteXmiObjectElements(IElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            IEnumerable<EntityIdentifier> collectionOwnedElementsChildrens = GetMarkedChildrenIdentifiers(entityIdentifier, "OwnedElements", context);

            foreach (var childIdentifier in collectionOwnedElementsChildrens)
            {
                // The child is written with the property name as its role, so the same child type
                // can appear under different parent properties.
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "OwnedElements", writer, context);
            }
        
            IEnumerable<EntityIdentifier> collectionAllPropertiesChildrens = GetMarkedChildrenIdentifiers(entityIdentifier, "AllProperties", context);
        
            foreach (var childIdentifier in collectionAllPropertiesChildrens)
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "AllProperties", writer, context);
            }
        
            var codeIdentifier = GetMarkedChildIdentifier(entityIdentifier, "Code", context);
            if (codeIdentifier != null)
            {
                context.GetExporterInstance(codeIdentifier.Type).Write(codeIdentifier, "Code", writer, context);
            }
        
            var ElementPositionIdentifier = GetMarkedChildIdentifier(entityIdentifier, "ElementPosition", context);
            if (ElementPositionIdentifier != null)
            {
                context.GetExporterInstance(ElementPositionIdentifier.Type).Write(ElementPositionIdentifier, "ElementPosition", writer, context);
            }
        
            // ElementRank is recorded in MarkDependencies, not MarkChildren, but it is read back
            // here like the other single-valued children.
            var ElementRankIdentifier = GetMarkedChildIdentifier(entityIdentifier, "ElementRank", context);
            if (ElementRankIdentifier != null)
            {
                context.GetExporterInstance(ElementRankIdentifier.Type).Write(ElementRankIdentifier, "ElementRank", writer, context);
            }
        
            IEnumerable<EntityIdentifier> collectionElementHierarchyAccessChildrens = GetMarkedChildrenIdentifiers(entityIdentifier, "ElementHierarchyAccess", context);
        
            foreach (var childIdentifier in collectionElementHierarchyAccessChildrens)
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ElementHierarchyAccess", writer, context);
            }
        }
        #endregion

        #region xmi mark dependencies
        /// <summary>
        /// Links the element to its surroundings: it registers itself as an OwnedElements child of
        /// its owner, marks its ElementRank with children, and marks its referenced entities
        /// without their children (MarkForExport versus MarkForExportWithChildren).
        /// </summary>
        public override void MarkDependencies(IElement entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            //Marquage de la reference element vers l'entité IElement parent
            var parentIdentifier = GetParentOwnerIdentifier(entity, context);
            if (parentIdentifier != null)
            {
                // HasParent is set only when an owner exists, so elements without an owner keep
                // whatever value the identifier already had.
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
                // Recording this element under the owner's OwnedElements key is what lets the
                // owner's WriteXmiObjectElements nest it, even when the owner was reached only
                // through this child.
                AddMarkedChildEntity(parentIdentifier, "OwnedElements", entityIdentifier, context);
            }
        
            EntityIdentifier childElementRankIdentifier = GetChildElementRankIdentifier(entity, context);
            if (childElementRankIdentifier != null)
            {
                // ElementRank is marked together with its own children, unlike the plain
                // references below.
                context.GetExporterInstance(childElementRankIdentifier.Type)
                    .MarkForExportWithChildren(childElementRankIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ElementRank", childElementRankIdentifier, context);
            }

            //Marquage des entités StereoType à exporter
            var stereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
            // The stereotype is marked without a null check, unlike the referenced element, state
            // and document that follow.
            context.GetExporterInstance(stereoTypeIdentifier.Type).MarkForExport(stereoTypeIdentifier, context);
            
            //Marquage des entités ReferencedElement à exporter
            var referencedElementlIdentifier = GetAssociatedReferencedElementIdentifier(entity, context);
            if (referencedElementlIdentifier != null)
            {
                context.GetExporterInstance(referencedElementlIdentifier.Type).MarkForExport(referencedElementlIdentifier, context);
            }
            
            //Marquage des entités State à exporter
            var currentStateIdentifier = GetAssociatedCurrentStateIdentifier(entity, context);
            if (currentStateIdentifier != null)
            {
                context.GetExporterInstance(currentStateIdentifier.Type).MarkForExport(currentStateIdentifier, context);
            }

            //Marquage des entités Document à exporter
            var describingDocumentIdentifier = GetAssociatedDescribingDocumentIdentifier(entity, context);
            if (describingDocumentIdentifier != null)
            {
                context.GetExporterInstance(describingDocumentIdentifier.Type).MarkForExport(describingDocumentIdentifier, context);
            }
        }
        #endregion

        #region xmi mark children
        /// <summary>
        /// Marks every exportable child recursively with MarkForExportWithChildren and records each
        /// one under its property key for the writing phase; ElementRank is handled in
        /// MarkDependencies instead.
        /// </summary>
        public override void MarkChildren(IElement entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            IEnumerable<EntityIdentifier> collectionOwnedElementsChildrens = GetChildOwnedElementsIdentifiers(entity, context);
            foreach (var childIdentifier in collectionOwnedElementsChildrens)
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "OwnedElements", childIdentifier, context);
            }
        
            IEnumerable<EntityIdentifier> collectionAllPropertiesChildrens = GetChildAllPropertiesIdentifiers(entity, context);
            foreach (var childIdentifier in collectionAllPropertiesChildrens)
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "AllProperties", childIdentifier, context);
            }
        
            var codeIdentifier = GetChildCodeIdentifier(entity, context);
            if (codeIdentifier != null)
            {
                context.GetExporterInstance(codeIdentifier.Type).MarkForExportWithChildren(codeIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "Code", codeIdentifier, context);
            }
        
            var elementPositionIdentifier = GetChildElementPositionIdentifier(entity, context);
            if (elementPositionIdentifier != null)
            {
                context.GetExporterInstance(elementPositionIdentifier.Type).MarkForExportWithChildren(elementPositionIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ElementPosition", elementPositionIdentifier, context);
            }

            // In exports that are not full-system exports, the ElementHierarchyAccess predicate
            // yields an empty sequence, so this loop records nothing.
            var collectionElementHierarchyAccessChildrens = GetChildElementHierarchyAccessIdentifiers(entity, context);
            foreach (var childIdentifier in collectionElementHierarchyAccessChildrens)
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ElementHierarchyAccess", childIdentifier, context);
            }
        }
        #endregion

        #region internal methods
        /// <summary>
        /// XmlConvert gives culture-invariant text for the identifier values, so the same entity
        /// always yields the same string.
        /// </summary>
        public override string GetUuid(IElement entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        public override string GetOuid(IElement entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        public override string GetCuid(IElement entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
        /// <summary>
        /// Returns -1 when the entity has no revision; otherwise it returns the revision point id
        /// of the last revision loaded through the NHibernate session.
        /// </summary>
        public override long GetLastRevisionId(IElement entity, ExportContext context)
        {
            var lastEntityRevision = entity.GetLastRevision(context.NHibernateSession);
            return lastEntityRevision == null ? -1 : lastEntityRevision.IElementRevisionPointId;
        }

        /// <summary>
        /// Owned elements are filtered in three steps: ExportChildEntities gates the whole
        /// collection, CanExportChildOwnedElement filters each item, and the context's ignore list
        /// for "IElement.OwnedElements" skips individual ids. The items come from
        /// EntityExportQueryService, not from an entity property.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildOwnedElementsIdentifiers(IElement entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "OwnedElements", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<IElement, bool> predicate = childEntity => CanExportChildOwnedElement(entity, childEntity, context);
            var children = new Collection<EntityIdentifier>();
            foreach(var ownedElement in EntityExportQueryService.GetOwnedElements(context, entity).Where(predicate))
            {
                if (context.IgnoreChildByExport("IElement.OwnedElements", ownedElement.Id))
                {
                    continue;
                }

                // The identifier uses the child's runtime type so that GetExporterInstance later
                // picks the exporter for the concrete subtype.
                var entityIdentifier = new EntityIdentifier(ownedElement.GetType(), EntityManager.GetIdentifier(ownedElement, context));
                children.Add(entityIdentifier);
            }
            // The results are collected into a Collection, so the query and filters run once
            // rather than each time the caller enumerates.
            return children;
        }

        private IEnumerable<EntityIdentifier> GetChildAllPropertiesIdentifiers(IElement entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "AllProperties", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // Every property passes the predicate; only the "IElement.AllProperties" ignore list
            // can drop one.
            Func<IProperty, bool> predicate = childEntityInstance => true;
            var children = new Collection<EntityIdentifier>();
            foreach(var property in entity.AllProperties.Where(predicate))
            {
                if (context.IgnoreChildByExport("IElement.AllProperties", property.Id))
                {
                    continue;
                }

                var entityIdentifier = new EntityIdentifier(property.GetType(), EntityManager.GetIdentifier(property, context));
                children.Add(entityIdentifier);
            }
            return children;
        }

        /// <summary>
        /// Returns null for an element with no owner, which leaves it unregistered under any parent
        /// in MarkDependencies.
        /// </summary>
        private static EntityIdentifier GetParentOwnerIdentifier(IElement entity, ExportContext context)
        {
            var owner = entity.Owner;
            if (owner != null)
            {
                return new EntityIdentifier(owner.GetType(), EntityManager.GetIdentifier(owner, context));
            }
            return null;
        }

        /// <summary>
        /// A null StereoType yields null rather than an identifier.
        /// </summary>
        private EntityIdentifier GetAssociatedStereoTypeIdentifier(IElement entity, ExportContext context)
        {
            var stereoType = entity.StereoType;
            return stereoType == null ? null : new EntityIdentifier(stereoType.GetType(), EntityManager.GetIdentifier(stereoType, context));
        }

        /// <summary>
        /// Through the override below, the ExportReferenceEntity gate never returns null early, so
        /// the result depends only on whether ReferencedElement is set.
        /// </summary>
        private EntityIdentifier GetAssociatedReferencedElementIdentifier(IElement entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ReferencedElement", context))
            {
                return null;
            }

            var referencedElement = entity.ReferencedElement;
            return referencedElement == null ? null : new EntityIdentifier(referencedElement.GetType(), EntityManager.GetIdentifier(referencedElement, context));
        }

        private EntityIdentifier GetAssociatedCurrentStateIdentifier(IElement entity, ExportContext context)
        {
            var currentState = context.GetStateOrInitialState(entity);
            return currentState == null ? null : new EntityIdentifier(currentState.GetType(), EntityManager.GetIdentifier(currentState, context));
        }

        /// <summary>
        /// Code, ElementPosition and ElementRank follow one pattern: null when the gate refuses,
        /// null when the property is unset, otherwise the runtime type plus the EntityManager
        /// identifier.
        /// </summary>
        private EntityIdentifier GetChildCodeIdentifier(IElement entity, ExportContext context)
        {
            if (!ExportChildEntity(entity, "Code", context))
            {
                return null;
            }

            var code = entity.Code;
            return code == null ? null : new EntityIdentifier(code.GetType(), EntityManager.GetIdentifier(code, context));
        }

        private EntityIdentifier GetChildElementPositionIdentifier(IElement entity, ExportContext context)
        {
            if (!ExportChildEntity(entity, "ElementPosition", context))
            {
                return null;
            }

            var elementPosition = entity.ElementPosition;
            return elementPosition == null ? null : new EntityIdentifier(elementPosition.GetType(), EntityManager.GetIdentifier(elementPosition, context));
        }

        private EntityIdentifier GetChildElementRankIdentifier(IElement entity, ExportContext context)
        {
            if (!ExportChildEntity(entity, "ElementRank", context))
            {
                return null;
            }

            var elementRank = entity.ElementRank;
            return elementRank == null ? null : new EntityIdentifier(elementRank.GetType(), EntityManager.GetIdentifier(elementRank, context));
        }

        private EntityIdentifier GetAssociatedDescribingDocumentIdentifier(IElement entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "DescribingDocument", context))
            {
                return null;
            }

            var describingDocument = entity.DescribingDocument;
            return describingDocument == null ? null : new EntityIdentifier(describingDocument.GetType(), EntityManager.GetIdentifier(describingDocument, context));
        }

        private IEnumerable<EntityIdentifier> GetChildElementHierarchyAccessIdentifiers(IElement entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ElementHierarchyAccess", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // An access entry is kept only in a full-system export, and only when it has a
            // ProjectGroup or grants the right to all users.
            Func<ElementHierarchyAccess, bool> predicate = eha => context.IsFullSystemExport && (eha.ProjectGroup != null || eha.IsAllUsersRight());
            var children = new Collection<EntityIdentifier>();
            foreach(var elementHierarchyAccess in entity.ElementHierarchyAccess.Where(predicate))
            {
                if (context.IgnoreChildByExport("IElement.ElementHierarchyAccess", elementHierarchyAccess.Id))
                {
                    continue;
                }

                var entityIdentifier = new EntityIdentifier(elementHierarchyAccess.GetType(), EntityManager.GetIdentifier(elementHierarchyAccess, context));
                children.Add(entityIdentifier);
            }
            return children;
        }

        /// <summary>
        /// Decides whether an owned element may be exported under its parent. Every child must
        /// first pass the generic collection filter. Further rules apply only when the parent is an
        /// Organization, the export kind is FullSystemExport and the type is ContextPackage. In
        /// that case, users, resource pools and projects are dropped. A child organization is kept
        /// unless its id is on the context's list of organizations marked as external.
        /// </summary>
        private static bool CanExportChildOwnedElement(IElement entity, IElement childEntity, ExportContext exportContext)
        {
            if (!ElementCollectionFilterPredicate.IsExportableOwnedElementsCollectionItem(childEntity))
            {
                return false;
            }

            // For any non-Organization parent, passing the generic filter is enough.
            if (!(entity is Organization))
            {
                return true;
            }

            if (exportContext.ExportContextKind != ExportContextKind.FullSystemExport)
            {
                return true;
            }

            if (exportContext.ExportType != ExportType.ContextPackage)
            {
                return true;
            }

            if (childEntity is User || childEntity is ResourcePool || childEntity is Project)
            {
                return false;
            }

            if (childEntity is Organization organizationInstance)
            {
                // Example: with an Organization parent in a full-system ContextPackage export, a
                // child Organization whose id the context reports as external returns false and is
                // left out; any other child Organization returns true.
                return !exportContext.ContainsOrganizationIdToMarkAsExternal(organizationInstance.Id);
            }

            return true;
        }
        #endregion

        #region inherited methods
        /// <summary>
        /// Per-property gate for child export. For the listed properties, the context is asked
        /// whether it holds items under the key "IElement." plus the name for this entity id, for
        /// example "IElement.AllProperties".
        /// </summary>
        protected override bool ExportChildEntities(IElement entity, string propertyName, ExportContextBase context)
        {
            switch (propertyName)
            {
                case "ElementPosition":
                case "ElementRank":
                case "Code":
                case "AllProperties":
                case "ElementHierarchyAccess":
                    return context.HasEntityPropertyItems("IElement." + propertyName, entity.Id);
                // OwnedElements defaults to true when there is no owner-to-child-names map, or
                // when the entity has no entry in it; it is false only when the entity is mapped
                // to an empty set of names.
                case "OwnedElements":
                    if (context.ChildEntityTypeNamesToOwnerId == null)
                    {
                        return true;
                    }
                    if (!context.ChildEntityTypeNamesToOwnerId.TryGetValue(entity.Id, out var childNames))
                    {
                        return true;
                    }
                    return childNames.Count > 0;
                // Any other property name is exported by default.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Reference gate that always returns true, so none of the ExportReferenceEntity checks in
        /// this class ever suppresses a reference.
        /// </summary>
        protected override bool ExportReferenceEntity(IElement entity, string propertyName, ExportContextBase context)
        {
            return true;
        }
        #endregion
    }
}
