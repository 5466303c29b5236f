/*
 * Imports group-item entities from XML into the entity model by overriding the steps of the shared
 * entity import pipeline. The only data read from the XML is the GroupItemTarget reference. That
 * reference is mapped from its old id to the element created during this import, and when no such
 * element exists yet the entity is recorded as dependent and reported as unresolved. Attributes,
 * file streams and child elements are left untouched here. For merges, the class compares the
 * stored target with the incoming one and checks revision history against a replication point.
 * When deleting orphans, it also registers deleted items during Initialize.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ElementGroupItemImport : EntityImportBase<ElementGroupItem, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(ElementGroupItem entity, object entityId, string oldId, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            IElement value = null;

            if (references.ContainsKey("GroupItemTarget"))
            {
                string referenceValue = references["GroupItemTarget"];
                // An invalid reference ends processing at once and leaves the entity's current
                // target as it was.
                if (!CheckReferenceIsValid(entity, entityId, oldId, referenceValue, parentEntity, references, context))
                    return RequiredReferencesState.ProcessingFinished;
                // Translates the old id from the import file into the element created by this
                // import; null means that element has not been imported yet.
                value = context.IElementImportInstance.QueryNewEntityForOldId(referenceValue, context);

                if (value == null)
                {
                    // Records this entity as waiting on the missing target, keeping the reader,
                    // parent and mode with it; Unresolved tells the caller that the references are
                    // not complete.
                    context.AddDependentUnsavedEntity(referenceValue, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Unresolved;
                }
                else
                {
                    // Drops any earlier pending record for this pair, so an entity that was
                    // deferred before is no longer listed as dependent once its target resolves.
                    context.RemoveDependentUnsavedEntityIfExists(referenceValue, oldId, parentEntity, xmlReader);
                }
            }

            // Runs on every path that reaches it, so a missing key clears the target instead of
            // keeping the old one.
            entity.GroupItemTarget = value;

            return RequiredReferencesState.ProcessingFinished;
        }

        public override void UpdateAttributes(ElementGroupItem entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        public override void ReadFileStreamReference(ElementGroupItem entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(ElementGroupItem entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(ElementGroupItem entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// No child is ever merged: foreign-namespace children are skipped, children without a type
        /// name throw, and all others still return Finished.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Ignore attribute or child elements in a different namespace
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Finished;
            }

            if (GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.Finished;
        }

        public override void SetParent(ElementGroupItem entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Any other parent type or property name leaves Group unchanged.
            if (parent is ElementGroup && parentChildPropertyName == "GroupItems")
            {
                entity.Group = (ElementGroup)parent;
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(ElementGroupItem entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException when the string is not a valid GUID, so a
            // malformed uuid stops this entity's import.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(ElementGroupItem entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ElementGroupItem entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ElementGroupItem entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ElementGroupItem entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ElementGroupItem entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ElementGroupItem entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Returns true only when the revision saved at the merge point is older than the entity.
        /// For example, a revision with EntityVersion 3 and an entity at Version 5 gives true,
        /// while no saved revision gives false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ElementGroupItem entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
                return true;
            return false;
        }

        public override bool CheckEqualityOnAttributes(ElementGroupItem entity, Dictionary<string, string> attributes, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Mirrors UpdateRequiredReferences. When the key is present but no target is stored, the
        /// result is NotEqual. When the mapped target is not imported yet, the result is New. When
        /// the ids differ, the result is NotEqual. When the key is absent but a target is stored,
        /// the result is NotEqual.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ElementGroupItem entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("GroupItemTarget"))
            {
                if (entity.GroupItemTarget == null)
                    return ComparisionState.NotEqual;
                string targetReferenceValue = references["GroupItemTarget"];
                // When the key exists with a null value and a target is stored, this check is
                // skipped and the method falls through to Equal.
                if (targetReferenceValue != null)
                {
                    var foundTarget = context.IElementImportInstance.QueryNewEntityForOldId(targetReferenceValue, context);
                    if (foundTarget == null)
                        return ComparisionState.New;
                    if (entity.GroupItemTarget.Id != foundTarget.Id)
                        return ComparisionState.NotEqual;
                }
            }
            else
            {
                if (entity.GroupItemTarget != null)
                    return ComparisionState.NotEqual;
            }
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ElementGroupItem entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(ElementGroupItem entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Always empty, matching GetAttributeNames and CheckEqualityOnAttributes, because the
            // item carries no imported attributes.
            return new Dictionary<string, string>();
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Keeps only GroupItemTarget; any other keys in the XML references are dropped here.
            var references = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("GroupItemTarget"))
            {
                references.Add("GroupItemTarget", xmlReferences["GroupItemTarget"]);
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
            // No attribute value is converted by this importer, so callers always get false and
            // null.
            value = null;
            return false;
        }

        public override long GetLastRevisionId(ElementGroupItem entity, ImportContext context)
        {
            // Uses the revision point of the latest stored revision; an entity without revisions
            // falls back to the base result.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.ElementGroupItemRevisionPointId;
            return base.GetLastRevisionId(entity, context);
        }
        public override void Initialize(ImportContextBase context)
        {
            // Runs only for non-plain imports that delete orphans, so a plain import never
            // registers deletions.
            if (context.Configuration.ImportMode != ImportMode.Import && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.DeleteOrphans)
            {
                // The null cast only selects the ElementGroupItem overload of the extension
                // method; the query uses the session and the target project.
                foreach (var revision in ElementGroupItemRevisionExtension.GetDeletedEntities((ElementGroupItem)null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Deleted items have no uuid, ouid or cuid at hand, so empty strings are
                    // passed and the id plus revision point identify the item.
                    EntityRevisionImportIdentifier deletedEntityIdentifier = new EntityRevisionImportIdentifier(typeof(ElementGroupItem), revision.ElementGroupItemId, string.Empty, string.Empty, string.Empty, revision.ElementGroupItemRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
                }
            }

        }

        public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The same single reference name that GetReferences and UpdateRequiredReferences
            // handle.
            yield return "GroupItemTarget";
        }

        public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        public override void ResetRequiredReferences(ElementGroupItem entity, ImportContext context)
        {
            // Counterpart to UpdateRequiredReferences: clearing the target lets the reference be
            // resolved again from scratch.
            entity.GroupItemTarget = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
