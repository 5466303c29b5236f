/*
 * Imports use-case entities from an XML/XMI stream by adding use-case attributes and one package
 * reference on top of a generic element importer reached through context.IElementImportInstance.
 * Most members call that element importer first and then handle Abstract, ShortDescription,
 * PreCondition, SuccessGuarantee, MinimalGuarantee, Identifier, PlannedWorkload, IsFixed and the
 * ArchitectureComponent reference. GetAttributes fills defaults into the raw XML attributes, and
 * UpdateAttributes and CheckEqualityOnAttributes fall back to the same defaults when a key is
 * absent, so these three must be changed together. Every attribute write and comparison is gated
 * by base.ExecuteAttributeMerge, using the list from GetAttributesToIgnoreByUpdate. Revision data
 * is read through the context's NHibernate session, both to detect target-side changes and to
 * register deleted use cases in Initialize.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for IUseCase entities driven by an ImportContext, which supplies the element
    /// importer, the package importer, configuration, session and import bookkeeping that every
    /// member relies on.
    /// </summary>
    public class IUseCaseImport : EntityImportBase<IUseCase, ImportContext>
    {
        /// <summary>
        /// Use cases add no required references of their own, so only the element importer's answer
        /// matters. Missing is passed through, and any other state it returns is reported as Ok.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IUseCase entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Missing)
            {
                return RequiredReferencesState.Missing;
            }

            return RequiredReferencesState.Ok;
        }

        public override void UpdateAttributes(IUseCase entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Element-level attributes are applied before the use-case attributes below, so the
            // element importer has already updated the entity when these run.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // The list may be null; it is passed unchanged to every ExecuteAttributeMerge call
            // below.
            IList<string> attrnames = this.GetAttributesToIgnoreByUpdate(entity, context);

            // Each block follows one pattern: when merging is allowed, a present key is parsed
            // into the property and an absent key resets it to a default. XmlConvert.ToBoolean
            // accepts "true", "false", "1" and "0" (surrounding whitespace allowed) and throws
            // FormatException for anything else, such as "True".
            if (base.ExecuteAttributeMerge("Abstract", attrnames))
            {
                if (attributes.ContainsKey("Abstract"))
                {
                    entity.Abstract = XmlConvert.ToBoolean(attributes["Abstract"]);
                }
                else
                {
                    entity.Abstract = false;
                }
            }
            if (base.ExecuteAttributeMerge("ShortDescription", attrnames))
            {
                if (attributes.ContainsKey("ShortDescription"))
                {
                    entity.ShortDescription = attributes["ShortDescription"];
                }
                else
                {
                    // A missing text attribute clears the property to null rather than leaving the
                    // old value, matching GetAttributes, which leaves absent text attributes out
                    // of the dictionary.
                    entity.ShortDescription = null;
                }
            }
            if (base.ExecuteAttributeMerge("PreCondition", attrnames))
            {
                if (attributes.ContainsKey("PreCondition"))
                {
                    entity.PreCondition = attributes["PreCondition"];
                }
                else
                {
                    entity.PreCondition = null;
                }
            }
            if (base.ExecuteAttributeMerge("SuccessGuarantee", attrnames))
            {
                if (attributes.ContainsKey("SuccessGuarantee"))
                {
                    entity.SuccessGuarantee = attributes["SuccessGuarantee"];
                }
                else
                {
                    entity.SuccessGuarantee = null;
                }
            }
            if (base.ExecuteAttributeMerge("MinimalGuarantee", attrnames))
            {
                if (attributes.ContainsKey("MinimalGuarantee"))
                {
                    entity.MinimalGuarantee = attributes["MinimalGuarantee"];
                }
                else
                {
                    entity.MinimalGuarantee = null;
                }
            }
            if (base.ExecuteAttributeMerge("Identifier", attrnames))
            {
                if (attributes.ContainsKey("Identifier"))
                {
                    entity.Identifier = attributes["Identifier"];
                }
                else
                {
                    // Identifier falls back to String.Empty, not null. CheckEqualityOnAttributes
                    // uses the same default, and a non-null Identifier is what lets
                    // GetAttributesToIgnoreByUpdate return its ignore list.
                    entity.Identifier = String.Empty;
                }
            }
            if (base.ExecuteAttributeMerge("PlannedWorkload", attrnames))
            {
                if (attributes.ContainsKey("PlannedWorkload"))
                {
                    // XmlConvert.ToInt64 throws FormatException on non-numeric text and
                    // OverflowException for values outside the long range; for example, "40" gives
                    // 40.
                    entity.PlannedWorkload = XmlConvert.ToInt64(attributes["PlannedWorkload"]);
                }
                else
                {
                    entity.PlannedWorkload = 0;
                }
            }
            if (base.ExecuteAttributeMerge("IsFixed", attrnames))
            {
                if (attributes.ContainsKey("IsFixed"))
                {
                    entity.IsFixed = XmlConvert.ToBoolean(attributes["IsFixed"]);
                }
                else
                {
                    entity.IsFixed = false;
                }
            }
        }

        /// <summary>
        /// Single shared list returned by GetAttributesToIgnoreByUpdate, so each caller receives
        /// the same instance. Identifier is its only entry.
        /// </summary>
        private static readonly IList<string> AttributesToIgnore = new List<string>
        {
            "Identifier"
        };

        /// <summary>
        /// File-stream handling belongs entirely to the element importer; use cases add no
        /// file-stream columns.
        /// </summary>
        public override void ReadFileStreamReference(IUseCase entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IUseCase entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Element references are resolved first. The ArchitectureComponent value is an id from the
        /// source document and is mapped to an already imported package through the package
        /// importer.
        /// </summary>
        public override void UpdateReferences(IUseCase entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
            if (references.ContainsKey("ArchitectureComponent"))
            {
                string referenceToElementId = references["ArchitectureComponent"];
                // A key that is present with a null value leaves ArchitectureComponent unchanged,
                // unlike an absent key.
                if (referenceToElementId != null)
                {
                    IPackage newReferencedEntity = context.IPackageImportInstance.QueryNewEntityForOldId(referenceToElementId, context);
                    if (newReferencedEntity != null)
                    {
                        entity.ArchitectureComponent = newReferencedEntity;
                    }
                    else
                    {
                        // When the package has not been imported yet, the reference is recorded on
                        // the context with the entity, its old id and the property name, and the
                        // property keeps its current value.
                        context.AddMissingReferenceAttribute(referenceToElementId, entity, oldId, "ArchitectureComponent");
                    }
                }
            }
            else if (removeReferences)
            {
                // The key is absent, so the reference is cleared only when the caller asked for
                // removal; otherwise the existing package stays.
                entity.ArchitectureComponent = null;
            }
        }

        /// <summary>
        /// The element importer decides first, and InvalidChild or ChildMerged is returned as it
        /// stands. Anything outside the configured entities namespace is reported as
        /// OtherNamespace.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState childMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (childMergeState == ChildMergeState.InvalidChild || childMergeState == ChildMergeState.ChildMerged)
            {
                return childMergeState;
            }
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.OtherNamespace;
            }
            // A child in the entities namespace must carry a type name, or the import stops with
            // ImportException.
            if (GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // Use cases merge no typed children of their own, so a valid child in the entities
            // namespace is still reported as OtherNamespace.
            return ChildMergeState.OtherNamespace;
        }

        public override void SetParent(IUseCase entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// This member and the uuid, ouid, cuid and stub accessors below forward directly to the
        /// element importer, which owns these identifiers for use cases.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IUseCase entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IUseCase entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IUseCase entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IUseCase entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IUseCase entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IUseCase entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IUseCase entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Use cases define no XMI child elements beyond those the element importer recognises.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Looks up the entity's revision recorded at the merge replication point. The target
        /// counts as modified when the entity's current Version is newer, for example a revision at
        /// version 3 and an entity at version 5. No revision means not modified.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IUseCase entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors UpdateAttributes field by field and returns false at the first difference.
        /// Use-case attributes are compared before element attributes, the reverse of the update
        /// order, so a mismatch here skips the element comparison.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IUseCase entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attrnames = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (base.ExecuteAttributeMerge("Abstract", attrnames))
            {
                if (attributes.ContainsKey("Abstract"))
                {
                    if (entity.Abstract != XmlConvert.ToBoolean(attributes["Abstract"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Abstract != false)
                    {
                        return false;
                    }
                }
            }
            if (base.ExecuteAttributeMerge("ShortDescription", attrnames))
            {
                if (attributes.ContainsKey("ShortDescription"))
                {
                    // C# string != compares values ordinally. An empty attribute value and a null
                    // property therefore differ, as do values that differ only in case.
                    if (entity.ShortDescription != attributes["ShortDescription"])
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent key matches only a null property, the value UpdateAttributes would
                    // write; an empty string counts as a difference.
                    if (entity.ShortDescription != null)
                    {
                        return false;
                    }
                }
            }
            if (base.ExecuteAttributeMerge("PreCondition", attrnames))
            {
                if (attributes.ContainsKey("PreCondition"))
                {
                    if (entity.PreCondition != attributes["PreCondition"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.PreCondition != null)
                    {
                        return false;
                    }
                }
            }
            if (base.ExecuteAttributeMerge("SuccessGuarantee", attrnames))
            {
                if (attributes.ContainsKey("SuccessGuarantee"))
                {
                    if (entity.SuccessGuarantee != attributes["SuccessGuarantee"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.SuccessGuarantee != null)
                    {
                        return false;
                    }
                }
            }
            if (base.ExecuteAttributeMerge("MinimalGuarantee", attrnames))
            {
                if (attributes.ContainsKey("MinimalGuarantee"))
                {
                    if (entity.MinimalGuarantee != attributes["MinimalGuarantee"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.MinimalGuarantee != null)
                    {
                        return false;
                    }
                }
            }
            if (base.ExecuteAttributeMerge("Identifier", attrnames))
            {
                if (attributes.ContainsKey("Identifier"))
                {
                    if (entity.Identifier != attributes["Identifier"])
                    {
                        return false;
                    }
                }
                else
                {
                    // Absent Identifier matches only String.Empty, so an entity whose Identifier
                    // is null is reported as different.
                    if (entity.Identifier != String.Empty)
                    {
                        return false;
                    }
                }
            }
            if (base.ExecuteAttributeMerge("PlannedWorkload", attrnames))
            {
                if (attributes.ContainsKey("PlannedWorkload"))
                {
                    // The text is parsed before comparing, so "007" and 7 compare equal. Malformed
                    // text throws here instead of returning false.
                    if (entity.PlannedWorkload != XmlConvert.ToInt64(attributes["PlannedWorkload"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.PlannedWorkload != 0)
                    {
                        return false;
                    }
                }
            }
            if (base.ExecuteAttributeMerge("IsFixed", attrnames))
            {
                if (attributes.ContainsKey("IsFixed"))
                {
                    if (entity.IsFixed != XmlConvert.ToBoolean(attributes["IsFixed"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.IsFixed != false)
                    {
                        return false;
                    }
                }
            }

            // Element attributes are checked last and only when every use-case attribute matched.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns Different, DoesNotExist or Equal. The use-case reference is checked first, and
        /// only if it matches is the element importer's result consulted.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IUseCase entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ArchitectureComponent"))
            {
                if (entity.ArchitectureComponent == null)
                {
                    // A present key with no current package is Different, even when the key's
                    // value is null.
                    return ComparisionState.Different;
                }
                else
                {
                    string referenceToElementId = references["ArchitectureComponent"];
                    // A present key with a null value and a set package is not treated as a
                    // difference at this level.
                    if (referenceToElementId != null)
                    {
                        IPackage newReferencedEntity = context.IPackageImportInstance.QueryNewEntityForOldId(referenceToElementId, context);
                        if (newReferencedEntity == null)
                        {
                            // DoesNotExist means the referenced package has no imported
                            // counterpart yet, which is distinct from pointing at a different
                            // package.
                            return ComparisionState.DoesNotExist;
                        }
                        else
                        {
                            // Packages are matched by Id, not by object identity.
                            if (entity.ArchitectureComponent.Id != newReferencedEntity.Id)
                            {
                                return ComparisionState.Different;
                            }
                        }
                    }
                }
            }
            else
            {
                // An absent key matches only an unset reference.
                if (entity.ArchitectureComponent != null)
                {
                    return ComparisionState.Different;
                }
            }

            ComparisionState result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.Equal)
            {
                return result;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Use cases add no file-stream columns, so the element importer's result is returned
        /// unchanged.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IUseCase entity, XmlReader reader, ImportContext context)
        {
            ComparisionState result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (result != ComparisionState.Equal)
            {
                return result;
            }

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(IUseCase entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a new dictionary from the element importer's attributes plus the use-case
        /// attributes. Dictionary.Add throws ArgumentException if the element importer already
        /// returned one of these keys.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (var kvPair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(kvPair.Key, kvPair.Value);
            }
            if (xmlAttributes.ContainsKey("Abstract"))
            {
                result.Add("Abstract", xmlAttributes["Abstract"]);
            }
            else
            {
                // XmlConvert.ToString(false) yields "false", so a missing Abstract becomes "false"
                // and later parses back to false.
                result.Add("Abstract", XmlConvert.ToString(false));
            }
            // The four text attributes are left out when absent rather than given a default;
            // UpdateAttributes and CheckEqualityOnAttributes read that absence as null.
            if (xmlAttributes.ContainsKey("ShortDescription"))
            {
                result.Add("ShortDescription", xmlAttributes["ShortDescription"]);
            }
            if (xmlAttributes.ContainsKey("PreCondition"))
            {
                result.Add("PreCondition", xmlAttributes["PreCondition"]);
            }
            if (xmlAttributes.ContainsKey("SuccessGuarantee"))
            {
                result.Add("SuccessGuarantee", xmlAttributes["SuccessGuarantee"]);
            }
            if (xmlAttributes.ContainsKey("MinimalGuarantee"))
            {
                result.Add("MinimalGuarantee", xmlAttributes["MinimalGuarantee"]);
            }
            if (xmlAttributes.ContainsKey("Identifier"))
            {
                result.Add("Identifier", xmlAttributes["Identifier"]);
            }
            else
            {
                // Identifier is always present in the result, defaulting to String.Empty as in
                // UpdateAttributes.
                result.Add("Identifier", String.Empty);
            }
            if (xmlAttributes.ContainsKey("PlannedWorkload"))
            {
                result.Add("PlannedWorkload", xmlAttributes["PlannedWorkload"]);
            }
            else
            {
                // XmlConvert.ToString(0) yields "0", so PlannedWorkload is always present and
                // parses back to 0.
                result.Add("PlannedWorkload", XmlConvert.ToString(0));
            }
            if (xmlAttributes.ContainsKey("IsFixed"))
            {
                result.Add("IsFixed", xmlAttributes["IsFixed"]);
            }
            else
            {
                result.Add("IsFixed", XmlConvert.ToString(false));
            }

            return result;
        }

        /// <summary>
        /// Like GetAttributes, but ArchitectureComponent is copied only when present; leaving it
        /// out is what lets UpdateReferences clear the reference when removeReferences is set.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (var kvPair in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(kvPair.Key, kvPair.Value);
            }
            if (xmlReferences.ContainsKey("ArchitectureComponent"))
            {
                result.Add("ArchitectureComponent", xmlReferences["ArchitectureComponent"]);
            }

            return result;
        }

        /// <summary>
        /// Child reading and removal are left entirely to the element importer; use cases add no
        /// child collections.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Converts one raw attribute value to its typed form: Abstract and IsFixed become bool,
        /// PlannedWorkload becomes long, and the text attributes pass through unchanged. For
        /// example, ("PlannedWorkload", "12") yields 12L.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out Object value)
        {
            value = null;
            if (attributeName == "Abstract")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            else if (attributeName == "ShortDescription")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "PreCondition")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "SuccessGuarantee")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "MinimalGuarantee")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "Identifier")
            {
                value = attributeValue;
                return true;
            }
            else if (attributeName == "PlannedWorkload")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            else if (attributeName == "IsFixed")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            else if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Prefers the revision point id of the entity's latest revision and falls back to the base
        /// class when no revision exists.
        /// </summary>
        public override long GetLastRevisionId(IUseCase entity, ImportContext context)
        {
            var traceitem = entity.GetLastRevision(context.NHibernateSession);
            if (traceitem != null)
            {
                return traceitem.IUseCaseRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Only in import modes other than Merge, and only when conflicts are not tracked, does
        /// this register every deleted use-case revision of the target project as a deleted entity
        /// before the import runs.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.Merge)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.TrackWithConflicts)
                {
                    return;
                }
                var deletedEntities = IUseCaseRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (IUseCaseRevision revision in deletedEntities)
                {
                    // The three identifier strings are String.Empty; the entity is identified by
                    // its use-case id and revision point id.
                    EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(IUseCase), revision.IUseCaseId, String.Empty, String.Empty, String.Empty, revision.IUseCaseRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        /// <summary>
        /// Element reference names come first, followed by ArchitectureComponent.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (string referenceName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return referenceName;
            }
            yield return "ArchitectureComponent";
            yield break;
        }

        /// <summary>
        /// Use-case attribute names come first, followed by the element importer's names, the
        /// reverse of GetReferenceNames.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Abstract";
            yield return "ShortDescription";
            yield return "PreCondition";
            yield return "SuccessGuarantee";
            yield return "MinimalGuarantee";
            yield return "Identifier";
            yield return "PlannedWorkload";
            yield return "IsFixed";
            foreach (string attributeName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return attributeName;
            }
            yield break;
        }

        /// <summary>
        /// Use cases contribute no single-child collections, so only the element importer's names
        /// are produced.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string singleChildCollectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return singleChildCollectionName;
            }
            yield break;
        }

        public override void ResetRequiredReferences(IUseCase entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Adds no use-case checks; only the base class's handling runs.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Returns null in four cases: the project is not a variant, the instance is not an
        /// IUseCase, the entity is transient, or its Identifier is null. Only a persisted use case
        /// in a variant project with a non-null Identifier gets AttributesToIgnore.
        /// </summary>
        public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
        {
            if (!context.Configuration.IsVariantInProject)
            {
                return null;
            }

            var instance = entityInstance as IUseCase;
            if (instance == null)
            {
                return null;
            }

            // If the entity is transient, it means we need to update whole data without any ignore
            // For example identifier attribute should be update if new element entity created
            if (instance.IsEntityTransient)
            {
                return null;
            }

            // With no Identifier yet, no ignore list is returned, so the Identifier attribute is
            // not held back and the import can set it.
            if (instance.Identifier == null)
            {
                return null;
            }

            return AttributesToIgnore;
        }
    }
}
