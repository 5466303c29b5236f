using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using System.Linq.Expressions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// XMI-Import of Entities from type Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine.
    /// </summary>
    public class IStateMachineImport : EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine, ImportContext>
    {
        /// <summary>
        /// The names of the child collections, as IStateMachineExport writes them.
        /// </summary>
        private static class ChildCollections
        {
            public const string Events = "Events";

            public const string StereoTypeBehaviours = "StereoTypeBehaviours";
        }

        #region Methods

        /// <summary>
        /// Updates required references.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)

        {
            // The element import handles the shared element references. Only an error result is
            // passed on; its other results are reported as Found, because this type adds no
            // required references of its own.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.FailedDueToError)
            {
                return RequiredReferencesState.FailedDueToError;
            }

            // Otherwise everything went fine.
            return RequiredReferencesState.Found;
        }

        /// <summary>
        /// Updates the attributes of the entity.
        /// </summary>
        public override void UpdateAttributes( Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // All entities has to read Element-values first.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // Attributes named in this list are left unchanged on the entity, so a value set
            // elsewhere survives the import. The same list is used by CheckEqualityOnAttributes,
            // and the two must stay in step.
            IList<string> attributesToNotMerge = GetAttributesToIgnoreByUpdate(entity, context);

            #region Attribute: Note
            // Note has no default. When the attribute is missing from the file, the stored value
            // is cleared to null, not kept.
            if (ExecuteAttributeMerge("Note", attributesToNotMerge))
            {
                if(attributes.ContainsKey("Note"))
                {
                    entity.Note = attributes["Note"];
                }
                else
                {
                    entity.Note = null;
                }
            }
            #endregion

            #region Attribute: CreateAutoRevisionForChanges
            // When the flag is missing from the file, it is reset to false. This matches
            // GetAttributes, which supplies "false" for a missing value, and
            // CheckEqualityOnAttributes, which treats a missing value as false.
            if (ExecuteAttributeMerge("CreateAutoRevisionForChanges", attributesToNotMerge))
            {
                if(attributes.ContainsKey("CreateAutoRevisionForChanges"))
                {
                    // XmlConvert accepts only "true", "false", "1" and "0", with surrounding
                    // whitespace allowed. Any other text throws a FormatException and stops this
                    // entity's attribute update.
                    entity.CreateAutoRevisionForChanges = System.Xml.XmlConvert.ToBoolean(attributes["CreateAutoRevisionForChanges"]);
                }
                else
                {
                    entity.CreateAutoRevisionForChanges = false;
                }
            }
            #endregion

            #region Attribute: AllowTriggeringMultipleStateTransitionsAtOnce
            // Works the same way as CreateAutoRevisionForChanges: a missing attribute means false.
            if (ExecuteAttributeMerge("AllowTriggeringMultipleStateTransitionsAtOnce", attributesToNotMerge))
            {
                if(attributes.ContainsKey("AllowTriggeringMultipleStateTransitionsAtOnce"))
                {
                    entity.AllowTriggeringMultipleStateTransitionsAtOnce = System.Xml.XmlConvert.ToBoolean(attributes["AllowTriggeringMultipleStateTransitionsAtOnce"]);
                }
                else
                {
                    entity.AllowTriggeringMultipleStateTransitionsAtOnce = false;
                }
            }
            #endregion

        }

        /// <summary>
        /// Reads the file stream refernce.
        /// </summary>
        public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, XmlReader reader, ImportContext context)
        {
            // All entities has to read Element-values first.
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Writes the file stream reference anew.
        /// </summary>
        public override void UpdateFileStream( Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // All entities has to read Element-values first.
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Updates the reference.
        /// </summary>
        public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // All entities has to read Element-values first.
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            #region Reference: InitialState
            // A key with a null value leaves the reference as it is. Only a missing key, when
            // removeReferences is set, clears it.
            if (references.ContainsKey("InitialState"))
            {
                string refXmiId = references["InitialState"];
                if (refXmiId != null)
                {
                    // The id is the XMI id from the file. It is mapped to the entity created or
                    // matched during this import, so the target can only be found if it has
                    // already been imported.
                    Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement target = context.IStateElementImportInstance.QueryNewEntityForOldId(refXmiId, context);
                    if (target != null)
                    {
                        entity.InitialState = target;
                    }
                    else
                    {
                        // The target is not imported yet. The reference is recorded so it can be
                        // resolved once the target exists, and InitialState keeps its current
                        // value until then.
                        context.AddMissingReferenceAttribute(refXmiId, entity, oldId, "InitialState");
                    }
                }
            }
            else if (removeReferences)
            {
                // The file does not name an initial state, and references are being removed, so
                // the stored link is dropped.
                entity.InitialState = null;
            }
            #endregion
  
            #region Reference: DefaultEventType
            // Follows the same rules as InitialState: a null value keeps the reference, an
            // unresolved id is deferred, and a missing key clears it only when removeReferences is
            // set.
            if (references.ContainsKey("DefaultEventType"))
            {
                string refXmiId = references["DefaultEventType"];
                if (refXmiId != null)
                {
                    Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType target = context.IEventTypeImportInstance.QueryNewEntityForOldId(refXmiId, context);
                    if (target != null)
                    {
                        entity.DefaultEventType = target;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(refXmiId, entity, oldId, "DefaultEventType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.DefaultEventType = null;
            }
            #endregion
  
        }

        /// <summary>Reads informations about the child element and (if it's not edit mode) delete all the entity's child elements in the collection given by the entity to clear it before merging the imported ones.
        /// </summary>
        /// <returns> Returns ChildMergeState.Done if the current child is fully merged by this method, ChildMergeState.SkipRestOfElement if the children of the current entity should not be merged and ChildMergeState.NotFound if this child still need to be merged.
        /// </returns>
        /// <param name="xmlReader">Points at a start-element model element (current if the child is direct XML) that is the current child.
        /// </param>
        /// <param name="entityIdentifier">The identifier of the current entity.
        /// </param>
        /// <param name="xmiId">The xmi id of the current child or null.
        /// </param>
        /// <param name="uuid">The universally unique identifier of the current child or null.
        /// </param>
        /// <param name="ouid">The original universally unique identifier of the current child or null.
        /// </param>
        /// <param name="cuid">The cross universally unique identifier of the current child or null.
        /// </param>
        /// <param name="context">The import context. Must not be null.
        /// </param>
        /// <param name="parentImportMode">The import mode of the current entity.
        /// </param>
        public override ChildMergeState MergeChildElement( XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            #region Let the element instance handle the direct common children.
            // The shared element children are tried first. Only a result of NotFound lets this
            // type look at its own collections.
            ChildMergeState mergeSate = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (mergeSate == ChildMergeState.Done || mergeSate == ChildMergeState.SkipRestOfElement)
            {
                return mergeSate;
            }
            #endregion

            // Skip the not direct child elements.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotFound;
            }

            string entityType = this.GetEntityTypeName(xmlReader);
            if (entityType == null)
            {
                // An entity child without a type name cannot be created or matched, so the import
                // stops here.
                throw new ImportException("Child entity must provide a type name.");
            }

            #region Check children collections

            // This stays null in Analyze mode, where MergeChildCollection is skipped.
            // MergeOrCreateEntity then gets no existing child to match.
            EntityImportIdentifier importIdentifier = null; // will be set by the remove child method.

            if (xmlReader.LocalName == ChildCollections.Events)
            {
                // Analyze mode must not change stored data, so existing children are neither
                // removed nor matched.
                if (context.Configuration.ImportMode != ImportMode.Analyze)
                {
                    // Remove children of the current entity.
                    this.MergeChildCollection(xmlReader, entityIdentifier, ChildCollections.Events, entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, out importIdentifier);
                }
                // The child is merged or created whether or not the collection step ran.
                return this.MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, ChildCollections.Events, importIdentifier, context, parentImportMode);
            }
            else if (xmlReader.LocalName == ChildCollections.StereoTypeBehaviours)
            {
                if (context.Configuration.ImportMode != ImportMode.Analyze)
                {
                    // Remove children of the current entity.
                    this.MergeChildCollection(xmlReader, entityIdentifier, ChildCollections.StereoTypeBehaviours, entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, out importIdentifier);
                }
                return this.MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, ChildCollections.StereoTypeBehaviours, importIdentifier, context, parentImportMode);
            }
            #endregion

            // Names other than Events and StereoTypeBehaviours are not collections of this type.
            return ChildMergeState.NotFound;
        }

        /// <summary>
        /// Sets the parent.
        /// </summary>
        public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // All entities has to read Element-values first.
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Does this import supports usage of unique identifiers (UUIDs)?
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // The identifier methods below pass straight to the element import, so UUID, OUID and
            // CUID are stored on the shared element data.
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets UUID.
        /// </summary>
        public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the UUID.
        /// </summary>
        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets OUID.
        /// </summary>
        public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the OUID.
        /// </summary>
        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets CUID.
        /// </summary>
        public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the CUID.
        /// </summary>
        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the entity's IsStub flag to the given value.
        /// </summary>
        public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, bool value, ImportContext context)
        {
            // All entities has to read Element-values first.
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Determines whether sub-element is a association.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // In case element-import handled the name as child, stop and return true.
            if(context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            // The element-level names are checked first. Apart from those, only the two own child
            // collections count as XMI child elements.
            bool result = false;
            switch (localName)
            {
                case ChildCollections.Events:
                    result = true;
                    break;
                case ChildCollections.StereoTypeBehaviours:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Determines if the entity or any of its children have changes on the target. The object's attributes are updated to their newest state on the target, if one is found.
        /// </summary>
        /// <returns> Returns true if a revision was found, which means the entity has changed since the last replication. Otherwise false is returned.
        /// </returns>
        /// <param name="entity">The entity to inspect.
        /// </param>
        /// <param name="context">The context to use.
        /// </param>
        /// <param name="mergeReplicationPoint">The common revision to check against.
        /// </param>
        public override bool CheckForModificationsOnTarget(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // do not check if entity is new because this is checked before this method is called

            IStateMachineRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // The revision recorded at the common replication point holds the version the entity
            // had then. A higher current version means the entity was changed on the target after
            // that point. If no revision exists for that point, the entity is reported as
            // unchanged.
            if ((revision != null) && (revision.EntityVersion < entity.Version))
            {
                return true; // modified locally
            }

            return false;
        }

        /// <summary>
        /// Checks the current entity for changed attributes.
        /// </summary>
        public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attributes that are ignored on update are also left out of the comparison, so a
            // difference there never counts as a change.
            IList<string> attributesToNotMerge = GetAttributesToIgnoreByUpdate(entity, context);
            

            #region Check attribute: Note
            if (ExecuteAttributeMerge("Note", attributesToNotMerge))
            {
                if (attributes.ContainsKey("Note"))
                {
                    // Comparing strings this way is ordinal. A null Note and an empty attribute
                    // value count as different.
                    if(entity.Note != attributes["Note"])
                    {
                        return false;
                    }
                }
                else if (entity.Note != null)
                {
                    return false;
                }
            }
            #endregion

            #region Check attribute: CreateAutoRevisionForChanges
            if (ExecuteAttributeMerge("CreateAutoRevisionForChanges", attributesToNotMerge))
            {
                if (attributes.ContainsKey("CreateAutoRevisionForChanges"))
                {
                    if(entity.CreateAutoRevisionForChanges != XmlConvert.ToBoolean(attributes["CreateAutoRevisionForChanges"]))
                    {
                        return false;
                    }
                }
                else if (entity.CreateAutoRevisionForChanges != false)
                {
                    return false;
                }
            }
            #endregion

            #region Check attribute: AllowTriggeringMultipleStateTransitionsAtOnce
            if (ExecuteAttributeMerge("AllowTriggeringMultipleStateTransitionsAtOnce", attributesToNotMerge))
            {
                if (attributes.ContainsKey("AllowTriggeringMultipleStateTransitionsAtOnce"))
                {
                    if(entity.AllowTriggeringMultipleStateTransitionsAtOnce != XmlConvert.ToBoolean(attributes["AllowTriggeringMultipleStateTransitionsAtOnce"]))
                    {
                        return false;
                    }
                }
                else if (entity.AllowTriggeringMultipleStateTransitionsAtOnce != false)
                {
                    return false;
                }
            }
            #endregion

            // The element attributes are checked last. The first difference found returns false.
            if (context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the current entity for changed attributes
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, Dictionary<string, string> references, ImportContext context)
        {
             #region Check reference: InitialState
            if (references.ContainsKey("InitialState"))
            {
                // The file names an initial state but the entity has none, so they are not equal.
                // This check comes before the id lookup.
                if (entity.InitialState == null)
                {
                    return ComparisionState.NotEqual;
                }
                else
                {
                    string refXmiId = references["InitialState"];
                    // A null id in the file is not compared and counts as equal.
                    if (refXmiId != null)
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement otherEntity = context.IStateElementImportInstance.QueryNewEntityForOldId(refXmiId, context);
                        if (otherEntity == null)
                        {
                            // The referenced entity has not been imported yet. This is reported
                            // separately from NotEqual so the caller can retry the check later.
                            return ComparisionState.NewEntityMissing;
                        }
                        // The comparison uses database ids after mapping the XMI id to an imported
                        // entity, not the XMI ids themselves.
                        if(entity.InitialState.Id != otherEntity.Id)
                        {
                            return ComparisionState.NotEqual;
                        }
                    }
                }
            }
            else if (entity.InitialState != null)
            {
                return ComparisionState.NotEqual;
            }
            #endregion

            #region Check reference: DefaultEventType
            // Uses the same rules as InitialState.
            if (references.ContainsKey("DefaultEventType"))
            {
                if (entity.DefaultEventType == null)
                {
                    return ComparisionState.NotEqual;
                }
                else
                {
                    string refXmiId = references["DefaultEventType"];
                    if (refXmiId != null)
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType otherEntity = context.IEventTypeImportInstance.QueryNewEntityForOldId(refXmiId, context);
                        if (otherEntity == null)
                        {
                            return ComparisionState.NewEntityMissing;
                        }
                        if(entity.DefaultEventType.Id != otherEntity.Id)
                        {
                            return ComparisionState.NotEqual;
                        }
                    }
                }
            }
            else if (entity.DefaultEventType != null)
            {
                return ComparisionState.NotEqual;
            }
            #endregion

            // The own references are compared first. The element result is returned as it is
            // whenever it is not Equal.
            ComparisionState result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.Equal)
            {
                return result;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks for changes on file streams prior to opening for read and write access. If no modification is found where the rest of the file streams can be omitted, ComparisionState.FoundEqual is returned.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, XmlReader reader, ImportContext context)
        {
            ComparisionState result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if(result != ComparisionState.Equal)
            {
                return result;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks the the file stream.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets all importable attributes of the derived instance.
        /// </summary>
        /// <param name="xmlAttributes">The attributes that has been read from xml.
        /// </param>
        /// <param name="context">The ImportContext.
        /// </param>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            // The element attributes go in first. Adding a key that is already present throws, so
            // an element attribute with one of these names would stop the import.
            foreach (KeyValuePair<string, string> attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(attribute.Key, attribute.Value);
            }

            if(xmlAttributes.ContainsKey("Note"))
            {
                result.Add("Note", xmlAttributes["Note"]);
            }

            if(xmlAttributes.ContainsKey("CreateAutoRevisionForChanges"))
            {
                result.Add("CreateAutoRevisionForChanges", xmlAttributes["CreateAutoRevisionForChanges"]);
            }
            else
            {
                // Defaults are filled in here, so comparison and update always see an explicit
                // "false". For example, a file without this attribute yields {
                // "CreateAutoRevisionForChanges": "false" }.
                result.Add("CreateAutoRevisionForChanges", XmlConvert.ToString(false));
            }

            if(xmlAttributes.ContainsKey("AllowTriggeringMultipleStateTransitionsAtOnce"))
            {
                result.Add("AllowTriggeringMultipleStateTransitionsAtOnce", xmlAttributes["AllowTriggeringMultipleStateTransitionsAtOnce"]);
            }
            else
            {
                result.Add("AllowTriggeringMultipleStateTransitionsAtOnce", XmlConvert.ToString(false));
            }



            return result;
        }

        /// <summary>
        /// Gets all importable references of the derived instance.
        /// </summary>
        /// <param name="xmlReferences">The references that has been read from xml.
        /// </param>
        /// <param name="context">The ImportContext.
        /// </param>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(reference.Key, reference.Value);
            }

            // References have no default. A missing key stays missing, which UpdateReferences and
            // CheckEqualityOnReferences read as "no reference".
            if(xmlReferences.ContainsKey("InitialState"))
            {
                result.Add("InitialState", xmlReferences["InitialState"]);
            }

            if(xmlReferences.ContainsKey("DefaultEventType"))
            {
                result.Add("DefaultEventType", xmlReferences["DefaultEventType"]);
            }

            return result;
        }

        /// <summary>
        /// Reads all information about all children from the database.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);

            #region Import-Optimization: Pre-Load all children.

            // The children are loaded up front and registered in ImportInformation, so later child
            // merges can match against them without further queries.
            ReadEventsChild(entityIdentifier, context);

            ReadStereoTypeBehavioursChild(entityIdentifier, context);

            #endregion
        }

        /// <summary>
        /// Removes all children from specific collections to get a clean set and clear old references.
        /// <remarks>
        /// This method should probably only be used in export mode "edit".
        /// </remarks>
        /// </summary>
        /// <param name="entityIdentifier">The identifier of the current entity.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // The own collections are cleared before the element collections.
            this.RemoveChildrenFromCollection(ChildCollections.Events, entityIdentifier, context, replicationPoint);
            this.RemoveChildrenFromCollection(ChildCollections.StereoTypeBehaviours, entityIdentifier, context, replicationPoint);

            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Try to get the entity's value for the attribute name provided.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }
            else
            if (attributeName == "CreateAutoRevisionForChanges")
            {
                // Values that cannot be parsed throw here instead of returning false.
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            else
            if (attributeName == "AllowTriggeringMultipleStateTransitionsAtOnce")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            // Names not handled above are passed to the element import, which sets value.
            if(context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the import id of the last revision of the provided entity if it exists. Otherwise null is returned.
        /// </summary>
        public override long GetLastRevisionId( Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, ImportContext context)
        {
            // The revision point id of the latest revision is returned. If there is no revision,
            // the base class default is used.
            IStateMachineRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.IStateMachineRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes model element handler instances and caches entities from the project to import in for later access.
        /// </summary>
        /// <param name="context">The import context.
        /// </param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are cached only when the source wins conflicts and the import is
            // allowed to write. Analyze mode and other conflict modes skip this query.
            if(context.Configuration.ImportMode != ImportMode.Analyze && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.SourceWins)
            {
                // The first argument is null because the extension method is called statically.
                // The query is limited to the target project.
                IList<IStateMachineRevision> revisions = IStateMachineRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid); // get all deleted entities and cache them

                foreach(IStateMachineRevision revision in revisions)
                {
                    // cache the revision for checking if entities was deleted in the target store

                     EntityRevisionImportIdentifier importIdentifier = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine), 
                                                                                                            revision.IStateMachineId, 
                                                                                                            String.Empty, 
                                                                                                            String.Empty, 
                                                                                                            String.Empty, 
                                                                                                            revision.IStateMachineRevisionPointId);
                    // Only the entity id and the revision point are known for a deleted entity, so
                    // the UUID, OUID and CUID slots are filled with empty strings.
                    context.ImportInformation.AddDeletedEntity(importIdentifier);
                }
            }
        }

        /// <summary>
        /// Provides an IEnumerable of string that contains the names of all references that should be imported, including those of the super entities.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (string referenceName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return referenceName;
            }
            yield return "InitialState";
            yield return "DefaultEventType";
        }

        /// <summary>
        /// Provides an IEnumerable of string that contains the names of all attributes that should be imported, including those of the super entities.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Own attribute names come before the element names here, while GetReferenceNames
            // lists the element names first. Callers that rely on order should note the
            // difference.
            yield return "Note";
            yield return "CreateAutoRevisionForChanges";
            yield return "AllowTriggeringMultipleStateTransitionsAtOnce";
            foreach (string attribute in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return attribute;
            }
        }

        /// <summary>
        /// Provides an IEnumerable of string that contains the names of all single-child-collections that should be imported.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string collection in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return collection;
            }
        }

        /// <summary>
        /// Resets (removes) all required references.
        /// </summary>
        public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }
        /// <summary>
        /// Ensures that all attributes needed to instantiate this entity are given.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Reads all Events children from the database independent of the model state.
        /// </summary>
        /// <remarks>
        /// Children are necessary for comparison.
        /// </remarks>
        private void ReadEventsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity = (Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine)
                EntityManager.Load<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine>(entityIdentifier.Id, context);
            // The predicate accepts every child, so every Events child is registered.
            Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType, bool> predicate = delegate(Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType childEntityInstance)
            {
                return true;
            };
            // Reads the persisted collection of the loaded entity. The entity is expected to exist
            // for entityIdentifier.Id.
            foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType childEntityInstance in entity.Events.Where(predicate))
            {

                context.ImportInformation.AddChildEntity(
                    entityIdentifier,
                    ChildCollections.Events,
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                                                EntityManager.GetIdentifier(childEntityInstance, context),
                                                context.IEventTypeImportInstance.GetUuid(childEntityInstance, context),
                                                context.IEventTypeImportInstance.GetOuid(childEntityInstance, context),
                                                context.IEventTypeImportInstance.GetCuid(childEntityInstance, context),
                                                context.IEventTypeImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        /// <summary>
        /// Reads all StereoTypeBehaviours children from the database independent of the model state.
        /// </summary>
        /// <remarks>
        /// Children are necessary for comparison.
        /// </remarks>
        private void ReadStereoTypeBehavioursChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine entity = (Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine)
                EntityManager.Load<Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine>(entityIdentifier.Id, context);
            // Accepts every child, the same as for Events.
            Func<Ixtevo.Objectif.Components.EntityComponent.Entities.StereoTypeBehaviour, bool> predicate = delegate(Ixtevo.Objectif.Components.EntityComponent.Entities.StereoTypeBehaviour childEntityInstance)
            {
                return true;
            };
            foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.StereoTypeBehaviour childEntityInstance in entity.StereoTypeBehaviours.Where(predicate))
            {

                context.ImportInformation.AddChildEntity(
                    entityIdentifier,
                    ChildCollections.StereoTypeBehaviours,
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                                                EntityManager.GetIdentifier(childEntityInstance, context),
                                                context.StereoTypeBehaviourImportInstance.GetUuid(childEntityInstance, context),
                                                context.StereoTypeBehaviourImportInstance.GetOuid(childEntityInstance, context),
                                                context.StereoTypeBehaviourImportInstance.GetCuid(childEntityInstance, context),
                                                context.StereoTypeBehaviourImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        /// <summary>
        /// Only the StereoTypeBehaviours collection is restricted. Children of every other
        /// collection may always be removed.
        /// </summary>
        protected override bool IsRemoveOfChildAllowed(EntityIdentifier entityIdentifier, string collection, EntityImportIdentifier childEntityImportIdentifier, ImportContext context)
        {
            // Removal is allowed when creating a variant. When merging or importing, it is allowed
            // only if the parent is not a stub. Because && binds tighter than ||, the stub test
            // applies to the merge or import case only.
            if (collection == ChildCollections.StereoTypeBehaviours)
            {
                // cannot remove StereoTypeBehaviours from an element that origins from a referenced project

                return context.Configuration.IsCreateVariantProjectOrOrganization() ||
                       context.Configuration.IsMergeOrImportProjectOrOrganization() && entityIdentifier.XmiIsStub == false;
            }

            return true;
        }

        #endregion


    }
}
