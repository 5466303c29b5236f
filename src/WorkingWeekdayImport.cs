/*
 * Imports WorkingWeekday entities from XMI by overriding the hooks of EntityImportBase. It handles
 * one attribute, "Weekday", which falls back to Sunday when absent, and one child collection,
 * "WorkingDayTimeIntervals". It also links each weekday to a Calendar parent and converts its
 * three GUID identifiers to and from XML text. GetAttributes, UpdateAttributes and
 * CheckEqualityOnAttributes share the same Sunday default, so a missing Weekday is read, written
 * and compared the same way. Revision rows loaded through context.NHibernateSession decide whether
 * the target was modified and which revision id is last. Initialize records deleted weekdays up
 * front when the import is not in Create mode and resolves conflicts automatically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
    public class WorkingWeekdayImport : EntityImportBase<WorkingWeekday, ImportContext> {
        /// <summary>
        /// GetReferenceNames and GetReferences are both empty for this entity, so there is nothing
        /// to resolve and the state is always Ok.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(WorkingWeekday entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context) {
            return RequiredReferencesState.Ok;
        }

        /// <summary>
        /// The Weekday attribute is written only when ExecuteAttributeMerge allows it under the
        /// ignore list. A missing attribute resets the value instead of keeping it: an entity
        /// holding Monday whose attributes lack "Weekday" ends up as Sunday.
        /// </summary>
        public override void UpdateAttributes(WorkingWeekday entity, Dictionary<string, string> attributes, ImportContext context) {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (base.ExecuteAttributeMerge("Weekday", attributesToIgnore)) {
                if (attributes.ContainsKey("Weekday")) {
                    entity.Weekday = context.XmlEnumConvert.ToEnum<EntityEnums.Weekday>(attributes["Weekday"]);
                } else {
                    entity.Weekday = EntityEnums.Weekday.Sunday;
                }
            }
        }

        /// <summary>
        /// This method, UpdateFileStream and UpdateReferences do nothing. That matches the
        /// file-stream and reference checks below, which always report equality.
        /// </summary>
        public override void ReadFileStreamReference(WorkingWeekday entity, XmlReader reader, ImportContext context) {
        }

        public override void UpdateFileStream(WorkingWeekday entity, string fileStreamColumnName, XmlReader reader, ImportContext context) {
        }

        public override void UpdateReferences(WorkingWeekday entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context) {
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode) {
            // Elements outside the configured entities namespace are left for other handlers and
            // reported as NotProcessed.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) {
                return ChildMergeState.NotProcessed;
            } else {
                string entityTypeName = base.GetEntityTypeName(xmlReader);
                // The type name is checked before the element name. Any child in the entities
                // namespace that lacks a type throws, even one that is not
                // WorkingDayTimeIntervals.
                if (entityTypeName == null) {
                    throw new ImportException("Child entity must provide a type name.");
                } else {
                    EntityImportIdentifier entityImportIdentifier = null;

                    if (xmlReader.LocalName == "WorkingDayTimeIntervals") {
                        // In Create mode, MergeChildCollection is skipped, so MergeOrCreateEntity
                        // receives a null entityImportIdentifier.
                        if (context.Configuration.ImportMode != ImportMode.Create) {
                            base.MergeChildCollection(xmlReader, entityIdentifier, "WorkingDayTimeIntervals", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out entityImportIdentifier);
                        }

                        return base.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "WorkingDayTimeIntervals", entityImportIdentifier, context, parentImportMode);
                    }
                }

                // Children in the entities namespace with any other local name fall through to
                // here.
                return ChildMergeState.NotProcessed;
            }
        }

        public override void SetParent(WorkingWeekday entity, object parent, string parentChildPropertyName, ImportContext context) {
            // Both conditions must hold. Any other parent type or property name leaves
            // entity.Calendar unchanged.
            if (parent is Calendar && parentChildPropertyName == "WorkingWeekdays") {
                entity.Calendar = (Calendar) parent;
            }
        }

        /// <summary>
        /// Returning true means the importer carries Uuid, Ouid and Cuid, which the setters and
        /// getters below convert.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context) {
            return true;
        }

        public override void SetUuid(WorkingWeekday entity, string uuid, ImportContext context) {
            // XmlConvert.ToGuid throws a FormatException when the text is not a GUID. The getters
            // write back the standard hyphenated form.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(WorkingWeekday entity, ImportContext context) {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(WorkingWeekday entity, string ouid, ImportContext context) {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(WorkingWeekday entity, ImportContext context) {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(WorkingWeekday entity, string cuid, ImportContext context) {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(WorkingWeekday entity, ImportContext context) {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(WorkingWeekday entity, bool value, ImportContext context) {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context) {
            bool isXmiChild = false;

            // This name must match the collection name used in MergeChildElement, RemoveChildren
            // and ReadWorkingDayTimeIntervalsChild.
            if (localName == "WorkingDayTimeIntervals") {
                isXmiChild = true;
            }

            return isXmiChild;
        }

        public override bool CheckForModificationsOnTarget(WorkingWeekday entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint) {
            // The target counts as modified only when a revision exists at the merge replication
            // point and its EntityVersion is older than the current Version. For example, revision
            // version 3 against entity version 5 returns true. With no revision at that point, the
            // result is false.
            WorkingWeekdayRevision workingWeekdayRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (workingWeekdayRevision != null && workingWeekdayRevision.EntityVersion < entity.Version) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors UpdateAttributes and returns false at the first difference. A missing "Weekday"
        /// is compared against Sunday, and an ignored attribute leaves the result true.
        /// </summary>
        public override bool CheckEqualityOnAttributes(WorkingWeekday entity, Dictionary<string, string> attributes, ImportContext context) {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (base.ExecuteAttributeMerge("Weekday", attributesToIgnore)) {
                if (attributes.ContainsKey("Weekday")) {
                    if (entity.Weekday != context.XmlEnumConvert.ToEnum<EntityEnums.Weekday>(attributes["Weekday"])) {
                        return false;
                    }
                } else {
                    if (entity.Weekday != EntityEnums.Weekday.Sunday) {
                        return false;
                    }
                }
            }

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(WorkingWeekday entity, Dictionary<string, string> references, ImportContext context) {
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(WorkingWeekday entity, XmlReader reader, ImportContext context) {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(WorkingWeekday entity, string fileStreamColumnName, XmlReader reader, ImportContext context) {
            return true;
        }

        /// <summary>
        /// Normalizes the raw XML attributes: the result always holds exactly one key, "Weekday".
        /// When the key is absent, Sunday is written through XmlEnumConvert so it round-trips with
        /// ToEnum. Every other input key is dropped.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context) {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("Weekday")) {
                attributes.Add("Weekday", xmlAttributes["Weekday"]);
            } else {
                attributes.Add("Weekday", context.XmlEnumConvert.ToString(EntityEnums.Weekday.Sunday));
            }
            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context) {
            Dictionary<string, string> references = new Dictionary<string, string>();
            return references;
        }

        /// <summary>
        /// Registers the children already stored for this weekday in context.ImportInformation, so
        /// the merge can compare them with incoming elements.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context) {
            this.ReadWorkingDayTimeIntervalsChild(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint) {
            // Delegates removal of the WorkingDayTimeIntervals collection to the base class,
            // scoped to the given replication point.
            base.RemoveChildrenFromCollection("WorkingDayTimeIntervals", entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Only "Weekday" is converted, into the enum. Any other name returns false with value left
        /// null.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value) {
            value = null;
            switch (attributeName) {
                case "Weekday":
                    value = context.XmlEnumConvert.ToEnum<EntityEnums.Weekday>(attributeValue);
                    return true;
                default:
                    return false;
            }
        }

        public override long GetLastRevisionId(WorkingWeekday entity, ImportContext context) {
            // The revision point id of the newest revision is preferred. The base class supplies
            // the id when the entity has no revision.
            WorkingWeekdayRevision workingWeekdayRevision = entity.GetLastRevision(context.NHibernateSession);
            if (workingWeekdayRevision != null) {
                return workingWeekdayRevision.WorkingWeekdayRevisionPointId;
            } else {
                return base.GetLastRevisionId(entity, context);
            }
        }

        public override void Initialize(ImportContextBase context) {
            // Deleted entities are collected only when the import is not in Create mode and
            // conflicts are resolved automatically. In every other case this method does nothing.
            if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Automatic) {
                // The null cast has the WorkingWeekday type the extension call needs. The query is
                // scoped to the target project's UUID.
                IEnumerable<WorkingWeekdayRevision> deletedEntities = WorkingWeekdayRevisionExtension.GetDeletedEntities((WorkingWeekday) null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (var deletedEntity in deletedEntities) {
                    // Each deleted revision is registered with its entity id and revision point
                    // id, and with empty strings for uuid, ouid and cuid.
                    EntityRevisionImportIdentifier eri = new EntityRevisionImportIdentifier(typeof(WorkingWeekday), deletedEntity.WorkingWeekdayId, string.Empty, string.Empty, string.Empty, deletedEntity.WorkingWeekdayRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(eri);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context) {
            return new List<string> {
            };
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context) {
            // Lazily yields the single attribute name. It matches the one key GetAttributes
            // produces.
            yield return "Weekday";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context) {
            return new List<string> {
            };
        }

        public override void ResetRequiredReferences(WorkingWeekday entity, ImportContext context) {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context) {
            // Adds nothing to the base behaviour.
            base.EnsureAttributeExists(attributes, context);
        }

        private void ReadWorkingDayTimeIntervalsChild(EntityIdentifier entityIdentifier, ImportContext context) {
            // Loads the persisted weekday so its current interval collection can be enumerated.
            WorkingWeekday entity = EntityManager.Load<WorkingWeekday>(entityIdentifier.Id, context);

            // The predicate accepts every instance, so the filter passes all intervals through.
            Func<WorkingDayTimeInterval, bool> predicate = (WorkingDayTimeInterval childEntityInstance) => {
                return true;
            };

            IEnumerable<WorkingDayTimeInterval> filteredEntityInstances = entity.WorkingDayTimeIntervals.Where<WorkingDayTimeInterval>(predicate);
            foreach (var childEntityInstance in filteredEntityInstances) {
                // Each child is recorded under the parent and collection name with its runtime
                // type and entity id. Its uuid, ouid, cuid and deviance identifier come from the
                // shared WorkingDayTimeInterval importer on the context.
                context.ImportInformation.AddChildEntity(entityIdentifier, "WorkingDayTimeIntervals", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.WorkingDayTimeIntervalImportInstance.GetUuid(childEntityInstance, context), context.WorkingDayTimeIntervalImportInstance.GetOuid(childEntityInstance, context), context.WorkingDayTimeIntervalImportInstance.GetCuid(childEntityInstance, context), context.WorkingDayTimeIntervalImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }
    }
}
