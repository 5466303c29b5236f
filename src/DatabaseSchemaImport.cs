/*
 * Reads DatabaseSchema entities from XMI during import and merges their four attributes:
 * SchemaName, SchemaNumber, LastUpgradedAt and ProductName. GetAttributes first normalizes the raw
 * XML attributes by filling defaults. UpdateAttributes then writes the values, and
 * CheckEqualityOnAttributes compares them using the same defaults; both skip attributes that
 * ExecuteAttributeMerge rejects for the ignore list from GetAttributesToIgnoreByUpdate. The schema
 * has no references, children, file streams or unique identifiers, so those overrides are empty or
 * report resolved, equal or not found. Revision lookups through the context's NHibernate session
 * detect changes on the target since a replication point and register deleted schemas at
 * initialization.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class DatabaseSchemaImport : EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema, ImportContext>
    {
        /// <summary>
        /// A schema has no references to resolve, so this step always reports Resolved.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(
          Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity,
          object entityId,
          string oldId,
          EntityIdentifier parentEntity,
          string parentChildPropertyName,
          Dictionary<string, string> references,
          XmlReader xmlReader,
          ElementImportMode elementImportMode,
          ImportContext context)
        {
            return RequiredReferencesState.Resolved;
        }

        public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore list is fetched once and checked for each attribute. An attribute that
            // ExecuteAttributeMerge leaves out keeps its current value on the entity.
            IList<string> stringList = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("SchemaName", stringList))
            {
                // A missing SchemaName resets the property to an empty string rather than keeping
                // the old value.
                if (attributes.ContainsKey("SchemaName"))
                    entity.SchemaName = attributes["SchemaName"];
                else
                    entity.SchemaName = string.Empty;
            }
            if (this.ExecuteAttributeMerge("SchemaNumber", stringList))
            {
                // XmlConvert.ToInt64 turns "17" into 17, and a missing attribute gives 0.
                // Non-numeric text throws FormatException, and a value outside the long range
                // throws OverflowException.
                if (attributes.ContainsKey("SchemaNumber"))
                    entity.SchemaNumber = XmlConvert.ToInt64(attributes["SchemaNumber"]);
                else
                    entity.SchemaNumber = 0L;
            }
            // Unlike the other attributes, a missing LastUpgradedAt leaves the existing value
            // untouched. Present text is read in Utc mode, matching how the export writes it.
            if (this.ExecuteAttributeMerge("LastUpgradedAt", stringList) && attributes.ContainsKey("LastUpgradedAt"))
                entity.LastUpgradedAt = XmlConvert.ToDateTime(attributes["LastUpgradedAt"], XmlDateTimeSerializationMode.Utc);
            // ProductName is the last attribute handled, so returning early here skips nothing
            // else.
            if (!this.ExecuteAttributeMerge("ProductName", stringList))
                return;
            // A missing ProductName sets null, not an empty string, matching the export, which
            // leaves the attribute out when the property is null.
            if (attributes.ContainsKey("ProductName"))
                entity.ProductName = attributes["ProductName"];
            else
                entity.ProductName = (string)null;
        }

        public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        public override ChildMergeState MergeChildElement(
          XmlReader xmlReader,
          EntityIdentifier entityIdentifier,
          string xmiId,
          string uuid,
          string ouid,
          string cuid,
          ImportContext context,
          ElementImportMode parentImportMode)
        {
            // Elements outside the configured entities namespace are not treated as children at
            // all.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.ChildNotFound;
            // An element in the entities namespace must carry a type name, otherwise the import
            // fails with ImportException. A schema has no child collections, so even a named
            // element is reported as not found.
            if (this.GetEntityTypeName(xmlReader) == null)
                throw new ImportException("Child entity must provide a type name.");
            return ChildMergeState.ChildNotFound;
        }

        public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, object parent, string parentChildPropertyName, ImportContext context)
        {
        }

        /// <summary>
        /// Schemas report no unique identifier support, which fits the identifier setters below
        /// doing nothing and the getters returning null.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return false;
        }

        public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, string uuid, ImportContext context)
        {
        }

        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, ImportContext context)
        {
            return (string)null;
        }

        public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, string ouid, ImportContext context)
        {
        }

        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, ImportContext context)
        {
            return (string)null;
        }

        public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, string cuid, ImportContext context)
        {
        }

        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, ImportContext context)
        {
            return (string)null;
        }

        public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, bool value, ImportContext context)
        {
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        public override bool CheckForModificationsOnTarget(
          Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity,
          ImportContext context,
          ReplicationPointInformation mergeReplicationPoint)
        {
            // Finds the schema's revision recorded at the merge replication point. The target
            // counts as modified only if that revision exists and its EntityVersion is lower than
            // the entity's Version. For example, revision version 3 against entity version 5 gives
            // true, and no revision gives false.
            DatabaseSchemaRevision revisionByRevisionPointId = DatabaseSchemaRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
            return revisionByRevisionPointId != null && revisionByRevisionPointId.EntityVersion < entity.Version;
        }

        public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Mirrors UpdateAttributes with the same defaults and ignore list, and returns false
            // at the first attribute whose current value differs from what an update would write.
            IList<string> stringList = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("SchemaName", stringList))
            {
                if (attributes.ContainsKey("SchemaName"))
                {
                    // String inequality here is ordinal, so a difference in case counts as a
                    // change.
                    if (entity.SchemaName != attributes["SchemaName"])
                        return false;
                }
                else if (entity.SchemaName != string.Empty)
                    return false;
            }
            if (this.ExecuteAttributeMerge("SchemaNumber", stringList))
            {
                if (attributes.ContainsKey("SchemaNumber"))
                {
                    if (entity.SchemaNumber != XmlConvert.ToInt64(attributes["SchemaNumber"]))
                        return false;
                }
                else if (entity.SchemaNumber != 0L)
                    return false;
            }
            // A missing LastUpgradedAt is not compared, just as UpdateAttributes leaves it
            // unchanged. A present value is parsed in Utc mode and compared as a DateTime, which
            // compares ticks and ignores Kind.
            if (this.ExecuteAttributeMerge("LastUpgradedAt", stringList) && attributes.ContainsKey("LastUpgradedAt") && entity.LastUpgradedAt != XmlConvert.ToDateTime(attributes["LastUpgradedAt"], XmlDateTimeSerializationMode.Utc))
                return false;
            if (!this.ExecuteAttributeMerge("ProductName", stringList))
                return true;
            // A missing ProductName matches only a null property; an empty string counts as
            // different from null.
            if (attributes.ContainsKey("ProductName"))
            {
                if (entity.ProductName != attributes["ProductName"])
                    return false;
            }
            else if (entity.ProductName != null)
                return false;
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Builds a normalized attribute set. SchemaName defaults to an empty string and
            // SchemaNumber to "0" via XmlConvert.ToString(0). LastUpgradedAt and ProductName are
            // copied only when present, so later steps can still see that they are absent.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("SchemaName"))
                attributes.Add("SchemaName", xmlAttributes["SchemaName"]);
            else
                attributes.Add("SchemaName", string.Empty);
            if (xmlAttributes.ContainsKey("SchemaNumber"))
                attributes.Add("SchemaNumber", xmlAttributes["SchemaNumber"]);
            else
                attributes.Add("SchemaNumber", XmlConvert.ToString(0));
            if (xmlAttributes.ContainsKey("LastUpgradedAt"))
                attributes.Add("LastUpgradedAt", xmlAttributes["LastUpgradedAt"]);
            if (xmlAttributes.ContainsKey("ProductName"))
                attributes.Add("ProductName", xmlAttributes["ProductName"]);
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
            // Converts one attribute's text into its typed value. For example, SchemaNumber "8"
            // yields the long 8, while SchemaName and ProductName come back as the same string.
            // Any other name returns false with value null.
            value = (object)null;
            if (attributeName == "SchemaName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "SchemaNumber")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "LastUpgradedAt")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }
            if (!(attributeName == "ProductName"))
                return false;
            value = attributeValue;
            return true;
        }

        public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, ImportContext context)
        {
            // Prefers the revision point id of the latest schema revision. Without one, it defers
            // to the base implementation instead of returning a fixed value.
            DatabaseSchemaRevision lastRevision = DatabaseSchemaRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.DatabaseSchemaRevisionPointId;
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted schemas are registered only when the import is not file-based and the
            // conflict resolution mode is None.
            if (context.Configuration.ImportMode != ImportMode.File && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                // A null entity is passed together with the target project uuid. Each returned
                // revision is registered as deleted with its schema id and revision point id, and
                // with empty uuid, ouid and cuid strings because schemas carry none.
                foreach (DatabaseSchemaRevision entityRevision in DatabaseSchemaRevisionExtension.GetDeletedEntities((Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema)null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    EntityRevisionImportIdentifier revisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema), entityRevision.DatabaseSchemaId, string.Empty, string.Empty, string.Empty, entityRevision.DatabaseSchemaRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(revisionImportIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>();
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Lists the four attribute names in the same order in which they are merged and
            // compared above.
            yield return "SchemaName";
            yield return "SchemaNumber";
            yield return "LastUpgradedAt";
            yield return "ProductName";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
