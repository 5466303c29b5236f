/*
 * Imports CustomizedViewTypeContext entities from XML. The entity's two boolean attributes,
 * Hierarchical and IsSource, are read, written and compared here. All other work goes to the
 * IDependsRelationship importer held on the ImportContext: most methods call that shared instance
 * first and return its result or fall back to a default. A missing Hierarchical or IsSource value
 * is treated as false in GetAttributes, UpdateAttributes and CheckEqualityOnAttributes alike.
 * Revision data is read through the context's NHibernate session to detect target modifications,
 * find the last revision id and, in Initialize, register deleted entities before merging.
 */
#pragma warning disable CS1591
#pragma warning disable RedundantNameQualifier
#pragma warning disable RedundantUsingDirective
#pragma warning disable CS0105 // Performance: The using clause is specified multiple places in the file.
#pragma warning disable SA1210 // Using directives must be ordered alphabetically by namespace
#pragma warning disable SA1649 // File name must match first type name
#pragma warning disable CA1062
#pragma warning disable SA1649

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;

using NHibernate.Criterion;

using log4net;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Export/import class for "CustomizedViewTypeContext" entities.
    /// </summary>
    public class CustomizedViewTypeContextImport : EntityImportBase<CustomizedViewTypeContext, ImportContext>
    {
        /// <inheritdoc/>
        public override RequiredReferencesState UpdateRequiredReferences(
            CustomizedViewTypeContext entity,
            object entityId,
            string oldId,
            EntityIdentifier parentEntity,
            string parentChildPropertyName,
            Dictionary<string, string> references,
            XmlReader xmlReader,
            ElementImportMode elementImportMode,
            ImportContext context)
        {
            // The result mirrors the delegate: None when it reports None, and References for any
            // other state it returns.
            bool updated = false;

            #region IDependsRelationship
            // Required references come only from the IDependsRelationship part, so its answer
            // alone decides whether this entity still waits on references.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) ==
                RequiredReferencesState.None)
            {
                updated = true;
            }
            #endregion

            return updated ? RequiredReferencesState.None : RequiredReferencesState.References;
        }

        /// <inheritdoc/>
        public override void UpdateAttributes(CustomizedViewTypeContext entity, Dictionary<string, string> attributes, ImportContext context)
        {
            #region IDependsRelationship
            // The delegate's attributes are applied before this entity's own two flags.
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
            #endregion

            // The ignore list is computed once per entity and consulted for each attribute, so
            // both flags follow the same exclusions.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            // When the attribute is merged, an absent key resets the flag to false instead of
            // keeping the current value. For example, Hierarchical true on the entity and no
            // "Hierarchical" key in the dictionary ends as false.
            if (ExecuteAttributeMerge("Hierarchical", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Hierarchical"))
                {
                    // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" (surrounding
                    // whitespace allowed) and throws a FormatException for anything else, so a
                    // malformed value stops the update.
                    entity.Hierarchical = XmlConvert.ToBoolean(attributes["Hierarchical"]);
                }
                else
                {
                    entity.Hierarchical = false;
                }
            }


            // Same rule as Hierarchical: merged only if not ignored, and an absent key means
            // false.
            if (ExecuteAttributeMerge("IsSource", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsSource"))
                {
                    entity.IsSource = XmlConvert.ToBoolean(attributes["IsSource"]);
                }
                else
                {
                    entity.IsSource = false;
                }
            }
        }

        /// <inheritdoc/>
        public override void ReadFileStreamReference(CustomizedViewTypeContext entity, XmlReader reader, ImportContext context)
        {
            #region IDependsRelationship
            // File stream references belong only to the IDependsRelationship part.
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
            #endregion
        }

        /// <inheritdoc/>
        public override void UpdateFileStream(CustomizedViewTypeContext entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            #region IDependsRelationship
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
            #endregion
        }

        /// <inheritdoc/>
        public override void UpdateReferences(CustomizedViewTypeContext entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            #region IDependsRelationship
            // Reference updates, including removal when removeReferences is set, are handled
            // wholly by the delegate.
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
            #endregion
        }

        /// <inheritdoc/>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // This initial value is overwritten by the delegate call below.
            var result = ChildMergeState.UnknownChild;

            #region IDependsRelationship
            result = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            // If the delegate claims the child or ends the merge, its answer is final and the
            // namespace check is skipped.
            if (result == ChildMergeState.ProcessesChild || result == ChildMergeState.FinishesMerge)
            {
                return result;
            }
            #endregion

            // Elements outside the configured entities namespace are left to other handlers as
            // unknown.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.UnknownChild;
            }

            // An element in the entities namespace without a type name is invalid input and aborts
            // the import with ImportException.
            if (GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            #pragma warning disable CS0168
            #pragma warning disable CS0168

            // A typed child element in the entities namespace that the delegate did not claim is
            // still reported as unknown, since no child element is recognized here.
            return ChildMergeState.UnknownChild;
        }

        /// <inheritdoc/>
        public override void SetParent(CustomizedViewTypeContext entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            #region IDependsRelationship
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
            #endregion
        }

        /// <inheritdoc/>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            #region IDependsRelationship
            // Unique identifier support is exactly the delegate's answer.
            if (context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context))
            {
                return true;
            }
            #endregion

            return false;
        }

        /// <inheritdoc/>
        public override void SetUuid(CustomizedViewTypeContext entity, string uuid, ImportContext context)
        {
            #region IDependsRelationship
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
            #endregion
        }

        /// <inheritdoc/>
        public override string GetUuid(CustomizedViewTypeContext entity, ImportContext context)
        {
            #region IDependsRelationship
            {
                string uuid;
                // The identifier comes only from the delegate; the null check and the final null
                // both yield the delegate's value unchanged.
                uuid = context.IDependsRelationshipImportInstance.GetUuid(entity, context);
                if (uuid != null)
                {
                    return uuid;
                }
            }
            #endregion

            return null;
        }

        /// <inheritdoc/>
        public override void SetOuid(CustomizedViewTypeContext entity, string ouid, ImportContext context)
        {
            #region IDependsRelationship
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
            #endregion
        }

        /// <inheritdoc/>
        public override string GetOuid(CustomizedViewTypeContext entity, ImportContext context)
        {
            #region IDependsRelationship
            {
                string ouid;
                // As with GetUuid, the result is whatever the delegate returns, null included.
                ouid = context.IDependsRelationshipImportInstance.GetOuid(entity, context);
                if (ouid != null)
                {
                    return ouid;
                }
            }
            #endregion

            return null;
        }

        /// <inheritdoc/>
        public override void SetCuid(CustomizedViewTypeContext entity, string cuid, ImportContext context)
        {
            #region IDependsRelationship
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
            #endregion
        }

        /// <inheritdoc/>
        public override string GetCuid(CustomizedViewTypeContext entity, ImportContext context)
        {
            #region IDependsRelationship
            {
                string cuid;
                // As with GetUuid, the result is whatever the delegate returns, null included.
                cuid = context.IDependsRelationshipImportInstance.GetCuid(entity, context);
                if (cuid != null)
                {
                    return cuid;
                }
            }
            #endregion

            return null;
        }

        /// <inheritdoc/>
        public override void SetIsStub(CustomizedViewTypeContext entity, bool value, ImportContext context)
        {
            #region IDependsRelationship
            // Stub marking is left wholly to the delegate.
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
            #endregion
        }

        /// <inheritdoc/>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            #region IDependsRelationship
            // Only element names the delegate recognizes count as XMI child elements.
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            #endregion
            return false;
        }

        /// <inheritdoc/>
        public override bool CheckForModificationsOnTarget(CustomizedViewTypeContext entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision saved at the merge replication point; a version newer than
            // that revision means the target changed since then. Example: revision.EntityVersion 3
            // and entity.Version 5 returns true.
            CustomizedViewTypeContextRevision revision = CustomizedViewTypeContextRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);

            // With no revision at that point, or an equal version, the target counts as
            // unmodified.
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        [SuppressMessage("GeneratedCode", "SA1202")]
        public override bool CheckEqualityOnAttributes(CustomizedViewTypeContext entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The same ignore list as UpdateAttributes, so ignored attributes never count as
            // differences.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Hierarchical", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Hierarchical"))
                {
                    // Both sides are booleans boxed for Object.Equals, so this compares values; a
                    // malformed string throws rather than counting as unequal.
                    if (Object.Equals(entity.Hierarchical, XmlConvert.ToBoolean(attributes["Hierarchical"])) == false)
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent attribute is compared with false, matching what UpdateAttributes
                    // would write.
                    if (Object.Equals(entity.Hierarchical, false) == false)
                    {
                        return false;
                    }
                }
            }


            if (ExecuteAttributeMerge("IsSource", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsSource"))
                {
                    if (Object.Equals(entity.IsSource, XmlConvert.ToBoolean(attributes["IsSource"])) == false)
                    {
                        return false;
                    }
                }
                else
                {
                    if (Object.Equals(entity.IsSource, false) == false)
                    {
                        return false;
                    }
                }
            }

            #region IDependsRelationship
            // The delegate's attributes are checked only after both own flags match; the first
            // mismatch returns false.
            if (context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
            {
                return false;
            }
            #endregion

            return true;
        }

        /// <inheritdoc/>
        [SuppressMessage("GeneratedCode", "SA1202")]
        public override ComparisionState CheckEqualityOnReferences(CustomizedViewTypeContext entity, Dictionary<string, string> references, ImportContext context)
        {
            // TowardsAttributes means references did not decide the comparison; any other state
            // from the delegate is returned as is.
            ComparisionState result = ComparisionState.TowardsAttributes;

            #region IDependsRelationship
            result = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);

            if (result != ComparisionState.TowardsAttributes)
            {
                return result;
            }
            #endregion

            return ComparisionState.TowardsAttributes;
        }

        /// <inheritdoc/>
        [SuppressMessage("GeneratedCode", "SA1202")]
        public override ComparisionState PerformPreliminaryFileStreamCheck(CustomizedViewTypeContext entity, XmlReader reader, ImportContext context)
        {
            // As with references, a state other than TowardsAttributes from the delegate settles
            // the file stream check.
            ComparisionState result = ComparisionState.TowardsAttributes;

            #region IDependsRelationship
            result = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);

            if (result != ComparisionState.TowardsAttributes)
            {
                return result;
            }
            #endregion

            return ComparisionState.TowardsAttributes;
        }

        /// <inheritdoc/>
        public override bool CheckEqualityOnFileStreams(CustomizedViewTypeContext entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            #region IDependsRelationship
            // File streams are compared only through the delegate; any difference it reports makes
            // the result false.
            if (context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
            {
                return false;
            }
            #endregion

            return true;
        }

        /// <inheritdoc/>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // A new dictionary is built: the delegate's entries first, then both flags.
            // Dictionary.Add throws on a duplicate key, so the delegate's result must not contain
            // Hierarchical or IsSource.
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            #region IDependsRelationship
            {
                Dictionary<string, string> entityAttributes = context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context);

                foreach (var attribute in entityAttributes)
                {
                    attributes.Add(attribute.Key, attribute.Value);
                }
            }
            #endregion

            if (xmlAttributes.ContainsKey("Hierarchical"))
            {
                attributes.Add("Hierarchical", xmlAttributes["Hierarchical"]);
            }
            else
            {
                // XmlConvert.ToString(false) gives "false", so later steps always find an explicit
                // value for a missing attribute.
                attributes.Add("Hierarchical", XmlConvert.ToString(false));
            }


            if (xmlAttributes.ContainsKey("IsSource"))
            {
                attributes.Add("IsSource", xmlAttributes["IsSource"]);
            }
            else
            {
                // Same default as Hierarchical, so both keys are always present in the returned
                // dictionary.
                attributes.Add("IsSource", XmlConvert.ToString(false));
            }

            return attributes;
        }

        /// <inheritdoc/>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // All references come from the delegate; this entity adds none of its own.
            Dictionary<string, string> references = new Dictionary<string, string>();

            #region IDependsRelationship
            {
                Dictionary<string, string> entityReferences = context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context);

                foreach (var reference in entityReferences)
                {
                    references.Add(reference.Key, reference.Value);
                }
            }
            #endregion

            return references;
        }

        /// <inheritdoc/>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            #region IDependsRelationship
            // Child entities are read only through the IDependsRelationship part.
            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
            #endregion
        }

        /// <inheritdoc/>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            #region IDependsRelationship
            // Child removal is left wholly to the delegate, which receives the replication point.
            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
            #endregion
        }

        /// <inheritdoc/>
        [SuppressMessage("GeneratedCode", "SA1202")]
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out parameter must be assigned on every path; own names are matched first, so
            // the delegate is never asked about Hierarchical or IsSource.
            value = null;
            if (attributeName == "Hierarchical")
            {
                // Converts with XmlConvert, so a value such as "1" gives true and an invalid
                // string throws instead of returning false.
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            else if (attributeName == "IsSource")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            #region IDependsRelationship
            // Names not owned here go to the delegate, which sets value itself; false means
            // neither side knows the name.
            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            #endregion

            return false;
        }

        /// <inheritdoc/>
        public override long GetLastRevisionId(CustomizedViewTypeContext entity, ImportContext context)
        {
            // Returns the revision point id of the entity's last recorded revision, or the base
            // result when it has none.
            CustomizedViewTypeContextRevision revision = CustomizedViewTypeContextRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            if (revision != null)
            {
                return revision.CustomizedViewTypeContextRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <inheritdoc/>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are gathered only when the import mode is not Normal and no
            // conflict resolution is configured.
            if (context.Configuration.ImportMode != ImportMode.Normal && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                // Collects revisions of CustomizedViewTypeContext entities deleted in the target
                // project, passing null as the entity argument.
                IEnumerable<CustomizedViewTypeContextRevision> deletedEntities = CustomizedViewTypeContextRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (CustomizedViewTypeContextRevision deletedEntity in deletedEntities)
                {
                    // Each identifier holds the entity id and revision point id, with empty
                    // strings in the other three positions.
                    EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(CustomizedViewTypeContext), deletedEntity.CustomizedViewTypeContextId, string.Empty, string.Empty, string.Empty, deletedEntity.CustomizedViewTypeContextRevisionPointId);

                    // Recording these in ImportInformation before entities are imported makes the
                    // deletions known to the later merge steps.
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            {
                // Iterator method: the delegate is enumerated lazily, only as the caller iterates.
                foreach (var item in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
                {
                    yield return item;
                }
            }
            yield break;
        }

        /// <inheritdoc/>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Own attribute names are yielded before the delegate's, matching the keys
            // GetAttributes adds.
            yield return "Hierarchical";
            yield return "IsSource";
            {
                foreach (var item in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
                {
                    yield return item;
                }
            }
            yield break;
        }

        /// <inheritdoc/>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            {
                // Single-child collection names come only from the delegate.
                foreach (var item in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
                {
                    yield return item;
                }
            }
            yield break;
        }

        /// <inheritdoc/>
        public override void ResetRequiredReferences(CustomizedViewTypeContext entity, ImportContext context)
        {
            #region IDependsRelationship
            // Resetting required references affects only the IDependsRelationship part.
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
            #endregion
        }

        /// <inheritdoc/>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // No attributes are added here; the base implementation alone decides the defaults.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
