/*
 * Imports diagram elements from an XML stream. It adds a SubtypeName attribute, a required
 * SemanticElement reference and a DiagramElementProperties child collection on top of the general
 * element handling reached through context.IElementImportInstance. Most overrides call that
 * element handler and then deal with the diagram-specific parts; a few do it in the other order.
 * The ImportContext carries everything the calls share: the NHibernate session, the configuration,
 * import information, external context entities and the list of dependent unsaved entities.
 * UpdateRequiredReferences can defer an entity by registering it as dependent on a SemanticElement
 * that has not been created yet.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Concrete import ChildEntity implementation for IDiagramElement.
    /// </summary>
    public class IDiagramElementImport : EntityImportBase<IDiagramElement, ImportContext>
    {
        #region IClientServerSchema Members

        /// <summary>
        /// Runs only if the element handler's required references did not end in
        /// NotResolvedAndError. It then resolves SemanticElement from the old id in the file to the
        /// entity created in this import. Each failure path records this entity as dependent on the
        /// referenced id, so it can be handled again later, and reports NotResolvedAndError.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IDiagramElement entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.NotResolvedAndError)
                return RequiredReferencesState.NotResolvedAndError;

            // Now, check references that are allways required.
            IElement value = null;
            // Without a "SemanticElement" key, value stays null and the assignment after this
            // block clears the entity's SemanticElement. A missing reference in the incoming data
            // therefore removes any existing one.
            if (references.ContainsKey("SemanticElement"))
            {
                string atrValue = references["SemanticElement"];
                // When CheckReferenceIsValid rejects the id, the method returns ResolvedAndSaved
                // before the assignment below, so the entity keeps whatever SemanticElement it
                // already had.
                if (!CheckReferenceIsValid(entity, entityId, oldId, atrValue, parentEntity, references, context))
                {
                    return RequiredReferencesState.ResolvedAndSaved;
                }
                // A null result means no entity has been created yet for this old id in the
                // current import.
                value = context.IElementImportInstance.QueryNewEntityForOldId(atrValue, context);
                if (value == null)
                {
                    // Stores the reader and import mode together with the parent and property
                    // name, so this entity can be processed again once the element with id
                    // atrValue exists.
                    context.AddDependentUnsavedEntity(atrValue, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.NotResolvedAndError;
                }

                if (!CanResolveSemanticElementReference(atrValue, parentEntity, entityId, oldId, entity, value, context))
                {
                    // The element exists but fails the project check in
                    // CanResolveSemanticElementReference, so its id is also recorded as not
                    // resolvable in the external context entities.
                    context.ExternalContextEntities.AddNotResolvableEntityIdentifier(atrValue);
                    context.AddDependentUnsavedEntity(atrValue, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.NotResolvedAndError;
                }

                // On success, any earlier dependency registered for this entity on atrValue is
                // dropped.
                context.RemoveDependentUnsavedEntityIfExists(atrValue, oldId, parentEntity, xmlReader);
            }
            entity.SemanticElement = value;

            return RequiredReferencesState.ResolvedAndSaved;
        }

        /// <summary>
        /// Element attributes are applied first, then SubtypeName unless it is on the ignore list.
        /// </summary>
        public override void UpdateAttributes(IDiagramElement entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // ExecuteAttributeMerge checks attribute names against this list, which comes from
            // GetAttributesToIgnoreByUpdate for this entity.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);


            // Entity Property 'SubtypeName'
            if (ExecuteAttributeMerge("SubtypeName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SubtypeName"))
                {
                    entity.SubtypeName = attributes["SubtypeName"];
                }
                else
                {
                    // A missing SubtypeName overwrites the old value with an empty string. This
                    // matches GetAttributes, which also supplies an empty string, and
                    // CheckEqualityOnAttributes, which treats a missing key as an empty string.
                    entity.SubtypeName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Diagram elements add no file stream handling here; reading is done by the element
        /// handler alone.
        /// </summary>
        public override void ReadFileStreamReference(IDiagramElement entity, XmlReader reader, ImportContext context)
        {

            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IDiagramElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Only the element handler's references are updated here; SemanticElement is set in
        /// UpdateRequiredReferences instead.
        /// </summary>
        public override void UpdateReferences(IDiagramElement entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// The element handler gets the first chance at every child. Only children it returns as
        /// Unhandled are checked against this class's own DiagramElementProperties collection.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            // Children that the base handler merged, rejected or ignored are not looked at again here.
            if (result != ChildMergeState.Unhandled)
            {
                return result;
            }

            // Elements outside the configured entities namespace are returned as Unhandled without
            // reading a type name.
            if(xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Unhandled;
            }
            // A child in the entities namespace that has no type name raises an ImportException
            // instead of being returned as Unhandled.
            string entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            EntityImportIdentifier childEntityIdentifier = null;

            // Handle property DiagramElementProperties

            if (xmlReader.LocalName == "DiagramElementProperties")
            {
                if (parentImportMode == ElementImportMode.Delete)
                {
                    // ignore DiagramElementProperty elements for delete 

                    return ChildMergeState.Ignored;
                }
                // Outside NormalImport the existing collection is merged first, which can fill
                // childEntityIdentifier. In NormalImport, MergeOrCreateEntity receives null for
                // it.
                if (context.Configuration.ImportMode != ImportMode.NormalImport)
                {
                    MergeChildCollection(xmlReader, entityIdentifier, "DiagramElementProperties", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityIdentifier);
                }
                return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "DiagramElementProperties", childEntityIdentifier, context, parentImportMode);
            }


            return ChildMergeState.Unhandled;
        }

        public override void SetParent(IDiagramElement entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IDiagramElement entity, String uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IDiagramElement entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IDiagramElement entity, String ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IDiagramElement entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IDiagramElement entity, String cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IDiagramElement entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IDiagramElement entity, Boolean value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        #endregion

        /// <summary>
        /// Returns true if the element handler claims the name, or if the name is
        /// "DiagramElementProperties", the child name that MergeChildElement handles.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context)) return true;
            bool isXmiParentElementChild = false;

            if (localName == "DiagramElementProperties")
            {
                isXmiParentElementChild = true;
            }

            return isXmiParentElementChild;
        }

        /// <summary>
        /// Loads the revision of this entity stored at the merge replication point. If that
        /// revision's EntityVersion is lower than the entity's current Version, the target has
        /// changed since that point. Example: a revision with EntityVersion 3 and an entity at
        /// Version 5 gives true. Equal versions, or no revision at that point, give false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IDiagramElement entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            IDiagramElementRevision entityRevisionInInternalReplicationPoint = IDiagramElementRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
            if (entityRevisionInInternalReplicationPoint != null && entityRevisionInInternalReplicationPoint.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stops at the first difference: SubtypeName is compared first, then the element
        /// attributes.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IDiagramElement entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);


            // Entity Property 'SubtypeName'
            if (ExecuteAttributeMerge("SubtypeName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SubtypeName"))
                {
                    if (entity.SubtypeName != attributes["SubtypeName"])
                    { 
                        return false; 
                    }
                }
                else if (entity.SubtypeName != string.Empty)
                { 
                    return false; 
                }
            }



            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares SemanticElement by Id, not by object identity. Finding the key while the entity
        /// has no semantic element gives NotEqual. A key whose value is null skips the id
        /// comparison and goes straight to the element references. No key while the entity still
        /// has a semantic element gives NotEqual.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IDiagramElement entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("SemanticElement"))
            {
                if (entity.SemanticElement == null)
                {
                    return ComparisionState.NotEqual;
                }
                if (references["SemanticElement"] != null)
                {
                    string refEntityId = references["SemanticElement"];
                    IElement refEntity = context.IElementImportInstance.QueryNewEntityForOldId(refEntityId, context);
                    if (refEntity == null)
                    {
                        // The referenced element has not been created in this import yet, so the
                        // two references cannot be compared.
                        return ComparisionState.Undecided;
                    }
                    else
                    {
                        if (entity.SemanticElement.Id != refEntity.Id)
                        {
                            return ComparisionState.NotEqual;
                        }
                    }
                }
            }
            else if (entity.SemanticElement != null)
            {
                return ComparisionState.NotEqual;
            }
            // A NotEqual or Undecided result from the element handler is passed on unchanged.
            ComparisionState elementReferenceState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (elementReferenceState != ComparisionState.Equal)
            {
                return elementReferenceState;
            }
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Diagram elements have no file streams of their own, so the element handler's preliminary
        /// check is the whole result.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IDiagramElement entity, XmlReader reader, ImportContext context)
        {

            ComparisionState elementReferenceState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);

            if (elementReferenceState != ComparisionState.Equal)
            {
                return elementReferenceState;
            }

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(IDiagramElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a new dictionary from the element handler's attributes and adds SubtypeName,
        /// using an empty string when the XML lacks it. Dictionary.Add throws ArgumentException if
        /// the element handler's attributes already contain a "SubtypeName" key.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> att in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(att.Key, att.Value);
            }

            if (xmlAttributes.ContainsKey("SubtypeName"))
            {
                attributes.Add("SubtypeName", xmlAttributes["SubtypeName"]);
            }
            else
            {
                attributes.Add("SubtypeName", String.Empty);
            }

            return attributes;
        }

        /// <summary>
        /// Unlike SubtypeName, SemanticElement is added only when the XML has it. Its absence is
        /// what UpdateRequiredReferences and CheckEqualityOnReferences then read as "no semantic
        /// element".
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> att in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(att.Key, att.Value);
            }

            if (xmlReferences.ContainsKey("SemanticElement"))
            {
                references.Add("SemanticElement", xmlReferences["SemanticElement"]);
            }

            return references;
        }

        /// <summary>
        /// Records the element handler's children first, then the DiagramElementProperties children
        /// of the same entity.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
            ReadDiagramElementPropertiesChild(entityIdentifier, context);
        }

        /// <summary>
        /// The order here is the reverse of ReadChildEntities: the DiagramElementProperties
        /// collection is removed before the element handler removes its children.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {

            RemoveChildrenFromCollection("DiagramElementProperties", entityIdentifier, context, replicationPoint);
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// SubtypeName is a plain string, so the attribute value is returned unchanged. Other names
        /// go to the element handler; if it does not know them, value stays null and the result is
        /// false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            switch (attributeName)
            {
                case "SubtypeName":
                    value = attributeValue;
                    return true;
                default:
                    if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                    {
                        return true;
                    }

                    return false;
            }
        }

        /// <summary>
        /// Uses the revision point id of the latest IDiagramElement revision, and falls back to the
        /// base implementation when the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(IDiagramElement entity, ImportContext context)
        {
            IDiagramElementRevision entityRevision = IDiagramElementRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (entityRevision != null)
            {
                return entityRevision.IDiagramElementRevisionPointId;
            }
            else
            {
                return base.GetLastRevisionId(entity, context);
            }
        }

        /// <summary>
        /// Only for imports other than NormalImport that resolve conflicts with DeleteData. It
        /// registers each deleted IDiagramElement revision of the target project as a deleted
        /// entity, with empty uuid, ouid and cuid and the revision point id of that revision.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.NormalImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.DeleteData)
            {
                foreach (IDiagramElementRevision deletedEntity in
                        IDiagramElementRevisionExtension.GetDeletedEntities(null,context.NHibernateSession,
                            context.TargetProjectUuid))
                {
                    EntityRevisionImportIdentifier entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(IDiagramElement), deletedEntity.IDiagramElementId,string.Empty,string.Empty,string.Empty, deletedEntity.IDiagramElementRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
                }
            }
        }

        /// <summary>
        /// As an iterator, this method calls the element handler only when the result is
        /// enumerated. The element reference names come first, followed by SemanticElement.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var refName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return refName;
            }

            yield return "SemanticElement";

        }

        /// <summary>
        /// SubtypeName is yielded before the element attribute names, the reverse of the order in
        /// GetReferenceNames.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "SubtypeName";

            foreach (var refName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return refName;
            }

        }

        /// <summary>
        /// Adds no names of its own, so DiagramElementProperties is not among the returned names.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var child_name in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return child_name;
            }
        }

        /// <summary>
        /// Only diagram edges are checked; any other diagram element, or a null refEntity, is
        /// accepted. Edges are also accepted when the parent is not an IElement or when either
        /// project is unknown. Otherwise the configured ImportType decides. For example, with
        /// SharedModelReuse and no variant in the project, an edge whose parent and semantic
        /// element lie in different projects is accepted only if ExternalContextEntities holds no
        /// reference for the referenced id.
        /// </summary>
        private bool CanResolveSemanticElementReference(String referencedEntityId, EntityIdentifier parentIdentifier, object entityId, string oldId, IDiagramElement entity, IElement refEntity, ImportContext context)
        {
            //Constellation 
            //DiagramElements are not allowed to reference semanticElements in other constellations.
            //Here we check, whether the referenced Element is within the same constellation as the DiagramElement (entity) to be imported.
            //This check is only applied to DiagramEdges.        
            if (entity is IAbstractDiagramEdge && refEntity != null)
            {
                // The as cast yields null for a parent that is not an IElement, and such a parent
                // is accepted by the null check below.
                IElement parentEntity = ImportEntityHelper.GetParentEntity(parentIdentifier, context) as IElement;
                if (parentEntity == null)
                {
                    return true;
                }

                Project parentEntityProject = parentEntity.GetProject();
                Project refEntityProject = refEntity.GetProject();

                if (parentEntityProject == null || refEntityProject == null)
                {
                    return true;
                }

                // Both projects are known at this point. The cases differ in whether the two must
                // be the same project and, if not, which entry in ExternalContextEntities allows
                // the reference.
                switch (context.Configuration.ImportType)
                {
                    case ImportType.Var2Project:
                        return parentEntityProject != null; ; //In this case it is sufficient to know, whether the semanticelement is part of a variant.
                    case ImportType.SharedModelReuse:
                        {
                            if (parentEntityProject == null)
                            {
                                return true;
                            }

                            if (context.Configuration.IsVariantInProject) //so if Project has variant context and thus uses virtual instantiation
                            {
                                return parentEntityProject != null && parentEntityProject == refEntityProject; //In case of ShrmOdelExport, serializeElements are allways stubs. (If data is present, then "original" semantic elements are stubs) 
                            }
                            else //In that case we have to reference the instances and not their corresponding variants.
                            {
                                return parentEntityProject == refEntityProject || !context.ExternalContextEntities.ContainsReferenceForXmiId(referencedEntityId); //Check, if referenced semantic Element has not been imported earlier.
                            }
                        }

                    case ImportType.Pvers:
                        {
                            //We know, that the semantic element is allways a stub in case of import pvers.
                            if (parentEntityProject == null)
                            {
                                return true;
                            }
                            // Different projects are allowed only when ExternalContextEntities
                            // already has an existing reference for the referenced id.
                            return parentEntityProject == refEntityProject || context.ExternalContextEntities.ContainsExistingReferenceForXmiId(referencedEntityId); //Check, if referenced semantic Element is in one Project or has been imported earlier.
                        }

                    default:
                        // Any other import type requires the edge's parent and its semantic
                        // element to belong to the same project.
                        return parentEntityProject != null && parentEntityProject == refEntityProject;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the element handler's required references, then SemanticElement, which is the one
        /// UpdateRequiredReferences sets.
        /// </summary>
        public override void ResetRequiredReferences(IDiagramElement entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
            entity.SemanticElement = null;
        }

        /// <summary>
        /// Adds nothing to the base implementation; the SubtypeName default comes from
        /// GetAttributes instead.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        #region Child entity and children Handling

        private void ReadDiagramElementPropertiesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Loads the entity by id through EntityManager so that its DiagramElementProperties
            // collection can be walked.
            IDiagramElement currentEntityInIncomingFile = EntityManager.Load<IDiagramElement>(entityIdentifier.Id, context);

            //Filter to read all children

                IEnumerable<IDiagramElementProperty> childEntitiesInCurrentEntityInIncomingFile =
                       from childEntityInstance in currentEntityInIncomingFile.DiagramElementProperties
                       select childEntityInstance;

            // The query selects each item unchanged and runs only when this loop enumerates it. An
            // empty collection records nothing.
            foreach (IDiagramElementProperty childEntityInCurrentEntityInIncomingFile in childEntitiesInCurrentEntityInIncomingFile)
            {

                // Each property is registered with its runtime type, its identifier, the uuid,
                // ouid and cuid, and the deviance entity identifier read through the
                // IDiagramElementProperty import handler.
                context.ImportInformation.AddChildEntity(entityIdentifier, "DiagramElementProperties", new EntityImportIdentifier(childEntityInCurrentEntityInIncomingFile.GetType(), EntityManager.GetIdentifier(childEntityInCurrentEntityInIncomingFile, context), context.IDiagramElementPropertyImportInstance.GetUuid(childEntityInCurrentEntityInIncomingFile, context), context.IDiagramElementPropertyImportInstance.GetOuid(childEntityInCurrentEntityInIncomingFile, context), context.IDiagramElementPropertyImportInstance.GetCuid(childEntityInCurrentEntityInIncomingFile, context), context.IDiagramElementPropertyImportInstance.GetDevianceEntityIdentifier(childEntityInCurrentEntityInIncomingFile, context)));

            }

        }
        #endregion
    }

}
