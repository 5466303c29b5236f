/*
 * Maps imported XML data onto an ActivityBudget entity during a merge-based import.
 * UpdateAttributes parses ValidFrom and ValidTo as UTC dates and Budget as a double.
 * CheckEqualityOnAttributes runs the same parsing to decide whether the stored entity already
 * matches, and both skip any attribute the base class lists as ignored. GetAttributes filters the
 * raw XML attributes to these three and fills a missing Budget with "0". The entity declares no
 * references or child collections, so SetParent only links it to an Activity that holds it in
 * "Budgets". Initialize registers the target project's deleted budgets with the import
 * information, but only in non-STANDARD import modes that use APPLY_CURRENT conflict resolution.
 */
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
// START USER CODING
// END USER CODING

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for ActivityBudget; most overrides are no-ops or fixed results because the entity
    /// only carries three value attributes and a parent link.
    /// </summary>
    public class ActivityBudgetImport : EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget, ImportContext>
    {
        /// <summary>
        /// ActivityBudget has no required references, so this reports COMPLETE at once without
        /// reading the entity, the references or the XML reader.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.COMPLETE;
        }

        public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore list is fetched once. An attribute is only touched when
            // ExecuteAttributeMerge admits it, so an ignored attribute keeps its stored value even
            // when it is missing from the dictionary.
            IList<string> ignoredByUpdateAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("ValidFrom", ignoredByUpdateAttributes))
            {
                if (attributes.ContainsKey("ValidFrom"))
                {
                    // In Utc mode XmlConvert converts a value that carries an offset to UTC before
                    // storing it. A malformed string throws a FormatException, which ends this
                    // update.
                    entity.ValidFrom = XmlConvert.ToDateTime(attributes["ValidFrom"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    // A missing ValidFrom means "no start date" and clears the stored value rather
                    // than keeping it.
                    entity.ValidFrom = null;
                }
            }

            if (ExecuteAttributeMerge("ValidTo", ignoredByUpdateAttributes))
            {
                if (attributes.ContainsKey("ValidTo"))
                {
                    entity.ValidTo = XmlConvert.ToDateTime(attributes["ValidTo"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    entity.ValidTo = null;
                }
            }

            if (ExecuteAttributeMerge("Budget", ignoredByUpdateAttributes))
            {
                if (attributes.ContainsKey("Budget"))
                {
                    // XmlConvert parses in the XML Schema format, independent of the current
                    // culture, so "1500.5" reads as 1500.5 under any locale.
                    entity.Budget = XmlConvert.ToDouble(attributes["Budget"]);
                }
                else
                {
                    // A missing Budget resets to 0, the same default GetAttributes inserts.
                    // Dictionaries built there always carry Budget.
                    entity.Budget = 0;
                }
            }
        }

        public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, XmlReader reader, ImportContext context)
        {
            // START USER CODING
            // END USER CODING
        }

        /// <summary>
        /// There are no file stream columns and no references to update, so this override and
        /// UpdateReferences do nothing.
        /// </summary>
        public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the configured entities namespace are not entity children and are
            // skipped without error.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NO_MERGE_NEEDED;
            }

            // The type name is only validated. Even a well-formed child gets NO_MERGE_NEEDED,
            // since ActivityBudget owns no child collections.
            var entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                // An element in the entities namespace without a type name cannot be resolved, so
                // the import fails with an ImportException.
                throw new ImportException("Child entity must provide a type name.");
            }


            // START USER CODING
            // END USER CODING

            return ChildMergeState.NO_MERGE_NEEDED;
        }

        public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The link is set only when the parent is an Activity and the child came through its
            // "Budgets" property. For any other parent or property name, entity.Activity is left
            // as it is.
            if (parent is Ixtevo.Objectif.Components.EntityComponent.Entities.Activity && parentChildPropertyName == "Budgets")
            {
                entity.Activity = (Ixtevo.Objectif.Components.EntityComponent.Entities.Activity)parent;
            }
        }

        /// <summary>
        /// Returning true tells the base class that the Uuid, Ouid and Cuid setters and getters
        /// below can be used.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException on a malformed GUID string. GetUuid
            // formats the stored Guid back in the same XML form, so the two round-trip.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Copies the stub flag straight onto the entity; nothing else about the entity changes
        /// here.
        /// </summary>
        public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// No local element name is treated as an XMI child of ActivityBudget.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        public override bool CheckForModificationsOnTarget(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision recorded at the merge replication point. The entity counts as
            // changed on the target if its Version has moved past the version stored there; for
            // example, EntityVersion 3 with Version 5 returns true. If there is no revision for
            // that point, the result is false.
            var correspondingRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (correspondingRevision != null && correspondingRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Mirrors UpdateAttributes, with the same ignore list, parsing and defaults. It
            // returns false at the first mismatch and true only when every admitted attribute
            // matches, so ignored attributes can never cause a mismatch.
            IList<string> ignoredByUpdateAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("ValidFrom", ignoredByUpdateAttributes))
            {
                if (attributes.ContainsKey("ValidFrom"))
                {
                    // This is a lifted nullable comparison, so a stored null compared against a
                    // parsed date counts as a difference.
                    if (entity.ValidFrom != XmlConvert.ToDateTime(attributes["ValidFrom"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ValidFrom != null)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("ValidTo", ignoredByUpdateAttributes))
            {
                if (attributes.ContainsKey("ValidTo"))
                {
                    if (entity.ValidTo != XmlConvert.ToDateTime(attributes["ValidTo"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ValidTo != null)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("Budget", ignoredByUpdateAttributes))
            {
                if (attributes.ContainsKey("Budget"))
                {
                    // Uses exact double equality on the parsed value: "1500" matches a stored
                    // 1500.0, but any rounding difference counts as a change.
                    if (entity.Budget != XmlConvert.ToDouble(attributes["Budget"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // When Budget is absent, the expected value is the default 0, the same one
                    // UpdateAttributes would write.
                    if (entity.Budget != 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, Dictionary<string, string> references, ImportContext context)
        {
            // There are no references, so reference comparison is always EQUAL. The same holds for
            // both file stream checks below.
            return ComparisionState.EQUAL;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, System.Xml.XmlReader reader, ImportContext context)
        {
            return ComparisionState.EQUAL;
        }

        public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Only the three known attributes are copied; any other XML attribute is dropped.
            // ValidFrom and ValidTo are copied only when present, so their absence still means
            // "clear to null" downstream.
            var attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("ValidFrom"))
            {
                attributes.Add("ValidFrom", xmlAttributes["ValidFrom"]);
            }

            if (xmlAttributes.ContainsKey("ValidTo"))
            {
                attributes.Add("ValidTo", xmlAttributes["ValidTo"]);
            }

            if (xmlAttributes.ContainsKey("Budget"))
            {
                attributes.Add("Budget", xmlAttributes["Budget"]);
            }
            else
            {
                // The int overload of XmlConvert.ToString yields "0", which later parses back to
                // 0.0 in UpdateAttributes and CheckEqualityOnAttributes.
                attributes.Add("Budget", XmlConvert.ToString(0));
            }

            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            return new Dictionary<string, string>();
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // An unknown name returns false with value null. A known name with a malformed value
            // throws from XmlConvert instead of returning false.
            value = null;
            if (attributeName == "ValidFrom")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }

            if (attributeName == "ValidTo")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }

            if (attributeName == "Budget")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            return false;
        }

        public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, ImportContext context)
        {
            // Reports the revision point of the entity's latest revision. An entity with no
            // revision falls back to the base implementation.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ActivityBudgetRevisionPointId;
            }
            return base.GetLastRevisionId(entity,context);
        }

        public override void Initialize(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportContextBase context)
        {
            // START USER CODING
            // END USER CODING

            if (context.Configuration.ImportMode != ImportMode.STANDARD && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.APPLY_CURRENT)
            {
                // Only for non-STANDARD imports resolved with APPLY_CURRENT: each budget deleted
                // in the target project is recorded, so the import knows about it before any
                // element is processed.
                var deletedEntities = ActivityBudgetRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedEntity in deletedEntities)
                {
                    // The identifier carries the deleted entity's id and its revision point id,
                    // typed as ActivityBudget.
                    var deletedEntityIdentifier = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget), deletedEntity.ActivityBudgetId,
                                                                                     string.Empty, string.Empty, string.Empty, deletedEntity.ActivityBudgetRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
                }
            }
        }

        /// <summary>
        /// Returns an empty list because ActivityBudget declares no reference names;
        /// GetSingleChildCollectionNames below is empty for the same reason.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>()
                   {
                   };
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // These are the same three attributes, in the same order, that GetAttributes and
            // TryGetValue handle.
            yield return "ValidFrom";
            yield return "ValidTo";
            yield return "Budget";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>()
                   {
                   };
        }

        public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, ImportContext context)
        {
            // START USER CODING
            // END USER CODING
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Adds no entity-specific defaults and leaves the check entirely to the base class.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
