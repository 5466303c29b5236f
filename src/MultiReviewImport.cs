/*
 * Imports MultiReview entities from XMI. Each override first lets the shared element importer in
 * the import context do its part, then adds handling for five attributes of its own: Content,
 * DueDate, ReviewKind, IsNecessary and CumulativeReviewComments. GetAttributes builds the
 * attribute dictionary from the raw XML values and fills in defaults for ReviewKind and
 * IsNecessary. UpdateAttributes writes that dictionary onto the entity and
 * CheckEqualityOnAttributes compares it with the entity, and both skip any attribute on the list
 * from GetAttributesToIgnoreByUpdate. Revision lookups through the NHibernate session back the
 * modification check, the last revision id and, in Initialize, the registration of deleted
 * entities.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class MultiReviewImport : EntityImportBase<MultiReview, ImportContext>
    {
        /// <summary>
        /// Any state other than None from the shared importer comes back as MissingReferences, so
        /// callers only ever see these two values from this override.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(MultiReview entity, Object entityId, String oldId, EntityIdentifier parentEntity, String parentChildPropertyName, Dictionary<String, String> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if ((context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context)) == RequiredReferencesState.None)
            {
                return RequiredReferencesState.None;

            }
            return RequiredReferencesState.MissingReferences;
        }
        public override void UpdateAttributes(MultiReview entity, Dictionary<String, String> attributes, ImportContext context)
        {
            // Base attributes are applied first, then the five own attributes. For each own
            // attribute that is not ignored, a missing dictionary entry resets the property to its
            // empty value (null, ReviewKind.None or false). An ignored attribute keeps its current
            // value.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // The ignore list is fetched once and used for all five attributes below.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("Content", attributesToIgnore))
            {
                if (attributes.ContainsKey("Content"))
                {
                    entity.Content = attributes["Content"];
                }
                else
                {
                    entity.Content = null;
                }
            }
            if (ExecuteAttributeMerge("DueDate", attributesToIgnore))
            {
                if (attributes.ContainsKey("DueDate"))
                {
                    // The text is read as an XML dateTime and converted to UTC. Text that is not a
                    // valid XML dateTime makes XmlConvert throw a FormatException, which ends the
                    // update.
                    entity.DueDate = XmlConvert.ToDateTime(attributes["DueDate"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    entity.DueDate = null;
                }
            }
            if (ExecuteAttributeMerge("ReviewKind", attributesToIgnore))
            {
                if (attributes.ContainsKey("ReviewKind"))
                {
                    // The enum text is converted by the context's XmlEnumConvert, the same
                    // converter GetAttributes uses to write the None default, so both directions
                    // use one text form.
                    entity.ReviewKind = context.XmlEnumConvert.ToEnum<EntityEnums.ReviewKind>(attributes["ReviewKind"]);
                }
                else
                {
                    entity.ReviewKind = EntityEnums.ReviewKind.None;
                }
            }
            if (ExecuteAttributeMerge("IsNecessary", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsNecessary"))
                {
                    // XmlConvert accepts only "true", "false", "1" or "0" here; any other text
                    // throws a FormatException.
                    entity.IsNecessary = XmlConvert.ToBoolean(attributes["IsNecessary"]);
                }
                else
                {
                    entity.IsNecessary = false;
                }
            }
            if (ExecuteAttributeMerge("CumulativeReviewComments", attributesToIgnore))
            {
                if (attributes.ContainsKey("CumulativeReviewComments"))
                {
                    entity.CumulativeReviewComments = attributes["CumulativeReviewComments"];
                }
                else
                {
                    entity.CumulativeReviewComments = null;
                }
            }
        }
        public override void ReadFileStreamReference(MultiReview entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }
        public override void UpdateFileStream(MultiReview entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }
        public override void UpdateReferences(MultiReview entity, String oldId, Dictionary<String, String> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }
        /// <summary>
        /// The shared importer's answer is kept when it is Handled or SkipChild. Otherwise, an
        /// element outside the configured entities namespace is NotHandled. An element inside that
        /// namespace must name its type or an ImportException is thrown. Even a named type is then
        /// NotHandled, because MultiReview merges no child kinds of its own.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, String xmiId, String uuid, String ouid, String cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState childMergeStateResult = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (childMergeStateResult == ChildMergeState.Handled || childMergeStateResult == ChildMergeState.SkipChild)
            {
                return childMergeStateResult;
            }

            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotHandled;
            }
            var entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.NotHandled;
        }
        public override void SetParent(MultiReview entity, Object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }
        public override Boolean SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }
        public override void SetUuid(MultiReview entity, String uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }
        public override String GetUuid(MultiReview entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }
        public override void SetOuid(MultiReview entity, String ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }
        public override String GetOuid(MultiReview entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }
        public override void SetCuid(MultiReview entity, String cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }
        public override String GetCuid(MultiReview entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }
        public override void SetIsStub(MultiReview entity, Boolean value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }
        /// <summary>
        /// Reports an element as a child only when the shared importer does.
        /// </summary>
        public override Boolean IsXmiChildElement(String localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Finds the revision stored at the merge replication point and reports a change on the
        /// target when the entity's current Version is greater than that revision's EntityVersion.
        /// For example, EntityVersion 3 with Version 5 returns true. Equal versions, or no revision
        /// at that point, return false.
        /// </summary>
        public override Boolean CheckForModificationsOnTarget(MultiReview entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            MultiReviewRevision mergeRevision = MultiReviewRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);

            if (mergeRevision != null)
            {
                if (mergeRevision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Own attributes are compared first and the first difference returns false. After that,
        /// the shared importer's attributes decide. An absent attribute counts as equal only when
        /// the entity holds the empty value that UpdateAttributes would set.
        /// </summary>
        public override Boolean CheckEqualityOnAttributes(MultiReview entity, Dictionary<String, String> attributes, ImportContext context)
        {
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("Content", attributesToIgnore))
            {
                if (attributes.ContainsKey("Content"))
                {
                    if (entity.Content != attributes["Content"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Content != null)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("DueDate", attributesToIgnore))
            {
                if (attributes.ContainsKey("DueDate"))
                {
                    // DueDate is compared after the same UTC conversion UpdateAttributes uses, so
                    // both sides are normalised alike. A null DueDate never equals a supplied
                    // date.
                    if (entity.DueDate != XmlConvert.ToDateTime(attributes["DueDate"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.DueDate != null)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("ReviewKind", attributesToIgnore))
            {
                if (attributes.ContainsKey("ReviewKind"))
                {
                    if (entity.ReviewKind != context.XmlEnumConvert.ToEnum<EntityEnums.ReviewKind>(attributes["ReviewKind"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ReviewKind != EntityEnums.ReviewKind.None)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("IsNecessary", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsNecessary"))
                {
                    if (entity.IsNecessary != XmlConvert.ToBoolean(attributes["IsNecessary"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing IsNecessary matches only an entity whose flag is false.
                    if (entity.IsNecessary)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("CumulativeReviewComments", attributesToIgnore))
            {
                if (attributes.ContainsKey("CumulativeReviewComments"))
                {
                    if (entity.CumulativeReviewComments != attributes["CumulativeReviewComments"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CumulativeReviewComments != null)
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
        /// MultiReview has no references of its own, so the shared importer's state is the whole
        /// result.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(MultiReview entity, Dictionary<String, String> references, ImportContext context)
        {
            var comparisionState = (context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context));
            if (comparisionState != ComparisionState.Equal)
            {
                return comparisionState;
            }
            return ComparisionState.Equal;
        }
        /// <summary>
        /// There are no file streams of its own either, so the preliminary check is just the shared
        /// importer's result.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(MultiReview entity, XmlReader reader, ImportContext context)
        {
            ComparisionState alreadyExists = (context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context));
            if (alreadyExists != ComparisionState.Equal)
            {
                return alreadyExists;
            }
            return ComparisionState.Equal;
        }
        public override Boolean CheckEqualityOnFileStreams(MultiReview entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Base attributes are copied first. Dictionary.Add throws an ArgumentException if the base
        /// result already contains one of the five own names. Content, DueDate and
        /// CumulativeReviewComments are only added when present, so their absence still reaches
        /// UpdateAttributes and clears the property there.
        /// </summary>
        public override Dictionary<String, String> GetAttributes(Dictionary<String, String> xmlAttributes, ImportContext context)
        {
            Dictionary<String, String> result = new Dictionary<string, string>();
            foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(attribute.Key, attribute.Value);
            }
            if (xmlAttributes.ContainsKey("Content"))
            {
                result.Add("Content", xmlAttributes["Content"]);
            }
            if (xmlAttributes.ContainsKey("DueDate"))
            {
                result.Add("DueDate", xmlAttributes["DueDate"]);
            }
            if (xmlAttributes.ContainsKey("ReviewKind"))
            {
                result.Add("ReviewKind", xmlAttributes["ReviewKind"]);
            }
            else
            {
                // A missing ReviewKind becomes the text form of None. For example, input holding
                // only Content "x" yields Content "x", ReviewKind as None text and IsNecessary
                // "false", plus the base entries.
                result.Add("ReviewKind", context.XmlEnumConvert.ToString(EntityEnums.ReviewKind.None));
            }
            if (xmlAttributes.ContainsKey("IsNecessary"))
            {
                result.Add("IsNecessary", xmlAttributes["IsNecessary"]);
            }
            else
            {
                // XmlConvert.ToString(false) gives "false", which XmlConvert.ToBoolean reads back
                // as false.
                result.Add("IsNecessary", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("CumulativeReviewComments"))
            {
                result.Add("CumulativeReviewComments", xmlAttributes["CumulativeReviewComments"]);
            }
            return result;
        }
        /// <summary>
        /// No own references are added; the result is a fresh copy of the shared importer's
        /// entries.
        /// </summary>
        public override Dictionary<String, String> GetReferences(Dictionary<String, String> xmlReferences, ImportContext context)
        {
            Dictionary<String, String> result = new Dictionary<string, string>();
            foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(reference.Key, reference.Value);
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
        /// Converts one attribute's text into the typed value the entity stores, using the same
        /// conversions as UpdateAttributes. Names other than the five own ones go to the shared
        /// importer, and false means neither side knows the name. Bad text throws from the
        /// converter instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if (attributeName == "Content")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "DueDate")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }
            if (attributeName == "ReviewKind")
            {
                value = context.XmlEnumConvert.ToEnum<EntityEnums.ReviewKind>(attributeValue);
                return true;
            }
            if (attributeName == "IsNecessary")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "CumulativeReviewComments")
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
        /// Returns the revision point id of the newest MultiReviewRevision and falls back to the
        /// base result when there is none.
        /// </summary>
        public override long GetLastRevisionId(MultiReview entity, ImportContext context)
        {
            MultiReviewRevision lastRevision = MultiReviewRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            if (lastRevision != null)
            {
                return lastRevision.MultiReviewRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Only imports that are not in Default mode and that abort on conflict register deleted
        /// entities. In that case every deleted MultiReview revision for the target project is
        /// recorded in ImportInformation.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.Default && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Abort)
            {
                List<MultiReviewRevision> deletedEntities = MultiReviewRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (var deletedEntity in deletedEntities)
                {
                    // The identifier carries the type, the MultiReview id and the revision point
                    // id, with empty strings for the three unique identifiers.
                    EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(
                        typeof(MultiReview), deletedEntity.MultiReviewId, string.Empty, string.Empty, string.Empty,
                        deletedEntity.MultiReviewRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        /// <summary>
        /// Yields only the shared importer's reference names, because MultiReview declares no
        /// references of its own.
        /// </summary>
        public override IEnumerable<String> GetReferenceNames(ImportContext context)
        {
            foreach (var name in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return name;
            }
        }

        /// <summary>
        /// The five own attribute names come first, in the same order they are handled above,
        /// followed by the shared importer's names.
        /// </summary>
        public override IEnumerable<String> GetAttributeNames(ImportContext context)
        {
            yield return "Content";
            yield return "DueDate";
            yield return "ReviewKind";
            yield return "IsNecessary";
            yield return "CumulativeReviewComments";
            foreach (var name in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return name;
            }
        }

        /// <summary>
        /// Yields only the shared importer's single-child collection names, since MultiReview adds
        /// no collections of its own.
        /// </summary>
        public override IEnumerable<String> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var name in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return name;
            }
        }

        public override void ResetRequiredReferences(MultiReview entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Adds no check of its own beyond the base one.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<String, String> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
