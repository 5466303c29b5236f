/*
 * Imports enumeration-value entities from XML, adding four attributes of their own (TechnicalName,
 * Value, Note, MddId) on top of a shared element-level importer reached through
 * context.IElementImportInstance. Nearly every other operation is handed straight to that
 * importer. For each of the four attributes, the code reads it in GetAttributes, writes it in
 * UpdateAttributes, compares it in CheckEqualityOnAttributes and parses it in TryGetValue. These
 * methods keep the same default for a missing attribute, so an update followed by an equality
 * check agrees. The ImportContext carries the session, configuration and import information that
 * all methods share.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for IEnumerationValue that declares no references, file streams or child entity
    /// types of its own, so for those it returns whatever the element-level importer decides.
    /// </summary>
    public class IEnumerationValueImport : EntityImportBase<IEnumerationValue, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(IEnumerationValue entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The element-level check's result is passed on, because this type adds no required
            // references of its own.
            return context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
        }

        /// <summary>
        /// Element-level attributes are written first, then the four own ones. An attribute missing
        /// from the dictionary resets its property to a default: an empty string for TechnicalName,
        /// null for Value and Note, and Guid.Empty for MddId.
        /// </summary>
        public override void UpdateAttributes(IEnumerationValue entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // The ignore list is fetched once and reused by all four checks; a property whose
            // merge check fails keeps its current value.
            IList<string> attributesToIgnoreIds = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("TechnicalName", attributesToIgnoreIds))
            {
                if (attributes.ContainsKey("TechnicalName"))
                {
                    entity.TechnicalName = attributes["TechnicalName"];
                }
                else
                {
                    // The empty string matches the default that GetAttributes supplies for a
                    // missing TechnicalName, so either path leaves the same value.
                    entity.TechnicalName = string.Empty;
                }
            }

            if (ExecuteAttributeMerge("Value", attributesToIgnoreIds))
            {
                if (attributes.ContainsKey("Value"))
                {
                    entity.Value = attributes["Value"];
                }
                else
                {
                    // Unlike TechnicalName, Value gets no default in GetAttributes, so an absent
                    // Value clears the property to null.
                    entity.Value = null;
                }
            }

            if (ExecuteAttributeMerge("Note", attributesToIgnoreIds))
            {
                if (attributes.ContainsKey("Note"))
                {
                    entity.Note = attributes["Note"];
                }
                else
                {
                    entity.Note = null;
                }
            }

            if (ExecuteAttributeMerge("MddId", attributesToIgnoreIds))
            {
                if (attributes.ContainsKey("MddId"))
                {
                    // XmlConvert.ToGuid throws FormatException on malformed text. Because MddId is
                    // handled last, TechnicalName, Value and Note have already been written when
                    // that happens.
                    entity.MddId = XmlConvert.ToGuid(attributes["MddId"]);
                }
                else
                {
                    // This matches the Guid.Empty text that GetAttributes inserts when MddId is
                    // absent.
                    entity.MddId = Guid.Empty;
                }
            }

        }

        public override void ReadFileStreamReference(IEnumerationValue entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IEnumerationValue entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(IEnumerationValue entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Tries the element-level importer first and returns its result only when it is OK or
        /// StopMerge. Otherwise, elements outside the configured entities namespace are NotHandled.
        /// An entities-namespace element without a type name throws, and any named type is
        /// NotHandled.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState mergeUsingInstance = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (mergeUsingInstance == ChildMergeState.OK || mergeUsingInstance == ChildMergeState.StopMerge)
            {
                return mergeUsingInstance;
            }

            // Checking the namespace before reading the type name means elements from other
            // namespaces never reach the exception below.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotHandled;
            }

            string entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // The switch has only a default branch, so no child entity type is merged by this
            // importer itself.
            switch (entityTypeName)
            {
                default:
                    return ChildMergeState.NotHandled;
            }
        }

        public override void SetParent(IEnumerationValue entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IEnumerationValue entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IEnumerationValue entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IEnumerationValue entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IEnumerationValue entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IEnumerationValue entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IEnumerationValue entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IEnumerationValue entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Returns true only when the element-level importer recognises the local name; this type
        /// adds no XMI child element names.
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
        /// Looks up the entity's revision stored for the merge replication point and reports a
        /// change when the live Version is newer. For example, EntityVersion 3 against Version 5
        /// gives true. An equal version, or no revision at that point, gives false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IEnumerationValue entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            EntityRevisions.IEnumerationValueRevision lastRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (lastRevision != null && lastRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors UpdateAttributes and returns false at the first difference among the four own
        /// attributes that are not ignored. A missing attribute counts as equal only when the
        /// property already holds the default UpdateAttributes would write. For example, no Note
        /// attribute and Note "x" gives false.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IEnumerationValue entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreIds = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("TechnicalName", attributesToIgnoreIds))
            {
                if (attributes.ContainsKey("TechnicalName"))
                {
                    if (entity.TechnicalName != attributes["TechnicalName"])
                    {
                        return false;
                    }
                }
                else if (entity.TechnicalName != string.Empty)
                {
                    return false;
                }
            }


            if (ExecuteAttributeMerge("Value", attributesToIgnoreIds))
            {
                if (attributes.ContainsKey("Value"))
                {
                    if (entity.Value != attributes["Value"])
                    {
                        return false;
                    }
                }
                else if (entity.Value != null)
                {
                    return false;
                }
            }


            if (ExecuteAttributeMerge("Note", attributesToIgnoreIds))
            {
                if (attributes.ContainsKey("Note"))
                {
                    if (entity.Note != attributes["Note"])
                    {
                        return false;
                    }
                }
                else if (entity.Note != null)
                {
                    return false;
                }
            }


            if (ExecuteAttributeMerge("MddId", attributesToIgnoreIds))
            {
                if (attributes.ContainsKey("MddId"))
                {
                    // The same parsing as in UpdateAttributes, so malformed MddId text throws here
                    // instead of counting as a difference.
                    if (entity.MddId != XmlConvert.ToGuid(attributes["MddId"]))
                    {
                        return false;
                    }
                }
                else if (entity.MddId != Guid.Empty)
                {
                    return false;
                }
            }

            // Element-level attributes are compared only after all own attributes matched.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(IEnumerationValue entity, Dictionary<string, string> references, ImportContext context)
        {
            // Only a non-Identical result from the element-level check needs passing through; with
            // no own references, Identical is the final answer as well.
            ComparisionState baseResult = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (baseResult != ComparisionState.Identical)
            {
                return baseResult;
            }

            return ComparisionState.Identical;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(IEnumerationValue entity, XmlReader reader, ImportContext context)
        {
            // Same pattern as for references: the element-level result decides, since this type
            // adds no file stream checks of its own.
            ComparisionState baseResult = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (baseResult != ComparisionState.Identical)
            {
                return baseResult;
            }

            return ComparisionState.Identical;
        }

        public override bool CheckEqualityOnFileStreams(IEnumerationValue entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the attribute dictionary by copying the element-level result, then adding own
        /// keys. TechnicalName and MddId are always present, filled with the empty string or the
        /// text of Guid.Empty when missing. Value and Note appear only when given. For example,
        /// input with only Value "3" yields TechnicalName, Value and MddId, but no Note.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, so this also fails
                // if the element-level importer ever returns one of the four own keys.
                result.Add(pair.Key, pair.Value);
            }

            if (xmlAttributes.ContainsKey("TechnicalName"))
            {
                result.Add("TechnicalName", xmlAttributes["TechnicalName"]);
            }
            else
            {
                result.Add("TechnicalName", string.Empty);
            }

            if (xmlAttributes.ContainsKey("Value"))
            {
                result.Add("Value", xmlAttributes["Value"]);
            }

            if (xmlAttributes.ContainsKey("Note"))
            {
                result.Add("Note", xmlAttributes["Note"]);
            }

            if (xmlAttributes.ContainsKey("MddId"))
            {
                result.Add("MddId", xmlAttributes["MddId"]);
            }
            else
            {
                result.Add("MddId", XmlConvert.ToString(Guid.Empty));
            }

            return result;
        }

        /// <summary>
        /// Passes through the element-level references into a new dictionary; this type contributes
        /// none.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(pair.Key, pair.Value);
            }

            return result;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Converts raw attribute text into the typed property value. The three string attributes
        /// are returned unchanged and MddId is parsed to a Guid, which throws on malformed text.
        /// Any other name goes to the element-level importer, whose out value is kept even when it
        /// returns false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if (attributeName == "TechnicalName")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "Value")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "MddId")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }

            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the revision point id of the entity's latest revision in the current session, or
        /// the base class result when the entity has no revision yet.
        /// </summary>
        public override long GetLastRevisionId(IEnumerationValue entity, ImportContext context)
        {
            EntityRevisions.IEnumerationValueRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.IEnumerationValueRevisionPointId;
            }
            else
            {
                return base.GetLastRevisionId(entity, context);
            }
        }

        /// <summary>
        /// Runs only when the import mode is not CreationOnly and conflicts resolve in favour of
        /// the target. It loads the deleted IEnumerationValue revisions of the target project and
        /// registers each with ImportInformation as a deleted entity.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.CreationOnly)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UseTarget)
                {
                    // The extension method is called in static form with null as its first
                    // argument; only the session and the target project uuid select the revisions.
                    IEnumerable<EntityRevisions.IEnumerationValueRevision> deletedEntites = EntityRevisions.IEnumerationValueRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                    foreach (EntityRevisions.IEnumerationValueRevision entity in deletedEntites)
                    {
                        // The identifier carries the entity type, entity id and revision point id;
                        // the three string arguments are left empty.
                        EntityRevisionImportIdentifier deletedEntity = new EntityRevisionImportIdentifier(
                          typeof(IEnumerationValue),
                          entity.IEnumerationValueId,
                          string.Empty,
                          string.Empty,
                          string.Empty,
                          entity.IEnumerationValueRevisionPointId);
                        context.ImportInformation.AddDeletedEntity(deletedEntity);
                    }
                }
            }
        }

        /// <summary>
        /// Yields only the element-level reference names, since this type declares no references.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (string baseSkipName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return baseSkipName;
            }
            yield break;
        }

        /// <summary>
        /// Yields the four own attribute names first, then the element-level names, without
        /// filtering duplicates.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "TechnicalName";
            yield return "Value";
            yield return "Note";
            yield return "MddId";
            foreach (string baseAttributeName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return baseAttributeName;
            }
        }

        /// <summary>
        /// Yields only the element-level single-child collection names.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string baseSkipName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return baseSkipName;
            }
            yield break;
        }

        public override void ResetRequiredReferences(IEnumerationValue entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Adds nothing beyond the base class; defaults for the four own attributes are supplied in
        /// GetAttributes instead.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

    }

}
