/*
 * Imports ActivityWorkingTime records from an XML entity stream as one type-specific handler that
 * a generic import base drives. The base reads raw values through GetAttributes and GetReferences,
 * compares them with an existing target entity through CheckEqualityOnAttributes and
 * CheckEqualityOnReferences, and writes them with UpdateAttributes and UpdateRequiredReferences.
 * ProjectUser is the only reference handled, and it is resolved through the ProjectUser importer
 * held by the shared ImportContext. If that user has no target counterpart yet, this entity is
 * registered in the context as waiting on it. Initialize runs separately and records the target
 * project's deleted working-time revisions in the context's import information.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate.Linq;
using log4net;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Handles four scalar attributes and one required reference, and has no children and no file
    /// streams; its parent is an Activity reached through the ActivityWorkingTimes collection.
    /// </summary>
    public class ActivityWorkingTimeImport : EntityImportBase<ActivityWorkingTime, ImportContext>
    {
        /// <summary>
        /// Returns Unsaved only when the ProjectUser reference is present but its target user does
        /// not exist yet; in every other path the result is SavedWithoutErrors.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ActivityWorkingTime entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Stays null when the references lack ProjectUser, so the assignment at the end clears
            // any existing user on the entity.
            ProjectUser newProjectUser = null;
            if (references.ContainsKey("ProjectUser"))
            {
                var projectUserId = references["ProjectUser"];
                // When this check fails, the method returns at once and leaves entity.ProjectUser
                // as it was.
                if (!this.CheckReferenceIsValid(entity, entityId, oldId, projectUserId, parentEntity, references, context))
                {
                    return RequiredReferencesState.SavedWithoutErrors;
                }
                // Maps the old, source-side id to the entity already created for it on the target;
                // null means that user has not been imported yet.
                newProjectUser = context.ProjectUserImportInstance.QueryNewEntityForOldId(projectUserId, context);
                if (newProjectUser == null)
                {
                    // Stores everything needed to resume this element later: the user id it waits
                    // on, its own old id, the parent, the property it belongs to, the import mode
                    // and the reader.
                    context.AddDependentUnsavedEntity(projectUserId,
                                                      oldId,
                                                      parentEntity,
                                                      parentChildPropertyName,
                                                      elementImportMode,
                                                      xmlReader);
                    return RequiredReferencesState.Unsaved;
                }
                else
                {
                    // Now that the user resolves, any waiting record kept for this user id and old
                    // id is removed if one exists.
                    context.RemoveDependentUnsavedEntityIfExists(projectUserId, oldId, parentEntity, xmlReader);
                }
            }
            entity.ProjectUser = newProjectUser;
            return RequiredReferencesState.SavedWithoutErrors;
        }

        /// <summary>
        /// Each of the four attributes is written only when ExecuteAttributeMerge allows it given
        /// the ignore list; an allowed but absent attribute is reset to null for DateValue and to 0
        /// for the numeric fields.
        /// </summary>
        public override void UpdateAttributes(ActivityWorkingTime entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var ignoredAttributes = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge(nameof(ActivityWorkingTime.DateValue), ignoredAttributes))
            {
                if (attributes.ContainsKey(nameof(ActivityWorkingTime.DateValue)))
                {
                    // Parsed with XmlConvert in UTC mode; a malformed value makes XmlConvert throw
                    // a FormatException, which leaves the remaining attributes unwritten.
                    entity.DateValue = (DateTime?)XmlConvert.ToDateTime(attributes[nameof(ActivityWorkingTime.DateValue)], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    entity.DateValue = null;
                }
            }
            if (ExecuteAttributeMerge(nameof(ActivityWorkingTime.ActualWorkingTime), ignoredAttributes))
            {
                if (attributes.ContainsKey(nameof(ActivityWorkingTime.ActualWorkingTime)))
                {
                    // Invariant-culture parse: "3600" gives 3600L, while "3,600" or a decimal such
                    // as "1.5" throws.
                    entity.ActualWorkingTime = XmlConvert.ToInt64(attributes[nameof(ActivityWorkingTime.ActualWorkingTime)]);
                }
                else
                {
                    entity.ActualWorkingTime = 0;
                }
            }
            if (ExecuteAttributeMerge(nameof(ActivityWorkingTime.InternalCosts), ignoredAttributes))
            {
                if (attributes.ContainsKey(nameof(ActivityWorkingTime.InternalCosts)))
                {
                    entity.InternalCosts = XmlConvert.ToDouble(attributes[nameof(ActivityWorkingTime.InternalCosts)]);
                }
                else
                {
                    entity.InternalCosts = 0;
                }
            }
            if (ExecuteAttributeMerge(nameof(ActivityWorkingTime.ExternalCosts), ignoredAttributes))
            {
                if (attributes.ContainsKey(nameof(ActivityWorkingTime.ExternalCosts)))
                {
                    entity.ExternalCosts = XmlConvert.ToDouble(attributes[nameof(ActivityWorkingTime.ExternalCosts)]);
                }
                else
                {
                    entity.ExternalCosts = 0;
                }
            }
        }
        
        /// <summary>
        /// No file stream columns belong to this entity, so nothing is read.
        /// </summary>
        public override void ReadFileStreamReference(ActivityWorkingTime entity, XmlReader reader, ImportContext context)
        {
        }
        
        public override void UpdateFileStream(ActivityWorkingTime entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// ProjectUser is set in UpdateRequiredReferences, so nothing is done here.
        /// </summary>
        public override void UpdateReferences(ActivityWorkingTime entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Elements outside the configured entities namespace are skipped; inside it, an element
        /// without a type name throws ImportException, and a typed one is still reported as Ignored
        /// because this entity merges no children.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Ignored;
            }
            if (this.GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            return ChildMergeState.Ignored;
        }

        /// <summary>
        /// Any other parent type or property name leaves entity.Activity unchanged without an
        /// error.
        /// </summary>
        public override void SetParent(ActivityWorkingTime entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is Activity && parentChildPropertyName == "ActivityWorkingTimes")
            {
                entity.Activity = (Activity)parent;
            }
        }
        
        /// <summary>
        /// Returning true lets the base track the entity by the Uuid, Ouid and Cuid values handled
        /// by the accessors below.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }
        
        /// <summary>
        /// XmlConvert.ToGuid throws on a malformed string; GetUuid formats the same Guid back, so
        /// the two round-trip.
        /// </summary>
        public override void SetUuid(ActivityWorkingTime entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }
        
        public override string GetUuid(ActivityWorkingTime entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ActivityWorkingTime entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ActivityWorkingTime entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        public override void SetCuid(ActivityWorkingTime entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }
        public override string GetCuid(ActivityWorkingTime entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
        /// <summary>
        /// Stores the stub flag chosen by the base on the entity's Stub property.
        /// </summary>
        public override void SetIsStub(ActivityWorkingTime entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }
        
        /// <summary>
        /// No element name counts as an XMI child of this entity.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }
        
        /// <summary>
        /// Reports target-side changes since a replication point: with a recorded revision at
        /// EntityVersion 3 and a current Version of 5 the result is true, with equal versions it is
        /// false, and with no revision for that point it is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ActivityWorkingTime entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null)
            {
                if (revision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Uses the same ignore filter and the same defaults as UpdateAttributes, so a true result
        /// means UpdateAttributes would write back the values the entity already holds; ignored
        /// attributes never make the result false.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ActivityWorkingTime entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var ignoredAttributes = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge(nameof(ActivityWorkingTime.DateValue), ignoredAttributes))
            {
                if (attributes.ContainsKey(nameof(ActivityWorkingTime.DateValue)))
                {
                    // Lifted comparison on a nullable DateTime: a null DateValue against a present
                    // attribute is unequal, and DateTime equality compares ticks only, not
                    // DateTimeKind.
                    if (entity.DateValue != XmlConvert.ToDateTime(attributes[nameof(ActivityWorkingTime.DateValue)], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.DateValue != null)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(nameof(ActivityWorkingTime.ActualWorkingTime), ignoredAttributes))
            {
                if (attributes.ContainsKey(nameof(ActivityWorkingTime.ActualWorkingTime)))
                {
                    // An entity value of 0 with an absent attribute counts as equal through the
                    // else branch, matching the default UpdateAttributes would write.
                    if (entity.ActualWorkingTime != XmlConvert.ToInt64(attributes[nameof(ActivityWorkingTime.ActualWorkingTime)]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ActualWorkingTime != 0)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(nameof(ActivityWorkingTime.InternalCosts), ignoredAttributes))
            {
                if (attributes.ContainsKey(nameof(ActivityWorkingTime.InternalCosts)))
                {
                    // Exact double comparison: "0.1" matches only a stored value with the
                    // identical bit pattern.
                    if (entity.InternalCosts != XmlConvert.ToDouble(attributes[nameof(ActivityWorkingTime.InternalCosts)]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.InternalCosts != 0)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge(nameof(ActivityWorkingTime.ExternalCosts), ignoredAttributes))
            {
                if (attributes.ContainsKey(nameof(ActivityWorkingTime.ExternalCosts)))
                {
                    if (entity.ExternalCosts != XmlConvert.ToDouble(attributes[nameof(ActivityWorkingTime.ExternalCosts)]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ExternalCosts != 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Yields Unequal, NotSavedYet or Equal; NotSavedYet mirrors the Unsaved case in
        /// UpdateRequiredReferences, where the referenced user has no target counterpart yet.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ActivityWorkingTime entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ProjectUser"))
            {
                // A reference to a user while the entity has none is unequal before any lookup is
                // made.
                if (entity.ProjectUser == null)
                {
                    return ComparisionState.Unequal;
                }
                var projectUserRef = references["ProjectUser"];
                // When the key is present with a null value, the id check is skipped and the
                // result is Equal as long as the entity has some user.
                if (projectUserRef != null)
                {
                    var newprojectUserRef = context.ProjectUserImportInstance.QueryNewEntityForOldId(projectUserRef, context);
                    if (newprojectUserRef == null)
                    {
                        return ComparisionState.NotSavedYet;
                    }
                    // Compared by Id rather than by object reference, so two session instances of
                    // the same user count as equal.
                    if (entity.ProjectUser.Id != newprojectUserRef.Id)
                    {
                        return ComparisionState.Unequal;
                    }
                }
            }
            else
            {
                if (entity.ProjectUser != null)
                {
                    return ComparisionState.Unequal;
                }
            }
            return ComparisionState.Equal;
        }
        
        /// <summary>
        /// No file streams exist, so the preliminary check always reports Equal.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ActivityWorkingTime entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }
        
        public override bool CheckEqualityOnFileStreams(ActivityWorkingTime entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }
        
        /// <summary>
        /// Keeps only the four known attribute names and drops the rest; the numeric ones get "0"
        /// when absent and DateValue stays absent, for example {ActualWorkingTime:"90", Foo:"x"}
        /// gives {ActualWorkingTime:"90", InternalCosts:"0", ExternalCosts:"0"}.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey(nameof(ActivityWorkingTime.DateValue)))
            {
                attributes.Add(nameof(ActivityWorkingTime.DateValue), xmlAttributes[nameof(ActivityWorkingTime.DateValue)]);
            }
            if (xmlAttributes.ContainsKey(nameof(ActivityWorkingTime.ActualWorkingTime)))
            {
                attributes.Add(nameof(ActivityWorkingTime.ActualWorkingTime), xmlAttributes[nameof(ActivityWorkingTime.ActualWorkingTime)]);
            }
            else
            {
                // XmlConvert.ToString(0) produces "0", which the parsers in UpdateAttributes and
                // CheckEqualityOnAttributes read back as 0.
                attributes.Add(nameof(ActivityWorkingTime.ActualWorkingTime), XmlConvert.ToString(0));
            }
            if (xmlAttributes.ContainsKey(nameof(ActivityWorkingTime.InternalCosts)))
            {
                attributes.Add(nameof(ActivityWorkingTime.InternalCosts), xmlAttributes[nameof(ActivityWorkingTime.InternalCosts)]);
            }
            else
            {
                attributes.Add(nameof(ActivityWorkingTime.InternalCosts), XmlConvert.ToString(0));
            }
            if (xmlAttributes.ContainsKey(nameof(ActivityWorkingTime.ExternalCosts)))
            {
                attributes.Add(nameof(ActivityWorkingTime.ExternalCosts), xmlAttributes[nameof(ActivityWorkingTime.ExternalCosts)]);
            }
            else
            {
                attributes.Add(nameof(ActivityWorkingTime.ExternalCosts), XmlConvert.ToString(0));
            }
            return attributes;
        }
        
        /// <summary>
        /// Copies only the ProjectUser key; any other reference in the XML is dropped.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("ProjectUser"))
            {
                references.Add("ProjectUser", xmlReferences["ProjectUser"]);
            }

            return references;
        }
        
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }
        
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Parses a single named attribute into its typed value: an unknown name returns false with
        /// a null value, while a known name with a malformed value throws from XmlConvert rather
        /// than returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if (attributeName == nameof(ActivityWorkingTime.DateValue))
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }
            if (attributeName == nameof(ActivityWorkingTime.ActualWorkingTime))
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == nameof(ActivityWorkingTime.InternalCosts))
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }
            if (attributeName == nameof(ActivityWorkingTime.ExternalCosts))
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Uses the revision point id of the entity's latest revision and falls back to the base
        /// result when the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(ActivityWorkingTime entity, ImportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ActivityWorkingTimeRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }
        
        /// <summary>
        /// Only when the configuration is not in Create mode and ConflictResolutionMode is None,
        /// every deleted ActivityWorkingTime revision of the target project is added to the import
        /// information as a deleted entity.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.Create
                && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                // Called in static form with a null first argument; the result is scoped by the
                // context's TargetProjectUuid.
                var deletedRevisions = ActivityWorkingTimeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedRevision in deletedRevisions)
                {
                    // The identifier carries the entity type, the deleted entity's id and its
                    // revision point id; the three string slots are passed empty.
                    var identifier = new EntityRevisionImportIdentifier(typeof(ActivityWorkingTime),
                                                                        deletedRevision.ActivityWorkingTimeId,
                                                                        string.Empty,
                                                                        string.Empty,
                                                                        string.Empty,
                                                                        deletedRevision.ActivityWorkingTimeRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        /// <summary>
        /// The names yielded here match the keys used by GetReferences and GetAttributes.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "ProjectUser";
        }
        
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "DateValue";
            yield return "ActualWorkingTime";
            yield return "InternalCosts";
            yield return "ExternalCosts";
        }
        
        /// <summary>
        /// No single-child collections exist, so an empty list is returned.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }
        
        /// <summary>
        /// Clears the only required reference, ProjectUser.
        /// </summary>
        public override void ResetRequiredReferences(ActivityWorkingTime entity, ImportContext context)
        {
            entity.ProjectUser = null;
        }
        
        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
        
        /// <summary>
        /// Blocks a merge or create only for an element under ActivityWorkingTimes during an
        /// XmiLoad import that is a copy operation; every other combination, including other
        /// property names, returns true.
        /// </summary>
        public override bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode)
        {
            if (parentChildPropertyName == "ActivityWorkingTimes")
            {
                if (contextBase.Configuration.ImportType == ImportType.XmiLoad
                    && contextBase.Configuration.IsCopyOperation)
                {
                    return false;
                }
                return true;
            }
            return true;
        }
    }
}
