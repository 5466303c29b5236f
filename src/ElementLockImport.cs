/*
 * Reads ElementLock entities from XMI during import and merges their three attributes: ElementId,
 * UserId and UserName. GetAttributes fills a default for any missing attribute (0, 0 and an empty
 * string). UpdateAttributes writes the values and CheckEqualityOnAttributes compares them with the
 * same defaults; each skips attributes that ExecuteAttributeMerge rejects for the ignore list from
 * GetAttributesToIgnoreByUpdate. A lock supports uuid, ouid and cuid, stored as Guids and
 * exchanged as XmlConvert text, and can be marked as a stub. It has no references, children or
 * file streams, and revision lookups through the context's NHibernate session detect target
 * changes and register deleted locks at initialization.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ElementLockImport : EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(
          Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity,
          object entityId,
          string oldId,
          EntityIdentifier parentEntity,
          string parentChildPropertyName,
          Dictionary<string, string> references,
          XmlReader xmlReader,
          ElementImportMode elementImportMode,
          ImportContext context)
        {
            // A lock has no references, so this step always reports Resolved.
            return RequiredReferencesState.Resolved;
        }

        public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Ignored attributes keep their current values. Every other handled attribute receives
            // a value, either parsed or a default.
            IList<string> stringList = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("ElementId", stringList))
            {
                // XmlConvert.ToInt64 turns "12" into 12, and a missing attribute gives 0.
                // Non-numeric text throws FormatException, and text outside the long range throws
                // OverflowException.
                if (attributes.ContainsKey("ElementId"))
                    entity.ElementId = XmlConvert.ToInt64(attributes["ElementId"]);
                else
                    entity.ElementId = 0L;
            }
            if (this.ExecuteAttributeMerge("UserId", stringList))
            {
                if (attributes.ContainsKey("UserId"))
                    entity.UserId = XmlConvert.ToInt64(attributes["UserId"]);
                else
                    entity.UserId = 0L;
            }
            // UserName is handled last, so returning early when it is excluded skips nothing else.
            if (!this.ExecuteAttributeMerge("UserName", stringList))
                return;
            // A missing UserName becomes an empty string, not null.
            if (attributes.ContainsKey("UserName"))
                entity.UserName = attributes["UserName"];
            else
                entity.UserName = string.Empty;
        }

        public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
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
            // Only elements in the configured entities namespace are considered as possible
            // children.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.ChildNotFound;
            // Such an element must name its entity type, or the import fails with ImportException.
            // A lock has no child collections, so the element is reported as not found either way.
            if (this.GetEntityTypeName(xmlReader) == null)
                throw new ImportException("Child entity must provide a type name.");
            return ChildMergeState.ChildNotFound;
        }

        public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, object parent, string parentChildPropertyName, ImportContext context)
        {
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Locks report unique identifier support. The setters and getters below convert
            // between XML text and the Guid properties.
            return true;
        }

        public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException for text that is not a Guid. The same holds
            // for SetOuid and SetCuid.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, ImportContext context)
        {
            // XmlConvert.ToString writes the Guid back as text, so a value set from text reads
            // back as the same Guid.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, bool value, ImportContext context)
        {
            // Records on the entity's Stub flag whether the imported lock is only a stub.
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        public override bool CheckForModificationsOnTarget(
          Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity,
          ImportContext context,
          ReplicationPointInformation mergeReplicationPoint)
        {
            // Fetches the lock revision at the merge replication point. The result is true only
            // when that revision exists and its EntityVersion is below the entity's Version; for
            // example, revision version 2 against entity version 2 gives false.
            ElementLockRevision revisionByRevisionPointId = ElementLockRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
            return revisionByRevisionPointId != null && revisionByRevisionPointId.EntityVersion < entity.Version;
        }

        public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same defaults as UpdateAttributes and returns false at the first handled
            // attribute whose current value differs.
            IList<string> stringList = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("ElementId", stringList))
            {
                if (attributes.ContainsKey("ElementId"))
                {
                    // The text is parsed before comparing, so "007" and "7" both equal a stored 7.
                    if (entity.ElementId != XmlConvert.ToInt64(attributes["ElementId"]))
                        return false;
                }
                else if (entity.ElementId != 0L)
                    return false;
            }
            if (this.ExecuteAttributeMerge("UserId", stringList))
            {
                if (attributes.ContainsKey("UserId"))
                {
                    if (entity.UserId != XmlConvert.ToInt64(attributes["UserId"]))
                        return false;
                }
                else if (entity.UserId != 0L)
                    return false;
            }
            if (!this.ExecuteAttributeMerge("UserName", stringList))
                return true;
            // The comparison is an ordinal string comparison, and a missing UserName equals only
            // an empty stored name.
            if (attributes.ContainsKey("UserName"))
            {
                if (entity.UserName != attributes["UserName"])
                    return false;
            }
            else if (entity.UserName != string.Empty)
                return false;
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Every attribute gets an entry: a missing ElementId or UserId becomes "0", and a
            // missing UserName becomes an empty string. Later steps therefore always find all
            // three keys.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("ElementId"))
                attributes.Add("ElementId", xmlAttributes["ElementId"]);
            else
                attributes.Add("ElementId", XmlConvert.ToString(0));
            if (xmlAttributes.ContainsKey("UserId"))
                attributes.Add("UserId", xmlAttributes["UserId"]);
            else
                attributes.Add("UserId", XmlConvert.ToString(0));
            if (xmlAttributes.ContainsKey("UserName"))
                attributes.Add("UserName", xmlAttributes["UserName"]);
            else
                attributes.Add("UserName", string.Empty);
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
            // Known names return true with a typed value: ElementId and UserId as longs, and
            // UserName as the string itself. Any other name returns false with value null.
            value = (object)null;
            if (attributeName == "ElementId")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "UserId")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (!(attributeName == "UserName"))
                return false;
            value = attributeValue;
            return true;
        }

        public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, ImportContext context)
        {
            // Uses the revision point id of the latest lock revision, and falls back to the base
            // implementation when there is none.
            ElementLockRevision lastRevision = ElementLockRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.ElementLockRevisionPointId;
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted locks are collected only for imports that are not file-based and have the
            // conflict resolution mode None.
            if (context.Configuration.ImportMode != ImportMode.File && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                // Each deleted revision returned for the target project is registered with its
                // lock id and revision point id, with the uuid, ouid and cuid strings left empty.
                foreach (ElementLockRevision entityRevision in ElementLockRevisionExtension.GetDeletedEntities((Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock)null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    EntityRevisionImportIdentifier revisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock), entityRevision.ElementLockId, string.Empty, string.Empty, string.Empty, entityRevision.ElementLockRevisionPointId);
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
            // Lists the attribute names in the same order in which they are merged and compared.
            yield return "ElementId";
            yield return "UserId";
            yield return "UserName";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.ElementLock entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
