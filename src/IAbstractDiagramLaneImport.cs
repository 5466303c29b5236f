/*
 * Imports swim-lane diagram elements from XMI data into `IAbstractDiagramLane` entities. It layers
 * three lane attributes (Orientation, Start, Width) on top of the shared diagram-element importer
 * reached through `context.IDiagramElementImportInstance`. Most operations forward straight to
 * that instance. The attribute operations handle the three lane values here and combine them with
 * the forwarded result. `UpdateAttributes`, `CheckEqualityOnAttributes` and `GetAttributes` all
 * use the same defaults for a missing attribute (Horizontal, 0, 0), so an absent value and a
 * stored default are treated alike. Revision checks and deleted-entity collection query
 * `IAbstractDiagramLaneRevisionExtension` through the context's NHibernate session.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using EntityComponent.Entities;
    using EntityComponent.EntityRevisions;
    using ExportImportBaseComponent.XmiExportImport;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;
    using RiaDiagramEnums = RiaFramework.RiaDiagramEnums;

    /// <summary>
    /// The export import class 'IAbstractDiagramLane'.
    /// </summary>
    public class IAbstractDiagramLaneImport : EntityImportBase<IAbstractDiagramLane, ImportContext>
    {
        /// <inheritdoc/>
        public override RequiredReferencesState UpdateRequiredReferences(IAbstractDiagramLane entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The lane has no required references of its own, so only an Available answer from the
            // diagram-element importer is passed on; every other state it returns is reported as
            // Undefined.
            if (context.IDiagramElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Available)
            {
                return RequiredReferencesState.Available;
            }

            return RequiredReferencesState.Undefined;
        }

        /// <inheritdoc/>
        public override void UpdateAttributes(IAbstractDiagramLane entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The shared diagram-element attributes are applied first, then the three lane
            // attributes below, each one only when `ExecuteAttributeMerge` allows it against the
            // list from `GetAttributesToIgnoreByUpdate`.
            context.IDiagramElementImportInstance.UpdateAttributes(entity, attributes, context);
            var attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge(nameof(IAbstractDiagramLane.Orientation), attributesToIgnore))
            {
                // When Orientation is absent, the entity is reset to Horizontal rather than
                // keeping its old value, matching the default that `GetAttributes` fills in and
                // `CheckEqualityOnAttributes` expects.
                if (attributes.ContainsKey("Orientation"))
                {
                    entity.Orientation = context.XmlEnumConvert.ToEnum<RiaDiagramEnums.OrientationKind>(attributes["Orientation"]);
                }
                else
                {
                    entity.Orientation = RiaDiagramEnums.OrientationKind.Horizontal;
                }
            }

            if (this.ExecuteAttributeMerge(nameof(IAbstractDiagramLane.Start), attributesToIgnore))
            {
                if (attributes.ContainsKey("Start"))
                {
                    // XmlConvert parses the invariant XML number format (for example "12.5" or
                    // "-INF"), independent of the current culture; malformed text throws a
                    // FormatException that is not caught here.
                    entity.Start = (double)XmlConvert.ToDouble(attributes["Start"]);
                }
                else
                {
                    // A missing Start resets the entity to 0.0, the same default written by
                    // `GetAttributes`.
                    entity.Start = default(double);
                }
            }

            if (this.ExecuteAttributeMerge(nameof(IAbstractDiagramLane.Width), attributesToIgnore))
            {
                if (attributes.ContainsKey("Width"))
                {
                    entity.Width = (double)XmlConvert.ToDouble(attributes["Width"]);
                    // Width is the last attribute, so this return only skips the next line, which
                    // would otherwise overwrite the parsed width with 0.0.
                    return;
                }
                entity.Width = default(double);
            }
        }

        /// <inheritdoc/>
        public override void ReadFileStreamReference(IAbstractDiagramLane entity, XmlReader reader, ImportContext context)
        {
            context.IDiagramElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <inheritdoc/>
        public override void UpdateFileStream(IAbstractDiagramLane entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDiagramElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <inheritdoc/>
        public override void UpdateReferences(IAbstractDiagramLane entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IDiagramElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <inheritdoc/>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Merged or Skipped from the diagram-element importer is final; any other result falls
            // through to the lane's own child handling.
            var result = context.IDiagramElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            switch(result)
            {
                case ChildMergeState.Merged:
                case ChildMergeState.Skipped:
                    return result;
                default:
                    break;
            }
            
            // Only child elements in the configured entities namespace are inspected here;
            // children in other namespaces go straight to Undefined.
            if (xmlReader.NamespaceURI == context.Configuration.EntitiesNamespace)
            {
                var entityTypeName = this.GetEntityTypeName(xmlReader);
                // A child entity element without a type name cannot be resolved, so the import is
                // aborted with an ImportException.
                if (entityTypeName == null)
                {
                    throw new ImportException(String.Format("Child entity must provide a type name."));
                }

                switch (xmlReader.LocalName)
                {
                }
            }

            // Reached when the diagram-element importer neither merged nor skipped the child and
            // the lane matched no local name for it.
            return ChildMergeState.Undefined;
        }

        /// <inheritdoc/>
        public override void SetParent(IAbstractDiagramLane entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <inheritdoc/>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IDiagramElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <inheritdoc/>
        public override void SetUuid(IAbstractDiagramLane entity, string uuid, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <inheritdoc/>
        public override string GetUuid(IAbstractDiagramLane entity, ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetUuid(entity, context);
        }

        /// <inheritdoc/>
        public override void SetOuid(IAbstractDiagramLane entity, string ouid, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <inheritdoc/>
        public override string GetOuid(IAbstractDiagramLane entity, ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetOuid(entity, context);
        }

        /// <inheritdoc/>
        public override void SetCuid(IAbstractDiagramLane entity, string cuid, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <inheritdoc/>
        public override string GetCuid(IAbstractDiagramLane entity, ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetCuid(entity, context);
        }

        /// <inheritdoc/>
        public override void SetIsStub(IAbstractDiagramLane entity, bool value, ImportContext context)
        {
            context.IDiagramElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <inheritdoc/>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // The lane declares no XMI child elements of its own, so the answer is exactly the
            // diagram-element importer's answer.
            if (context.IDiagramElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        public override bool CheckForModificationsOnTarget(IAbstractDiagramLane entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the lane revision recorded at the merge replication point; with no such
            // revision the entity is treated as unmodified.
            var revision = IAbstractDiagramLaneRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null)
            {
                // A recorded EntityVersion older than the current Version means the entity changed
                // on the target after that point. For example, recorded 3 and current 5 returns
                // true, while 5 and 5 returns false.
                if (revision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc/>
        public override bool CheckEqualityOnAttributes(IAbstractDiagramLane entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same defaults as `UpdateAttributes`, so an attribute missing from the input
            // counts as equal when the entity holds Horizontal or 0.0. The lane attributes are
            // checked first, and the first mismatch returns false before the diagram-element
            // importer is asked.
            var attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge(nameof(IAbstractDiagramLane.Orientation), attributesToIgnore))
            {
                if (attributes.ContainsKey("Orientation"))
                {
                    // The incoming text is converted to the enum before comparing, so only the
                    // parsed value matters.
                    if (entity.Orientation != context.XmlEnumConvert.ToEnum<RiaDiagramEnums.OrientationKind>(attributes["Orientation"]))
                    {
                        return false;
                    }
                }
                else if (entity.Orientation != RiaDiagramEnums.OrientationKind.Horizontal)
                {
                    return false;
                }
            }

            if (this.ExecuteAttributeMerge(nameof(IAbstractDiagramLane.Start), attributesToIgnore))
            {
                if (attributes.ContainsKey("Start"))
                {
                    // Both sides are compared as doubles, so "1" and "1.0" count as equal. The
                    // comparison is exact, with no tolerance.
                    if (entity.Start != (double)XmlConvert.ToDouble(attributes["Start"]))
                    {
                        return false;
                    }
                }
                else if (entity.Start != default(double))
                {
                    return false;
                }
            }

            if (this.ExecuteAttributeMerge(nameof(IAbstractDiagramLane.Width), attributesToIgnore))
            {
                if (attributes.ContainsKey("Width"))
                {
                    if (entity.Width != (double)XmlConvert.ToDouble(attributes["Width"]))
                    {
                        return false;
                    }
                }
                else if (entity.Width != default(double))
                {
                    return false;
                }
            }

            // The shared diagram-element attributes are compared last and must also match for the
            // whole check to succeed.
            if (!context.IDiagramElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        public override ComparisionState CheckEqualityOnReferences(IAbstractDiagramLane entity, Dictionary<string, string> references, ImportContext context)
        {
            // Whatever the diagram-element importer decides is returned unchanged; the lane adds
            // no reference comparison of its own.
            var result = context.IDiagramElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.Undefined)
            {
                return result;
            }

            return ComparisionState.Undefined;
        }

        /// <inheritdoc/>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IAbstractDiagramLane entity, XmlReader reader, ImportContext context)
        {
            // The file-stream pre-check is left entirely to the diagram-element importer, whose
            // result is returned as it is.
            var result = context.IDiagramElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (result != ComparisionState.Undefined)
            {
                return result;
            }

            return ComparisionState.Undefined;
        }

        /// <inheritdoc/>
        public override bool CheckEqualityOnFileStreams(IAbstractDiagramLane entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IDiagramElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Builds a new dictionary with the diagram-element attributes first, then the three
            // lane attributes. Each lane attribute is filled with its default text when absent.
            // `Dictionary.Add` throws ArgumentException if the diagram-element importer already
            // returned one of these keys.
            var attributes = new Dictionary<string, string>();
            foreach (var item in context.IDiagramElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(item.Key, item.Value);
            }

            if (xmlAttributes.ContainsKey("Orientation"))
            {
                attributes.Add("Orientation", xmlAttributes["Orientation"]);
            }
            else
            {
                // The default is written through the same enum converter that `UpdateAttributes`
                // later reads with, so it round-trips to Horizontal.
                attributes.Add("Orientation", context.XmlEnumConvert.ToString(RiaDiagramEnums.OrientationKind.Horizontal));
            }

            if (xmlAttributes.ContainsKey("Start"))
            {
                attributes.Add("Start", xmlAttributes["Start"]);
            }
            else
            {
                attributes.Add("Start", XmlConvert.ToString(default(double)));
            }

            if (xmlAttributes.ContainsKey("Width"))
            {
                attributes.Add("Width", xmlAttributes["Width"]);
            }
            else
            {
                attributes.Add("Width", XmlConvert.ToString(default(double)));
            }

            return attributes;
        }

        /// <inheritdoc/>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // The references are copied into a new dictionary, so callers can change the result
            // without touching what the diagram-element importer returned.
            var references = new Dictionary<string, string>();
            foreach (var item in context.IDiagramElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(item.Key, item.Value);
            }

            return references;
        }

        /// <inheritdoc/>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IDiagramElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <inheritdoc/>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IDiagramElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <inheritdoc/>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out value starts as null. The lane attribute names are matched first and the
            // diagram-element importer is consulted only for other names. Unparseable text for a
            // lane attribute throws instead of returning false.
            value = null;
            if (attributeName == nameof(IAbstractDiagramLane.Orientation))
            {
                value = context.XmlEnumConvert.ToEnum<RiaDiagramEnums.OrientationKind>(attributeValue);
                return true;
            }

            if (attributeName == nameof(IAbstractDiagramLane.Start))
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if (attributeName == nameof(IAbstractDiagramLane.Width))
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            // The diagram-element importer assigns the out value itself, so whatever it set is
            // passed through on both true and false.
            if (context.IDiagramElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        public override long GetLastRevisionId(IAbstractDiagramLane entity, ImportContext context)
        {
            // Prefers the revision point id of the entity's most recent lane revision; without any
            // revision the base class decides the id.
            var revision = IAbstractDiagramLaneRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (revision != null)
            {
                return revision.IAbstractDiagramLaneRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <inheritdoc/>
        public override void Initialize(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportContextBase context)
        {
            // Deleted lanes are registered only outside Base import mode and only when the target
            // wins conflicts. Each deleted revision in the target project is recorded in
            // ImportInformation, presumably so that the deletion is kept rather than the lane
            // being re-imported.
            if (context.Configuration.ImportMode != ImportMode.Base)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.TargetWins)
                {
                    foreach (var revision in IAbstractDiagramLaneRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                    {
                        // The identifier carries the lane type, its id and the revision point id;
                        // its three string fields are left empty.
                        var identifier = new EntityRevisionImportIdentifier(typeof(IAbstractDiagramLane), revision.IAbstractDiagramLaneId, String.Empty, String.Empty, String.Empty, revision.IAbstractDiagramLaneRevisionPointId);
                        context.ImportInformation.AddDeletedEntity(identifier);
                    }
                }
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The lane adds no reference names, so the sequence is exactly the diagram-element
            // importer's, yielded lazily as the caller enumerates.
            foreach (var propertyName in context.IDiagramElementImportInstance.GetReferenceNames(context))
            {
                yield return propertyName;
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The lane attribute names come first, in this fixed order. The diagram-element
            // importer is queried only once enumeration passes them.
            yield return nameof(IAbstractDiagramLane.Orientation);
            yield return nameof(IAbstractDiagramLane.Start);
            yield return nameof(IAbstractDiagramLane.Width);
            foreach (var attributeName in context.IDiagramElementImportInstance.GetAttributeNames(context))
            {
                yield return attributeName;
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // The single child collection names come entirely from the diagram-element importer,
            // yielded lazily.
            foreach (var singleProperty in context.IDiagramElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return singleProperty;
            }
        }

        /// <inheritdoc/>
        public override void ResetRequiredReferences(IAbstractDiagramLane entity, ImportContext context)
        {
            // Only the diagram-element importer's required references are reset, since the lane
            // keeps none of its own.
            context.IDiagramElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <inheritdoc/>
        public override void EnsureAttributeExists(Dictionary<String, String> attributes, ImportContext context)
        {
            // Only the base class behaviour applies; the lane defaults for missing attributes are
            // supplied in `GetAttributes` instead.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
