/*
 * Imports an activity-realizes-use-case relationship from XMI by passing almost every step to the
 * shared importer held in context.IDependsRelationshipImportInstance, and adds handling for one
 * value of its own, RelativeWorkload. That value is parsed as a double, and it falls back to 0
 * wherever the incoming attributes lack it: in GetAttributes, UpdateAttributes and
 * CheckEqualityOnAttributes. Identifiers, references, file streams, parents and children all go
 * through the shared importer unchanged. The class also adds revision-based checks for merges, and
 * in Initialize it records deleted entities for the target project as deleted import entries.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ActivityRealizeUseCaseRshipImport : EntityImportBase<EntityComponent.Entities.ActivityRealizeUseCaseRship, ImportContext>
    {
        /// <summary>
        /// The result depends only on the shared importer: Failure is passed on, and every other
        /// state it returns is reported as Success.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Failure)
            {
                return RequiredReferencesState.Failure;
            }

            return RequiredReferencesState.Success;
        }

        public override void UpdateAttributes(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The shared members are applied first, and RelativeWorkload is handled afterwards.
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);

            // RelativeWorkload is written only when ExecuteAttributeMerge returns true for the
            // ignore list computed for this entity; otherwise the value already on the entity
            // stays as it is.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("RelativeWorkload", attributesToIgnore))
            {
                if (attributes.ContainsKey("RelativeWorkload"))
                {
                    entity.RelativeWorkload = XmlConvert.ToDouble(attributes["RelativeWorkload"]);
                }
                else
                {
                    // A missing attribute resets the value to 0 instead of keeping the old one,
                    // which matches the "0" default that GetAttributes supplies.
                    entity.RelativeWorkload = 0;
                }
            }
        }

        public override void ReadFileStreamReference(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The shared importer gets the first chance at each child element. Handled and
            // ParseError are returned unchanged, and any other state falls through to the checks
            // below.
            ChildMergeState childMergeState = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            if (childMergeState == ChildMergeState.Handled || childMergeState == ChildMergeState.ParseError)
            {
                return childMergeState;
            }

            // Elements outside the configured entities namespace are reported as Child without
            // checking for a type name.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Child;
            }

            // An element in the entities namespace must name its type. Without a type name the
            // import aborts with ImportException, and with one the element is reported as Child.
            string entityTypeName = GetEntityTypeName(xmlReader);

            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }


            return ChildMergeState.Child;
        }

        public override void SetParent(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }


        public override void SetOuid(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Only element names that the shared importer recognises count as XMI child elements;
            // this type adds none of its own.
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context)) return true;
            return false;
        }

        /// <summary>
        /// Returns true only when a revision exists at the merge replication point and the entity
        /// has moved past it. For example, a revision stored at EntityVersion 3 against an entity
        /// now at Version 5 gives true. When no such revision exists, the result is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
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

        public override bool CheckEqualityOnAttributes(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // RelativeWorkload is compared before the shared attributes, so a mismatch here
            // returns false without consulting the shared importer.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("RelativeWorkload", attributesToIgnore))
            {
                if (attributes.ContainsKey("RelativeWorkload"))
                {
                    // This is an exact double comparison against the parsed text, so any
                    // difference in the parsed value counts as a change.
                    if (entity.RelativeWorkload != XmlConvert.ToDouble(attributes["RelativeWorkload"])) return false;
                }
                else
                {
                    // A missing attribute equals a stored 0, so an entity with workload 0 matches
                    // a document that omits RelativeWorkload.
                    if (entity.RelativeWorkload != 0) return false;
                }
            }

            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, Dictionary<string, string> references, ImportContext context)
        {
            // Only a non-successful state from the shared importer is passed back; this type adds
            // no reference checks.
            var baseState = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (baseState != ComparisionState.Successful)
            {
                return baseState;
            }
            return ComparisionState.Successful;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, XmlReader reader, ImportContext context)
        {
            // The check comes entirely from the shared importer, since this type has no file
            // streams of its own.
            var baseState = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (baseState != ComparisionState.Successful)
            {
                return baseState;
            }
            return ComparisionState.Successful;
        }

        public override bool CheckEqualityOnFileStreams(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a fresh dictionary from the shared attributes plus RelativeWorkload. If
        /// RelativeWorkload is absent it becomes XmlConvert.ToString(0), which is "0".
        /// Dictionary.Add throws on a duplicate key, so the shared result must not already hold
        /// RelativeWorkload.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var dictionary = new Dictionary<string, string>();

            foreach (var item in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
            {
                dictionary.Add(item.Key, item.Value);
            }

            if (xmlAttributes.ContainsKey("RelativeWorkload"))
            {
                dictionary.Add("RelativeWorkload", xmlAttributes["RelativeWorkload"]);
            }
            else
            {
                dictionary.Add("RelativeWorkload", XmlConvert.ToString(0));
            }
            return dictionary;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // The shared references are copied into a new dictionary, so the caller gets its own
            // instance with no extra entries.
            var dictionary = new Dictionary<string, string>();

            foreach (var item in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
            {
                dictionary.Add(item.Key, item.Value);
            }
            return dictionary;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if (attributeName == "RelativeWorkload")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }

        public override long GetLastRevisionId(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, ImportContext context)
        {
            // Uses the revision point id of the entity's latest revision, and falls back to the
            // base implementation when the entity has no revision.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ActivityRealizeUseCaseRshipRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only outside Merge mode and only when conflicts are
            // resolved manually; in every other configuration this method does nothing.
            if (context.Configuration.ImportMode != ImportMode.Merge && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Manual)
            {
                foreach (var revision in ActivityRealizeUseCaseRshipRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Each identifier combines the entity type, the deleted entity's id and the
                    // revision point id of the revision that recorded the deletion.
                    var identifier = new EntityRevisionImportIdentifier(typeof(EntityComponent.Entities.ActivityRealizeUseCaseRship), revision.ActivityRealizeUseCaseRshipId, String.Empty, String.Empty, String.Empty, revision.ActivityRealizeUseCaseRshipRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var element in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
            {
                yield return element;
            }
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // RelativeWorkload is yielded first, and the shared names follow. Because the iterator
            // is lazy, the shared importer is only asked for its names once enumeration goes past
            // the first item.
            yield return "RelativeWorkload";

            foreach (var element in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
            {
                yield return element;
            }
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var element in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return element;
            }
        }

        /// <summary>
        /// Only the shared importer's required references are reset, because RelativeWorkload is an
        /// attribute rather than a reference.
        /// </summary>
        public override void ResetRequiredReferences(EntityComponent.Entities.ActivityRealizeUseCaseRship entity, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds nothing to the base check; RelativeWorkload defaults come from GetAttributes
            // instead.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
