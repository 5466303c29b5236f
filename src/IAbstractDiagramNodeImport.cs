/*
 * Imports diagram node entities from XML by handling seven node-specific attributes itself
 * (ZIndex, IsExpanded, RelativeCompartmentHeightsAsString, Width, X, Y, Height) and passing
 * everything else to the shared diagram element importer held in
 * context.IDiagramElementImportInstance. Node attributes share one default rule across
 * GetAttributes, UpdateAttributes and CheckEqualityOnAttributes: a missing value means 0, false or
 * null, so filling, applying and comparing agree. Each of those steps works through the shared
 * importer's attributes and the node's own; applying does the shared ones first, comparing does
 * them last. Revision data read through the NHibernate session drives the modification check, the
 * last revision id and the deleted-entity list built in Initialize.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Import handler for IAbstractDiagramNode; it keeps no fields, so all state comes from the
    /// entity and the ImportContext passed to each call.
    /// </summary>
    public class IAbstractDiagramNodeImport : EntityImportBase<IAbstractDiagramNode, ImportContext>
    {
        /// <summary>
        /// Any state other than FullyResolved from the shared importer is reported as Unresolved,
        /// so intermediate states are not passed on to the caller.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IAbstractDiagramNode entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (context.IDiagramElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.FullyResolved)
            {
                return RequiredReferencesState.FullyResolved;
            }
            return RequiredReferencesState.Unresolved;
        }

        public override void UpdateAttributes(IAbstractDiagramNode entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Shared diagram element attributes are applied before the node's own; the node blocks
            // below then set their properties regardless of what the shared step did.
            context.IDiagramElementImportInstance.UpdateAttributes(entity, attributes, context);
            // Names in this list are skipped in every block below, leaving the entity's current
            // value untouched for those properties.
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
            // Each block resets a merged property to its default when the attribute is absent
            // instead of keeping the old value; for example, an import without ZIndex sets ZIndex
            // to 0 even if it was 5 before.
            if (this.ExecuteAttributeMerge("ZIndex", attributesToIgnore))
            {
                if (attributes.ContainsKey("ZIndex"))
                {
                    // XmlConvert.ToInt64 throws on non-numeric text and on values outside the long
                    // range, which aborts the whole update.
                    entity.ZIndex = XmlConvert.ToInt64(attributes["ZIndex"]);
                }
                else
                {
                    entity.ZIndex = 0L;
                }
            }

            if (this.ExecuteAttributeMerge("IsExpanded", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsExpanded"))
                {
                    // XmlConvert.ToBoolean takes the XML Schema forms "true", "false", "1" and
                    // "0"; any other text throws.
                    entity.IsExpanded = XmlConvert.ToBoolean(attributes["IsExpanded"]);
                }
                else
                {
                    entity.IsExpanded = false;
                }
            }

            if (this.ExecuteAttributeMerge("RelativeCompartmentHeightsAsString", attributesToIgnore))
            {
                if (attributes.ContainsKey("RelativeCompartmentHeightsAsString"))
                {
                    entity.RelativeCompartmentHeightsAsString = attributes["RelativeCompartmentHeightsAsString"];
                }
                else
                {
                    // Null here matches both the equality check and GetAttributes, which supplies
                    // no default for this attribute.
                    entity.RelativeCompartmentHeightsAsString = null;
                }
            }

            if (this.ExecuteAttributeMerge("Width", attributesToIgnore))
            {
                if (attributes.ContainsKey("Width"))
                {
                    entity.Width = XmlConvert.ToDouble(attributes["Width"]);
                }
                else
                {
                    entity.Width = 0d;
                }
            }

            if (this.ExecuteAttributeMerge("X", attributesToIgnore))
            {
                if (attributes.ContainsKey("X"))
                {
                    entity.X = XmlConvert.ToDouble(attributes["X"]);
                }
                else
                {
                    entity.X = 0d;
                }
            }

            if (this.ExecuteAttributeMerge("Y", attributesToIgnore))
            {
                if (attributes.ContainsKey("Y"))
                {
                    entity.Y = XmlConvert.ToDouble(attributes["Y"]);
                }
                else
                {
                    entity.Y = 0d;
                }
            }

            if (this.ExecuteAttributeMerge("Height", attributesToIgnore))
            {
                if (attributes.ContainsKey("Height"))
                {
                    entity.Height = XmlConvert.ToDouble(attributes["Height"]);
                }
                else
                {
                    entity.Height = 0d;
                }
            }
        }

        /// <summary>
        /// File stream handling, reference updates, parenting and identifiers below are passed
        /// through to the shared importer unchanged; the node adds nothing to them.
        /// </summary>
        public override void ReadFileStreamReference(IAbstractDiagramNode entity, XmlReader reader, ImportContext context)
        {
            context.IDiagramElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IAbstractDiagramNode entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDiagramElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(IAbstractDiagramNode entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IDiagramElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Children that the shared importer ignores or merges, including against an outdated
        /// master, stop here; anything else is only type-checked and reported as NotMerged.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var merged = context.IDiagramElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (merged == ChildMergeState.Ignored || merged == ChildMergeState.Merged || merged == ChildMergeState.MergedMasterOutdated)
            {
                return merged;
            }

            // A child from a namespace other than the configured entities namespace is left to the
            // caller as NotMerged without further checks.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotMerged;
            }

            // A child in the entities namespace that has no type name is treated as malformed
            // input and aborts the import with an exception instead of a state.
            if (base.GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.NotMerged;
        }

        public override void SetParent(IAbstractDiagramNode entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Uuid, ouid and cuid support and storage are decided by the shared importer, so a node
        /// has the same identifier handling as any other diagram element.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IDiagramElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IAbstractDiagramNode entity, string uuid, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IAbstractDiagramNode entity, ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IAbstractDiagramNode entity, string ouid, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IAbstractDiagramNode entity, ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IAbstractDiagramNode entity, string cuid, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IAbstractDiagramNode entity, ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IAbstractDiagramNode entity, bool value, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// The node recognises no XMI child element names of its own; the answer is exactly the
        /// shared importer's.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IDiagramElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up the revision recorded at the merge replication point; a lower EntityVersion
        /// than the entity's current Version means the target changed since then. For example,
        /// revision version 3 and entity version 5 gives true, while 5 and 5 gives false. With no
        /// revision at that point the result is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IAbstractDiagramNode entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            IAbstractDiagramNodeRevision latestRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (latestRevision != null && latestRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(IAbstractDiagramNode entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Mirrors UpdateAttributes: an absent attribute is compared against the same default
            // the update would set, so equal here means an update would change none of these
            // properties. The first mismatch returns false at once.
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("ZIndex", attributesToIgnore))
            {
                if (attributes.ContainsKey("ZIndex"))
                {
                    // Example: entity ZIndex 4 with no ZIndex attribute fails at the else branch
                    // because the default 0 differs from 4.
                    if (entity.ZIndex != XmlConvert.ToInt64(attributes["ZIndex"]))
                    {
                        return false;
                    }
                }
                else if (entity.ZIndex != 0L)
                {
                    return false;
                }
            }

            if (this.ExecuteAttributeMerge("IsExpanded", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsExpanded"))
                {
                    if (entity.IsExpanded != XmlConvert.ToBoolean(attributes["IsExpanded"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsExpanded != false)
                {
                    return false;
                }
            }

            if (this.ExecuteAttributeMerge("RelativeCompartmentHeightsAsString", attributesToIgnore))
            {
                if (attributes.ContainsKey("RelativeCompartmentHeightsAsString"))
                {
                    // String comparison is ordinal and case-sensitive, so text differing only in
                    // letter case counts as a change.
                    if (entity.RelativeCompartmentHeightsAsString != attributes["RelativeCompartmentHeightsAsString"])
                    {
                        return false;
                    }
                }
                else if (entity.RelativeCompartmentHeightsAsString != null)
                {
                    return false;
                }
            }

            if (this.ExecuteAttributeMerge("Width", attributesToIgnore))
            {
                if (attributes.ContainsKey("Width"))
                {
                    // Doubles are compared exactly after parsing, so "10" and "10.0" are equal but
                    // any rounding difference is not; NaN on both sides also counts as different
                    // because NaN never equals itself.
                    if (entity.Width != XmlConvert.ToDouble(attributes["Width"]))
                    {
                        return false;
                    }
                }
                else if (entity.Width != 0d)
                {
                    return false;
                }
            }

            if (this.ExecuteAttributeMerge("X", attributesToIgnore))
            {
                if (attributes.ContainsKey("X"))
                {
                    if (entity.X != XmlConvert.ToDouble(attributes["X"]))
                    {
                        return false;
                    }
                }
                else if (entity.X != 0d)
                {
                    return false;
                }
            }

            if (this.ExecuteAttributeMerge("Y", attributesToIgnore))
            {
                if (attributes.ContainsKey("Y"))
                {
                    if (entity.Y != XmlConvert.ToDouble(attributes["Y"]))
                    {
                        return false;
                    }
                }
                else if (entity.Y != 0d)
                {
                    return false;
                }
            }

            if (this.ExecuteAttributeMerge("Height", attributesToIgnore))
            {
                if (attributes.ContainsKey("Height"))
                {
                    if (entity.Height != XmlConvert.ToDouble(attributes["Height"]))
                    {
                        return false;
                    }
                }
                else if (entity.Height != 0d)
                {
                    return false;
                }
            }

            // Shared diagram element attributes are compared last, only after every node attribute
            // has matched.
            if (!context.IDiagramElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(IAbstractDiagramNode entity, Dictionary<string, string> references, ImportContext context)
        {
            // Node references are compared only by the shared importer; whatever non-Equal state
            // it reports is passed through unchanged.
            var requiredReferencesResult = context.IDiagramElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (requiredReferencesResult != ComparisionState.Equal)
            {
                return requiredReferencesResult;
            }

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(IAbstractDiagramNode entity, XmlReader reader, ImportContext context)
        {
            // File stream pre-checks belong entirely to the shared importer; the node has no file
            // stream columns of its own.
            var preliminaryFileStreamCheckResult = context.IDiagramElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (preliminaryFileStreamCheckResult != ComparisionState.Equal)
            {
                return preliminaryFileStreamCheckResult;
            }

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(IAbstractDiagramNode entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // Same pass-through as the pre-check: the node's file stream equality is the shared
            // importer's answer.
            if (!context.IDiagramElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Starts from the shared importer's attributes; Dictionary.Add throws if that set
            // already contains one of the node keys added below.
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (var attribute in context.IDiagramElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(attribute.Key, attribute.Value);
            }

            if (xmlAttributes.ContainsKey("ZIndex"))
            {
                result.Add("ZIndex", xmlAttributes["ZIndex"]);
            }
            else
            {
                // XmlConvert.ToString(0) yields "0", so a missing numeric attribute arrives in
                // UpdateAttributes as "0" and parses back to 0L or 0d.
                result.Add("ZIndex", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("IsExpanded"))
            {
                result.Add("IsExpanded", xmlAttributes["IsExpanded"]);
            }
            else
            {
                // XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean later
                // reads back as false.
                result.Add("IsExpanded", XmlConvert.ToString(false));
            }

            // No default is filled in for this attribute; its key stays absent, so
            // UpdateAttributes sets null and the equality check expects null.
            if (xmlAttributes.ContainsKey("RelativeCompartmentHeightsAsString"))
            {
                result.Add("RelativeCompartmentHeightsAsString", xmlAttributes["RelativeCompartmentHeightsAsString"]);
            }

            if (xmlAttributes.ContainsKey("Width"))
            {
                result.Add("Width", xmlAttributes["Width"]);
            }
            else
            {
                result.Add("Width", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("X"))
            {
                result.Add("X", xmlAttributes["X"]);
            }
            else
            {
                result.Add("X", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("Y"))
            {
                result.Add("Y", xmlAttributes["Y"]);
            }
            else
            {
                result.Add("Y", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("Height"))
            {
                result.Add("Height", xmlAttributes["Height"]);
            }
            else
            {
                result.Add("Height", XmlConvert.ToString(0));
            }

            return result;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // The node defines no references of its own, so the result is a copy of the shared
            // importer's set.
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (var reference in context.IDiagramElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(reference.Key, reference.Value);
            }

            return result;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IDiagramElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IDiagramElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Turns raw attribute text into a typed value: for example, "ZIndex" with "7" gives a
        /// boxed long 7 and "Width" with "3.5" gives a boxed double 3.5. Conversion errors throw
        /// rather than return false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Assigns the out value first so it is set on every path, including the final false
            // return.
            value = null;

            if (attributeName == "ZIndex")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if (attributeName == "IsExpanded")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if (attributeName == "RelativeCompartmentHeightsAsString")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "Width")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if (attributeName == "X")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if (attributeName == "Y")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if (attributeName == "Height")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            // Names not owned by the node go to the shared importer, which overwrites value; false
            // is returned only when neither side knows the name.
            if (context.IDiagramElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the revision point id of the latest stored revision; when the node has no revision
        /// yet the base implementation supplies the id.
        /// </summary>
        public override long GetLastRevisionId(IAbstractDiagramNode entity, ImportContext context)
        {
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.IAbstractDiagramNodeRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only when the import is not skipped and no conflict
            // resolution mode is configured.
            if (context.Configuration.ImportMode != ImportMode.Skip && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                // The extension method is called in static form with a typed null for the entity
                // argument, so the shown call supplies only the session and the target project
                // uuid.
                var deletedEntities = IAbstractDiagramNodeRevisionExtension.GetDeletedEntities((IAbstractDiagramNode)null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (IAbstractDiagramNodeRevision deletedEntity in deletedEntities)
                {
                    // Each deleted node is registered by its entity id and its revision point id;
                    // the three string slots are passed as empty strings.
                    var entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(IAbstractDiagramNode), deletedEntity.IAbstractDiagramNodeId, string.Empty, string.Empty, string.Empty, deletedEntity.IAbstractDiagramNodeRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Iterator methods run lazily, so the shared importer is queried each time the result
            // is enumerated, not when the method is called.
            foreach (var referenceName in context.IDiagramElementImportInstance.GetReferenceNames(context))
            {
                yield return referenceName;
            }
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Node attribute names come before the shared importer's names, in the same order used
            // by the other attribute methods.
            yield return "ZIndex";
            yield return "IsExpanded";
            yield return "RelativeCompartmentHeightsAsString";
            yield return "Width";
            yield return "X";
            yield return "Y";
            yield return "Height";
            foreach (var attributeName in context.IDiagramElementImportInstance.GetAttributeNames(context))
            {
                yield return attributeName;
            }
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var singleChildCollectionName in context.IDiagramElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return singleChildCollectionName;
            }
        }

        public override void ResetRequiredReferences(IAbstractDiagramNode entity, ImportContext context)
        {
            context.IDiagramElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// The node adds no required attributes; the check is entirely the base implementation's.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
