/*
 * Imports StereoTypeBehaviour entities from XMI into the NHibernate-backed model by overriding the
 * EntityImportBase steps. Apart from unique ids and the stub flag, the only data it carries is one
 * StereoType reference. That reference is resolved through the context's stereotype importer,
 * which maps an old exported id to the newly created entity. When the target is not imported yet,
 * the element is registered in the context as a dependent unsaved entity. The entity joins a
 * parent IStateMachine only through the StereoTypeBehaviours property. Merge checks compare
 * revision versions and reference identity, and attributes, file streams and child elements are
 * treated as absent.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Extensions;
using NHibernate.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class StereoTypeBehaviourImport : EntityImportBase<StereoTypeBehaviour, ImportContext>
    {
        /// <summary>
        /// Resolves the StereoType reference and reports whether the entity can be saved now. With
        /// no StereoType key, the stereotype is set to null and Valid is returned. If the old id
        /// maps to an entity, that entity is assigned. If it maps to nothing yet, the element is
        /// registered as waiting on that id and MissingDependencies is returned, leaving the
        /// entity's stereotype unchanged.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(StereoTypeBehaviour entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            IStereoType newValueOfStereoType = null;
            if (references.ContainsKey(@"StereoType"))
            {
                string stereoType = references[@"StereoType"];
                // When the base check rejects the reference, Valid is returned early without
                // touching entity.StereoType, so the caller proceeds as if the references were
                // satisfied.
                if (!CheckReferenceIsValid(entity, entityId, oldId, stereoType, parentEntity, references, context))
                {
                    return RequiredReferencesState.Valid;
                }
                newValueOfStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoType, context);
                if (newValueOfStereoType is null)
                {
                    context.AddDependentUnsavedEntity(stereoType, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.MissingDependencies;
                }
                // Clearing any dependency record left by an earlier attempt keeps the context from
                // still listing this element as waiting on the stereotype.
                context.RemoveDependentUnsavedEntityIfExists(stereoType, oldId, parentEntity, xmlReader);
            }
            // Null reaches here when the reference is absent, so an existing stereotype is cleared
            // on merge.
            entity.StereoType = newValueOfStereoType;

            return RequiredReferencesState.Valid;
        }

        /// <summary>
        /// This type has no value attributes, matching the empty results of GetAttributes and
        /// GetAttributeNames.
        /// </summary>
        public override void UpdateAttributes(StereoTypeBehaviour entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        public override void ReadFileStreamReference(StereoTypeBehaviour entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(StereoTypeBehaviour entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(StereoTypeBehaviour entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Elements outside the configured entities namespace are OutOfScope, and an in-namespace
        /// element without a type name throws. Any other in-namespace element is also OutOfScope
        /// because the switch has only a default case, so this type accepts no child entities.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.OutOfScope;
            }

            if (GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException(@"Child entity must provide a type name.");
            }

            switch (xmlReader.LocalName)
            {
                default:
                    return ChildMergeState.OutOfScope;
            }
        }

        /// <summary>
        /// Only a state machine parent under the StereoTypeBehaviours property is linked; any other
        /// parent or property name leaves StateMachine untouched.
        /// </summary>
        public override void SetParent(StereoTypeBehaviour entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is IStateMachine && parentChildPropertyName == "StereoTypeBehaviours")
            {
                entity.StateMachine = parent as IStateMachine;
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// XmlConvert.ToGuid throws a FormatException on a string that is not a GUID. The getters
        /// use the matching XmlConvert.ToString form, so Uuid, Ouid and Cuid round-trip in the same
        /// format.
        /// </summary>
        public override void SetUuid(StereoTypeBehaviour entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(StereoTypeBehaviour entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(StereoTypeBehaviour entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(StereoTypeBehaviour entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(StereoTypeBehaviour entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(StereoTypeBehaviour entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(StereoTypeBehaviour entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Detects a local change since the merge point by comparing versions. The revision stored
        /// for the replication point records the entity version at that time, and a higher current
        /// Version means the target was modified. For example, revision version 3 against current
        /// version 5 returns true, while no revision for that point returns false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(StereoTypeBehaviour entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var lastTargetRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (lastTargetRevision != null && lastTargetRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(StereoTypeBehaviour entity, Dictionary<string, string> attributes, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Compares the StereoType reference with what the import would set. With the key present,
        /// a local null is NotEqual, an old id not yet imported is Placeholder, and differing Ids
        /// are NotEqual. With the key absent, a local stereotype is NotEqual. Every other case,
        /// including a present key with a null value, is Equal.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(StereoTypeBehaviour entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey(@"StereoType"))
            {
                if (entity.StereoType is null)
                {
                    return ComparisionState.NotEqual;
                }

                string stereoType = references[@"StereoType"];
                if (stereoType != null)
                {
                    var mergingStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoType, context);
                    if (mergingStereoType == null)
                    {
                        return ComparisionState.Placeholder;
                    }

                    if (entity.StereoType.Id != mergingStereoType.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if (entity.StereoType != null)
                {
                    return ComparisionState.NotEqual;
                }
            }

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(StereoTypeBehaviour entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(StereoTypeBehaviour entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Keeps no attributes, so whatever attributes the XML carries are dropped.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            return attributes;
        }

        /// <summary>
        /// Copies only the StereoType entry from the XML references and ignores the rest; the
        /// result is empty when that entry is absent.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey(@"StereoType"))
            {
                references.Add(@"StereoType", xmlReferences[@"StereoType"]);
            }

            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Uses the revision point id of the latest stored revision, and falls back to the base
        /// result when the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(StereoTypeBehaviour entity, ImportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.StereoTypeBehaviourRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Runs only when the import mode is not CreateAll and the conflict resolution mode is
            // Client.
            if (context.Configuration.ImportMode != ImportMode.CreateAll && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Client)
            {
                var deletedRevisions = StereoTypeBehaviourRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var revision in deletedRevisions)
                {
                    // Each revision recorded as deleted in the target project is registered as a
                    // deleted entity. It is keyed by the entity id and its revision point id, with
                    // empty strings for the three unique ids.
                    var identifier = new EntityRevisionImportIdentifier(typeof(StereoTypeBehaviour),
                        revision.StereoTypeBehaviourId, string.Empty, string.Empty, string.Empty, revision.StereoTypeBehaviourRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return @"StereoType";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Counterpart to UpdateRequiredReferences that clears the only required reference.
        /// </summary>
        public override void ResetRequiredReferences(StereoTypeBehaviour entity, ImportContext context)
        {
            entity.StereoType = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Other containment properties are not restricted here. Under StereoTypeBehaviours, the
        /// child is allowed when creating a variant project or organization, or when merging or
        /// importing one while the parent element is not a stub.
        /// </summary>
        public override bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode)
        {
            if (parentChildPropertyName != @"StereoTypeBehaviours")
            {
                return true;
            }

            return contextBase.Configuration.IsCreateVariantProjectOrOrganization() || (contextBase.Configuration.IsMergeOrImportProjectOrOrganization() && !parentIdentifier.XmiIsStub);
        }
    }
}
