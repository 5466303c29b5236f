/*
 * Imports ProjectBudget entities from XML for the entity export/import framework. It maps the
 * Budget, ValidFrom and ValidTo attributes onto the entity, compares them with the stored values
 * to detect changes, attaches each budget to a parent Project or ValueStream, and converts its
 * three GUID identifiers to and from strings. GetAttributes, UpdateAttributes and
 * CheckEqualityOnAttributes use the same defaults for missing values: zero for Budget and null for
 * the dates. References, file streams and child elements are not handled, so those overrides are
 * empty or return fixed results. Revision lookups through the NHibernate session are used to
 * detect changes made on the target and to find deleted budgets.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ProjectBudgetImport : EntityImportBase<ProjectBudget, ImportContext>
    {
        #region Methods
        /// <summary>
        /// A budget has no references of its own, so this reports a fixed Static state without
        /// reading the reader or the references dictionary.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ProjectBudget entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Static;
        }

        public override void UpdateAttributes(ProjectBudget entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Each attribute is written only if ExecuteAttributeMerge allows it for this ignore
            // list, so ignored attributes keep their current values on the entity.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("Budget", attributesToIgnore))
            {
                if (attributes.ContainsKey("Budget"))
                {
                    // XmlConvert uses the invariant XML number format, so "1234.5" parses to
                    // 1234.5 whatever the current culture is, and malformed text throws
                    // FormatException.
                    entity.Budget = XmlConvert.ToDouble(attributes["Budget"]);
                }
                else
                {
                    // A missing Budget means zero rather than unchanged. This matches the "0" that
                    // GetAttributes puts in when the source has no Budget.
                    entity.Budget = 0;
                }
            }

            if (ExecuteAttributeMerge("ValidFrom", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValidFrom"))
                {
                    // Parsed with UTC serialization mode, so the stored value is a UTC time.
                    // CheckEqualityOnAttributes must parse the same way or its comparisons would
                    // not match.
                    entity.ValidFrom = XmlConvert.ToDateTime(attributes["ValidFrom"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    // A missing ValidFrom clears the date rather than leaving the old value in
                    // place.
                    entity.ValidFrom = null;
                }
            }

            if (ExecuteAttributeMerge("ValidTo", attributesToIgnore))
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
        }

        public override void ReadFileStreamReference(ProjectBudget entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(ProjectBudget entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(ProjectBudget entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the configured entities namespace are not ours to merge, so they
            // are reported as unavailable.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Unavailable;
            }

            string entityTypeName = GetEntityTypeName(xmlReader);

            if (entityTypeName == null)
            {
                // An element in the entities namespace without a type name is treated as
                // malformed, and the import stops with an exception.
                throw new ImportException("Child entity must provide a type name.");
            }


            // No child entity type is merged under a budget, so every element that passes the
            // type-name check is also reported as unavailable.
            return ChildMergeState.Unavailable;
        }

        public override void SetParent(ProjectBudget entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Only the "Budgets" collection of a Project or ValueStream sets the back-reference.
            // For any other parent type or property name, the entity is left unchanged.
            if (parent is Project && parentChildPropertyName == "Budgets")
            {
                entity.Project = (Project)parent;

                return;
            }

            if (parent is ValueStream && parentChildPropertyName == "Budgets")
            {
                entity.ValueStream = (ValueStream)parent;

                return;
            }
        }

        /// <summary>
        /// Returning true tells the framework to call the Uuid, Ouid and Cuid accessors below.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(ProjectBudget entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException on text that is not a GUID. GetUuid formats
            // the value back with XmlConvert, so the two round-trip.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(ProjectBudget entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ProjectBudget entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ProjectBudget entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ProjectBudget entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ProjectBudget entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ProjectBudget entity, bool value, ImportContext context)
        {
            // Stub marks an entity created only as a placeholder. Its flag is taken directly from
            // the framework.
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Looks up the revision recorded at the merge replication point. If the entity's current
        /// Version is higher, it was changed on the target since then. For example, a revision with
        /// EntityVersion 3 and a current Version of 5 returns true. When there is no revision, or
        /// the versions are equal, it returns false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ProjectBudget entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            ProjectBudgetRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(ProjectBudget entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Mirrors UpdateAttributes check for check, with the same ignore list and defaults,
            // and returns false at the first difference. Skipped attributes never count as
            // different.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Budget", attributesToIgnore))
            {
                if (attributes.ContainsKey("Budget"))
                {
                    // Compares exact double values after parsing, so "1.0" and "1" are equal, but
                    // any difference in the last bit is not.
                    if (entity.Budget != XmlConvert.ToDouble(attributes["Budget"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Budget != 0)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("ValidFrom", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValidFrom"))
                {
                    // ValidFrom is nullable. The parsed date lifts to a nullable value, so a null
                    // ValidFrom differs from any supplied date.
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

            if (ExecuteAttributeMerge("ValidTo", attributesToIgnore))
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

            return true;
        }

        /// <summary>
        /// With no references and no file streams, these comparisons always report equality.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ProjectBudget entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ProjectBudget entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(ProjectBudget entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Builds a fresh dictionary holding only the three known attributes. Any other keys in
            // xmlAttributes are dropped.
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("Budget"))
            {
                attributes.Add("Budget", xmlAttributes["Budget"]);
            }
            else
            {
                // Budget is always present in the result, defaulting to "0". The dates are added
                // only when supplied, so downstream code reads their absence as null.
                attributes.Add("Budget", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("ValidFrom"))
            {
                attributes.Add("ValidFrom", xmlAttributes["ValidFrom"]);
            }

            if (xmlAttributes.ContainsKey("ValidTo"))
            {
                attributes.Add("ValidTo", xmlAttributes["ValidTo"]);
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

        /// <summary>
        /// Converts a single named attribute to its typed value, using the same parsing as
        /// UpdateAttributes. An unknown name returns false with a null value, while a malformed
        /// value throws from XmlConvert instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if (attributeName == "Budget")
            {
                value = XmlConvert.ToDouble(attributeValue);

                return true;
            }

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

            return false;
        }

        public override long GetLastRevisionId(ProjectBudget entity, ImportContext context)
        {
            // Uses the revision point of the latest ProjectBudgetRevision. When the budget has no
            // revision yet, the base implementation supplies the id.
            ProjectBudgetRevision revision = entity.GetLastRevision(context.NHibernateSession);

            if (revision != null)
            {
                return revision.ProjectBudgetRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted budgets are collected only for non-snapshot imports that keep target
            // changes. This lets the import tell them apart from budgets that are missing in the
            // source.
            if (context.Configuration.ImportMode != ImportMode.Snapshot && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.KeepChanges)
            {
                foreach (ProjectBudgetRevision deletedEntity in ProjectBudgetRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Each deleted budget is identified by its id and its revision point. The
                    // three unique identifiers are passed as empty strings.
                    EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(ProjectBudget), deletedEntity.ProjectBudgetId, string.Empty, string.Empty, string.Empty, deletedEntity.ProjectBudgetRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>();
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The names yielded here match the attribute keys used by GetAttributes,
            // UpdateAttributes and TryGetValue.
            yield return "Budget";
            yield return "ValidFrom";
            yield return "ValidTo";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        public override void ResetRequiredReferences(ProjectBudget entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        #endregion Methods
    }
}
