/*
 * Imports transition-type entities from an XML stream by merging incoming attributes, references
 * and child collections into existing entities or new ones. Nearly every operation first hands the
 * entity, cast to IDependsRelationship, to the importer held on the context, then handles the
 * transition type's own eight attributes, its EventType reference and its Actions, Guards and
 * ProjectGroupAvailabilities collections. GetAttributes and GetReferences turn raw XML values into
 * dictionaries, filling defaults for absent boolean and Weight values. UpdateAttributes,
 * CheckEqualityOnAttributes and the reference methods later read those dictionaries. Revision
 * lookups through the NHibernate session detect changes on the target and entities deleted there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Keeps no fields of its own, so all state shared between calls lives in the ImportContext and
    /// in the IDependsRelationship importer it exposes.
    /// </summary>
    public class ITransitionTypeImport : EntityImportBase<ITransitionType, ImportContext>
    {

        public override RequiredReferencesState UpdateRequiredReferences(ITransitionType entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            
            // Only the base relationship can report missing required references; the transition
            // type adds none of its own. EventType is resolved later in UpdateReferences and never
            // blocks the entity here.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences((IDependsRelationship)entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.MissingReferences) return RequiredReferencesState.MissingReferences;

            return RequiredReferencesState.Ok;
        }

        public override void UpdateAttributes(ITransitionType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Base attributes are applied before the transition type's own, so a failure in the
            // base leaves these eight attributes untouched.
            context.IDependsRelationshipImportInstance.UpdateAttributes((IDependsRelationship)entity, attributes, context);

            // The ignore list is computed once and then consulted per attribute name, so an
            // ignored attribute keeps its current value on the entity.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("IsHidden", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsHidden"))
                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws
                    // FormatException for anything else, leaving later attributes unapplied.
                    entity.IsHidden = XmlConvert.ToBoolean(attributes["IsHidden"]);
                }
                else
                {
					// An absent attribute resets the value instead of keeping it, so a merged
					// attribute always mirrors the source; an entity with IsHidden true becomes
					// false when the source omits IsHidden.
					entity.IsHidden = false;
                }
            }
				
            if (ExecuteAttributeMerge("ErrorDescription", attributesToIgnore))
            {
                if (attributes.ContainsKey("ErrorDescription"))
                {
                    entity.ErrorDescription = attributes["ErrorDescription"];
                }
                else
                {
					// Absent text attributes become null, which matches the null that
					// CheckEqualityOnAttributes expects for them.
					entity.ErrorDescription = null;
                }
            }
				
            if (ExecuteAttributeMerge("IsInternal", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsInternal"))
                {
                    entity.IsInternal = XmlConvert.ToBoolean(attributes["IsInternal"]);
                }
                else
                {
					entity.IsInternal = false;
                }
            }
				
            if (ExecuteAttributeMerge("IsTopLevelCommandInContextMenu", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsTopLevelCommandInContextMenu"))
                {
                    entity.IsTopLevelCommandInContextMenu = XmlConvert.ToBoolean(attributes["IsTopLevelCommandInContextMenu"]);
                }
                else
                {
					entity.IsTopLevelCommandInContextMenu = false;
                }
            }
				
            if (ExecuteAttributeMerge("ContextMenuGroupName", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContextMenuGroupName"))
                {
                    entity.ContextMenuGroupName = attributes["ContextMenuGroupName"];
                }
                else
                {
					entity.ContextMenuGroupName = null;
                }
            }
				
            if (ExecuteAttributeMerge("ContextMenuCommandIcon", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContextMenuCommandIcon"))
                {
                    // Malformed Base64 throws FormatException after the attributes above have
                    // already been assigned, so the entity is left partly updated.
                    entity.ContextMenuCommandIcon = Convert.FromBase64String(attributes["ContextMenuCommandIcon"]);
                }
                else
                {
					// Clearing to null rather than to an empty array matters, because
					// CheckEqualityOnAttributes treats a null icon and an empty one differently.
					entity.ContextMenuCommandIcon = null;
                }
            }
				
            if (ExecuteAttributeMerge("Localizations", attributesToIgnore))
            {
                if (attributes.ContainsKey("Localizations"))
                {
                    entity.Localizations = attributes["Localizations"];
                }
                else
                {
					entity.Localizations = null;
                }
            }
				
            if (ExecuteAttributeMerge("Weight", attributesToIgnore))
            {
                if (attributes.ContainsKey("Weight"))
                {
                    // XmlConvert.ToInt64 throws OverflowException for values outside the long
                    // range; an absent Weight resets to 0, the same default that GetAttributes
                    // fills in.
                    entity.Weight = XmlConvert.ToInt64(attributes["Weight"]);
                }
                else
                {
					entity.Weight = 0L;
                }
            }
				
            
        }

        public override void ReadFileStreamReference(ITransitionType entity, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadFileStreamReference((IDependsRelationship)entity, reader, context);
        }

        public override void UpdateFileStream(ITransitionType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateFileStream((IDependsRelationship)entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(ITransitionType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // The base relationship's references are updated first, with the same removeReferences
            // flag.
            context.IDependsRelationshipImportInstance.UpdateReferences((IDependsRelationship)entity, oldId, references, removeReferences, context);
            // The key is present only when the source element carried an EventType reference,
            // because GetReferences copies it only in that case.
            if (references.ContainsKey("EventType"))
            {
                string eventTypeId = references["EventType"];
                // A present key with a null id leaves EventType unchanged, even when
                // removeReferences is true.
                if (eventTypeId != null)
                {
                    // Maps the source id onto the entity that this import has already created or
                    // merged for it.
                    IEventType eventTypeEntity = context.IEventTypeImportInstance.QueryNewEntityForOldId(eventTypeId, context);
                    if (eventTypeEntity != null)
                    {
                        entity.EventType = eventTypeEntity;
                    }
                    else
                    {
                        // The target has not been imported yet, so the link is recorded on the
                        // context under the old id, to be set once that entity exists; EventType
                        // keeps its current value meanwhile.
                        context.AddMissingReferenceAttribute(eventTypeId, entity, oldId, "EventType");
                    }
                }
            }
            else if (removeReferences)
            {
                // Only with removeReferences set does a missing EventType clear the link;
                // otherwise an absent reference leaves it as it was.
                entity.EventType = null;
            }
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState result = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // The base relationship gets the first chance at every child element. Only a NotFound
            // result falls through to the transition-type collections below.
            if (result != ChildMergeState.NotFound)
            {
                return result;
			}
			
            // Elements from a foreign namespace are reported as unknown rather than rejected, so
            // the caller decides how to handle them.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) return ChildMergeState.UnknownChildren;
            string entityType = GetEntityTypeName(xmlReader);
            // Every child element in the entities namespace must name its concrete type, because
            // the importer creates or merges by that type.
            if (entityType == null) throw new ImportException("Child entity must provide a type name.");
			
            // Stays null in ResolveConflicts mode, because MergeChildCollection is skipped and
            // MergeOrCreateEntity then receives no deviance identifier.
            EntityImportIdentifier entityDeviance = null;
            switch (xmlReader.LocalName)
            {
                case "Actions":
                    // In ResolveConflicts mode the collection-level merge is skipped, but
                    // MergeOrCreateEntity still runs for the child.
                    if (context.Configuration.ImportMode != ImportMode.ResolveConflicts)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "Actions", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, out entityDeviance);
                    }
                    return MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, "Actions", entityDeviance, context, parentImportMode);
                case "Guards":
                    if (context.Configuration.ImportMode != ImportMode.ResolveConflicts)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "Guards", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, out entityDeviance);
                    }
                    return MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, "Guards", entityDeviance, context, parentImportMode);
                case "ProjectGroupAvailabilities":
                    if (context.Configuration.ImportMode != ImportMode.ResolveConflicts)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ProjectGroupAvailabilities", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, out entityDeviance);
                    }
                    return MergeOrCreateEntity(xmlReader, entityType, entityIdentifier, "ProjectGroupAvailabilities", entityDeviance, context, parentImportMode);
                default:
                    // Any other local name is left to the caller; this list must match the names
                    // accepted in IsXmiChildElement.
                    return ChildMergeState.UnknownChildren;
            }
			
        }

        public override void SetParent(ITransitionType entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetParent((IDependsRelationship)entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Unique identifier support, and the uuid, ouid and cuid accessors below, all come from
        /// the base relationship; the transition type stores none of its own.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(ITransitionType entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid((IDependsRelationship)entity, uuid, context);
        }

        public override string GetUuid(ITransitionType entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid((IDependsRelationship)entity, context);
        }

        public override void SetOuid(ITransitionType entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid((IDependsRelationship)entity, ouid, context);
        }

        public override string GetOuid(ITransitionType entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid((IDependsRelationship)entity, context);
        }

        public override void SetCuid(ITransitionType entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid((IDependsRelationship)entity, cuid, context);
        }

        public override string GetCuid(ITransitionType entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid((IDependsRelationship)entity, context);
        }

        public override void SetIsStub(ITransitionType entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub((IDependsRelationship)entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // A name known to the base relationship is accepted first; the three cases below must
            // stay in step with the switch in MergeChildElement.
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context)) return true;
            bool result = false;
			
            switch (localName)
            {
                case "Actions":
                    result = true;
                    break;
                case "Guards":
                    result = true;
                    break;
                case "ProjectGroupAvailabilities":
                    result = true;
                    break;
			}
			
			return result;
        }

        public override bool CheckForModificationsOnTarget(ITransitionType entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision recorded at the merge replication point; with revision
            // EntityVersion 3 and entity Version 5 the target changed since then and the result is
            // true.
            var revision = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITransitionTypeRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            // No revision at that point, or an equal version, counts as unmodified.
            return false;
        }

        public override bool CheckEqualityOnAttributes(ITransitionType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same ignore list as UpdateAttributes, so an ignored attribute never counts
            // as a difference.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("IsHidden", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsHidden"))
                {
                    // Each absent attribute is compared with the default that UpdateAttributes
                    // would write: false, null or 0. An entity holding that default therefore
                    // counts as equal.
                    if (entity.IsHidden != XmlConvert.ToBoolean(attributes["IsHidden"])) return false;
                }
                else
                {
                    if (entity.IsHidden) return false;
                }
            }
				
            if (ExecuteAttributeMerge("ErrorDescription", attributesToIgnore))
            {
                if (attributes.ContainsKey("ErrorDescription"))
                {
                    if (entity.ErrorDescription != attributes["ErrorDescription"]) return false;
                }
                else
                {
                    if (entity.ErrorDescription != null) return false;
                }
            }
				
            if (ExecuteAttributeMerge("IsInternal", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsInternal"))
                {
                    if (entity.IsInternal != XmlConvert.ToBoolean(attributes["IsInternal"])) return false;
                }
                else
                {
                    if (entity.IsInternal) return false;
                }
            }
				
            if (ExecuteAttributeMerge("IsTopLevelCommandInContextMenu", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsTopLevelCommandInContextMenu"))
                {
                    if (entity.IsTopLevelCommandInContextMenu != XmlConvert.ToBoolean(attributes["IsTopLevelCommandInContextMenu"])) return false;
                }
                else
                {
                    if (entity.IsTopLevelCommandInContextMenu) return false;
                }
            }
				
            if (ExecuteAttributeMerge("ContextMenuGroupName", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContextMenuGroupName"))
                {
                    if (entity.ContextMenuGroupName != attributes["ContextMenuGroupName"]) return false;
                }
                else
                {
                    if (entity.ContextMenuGroupName != null) return false;
                }
            }
				
            if (ExecuteAttributeMerge("ContextMenuCommandIcon", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContextMenuCommandIcon"))
                {
                    // A null icon never equals a present attribute, even one that decodes to an
                    // empty array; otherwise the bytes are compared in order.
                    if (entity.ContextMenuCommandIcon == null || !Enumerable.SequenceEqual(entity.ContextMenuCommandIcon, Convert.FromBase64String(attributes["ContextMenuCommandIcon"]))) return false;
                }
                else
                {
                    if (entity.ContextMenuCommandIcon != null) return false;
                }
            }
				
            if (ExecuteAttributeMerge("Localizations", attributesToIgnore))
            {
                if (attributes.ContainsKey("Localizations"))
                {
                    if (entity.Localizations != attributes["Localizations"]) return false;
                }
                else
                {
                    if (entity.Localizations != null) return false;
                }
            }
				
            if (ExecuteAttributeMerge("Weight", attributesToIgnore))
            {
                if (attributes.ContainsKey("Weight"))
                {
                    // Parse errors throw here just as in UpdateAttributes, so malformed input
                    // fails the comparison with an exception instead of returning false.
                    if (entity.Weight != XmlConvert.ToInt64(attributes["Weight"])) return false;
                }
                else
                {
                    if (entity.Weight != 0L) return false;
                }
            }
				
            // The base attributes are checked only after all eight own attributes match; the first
            // mismatch found anywhere returns false.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes((IDependsRelationship)entity, attributes, context)) return false;
			
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(ITransitionType entity, Dictionary<string, string> references, ImportContext context)
        {
            if(references.ContainsKey("EventType"))
            {
                // A present key with no EventType on the entity is unequal even when the
                // referenced id is null.
                if(entity.EventType == null) return ComparisionState.NotEqual;
                string eventTypeReferenceElementID = references["EventType"];
                if(eventTypeReferenceElementID != null) 
                {
                    IEventType eventTypeMappedEntity = context.IEventTypeImportInstance.QueryNewEntityForOldId(eventTypeReferenceElementID, context);
                    // Refresh means the referenced entity is not mapped yet, so equality cannot be
                    // decided until it is.
                    if(eventTypeMappedEntity == null) return ComparisionState.Refresh;
                    // Entities are compared by Id, not by reference, since the mapped entity and
                    // the linked one may be different instances.
                    if(entity.EventType.Id != eventTypeMappedEntity.Id) return ComparisionState.NotEqual;
                }
            }
            else
            {
                // No EventType in the source while the entity has one counts as a difference.
                if (entity.EventType != null) return ComparisionState.NotEqual;
            }
            // Base references are compared only after EventType matches, and any non-Equal base
            // state, including Refresh, is passed through unchanged.
            var dependsRelationshipReferenceState = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences((IDependsRelationship)entity, references, context);
            if (dependsRelationshipReferenceState != ComparisionState.Equal) return dependsRelationshipReferenceState;
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ITransitionType entity, XmlReader reader, ImportContext context)
        {
            // The transition type has no file streams of its own, so only the base result matters.
            var dependsRelationshipReferenceState = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck((IDependsRelationship)entity, reader, context);
            if (dependsRelationshipReferenceState != ComparisionState.Equal) return dependsRelationshipReferenceState;
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(ITransitionType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams((IDependsRelationship)entity, fileStreamColumnName, reader, context)) return false;
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // Base entries come first; Dictionary.Add throws ArgumentException if the base already
            // produced one of the keys added below.
            foreach(var kvp in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(kvp.Key, kvp.Value);
            }
            
            if (xmlAttributes.ContainsKey("IsHidden"))
            {
                result.Add("IsHidden", xmlAttributes["IsHidden"]);
            }
            else
            {
                // Defaults are written for booleans so later steps always find a value;
                // XmlConvert.ToString(false) gives "false".
                result.Add("IsHidden", XmlConvert.ToString(false));
            }
				
            if (xmlAttributes.ContainsKey("ErrorDescription"))
            {
                // The text and icon attributes are copied only when present, so later steps read
                // their absence as null.
                result.Add("ErrorDescription", xmlAttributes["ErrorDescription"]);
            }
				
            if (xmlAttributes.ContainsKey("IsInternal"))
            {
                result.Add("IsInternal", xmlAttributes["IsInternal"]);
            }
            else
            {
                result.Add("IsInternal", XmlConvert.ToString(false));
            }
				
            if (xmlAttributes.ContainsKey("IsTopLevelCommandInContextMenu"))
            {
                result.Add("IsTopLevelCommandInContextMenu", xmlAttributes["IsTopLevelCommandInContextMenu"]);
            }
            else
            {
                result.Add("IsTopLevelCommandInContextMenu", XmlConvert.ToString(false));
            }
				
            if (xmlAttributes.ContainsKey("ContextMenuGroupName"))
            {
                result.Add("ContextMenuGroupName", xmlAttributes["ContextMenuGroupName"]);
            }
				
            if (xmlAttributes.ContainsKey("ContextMenuCommandIcon"))
            {
                result.Add("ContextMenuCommandIcon", xmlAttributes["ContextMenuCommandIcon"]);
            }
				
            if (xmlAttributes.ContainsKey("Localizations"))
            {
                result.Add("Localizations", xmlAttributes["Localizations"]);
            }
				
            if (xmlAttributes.ContainsKey("Weight"))
            {
                result.Add("Weight", xmlAttributes["Weight"]);
            }
            else
            {
                // XmlConvert.ToString(0) gives "0", which UpdateAttributes later parses as a long.
                result.Add("Weight", XmlConvert.ToString(0));
            }
				
			
            return result;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach(var kvp in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(kvp.Key, kvp.Value);
            }
            
            // EventType is copied only when present, so its absence in the result tells
            // UpdateReferences and CheckEqualityOnReferences that the source has no link.
            if (xmlReferences.ContainsKey("EventType"))
            {
                result.Add("EventType", xmlReferences["EventType"]);
            }
            	
            return result;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Base children are registered first, then the three own collections, each from a
            // fresh load of the entity.
            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
            
            ReadActionsChild(entityIdentifier, context);
            ReadGuardsChild(entityIdentifier, context);
            ReadProjectGroupAvailabilitiesChild(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Own collections are removed before the base children, the reverse of the order used
            // in ReadChildEntities.
            RemoveChildrenFromCollection("Actions", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("Guards", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("ProjectGroupAvailabilities", entityIdentifier, context, replicationPoint);

            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // value is null on every false return, unless the base lookup at the end sets it.
            value = null;
            if (attributeName == "IsHidden")
            {
                // Conversion errors propagate as exceptions rather than a false result, which is
                // reserved for unknown names.
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
				
            if (attributeName == "ErrorDescription")
            {
                value = attributeValue;
                return true;
            }
				
            if (attributeName == "IsInternal")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
				
            if (attributeName == "IsTopLevelCommandInContextMenu")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
				
            if (attributeName == "ContextMenuGroupName")
            {
                value = attributeValue;
                return true;
            }
				
            if (attributeName == "ContextMenuCommandIcon")
            {
                // A malformed Base64 value throws FormatException here rather than returning
                // false.
                value = Convert.FromBase64String(attributeValue);
                return true;
            }
				
            if (attributeName == "Localizations")
            {
                value = attributeValue;
                return true;
            }
				
            if (attributeName == "Weight")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
				
            
            // Names unknown to the transition type fall through to the base relationship, whose
            // answer is returned.
            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value)) return true;
            return false;
        }

        public override long GetLastRevisionId(ITransitionType entity, ImportContext context)
        {
            // The revision point id of the latest stored revision is preferred; without any
            // revision the base class decides.
            var revision = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITransitionTypeRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            if (revision != null)
            {
                return revision.ITransitionTypeRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Only outside ResolveConflicts mode and with TakeSource resolution are entities
            // deleted in the target project registered as deleted.
            if (context.Configuration.ImportMode != ImportMode.ResolveConflicts && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.TakeSource)
            {
                var revisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITransitionTypeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var revision in revisions)
                {
                    // Each deleted entity is identified by its id and revision point; the uuid,
                    // ouid and cuid are left empty.
                    var revisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(ITransitionType), revision.ITransitionTypeId, string.Empty, string.Empty, string.Empty, revision.ITransitionTypeRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(revisionImportIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach(var name in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
            {
                // Base reference names come first, then EventType, the only reference this type
                // adds.
                yield return name;
            }
            yield return "EventType";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Own attribute names come before the base names, the opposite order from
            // GetReferenceNames.
            yield return "IsHidden";
            yield return "ErrorDescription";
            yield return "IsInternal";
            yield return "IsTopLevelCommandInContextMenu";
            yield return "ContextMenuGroupName";
            yield return "ContextMenuCommandIcon";
            yield return "Localizations";
            yield return "Weight";
            
            foreach(var name in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
            {
                yield return name;
            }
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // The transition type adds no single-child collections, so only base names are
            // returned.
            foreach(var name in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return name;
            }
        }

        public override void ResetRequiredReferences(ITransitionType entity, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ResetRequiredReferences((IDependsRelationship)entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds nothing beyond the base class behaviour.
            base.EnsureAttributeExists(attributes, context);
        }
        private void ReadActionsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Each Read…Child method loads the entity separately by id instead of sharing one
            // load.
            var entity = EntityManager.Load<ITransitionType>(entityIdentifier.Id, context);

            // The predicate accepts every child, so the whole Actions collection is registered.
            Func<IStateMachineAction, bool> func = (childEntityInstance) => { return true; };

            foreach (var childEntityInstance in entity.Actions.Where(func))
            {
                // The runtime type of each child is recorded, so a subclass keeps its real type;
                // its uuid, ouid, cuid and deviance come from the state machine action importer.
                context.ImportInformation.AddChildEntity(entityIdentifier, "Actions", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.IStateMachineActionImportInstance.GetUuid(childEntityInstance, context), context.IStateMachineActionImportInstance.GetOuid(childEntityInstance, context), context.IStateMachineActionImportInstance.GetCuid(childEntityInstance, context), context.IStateMachineActionImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }
        private void ReadGuardsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Same pattern as ReadActionsChild, for the Guards collection and the state machine
            // guard importer.
            var entity = EntityManager.Load<ITransitionType>(entityIdentifier.Id, context);

            // Accepts every guard, so none is filtered out before registration.
            Func<IStateMachineGuard, bool> func = (childEntityInstance) => { return true; };

            foreach (var childEntityInstance in entity.Guards.Where(func))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "Guards", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.IStateMachineGuardImportInstance.GetUuid(childEntityInstance, context), context.IStateMachineGuardImportInstance.GetOuid(childEntityInstance, context), context.IStateMachineGuardImportInstance.GetCuid(childEntityInstance, context), context.IStateMachineGuardImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }
        private void ReadProjectGroupAvailabilitiesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Same pattern again, for availability children and their importer on the context.
            var entity = EntityManager.Load<ITransitionType>(entityIdentifier.Id, context);

            Func<ProjectGroupTransitionTypeAvailibility, bool> func = (childEntityInstance) => { return true; };

            foreach (var childEntityInstance in entity.ProjectGroupAvailabilities.Where(func))
            {
                // Each availability child is registered under "ProjectGroupAvailabilities", the
                // name that MergeChildElement and RemoveChildren also use.
                context.ImportInformation.AddChildEntity(entityIdentifier, "ProjectGroupAvailabilities", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ProjectGroupTransitionTypeAvailibilityImportInstance.GetUuid(childEntityInstance, context), context.ProjectGroupTransitionTypeAvailibilityImportInstance.GetOuid(childEntityInstance, context), context.ProjectGroupTransitionTypeAvailibilityImportInstance.GetCuid(childEntityInstance, context), context.ProjectGroupTransitionTypeAvailibilityImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }
    }
}
