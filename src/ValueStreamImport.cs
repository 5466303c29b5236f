/*
 * Imports value stream entities from an XML document by layering value-stream-specific handling on
 * top of the shared element import held in context.IElementImportInstance. That specific handling
 * covers the Identifier and Description attributes, the ValueStreamProject reference and the
 * Budgets and AssignedResourcePools child collections. Most methods first call the shared instance
 * and then add, apply or compare their own keys, so generic and value stream behaviour end up in
 * one result. GetAttributes and GetReferences build the dictionaries that UpdateAttributes,
 * UpdateReferences and the equality checks consume, and both sides use the same defaults: an empty
 * Identifier, a null Description and an absent project reference. Revisions read through the
 * NHibernate session drive modification detection, the last revision id and the registration of
 * deleted value streams in Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Typed import handler for ValueStream, with an ImportContext that supplies the shared element
    /// import, the project, budget and assigned resource pool import instances, the configuration
    /// and the NHibernate session used below.
    /// </summary>
    public class ValueStreamImport : EntityImportBase<ValueStream, ImportContext>
    {
        /// <summary>
        /// Value stream adds no required references of its own, so only the shared element import
        /// can report a missing required reference, and every other state it returns is collapsed
        /// into Success.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ValueStream entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.MissingRequiredReference)
            {
                return RequiredReferencesState.MissingRequiredReference;
            }
            return RequiredReferencesState.Success;
        }

        /// <summary>
        /// Applies parsed attributes after the shared element attributes; ExecuteAttributeMerge
        /// decides per name, against the ignore list, whether Identifier and Description may be
        /// written at all, and when allowed an absent key resets the value instead of keeping the
        /// old one.
        /// </summary>
        public override void UpdateAttributes(ValueStream entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // The ignore list depends only on the entity and context, so it is fetched once and
            // reused for both attributes.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Identifier", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Identifier"))
                {
                    entity.Identifier = attributes["Identifier"];
                }
                else
                {
                    // An empty string rather than null keeps Identifier consistent with
                    // GetAttributes and CheckEqualityOnAttributes, which both treat a missing
                    // Identifier as empty.
                    entity.Identifier = string.Empty;
                }
            }

            if (ExecuteAttributeMerge("Description", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Description"))
                {
                    entity.Description = attributes["Description"];
                }
                else
                {
                    // Description has no default in GetAttributes, so a missing key clears it to
                    // null, matching the null expected by CheckEqualityOnAttributes.
                    entity.Description = null;
                }
            }
        }

        /// <summary>
        /// File streams are handled only by the shared element import; this method and
        /// UpdateFileStream add nothing for value streams.
        /// </summary>
        public override void ReadFileStreamReference(ValueStream entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(ValueStream entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Resolves ValueStreamProject from the id used in the import file to the project in the
        /// target. A present, non-null id sets the project or records it as missing; an absent key
        /// clears it only when removeReferences is true; a present key with a null value leaves the
        /// current project untouched.
        /// </summary>
        public override void UpdateReferences(ValueStream entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            if (references.ContainsKey("ValueStreamProject"))
            {
                string valueStreamProjectId = references["ValueStreamProject"];
                if (valueStreamProjectId != null)
                {
                    // QueryNewEntityForOldId maps an id from the source file to the target
                    // project; null means no matching project is known to the project import at
                    // this point.
                    Project valueStreamProject = context.ProjectImportInstance.QueryNewEntityForOldId(valueStreamProjectId, context);
                    if (valueStreamProject != null)
                    {
                        entity.ValueStreamProject = valueStreamProject;
                    }
                    else
                    {
                        // An unresolved project does not fail the import: the id, this entity, its
                        // old id and the property name are recorded on the context, and the
                        // entity's current project is left unchanged.
                        context.AddMissingReferenceAttribute(valueStreamProjectId, entity, oldId, "ValueStreamProject");
                    }
                }
            }
            else if (removeReferences)
            {
                // Without removeReferences a missing key keeps whatever project the entity already
                // had.
                entity.ValueStreamProject = null;
            }
        }

        /// <summary>
        /// Merges one child XML element of a value stream, returning a merge state instead of
        /// throwing for elements it does not recognise.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var ret = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            // The shared element import handles generic children first; any result other than
            // Unhandled is passed on unchanged and the value stream specific children are not
            // considered.
            if (ret != ChildMergeState.Unhandled)
            {
                return ret;
            }

            // Only elements in the configured entities namespace can be value stream children;
            // anything else is reported as not supported rather than raised as an error.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.ChildElementNotSupported;
            }

            // A child in the entities namespace without a type name is treated as malformed input
            // and aborts the import with ImportException.
            var entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // MergeChildCollection is skipped in create mode, so there this identifier stays null
            // when passed to MergeOrCreateEntity; in other modes the call receives it by ref and
            // can set it.
            EntityImportIdentifier newChildEntityIdentifier = null;
            switch (xmlReader.LocalName)
            {
                // Budgets and AssignedResourcePools follow the same two steps: outside create mode
                // look for the child in the named collection using the given ids, then hand the
                // resulting identifier to MergeOrCreateEntity together with the same collection
                // name.
                case "Budgets":
                    if (context.Configuration.ImportMode != ImportMode.Create)
                    {
                        this.MergeChildCollection(xmlReader, entityIdentifier, "Budgets", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref newChildEntityIdentifier);
                    }

                    return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "Budgets", newChildEntityIdentifier, context, parentImportMode);
                    
                case "AssignedResourcePools":
                    if (context.Configuration.ImportMode != ImportMode.Create)
                    {
                        this.MergeChildCollection(xmlReader, entityIdentifier, "AssignedResourcePools", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref newChildEntityIdentifier);
                    }

                    return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "AssignedResourcePools", newChildEntityIdentifier, context, parentImportMode);
                    
            }
            // Any element name other than the two collections falls through to not supported.
            return ChildMergeState.ChildElementNotSupported;
        }

        public override void SetParent(ValueStream entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Unique identifier support and the uuid, ouid and cuid accessors below come entirely from
        /// the shared element import; this class adds nothing to them.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(ValueStream entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(ValueStream entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(ValueStream entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(ValueStream entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(ValueStream entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(ValueStream entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(ValueStream entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Must list the same collection names that MergeChildElement handles; shared element
        /// children are accepted first, so only the two value stream collections are added here.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            var ret = false;
            switch (localName)
            {
                case "Budgets":
                    ret = true;
                    break;
                case "AssignedResourcePools":
                    ret = true;
                    break;
            }
            
            return ret;
        }

        /// <summary>
        /// Detects local changes since a merge point: the revision stored for that replication
        /// point is looked up, and if its EntityVersion is below the current Version, for example 3
        /// against 5, the entity was modified after that point. No revision for the point yields
        /// false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ValueStream entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var vsRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (vsRevision != null && vsRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when applying the attributes would leave the entity unchanged, using
        /// the same rules as UpdateAttributes: attributes on the ignore list are skipped, a missing
        /// Identifier must equal an empty string and a missing Description must be null. Shared
        /// element attributes are compared only after both value stream attributes match.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ValueStream entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Identifier", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Identifier"))
                {
                    // String inequality here is an ordinal comparison, so a change only in letter
                    // case already counts as different.
                    if (entity.Identifier != attributes["Identifier"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Identifier != string.Empty)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("Description", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Description"))
                {
                    if (entity.Description != attributes["Description"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Description != null)
                    {
                        return false;
                    }
                }
            }

            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the ValueStreamProject reference with the entity's project. NotAvailable means
        /// the referenced project cannot be resolved in the target, so equality cannot be decided,
        /// which is distinct from Different.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ValueStream entity, Dictionary<string, string> references, ImportContext context)
        {
            Project valueStreamProject;

            if (references.ContainsKey("ValueStreamProject"))
            {
                // A project key present while the entity has no project is reported as Different
                // before the id is resolved at all.
                if (entity.ValueStreamProject == null)
                {
                    return  ComparisionState.Different;
                }

                string valueStreamProjectId = references["ValueStreamProject"];
                if (valueStreamProjectId != null)
                {
                    valueStreamProject = context.ProjectImportInstance.QueryNewEntityForOldId(valueStreamProjectId, context);
                    if (valueStreamProject == null)
                    {
                        return ComparisionState.NotAvailable;
                    }

                    // Projects are compared by Id, so two loaded instances of the same project
                    // still count as equal.
                    if (entity.ValueStreamProject.Id != valueStreamProject.Id)
                    {
                        return  ComparisionState.Different;
                    }
                }
            }
            else
            {
                if (entity.ValueStreamProject != null)
                {
                    return  ComparisionState.Different;
                }
            }

            // Shared element references are only checked once the project matches; any non-Equal
            // result from them, including NotAvailable, is returned unchanged.
            var ret = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (ret != ComparisionState.Equal)
            {
                return ret;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// The shared element check alone decides the result; value streams contribute no file
        /// stream comparison.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ValueStream entity, XmlReader reader, ImportContext context)
        {
            var ret = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (ret != ComparisionState.Equal)
            {
                return ret;
            }

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(ValueStream entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the attribute dictionary from raw XML attributes: shared element attributes
        /// first, then Identifier, which is always present and empty when missing, and Description
        /// only when the XML has it. Dictionary.Add throws ArgumentException if the shared part
        /// already returned one of these keys.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var attributes = new Dictionary<string, string>();

            var attrs = context.IElementImportInstance.GetAttributes(xmlAttributes, context);
            foreach (var attr in attrs)
            {
                attributes.Add(attr.Key, attr.Value);
            }

            if (xmlAttributes.ContainsKey("Identifier"))
            {
               attributes.Add("Identifier", xmlAttributes["Identifier"]);
            }
            else
            {
               attributes.Add("Identifier", string.Empty);
            }

            if (xmlAttributes.ContainsKey("Description"))
            {
               attributes.Add("Description", xmlAttributes["Description"]);
            }

            return attributes;
        }

        /// <summary>
        /// Same pattern for references: ValueStreamProject is added only when the XML has it, and
        /// its absence is what UpdateReferences and CheckEqualityOnReferences treat as no project.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();

            var refs = context.IElementImportInstance.GetReferences(xmlReferences, context);
            foreach (var it in refs)
            {
                references.Add(it.Key, it.Value);
            }

            if (xmlReferences.ContainsKey("ValueStreamProject"))
            {
                references.Add("ValueStreamProject", xmlReferences["ValueStreamProject"]);
            }
            
            return references;
        }

        /// <summary>
        /// Registers the existing children in ImportInformation under their collection names;
        /// shared element children come first, then budgets, then assigned resource pools.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);

            ReadBudgetsChild(entityIdentifier, context);
            ReadAssignedResourcePoolsChild(entityIdentifier, context);
        }

        /// <summary>
        /// Value stream collections are cleared before the shared element children; each call names
        /// the collection by the same string used when merging.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            RemoveChildrenFromCollection("Budgets", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("AssignedResourcePools", entityIdentifier, context, replicationPoint);
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Identifier and Description are plain strings, so the raw XML value is returned without
        /// conversion; any other name is resolved by the shared element import, whose out value
        /// replaces the null set first.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if (attributeName == "Identifier")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "Description")
            {
                value = attributeValue;
                return true;
            }

            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A value stream's own revision history takes precedence: if a last revision exists its
        /// revision point id is returned, otherwise the base class supplies the id.
        /// </summary>
        public override long GetLastRevisionId(ValueStream entity, ImportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ValueStreamRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Only runs outside create mode and when conflicts resolve locally; each value stream
        /// deleted in the target project is registered as a deleted entity so the import can
        /// account for it.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.Create &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Local)
            {
                // the entity was deleted by our projects, so we dont have to find it anymore
                var deletedValues = ValueStreamRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedValue in deletedValues)
                {
                    // The deleted entity is identified by its id and revision point id only; uuid,
                    // ouid and cuid are passed as empty strings.
                    var importIdentifier = new EntityRevisionImportIdentifier(typeof(ValueStream), deletedValue.ValueStreamId, string.Empty, string.Empty, string.Empty, deletedValue.ValueStreamRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(importIdentifier);
                }
            }
        }

        /// <summary>
        /// Lazy iterator: shared reference names come first and ValueStreamProject last, while
        /// GetAttributeNames yields its own names before the shared ones.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return item;
            }

            yield return "ValueStreamProject";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Identifier";
            yield return "Description";

            foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return item;
            }
        }

        /// <summary>
        /// Only shared single child collections are reported; Budgets and AssignedResourcePools are
        /// not listed here.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return item;
            }
        }

        public override void ResetRequiredReferences(ValueStream entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// No value-stream-specific attribute is ensured; the base implementation runs unchanged.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Reloads the value stream through EntityManager and records every budget, with its uuid,
        /// ouid, cuid and deviance identifier taken from the project budget import instance; the
        /// always-true Where keeps all items.
        /// </summary>
        private void ReadBudgetsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var entity = EntityManager.Load<ValueStream>(entityIdentifier.Id, context);
            foreach (var item in entity.Budgets.Where(childEntityInstance => true))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "Budgets", new EntityImportIdentifier(item.GetType(), EntityManager.GetIdentifier(item, context), context.ProjectBudgetImportInstance.GetUuid(item, context), context.ProjectBudgetImportInstance.GetOuid(item, context), context.ProjectBudgetImportInstance.GetCuid(item, context), context.ProjectBudgetImportInstance.GetDevianceEntityIdentifier(item, context)));
            }
        }

        /// <summary>
        /// Same as ReadBudgetsChild, but for AssignedResourcePools, with identifiers taken from the
        /// assigned resource pool import instance.
        /// </summary>
        private void ReadAssignedResourcePoolsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var entity = EntityManager.Load<ValueStream>(entityIdentifier.Id, context);
            foreach (var item in entity.AssignedResourcePools.Where(childEntityInstance => true))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "AssignedResourcePools", new EntityImportIdentifier(item.GetType(), EntityManager.GetIdentifier(item, context), context.AssignedResourcePoolImportInstance.GetUuid(item, context), context.AssignedResourcePoolImportInstance.GetOuid(item, context), context.AssignedResourcePoolImportInstance.GetCuid(item, context), context.AssignedResourcePoolImportInstance.GetDevianceEntityIdentifier(item, context)));
            }
        }
    }
}
