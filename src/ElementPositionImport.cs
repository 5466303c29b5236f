/*
 * Imports ElementPosition entities from XML, where each one carries a single 64-bit "Position"
 * attribute and hangs off an IElement parent. GetAttributes, UpdateAttributes and
 * CheckEqualityOnAttributes all treat a missing Position as 0, so they agree on what an absent
 * value means. There are no references, file streams or child entities, so those hooks either do
 * nothing or report success or equality. Uuid, Ouid and Cuid are converted between strings and
 * GUIDs with XmlConvert. Revision data read through the NHibernate session decides whether the
 * target changed since a replication point, and which revision point id is the last one.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ElementPositionImport : EntityImportBase<ElementPosition, ImportContext>
    {
        /// <summary>
        /// Returns Successful at once and never Retry, because GetReferenceNames declares no
        /// references for this type, so the entity never waits on another import.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ElementPosition entity, object entityId,
            string oldId,
            EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references,
            XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {

            return RequiredReferencesState.Successful;
        }

        public override void UpdateAttributes(ElementPosition entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore set is computed for this entity and context. ExecuteAttributeMerge checks
            // "Position" against it, so an ignored Position is left untouched.
            var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge("Position", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Position"))
                {
                    // XmlConvert.ToInt64 parses invariant integer text, so "42" becomes 42. Text
                    // such as "4.2" throws FormatException, and a value outside the long range
                    // throws OverflowException.
                    entity.Position = XmlConvert.ToInt64(attributes["Position"]);
                }
                else
                {
                    // A missing attribute resets the stored value to 0 instead of keeping the old
                    // one. This matches the default that GetAttributes fills in.
                    entity.Position = 0;
                }
            }

        }

        /// <summary>
        /// File-stream reading, file-stream update and reference update are empty hooks, since this
        /// entity has neither file streams nor references.
        /// </summary>
        public override void ReadFileStreamReference(ElementPosition entity, XmlReader reader, ImportContext context)
        {

        }

        public override void UpdateFileStream(ElementPosition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {

        }

        public override void UpdateReferences(ElementPosition entity, string oldId, Dictionary<string, string> references,
            bool removeReferences, ImportContext context)
        {

        }

        /// <summary>
        /// There are three outcomes. If the reader is outside the entities namespace, the result is
        /// NotProcessed. If it is inside that namespace but the element has no type name, an
        /// ImportException is thrown. Otherwise the result is still NotProcessed.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader,
            EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            //Determine whether the reader is located at a child element entity

            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                //The namespace does not match the namespace of the entities library. Therefore, the reader currently hasn't been 
                //placed at a child element and nothing needs to be processed.

                return ChildMergeState.NotProcessed;
            }

            else
            {

                var typeName = this.GetEntityTypeName(xmlReader);
                if (typeName == null)
                {

                    //The type name of the child has not been provided
                    throw new ImportException("Child entity must provide a type name.");
                }

                // A valid entity element is still reported as not processed, because this type
                // merges no child elements.
                return ChildMergeState.NotProcessed;
            }

        }

        /// <summary>
        /// Element is assigned only when the parent is an IElement and the property name is exactly
        /// "ElementPosition". Any other combination silently leaves Element unchanged.
        /// </summary>
        public override void SetParent(ElementPosition entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is IElement && parentChildPropertyName == "ElementPosition")
            {
                entity.Element = (IElement)parent;
            }
        }

        /// <summary>
        /// Returning true states that the entity carries Uuid, Ouid and Cuid, which the accessor
        /// pairs below read and write.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(ElementPosition entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException on malformed text. GetUuid writes the value
            // back with XmlConvert.ToString, so the two calls round-trip.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(ElementPosition entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ElementPosition entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ElementPosition entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ElementPosition entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ElementPosition entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ElementPosition entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        public override bool CheckForModificationsOnTarget(ElementPosition entity, ImportContext context,
            ReplicationPointInformation mergeReplicationPoint)
        {
            // The target counts as modified only when a revision exists for the replication point
            // and its EntityVersion is below the current Version. For example, revision version 3
            // against entity version 5 gives true. When there is no revision, or the versions are
            // equal, the result is false.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if ((revision != null) && (revision.EntityVersion < entity.Version))
            {
                return true;
            }

            return false;
        }

        public override bool CheckEqualityOnAttributes(ElementPosition entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The same ignore rule as UpdateAttributes applies, so an ignored Position can never
            // make the entity unequal.
            var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge("Position", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Position"))
                {
                    // The text is parsed, not compared as a string, so "007" and a stored 7 count
                    // as equal.
                    if (entity.Position != XmlConvert.ToInt64(attributes["Position"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Position != 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// References, the preliminary file-stream check and file streams always compare as equal,
        /// because none are imported for this type.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ElementPosition entity, Dictionary<string, string> references, ImportContext context)
        {

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(ElementPosition entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(ElementPosition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {

            return true;
        }

        /// <summary>
        /// The result always contains exactly one key, "Position". Its value is the XML text copied
        /// without validation, or "0" when the attribute is absent. Every other XML attribute is
        /// dropped.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var attributePairs = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("Position"))
            {
                attributePairs.Add("Position", xmlAttributes["Position"]);
            }
            else
            {
                attributePairs.Add("Position", XmlConvert.ToString(0));
            }

            return attributePairs;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Always returns an empty dictionary, matching the empty list from GetReferenceNames.
            var referencedEntityIds = new Dictionary<string, string>();

            return referencedEntityIds;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context,
            ReplicationPointInformation replicationPoint)
        {

        }

        /// <summary>
        /// Only "Position" is converted. Any other name returns false with a null value.
        /// Non-numeric text throws instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if (attributeName == "Position")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            return false;
        }

        public override long GetLastRevisionId(ElementPosition entity, ImportContext context)
        {
            // The last revision's ElementPositionRevisionPointId is used when a revision exists.
            // When none exists, the base implementation decides.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.ElementPositionRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // This runs only when the mode is not MergeEntities and local entities are preferred.
            // Each result of GetDeletedEntities for the target project is registered as deleted.
            // It is keyed by its ElementPositionId and revision point id, with empty strings for
            // the other three identifier arguments.
            if (context.Configuration.ImportMode != ImportMode.MergeEntities &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.PreferLocalEntities)
            {
                //Add entities to set of deleted entities

                var deletedEntities = ElementPositionRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var entity in deletedEntities)
                {
                    var mergeEntityIdentifier = new EntityRevisionImportIdentifier(typeof(ElementPosition), entity.ElementPositionId, string.Empty,
                        string.Empty, string.Empty, entity.ElementPositionRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(mergeEntityIdentifier);
                }
            }
        }

        /// <summary>
        /// These three name lists must stay in step with the code above: no reference names, only
        /// "Position" as an attribute, and no single-child collections.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>();
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Position";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Nothing to clear, because this type sets no required references.
        /// </summary>
        public override void ResetRequiredReferences(ElementPosition entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Matches an incoming position to an existing one through its parent, since an IElement
        /// holds at most one ElementPosition.
        /// </summary>
        public override bool TryGetUniqueEntityIdentifier(EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, ImportContext context,
            out EntityIdentifier childIdentifier)
        {
            childIdentifier = null;
            IElement parental;
            // If the parent's XmiId does not resolve to an imported IElement, the method returns
            // false with a null identifier.
            if (!context.XmiIdToEntityIdMapping.TryGetEntityByXmiId(parentIdentifier.XmiId, context, out parental))
            {
                return false;
            }
            if (parental.ElementPosition != null)
            {
                childIdentifier = EntityIdentifier.CreateFromEntity(parental.ElementPosition, context);
            }
            // The result is true only when the parent already has a position, whose identifier is
            // then returned.
            return childIdentifier != null;
        }
    }
}
