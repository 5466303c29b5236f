/*
 * Imports SettingGroup entities from XML data, as the type-specific handler that EntityImportBase
 * calls during an import. A single attribute, LastPatternExecutionKind, is parsed into PatternKind
 * through context.XmlEnumConvert. A single reference, Element, is resolved by mapping its old id
 * to a newly imported entity through context.IElementImportInstance. A single child collection,
 * RecentlySettings, is merged. The equality checks follow the same rules as the update methods, so
 * an element judged equal would not be changed by an update. Revisions read through
 * context.NHibernateSession are used to detect target-side changes and to register deleted
 * entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using EntityComponent.EntityRevisions;
    using ExportImportBaseComponent.XmiExportImport;
    public class SettingGroupImport : EntityImportBase<SettingGroup, ImportContext>
    {
        /// <summary>
        /// Always returns Update, whatever the inputs; this handler keeps no required references,
        /// which matches the empty ResetRequiredReferences.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(SettingGroup entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Update;
        }

        public override void UpdateAttributes(SettingGroup entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The base supplies the attributes to skip for this entity; ExecuteAttributeMerge
            // decides whether LastPatternExecutionKind may be written at all.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity,context);
            if (ExecuteAttributeMerge(nameof(SettingGroup.LastPatternExecutionKind),attributesToIgnore))
            {
                if (attributes.ContainsKey(nameof(SettingGroup.LastPatternExecutionKind)))
                {
                    entity.LastPatternExecutionKind = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind>(attributes[nameof(SettingGroup.LastPatternExecutionKind)]);
                }
                else
                {
                    // An absent attribute resets the value to the default PatternKind rather than
                    // keeping the current one. GetAttributes and CheckEqualityOnAttributes apply
                    // the same default.
                    entity.LastPatternExecutionKind = default(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind);
                }
            }
        }

        /// <summary>
        /// Does nothing; no file stream is read for this type.
        /// </summary>
        public override void ReadFileStreamReference(SettingGroup entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Does nothing; no file stream column is updated for this type.
        /// </summary>
        public override void UpdateFileStream(SettingGroup entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(SettingGroup entity, string oldId, Dictionary<string, string> references, Boolean removeReferences, ImportContext context)
        {
            {
                // The literal "Element" is the same key that GetReferences writes through
                // nameof(SettingGroup.Element).
                if (references.ContainsKey("Element"))
                {
                    string localRef = references["Element"];
                    // A null value under the key leaves Element untouched.
                    if (localRef != null)
                    {
                        // Maps the id from the source data to the entity created or matched in
                        // this import.
                        var referenceInstance = context.IElementImportInstance.QueryNewEntityForOldId(localRef, context);

                        if (referenceInstance != null)
                        {
                            entity.Element = referenceInstance;
                        }
                        else
                        {
                          // When the id cannot be resolved, it is recorded on the context with the
                          // owner, its old id and the property name, and Element keeps its current
                          // value.
                          context.AddMissingReferenceAttribute(localRef, entity, oldId, "Element");
                        }
                    }
                }
                else if (removeReferences)
                {
                    // Clears Element only when the key is missing and removeReferences is true;
                    // otherwise a missing key leaves Element as it is.
                    entity.Element = null;
                }
            }
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
			// Elements from any other namespace are reported as NotProcessed rather than failing.
			if(xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NotProcessed;
			}

            // Retrieve actual xsi:Type
            var entityTypeName = GetEntityTypeName(xmlReader);

            // Every child entity type MUST provide a type name!
            if (entityTypeName == null)
            {
                throw new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportException("Child entity must provide a type name.");
            }

            // Stays null in Create mode, so MergeOrCreateEntity then gets no collection
            // identifier.
            EntityImportIdentifier childCollectionIdentifier = null;

            if (xmlReader.LocalName == "RecentlySettings")
            {
                // In Create mode the collection merge step is skipped and only MergeOrCreateEntity
                // runs.
                if (context.Configuration.ImportMode != ImportMode.Create)
                {
                    // Process child collection
                    MergeChildCollection(xmlReader, entityIdentifier, "RecentlySettings", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childCollectionIdentifier);
                }
                return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "RecentlySettings", childCollectionIdentifier, context, parentImportMode);
            }


            // Any other child name in the entities namespace is not handled; IsXmiChildElement
            // recognises the same single name.
            return ChildMergeState.NotProcessed;
        }

        public override void SetParent(SettingGroup entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Every branch needs the property name "SettingGroups", and the first matching parent
            // type wins. A null parent, another type or another name leaves the entity unchanged
            // without an error.
            if(parent is Ixtevo.Objectif.Components.EntityComponent.Entities.Organization parentOrganization && parentChildPropertyName == "SettingGroups")
            {
                entity.ParentAsOrganization = parentOrganization;
                return;
            }
			if(parent is Ixtevo.Objectif.Components.EntityComponent.Entities.Project parentProject && parentChildPropertyName == "SettingGroups")
            {
                entity.ParentAsProject = parentProject;
                return;
            }
			if(parent is Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser parentProjectUser && parentChildPropertyName == "SettingGroups")
            {
                entity.ParentAsProjectUser = parentProjectUser;
                return;
            }
			if(parent is Ixtevo.Objectif.Components.EntityComponent.Entities.User parentUser && parentChildPropertyName == "SettingGroups")
            {
                entity.ParentAsUser = parentUser;
            }
        }

        /// <summary>
        /// Returning true makes the Uuid, Ouid and Cuid accessors below take part in identifying
        /// entities.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(SettingGroup entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws for a string that is not a valid GUID, so malformed
            // identifiers stop the import here. The same applies to Ouid and Cuid.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(SettingGroup entity, ImportContext context)
        {
            // Writes the GUID in the form that XmlConvert.ToGuid reads back, so a Set/Get pair
            // round-trips.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(SettingGroup entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(SettingGroup entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(SettingGroup entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(SettingGroup entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(SettingGroup entity, bool value, ImportContext context)
        {
            // Marks whether the entity is only a stub.
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Recognises only "RecentlySettings", consistent with MergeChildElement.
            bool isKnownChild = false;
            {
                if (localName == "RecentlySettings")
                {
                    isKnownChild = true;
                }
            }

            return isKnownChild;
        }

        public override bool CheckForModificationsOnTarget(SettingGroup entity, ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision this entity had at the merge replication point; when there is
            // none, the method reports no modification.
            var targetRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (targetRevision != null)
            {
                bool hasTargetModifications = false;
                // A target change is detected when the entity's version moved past that revision;
                // for example, revision EntityVersion 3 against current Version 5 returns true,
                // while 5 against 5 returns false.
                if (targetRevision.EntityVersion < entity.Version)
                {
                    hasTargetModifications = true;
                }
                if (hasTargetModifications)
                {
                    return true;
                }
            }
            return false;
        }

        public override bool CheckEqualityOnAttributes(SettingGroup entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same gating as UpdateAttributes, so only attributes an update would write
            // are compared.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity,context);
            if (ExecuteAttributeMerge(nameof(SettingGroup.LastPatternExecutionKind),attributesToIgnore))
            {
                if (attributes.ContainsKey(nameof(SettingGroup.LastPatternExecutionKind)))
                {
                    if (entity.LastPatternExecutionKind != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind>(attributes[nameof(SettingGroup.LastPatternExecutionKind)]))
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing attribute compares against the default PatternKind, mirroring the
                    // reset in UpdateAttributes.
                    if (entity.LastPatternExecutionKind != default(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(SettingGroup entity, Dictionary<string, string> references, ImportContext context)
        {
            // The flag is never set to false, so reaching the end always yields Equal; every
            // difference returns early.
            bool isNoDifferenceDetectedInCurrentMethod = true;
            {
                if (references.ContainsKey("Element"))
                {
                    // When the key is present but Element is null, the result is unequal, even
                    // when the stored id is null.
                    if (entity.Element == null)
                    {
                        return ComparisionState.ExistingEvenTargetNotEqual;
                    }
                    else
                    {
                        string localRef = references["Element"];
                        // A null id with Element set counts as equal, matching UpdateReferences,
                        // which then leaves Element unchanged.
                        if (localRef != null)
                        {
                            var referenceInstance = context.IElementImportInstance.QueryNewEntityForOldId(localRef, context);

                            if (referenceInstance != null)
                            {
                                // Compares by Id, not by object identity.
                                if (entity.Element.Id != referenceInstance.Id)
                                {
                                    return ComparisionState.ExistingEvenTargetNotEqual;
                                }
                            }
                            else
                            {
                                // An id that cannot be resolved yet gives CannotBeCompared rather
                                // than a verdict.
                                return ComparisionState.CannotBeCompared;
                            }
                        }

                    }
                }
                else if (entity.Element != null)
                {
                    return ComparisionState.ExistingEvenTargetNotEqual;
                }
            }

            return isNoDifferenceDetectedInCurrentMethod ? ComparisionState.Equal : ComparisionState.ExistingEvenTargetNotEqual;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(SettingGroup entity, XmlReader reader, ImportContext context)
        {
            // No file streams are checked, so the preliminary check always reports Equal.
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(SettingGroup entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // With no file streams to compare, this always reports equality.
            return true;
        }

        public override Dictionary<String, String> GetAttributes(Dictionary<String, String> xmlAttributes, ImportContext context)
        {
            var dict = new Dictionary<String, String>();
            // Normalises the input so the key is always present: for example, XML without
            // LastPatternExecutionKind yields the string form of the default PatternKind.
            if (xmlAttributes.ContainsKey(nameof(SettingGroup.LastPatternExecutionKind)))
            {
                dict.Add(nameof(SettingGroup.LastPatternExecutionKind), xmlAttributes[nameof(SettingGroup.LastPatternExecutionKind)]);
            }
            else
            {
                dict.Add(nameof(SettingGroup.LastPatternExecutionKind), context.XmlEnumConvert.ToString(default(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind)));
            }
            return dict;
        }

        public override Dictionary<String, String> GetReferences(Dictionary<String, String> xmlReferences, ImportContext context)
        {
            Dictionary<String, String> references = new Dictionary<String, String>();
            // Element is copied only when present; its absence is what UpdateReferences treats as
            // a removal under removeReferences.
            if (xmlReferences.ContainsKey(nameof(SettingGroup.Element)))
            {
                references.Add(nameof(SettingGroup.Element), xmlReferences[nameof(SettingGroup.Element)]);
            }
            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Registers the entity's existing RecentlySettings children on the import information.
            ReadRecentlySettingsChild(entityIdentifier,context);

        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context,ReplicationPointInformation replicationPoint)
        {
          // Removal is delegated to the base for the RecentlySettings collection, scoped by the
          // given replication point.
          RemoveChildrenFromCollection(nameof(SettingGroup.RecentlySettings), entityIdentifier, context,replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Unknown attribute names leave value null and return false; a bad enum string fails
            // inside XmlEnumConvert rather than returning false.
            value = null;
            if (attributeName == nameof(SettingGroup.LastPatternExecutionKind))
            {
                value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind>(attributeValue);
                return true;
            }
            return false;
        }

        public override Int64 GetLastRevisionId(SettingGroup entity, ImportContext context)
        {
            // Uses the point id of the entity's latest revision and falls back to the base result
            // when no revision exists.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.SettingGroupRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Only in modes other than Create, and only when conflicts abort the import, are the
            // target's deleted SettingGroups registered up front.
            if (context.Configuration.ImportMode != ImportMode.Create)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Abort)
                {
                    // Register the deleted entities of the target.
                    var deletedDeviance = SettingGroupRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                    foreach (var item in deletedDeviance)
                    {
                        // Deleted entities are identified by type, SettingGroupId and revision
                        // point id; the three unique-id slots are left empty.
                        var importIdentifier = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.SettingGroup), item.SettingGroupId, String.Empty, string.Empty, string.Empty, item.SettingGroupRevisionPointId);
                        context.ImportInformation.AddDeletedEntity(importIdentifier);
                    }
                }
            }
        }

        public override IEnumerable<String> GetReferenceNames(ImportContext context)
        {
            yield return nameof(SettingGroup.Element);
        }

        public override IEnumerable<String> GetAttributeNames(ImportContext context)
        {
            yield return nameof(SettingGroup.LastPatternExecutionKind);
        }

        public override IEnumerable<String> GetSingleChildCollectionNames(ImportContext context)
        {
            // The list is always empty, so this type declares no single-child collections.
            var singleChildCollectionNames = new List<string>();

            return singleChildCollectionNames;
        }

        /// <summary>
        /// Nothing to reset, since UpdateRequiredReferences handles no required references.
        /// </summary>
        public override void ResetRequiredReferences(SettingGroup entity, ImportContext context)
        {
        }

        /// <summary>
        /// Adds no checks of its own beyond the base implementation.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<String, String> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

		private void ReadRecentlySettingsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
        	// Loads the persisted SettingGroup by the identifier's Id so that its current children
        	// can be enumerated.
        	var entity = EntityManager.Load<Ixtevo.Objectif.Components.EntityComponent.Entities.SettingGroup>(entityIdentifier.Id, context);
            // Handle child collection RecentlySettings

			Func<Ixtevo.Objectif.Components.EntityComponent.Entities.RecentlySetting, Boolean> filter = childEntityInstance => true;
            foreach (var recentlySetting in entity.RecentlySettings.Where(filter))
			{
    			// Each child is identified by its runtime type, id, Uuid, Ouid, Cuid and deviance
    			// identifier, all obtained through the RecentlySetting import handler on the
    			// context. The filter above accepts every element, so all children are registered.
    			context.ImportInformation.AddChildEntity(entityIdentifier, nameof(SettingGroup.RecentlySettings), new EntityImportIdentifier(recentlySetting.GetType(), EntityManager.GetIdentifier(recentlySetting,context), context.RecentlySettingImportInstance.GetUuid(recentlySetting, context), context.RecentlySettingImportInstance.GetOuid(recentlySetting, context), context.RecentlySettingImportInstance.GetCuid(recentlySetting, context), context.RecentlySettingImportInstance.GetDevianceEntityIdentifier(recentlySetting,context)));
			}

        }

    }
}
