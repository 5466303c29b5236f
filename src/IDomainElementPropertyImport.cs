/*
 * Imports domain element property entities from an XML export: raw attributes are filtered into a
 * fixed set of named slots, then written onto the entity or compared with it, and the single
 * reference is resolved through the import context's old-to-new id lookup. A file-stream value
 * travels separately: its id is registered with the context's file stream information when the
 * element is read, and its base64 content is written or compared later by name. Every method reads
 * the shared ImportContext (import mode, conflict mode, variant flag, session and pending lists),
 * and three backup import modes switch off all file-stream writes and deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Handles one IDomainElementProperty per call, with no instance state; the only shared state
    /// is the static ignore list below and the ImportContext passed in.
    /// </summary>
    public class IDomainElementPropertyImport : EntityImportBase<IDomainElementProperty, ImportContext>
    {
        /// <summary>
        /// Returned by GetAttributesToIgnoreByUpdate only for a property named "Identifier" in a
        /// variant project. UpdateAttributes and CheckEqualityOnAttributes then pass it to
        /// ExecuteAttributeMerge for every attribute.
        /// </summary>
        private static readonly IList<string> AttributesToIgnore = new List<string> { "ValueAsString" };

        /// <summary>
        /// Always Complete: the entity needs no reference to be set before it can be created, and
        /// ResetRequiredReferences has nothing to undo.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IDomainElementProperty entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// Walks the eight attribute names in the order GetAttributeNames yields them. An absent
        /// key resets the slot instead of leaving it: PropertyName becomes the empty string and
        /// every typed slot becomes null. Example: a dictionary holding only PropertyName="Color"
        /// and ValueAsLong="5" leaves ValueAsLong at 5 and every other value slot null.
        /// </summary>
        public override void UpdateAttributes(IDomainElementProperty entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Null unless the variant rule in GetAttributesToIgnoreByUpdate applies;
            // ExecuteAttributeMerge receives it unchanged in either case.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if(ExecuteAttributeMerge("PropertyName", attributesToIgnore))
            {
                if(attributes.ContainsKey("PropertyName"))
                {
                    entity.PropertyName = attributes["PropertyName"];
                }
                else
                {
                    // The empty string, not null, matches the default GetAttributes inserts and
                    // the check in CheckEqualityOnAttributes.
                    entity.PropertyName = string.Empty;
                }
            }

            if(ExecuteAttributeMerge("ValueAsString", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsString"))
                {
                    entity.ValueAsString = attributes["ValueAsString"];
                }
                else
                {
                    entity.ValueAsString = null;
                }
            }

            if(ExecuteAttributeMerge("ValueAsBool", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsBool"))
                {
                    // XmlConvert accepts only "true", "false", "1" or "0" (surrounding whitespace
                    // allowed); any other text throws FormatException and stops the update
                    // partway, leaving earlier slots already written.
                    entity.ValueAsBool = XmlConvert.ToBoolean(attributes["ValueAsBool"]);
                }
                else
                {
                    entity.ValueAsBool = null;
                }
            }

            if(ExecuteAttributeMerge("ValueAsLong", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsLong"))
                {
                    // Parsed culture-invariantly; text outside the long range, such as
                    // "9223372036854775808", throws OverflowException.
                    entity.ValueAsLong = XmlConvert.ToInt64(attributes["ValueAsLong"]);
                }
                else
                {
                    entity.ValueAsLong = null;
                }
            }

            if(ExecuteAttributeMerge("ValueAsDouble", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsDouble"))
                {
                    // Uses XML number syntax, so "INF", "-INF" and "NaN" are valid and a comma
                    // decimal separator is not.
                    entity.ValueAsDouble = XmlConvert.ToDouble(attributes["ValueAsDouble"]);
                }
                else
                {
                    entity.ValueAsDouble = null;
                }
            }

            if(ExecuteAttributeMerge("ValueAsByteArray", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsByteArray"))
                {
                    // Invalid base64 throws FormatException; an empty string yields an empty
                    // array, not null.
                    entity.ValueAsByteArray = Convert.FromBase64String(attributes["ValueAsByteArray"]);
                }
                else
                {
                    entity.ValueAsByteArray = null;
                }
            }

            if(ExecuteAttributeMerge("ValueAsDateTime", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsDateTime"))
                {
                    // Utc mode converts text that carries an offset to UTC, so the stored value
                    // has DateTimeKind.Utc.
                    entity.ValueAsDateTime = XmlConvert.ToDateTime(attributes["ValueAsDateTime"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    entity.ValueAsDateTime = null;
                }
            }

            if(ExecuteAttributeMerge("ValueAsRtf", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsRtf"))
                {
                    entity.ValueAsRtf = attributes["ValueAsRtf"];
                }
                else
                {
                    entity.ValueAsRtf = null;
                }
            }
        }

        /// <summary>
        /// Only the ValueAsFileStream element is acted on. Nil deletes the stored stream; otherwise
        /// the stream id is queued in FileStreamInformation so UpdateFileStream can write the
        /// content later. In the three backup modes nothing is deleted or queued, and a non-nil
        /// element's base64 content is read and discarded instead.
        /// </summary>
        public override void ReadFileStreamReference(IDomainElementProperty entity, XmlReader reader, ImportContext context)
        {
            // Read before the name check; it is only used for the ValueAsFileStream element.
            var isNil = reader.IsNilAttributeSet();

            if(reader.LocalName == "ValueAsFileStream")
            {
                if(isNil)
                {
                    if(context.Configuration.ImportMode != ImportMode.Backup && context.Configuration.ImportMode != ImportMode.BackupForMigrationWithAudit && context.Configuration.ImportMode != ImportMode.BackupWithoutHistory)
                    {
                        entity.DeleteValueAsFileStreamFileStream();
                    }
                }
                else
                {
                    if(context.Configuration.ImportMode != ImportMode.Backup && context.Configuration.ImportMode != ImportMode.BackupForMigrationWithAudit && context.Configuration.ImportMode != ImportMode.BackupWithoutHistory)
                    {
                        // The id comes from the element's "Id" attribute and is paired with this
                        // entity's identifier and column name, which UpdateFileStream later
                        // receives as fileStreamColumnName.
                        context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "ValueAsFileStream");
                    }
                    else
                    {
                        reader.ReadBase64();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the decoded content straight into the entity's stream opened for writing, which
        /// the using block disposes afterwards. The same three backup modes are excluded as in
        /// ReadFileStreamReference, so streams that were never queued are never written either.
        /// </summary>
        public override void UpdateFileStream(IDomainElementProperty entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if(fileStreamColumnName == "ValueAsFileStream" && context.Configuration.ImportMode != ImportMode.Backup && context.Configuration.ImportMode != ImportMode.BackupForMigrationWithAudit && context.Configuration.ImportMode != ImportMode.BackupWithoutHistory)
            {
                using(var stream = entity.GetFileStream("ValueAsFileStream", false, FileAccess.Write))
                {
                    reader.ReadBase64ToStream(stream);
                }
            }
        }

        /// <summary>
        /// Three cases: a non-null id in the dictionary is mapped to the new entity; a present key
        /// with a null value leaves the current reference alone; an absent key clears the reference
        /// only when removeReferences is true.
        /// </summary>
        public override void UpdateReferences(IDomainElementProperty entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            if(references.ContainsKey("ValueAsReference"))
            {
                var value = references["ValueAsReference"];

                if(value != null)
                {
                    // Looks up the entity created for the exported id during this import; it
                    // returns null while the target has not been imported yet.
                    var target = context.IElementImportInstance.QueryNewEntityForOldId(value, context);

                    if(target != null)
                    {
                        entity.ValueAsReference = target;
                    }
                    else
                    {
                        // Records the unresolved id with this entity, its old id and the reference
                        // name instead of failing.
                        context.AddMissingReferenceAttribute(value, entity, oldId, "ValueAsReference");
                    }
                }
            }
            else if(removeReferences)
            {
                entity.ValueAsReference = null;
            }
        }

        /// <summary>
        /// This entity owns no children. Elements from other namespaces are reported as not
        /// imported, an element in the entities namespace without a type name aborts the import
        /// with ImportException, and every other element is also reported as not imported.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if(xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.InterestNotImported;
            }
            if(GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.InterestNotImported;
        }

        /// <summary>
        /// Links the entity only when the parent is an IDomainElement and the child collection is
        /// "DomainElementProperties"; any other combination leaves DomainElement unchanged without
        /// an error.
        /// </summary>
        public override void SetParent(IDomainElementProperty entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if(parent is IDomainElement && parentChildPropertyName == "DomainElementProperties")
            {
                entity.DomainElement = (IDomainElement)parent;
            }
        }

        /// <summary>
        /// True, so the Uuid, Ouid and Cuid accessors below are used for this type.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(IDomainElementProperty entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException on text that is not a GUID; the same holds
            // for SetOuid and SetCuid.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }
        
        public override string GetUuid(IDomainElementProperty entity, ImportContext context)
        {
            // Formats the Guid in the default hyphenated lowercase form, the same text SetUuid
            // accepts back.
            return XmlConvert.ToString(entity.Uuid);
        }
        
        public override void SetOuid(IDomainElementProperty entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }
        
        public override string GetOuid(IDomainElementProperty entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        
        public override void SetCuid(IDomainElementProperty entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }
        
        public override string GetCuid(IDomainElementProperty entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
        
        public override void SetIsStub(IDomainElementProperty entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// No element name is treated as an XMI child of this type.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Reports whether the target changed after the given replication point: the revision
        /// stored at that point is compared with the entity's current version. Example: revision
        /// version 3 and entity version 5 give true. With no revision at that point the result is
        /// false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IDomainElementProperty entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            if(entityRevision != null)
            {
                if (entityRevision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors UpdateAttributes: same ignore list, same order and same defaults for absent
        /// keys, returning false at the first differing slot. True therefore means that
        /// UpdateAttributes with this dictionary would leave every compared slot as it is.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IDomainElementProperty entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if(ExecuteAttributeMerge("PropertyName", attributesToIgnore))
            {
                if(attributes.ContainsKey("PropertyName"))
                {
                    if(entity.PropertyName != attributes["PropertyName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.PropertyName != string.Empty)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ValueAsString", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsString"))
                {
                    if(entity.ValueAsString != attributes["ValueAsString"])
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.ValueAsString != null)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ValueAsBool", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsBool"))
                {
                    // Lifted nullable equality: a null stored value never equals the parsed value,
                    // so null against "false" counts as a difference.
                    if(!(entity.ValueAsBool == XmlConvert.ToBoolean(attributes["ValueAsBool"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if(!(entity.ValueAsBool == null))
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ValueAsLong", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsLong"))
                {
                    // Example: stored null and incoming "0" compare unequal and return false;
                    // stored 0 and incoming "0" match.
                    if(!(entity.ValueAsLong == XmlConvert.ToInt64(attributes["ValueAsLong"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if(!(entity.ValueAsLong == null))
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ValueAsDouble", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsDouble"))
                {
                    // Exact floating-point equality after parsing; NaN compares unequal to itself
                    // under ==.
                    if(!(entity.ValueAsDouble == XmlConvert.ToDouble(attributes["ValueAsDouble"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if(!(entity.ValueAsDouble == null))
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ValueAsByteArray", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsByteArray"))
                {
                    // Compared by content with SequenceEqual, not by reference; a null stored
                    // array counts as different even when the incoming text decodes to an empty
                    // array.
                    if(entity.ValueAsByteArray == null || !entity.ValueAsByteArray.SequenceEqual(Convert.FromBase64String(attributes["ValueAsByteArray"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.ValueAsByteArray != null)
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ValueAsDateTime", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsDateTime"))
                {
                    // DateTime equality compares ticks only and ignores Kind, so the stored value
                    // must hold the same UTC instant the text converts to.
                    if(!(entity.ValueAsDateTime == XmlConvert.ToDateTime(attributes["ValueAsDateTime"], XmlDateTimeSerializationMode.Utc)))
                    {
                        return false;
                    }
                }
                else
                {
                    if(!(entity.ValueAsDateTime == null))
                    {
                        return false;
                    }
                }
            }

            if(ExecuteAttributeMerge("ValueAsRtf", attributesToIgnore))
            {
                if(attributes.ContainsKey("ValueAsRtf"))
                {
                    if(entity.ValueAsRtf != attributes["ValueAsRtf"])
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.ValueAsRtf != null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Three-way result for the single reference. A present key with no stored reference is a
        /// change whatever the value. A non-null id that cannot be resolved yet is undecidable, and
        /// differing ids are a change. A present key with a null value matches any stored
        /// reference, and an absent key matches only when no reference is stored.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IDomainElementProperty entity, Dictionary<string, string> references, ImportContext context)
        {
            if(references.ContainsKey("ValueAsReference"))
            {
                if(entity.ValueAsReference == null)
                {
                    return ComparisionState.ChangesDetected;
                }
                var value = references["ValueAsReference"];

                if(value != null)
                {
                    var target = context.IElementImportInstance.QueryNewEntityForOldId(value, context);

                    if(target == null)
                    {
                        return ComparisionState.ChangesNotDecidable;
                    }
                    if(entity.ValueAsReference.Id != target.Id)
                    {
                        return ComparisionState.ChangesDetected;
                    }
                }
            }
            else
            {
                if(entity.ValueAsReference != null)
                {
                    return ComparisionState.ChangesDetected;
                }
            }
            return ComparisionState.NoChangesDetected;
        }

        /// <summary>
        /// Decides what it can without reading stream content. Nil with a stored stream is a
        /// change, and nil without one is no change. Otherwise the stream id is queued and the
        /// result stays undecidable until CheckEqualityOnFileStreams compares the bytes. Unlike
        /// ReadFileStreamReference, the id is queued in every import mode.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IDomainElementProperty entity, XmlReader reader, ImportContext context)
        {
            var isNil = reader.IsNilAttributeSet();

            if(reader.LocalName == "ValueAsFileStream")
            {
                if(isNil)
                {
                    if(entity.ExistValueAsFileStreamFileStream())
                    {
                        return ComparisionState.ChangesDetected;
                    }
                }
                else
                {
                    context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "ValueAsFileStream");

                    return ComparisionState.ChangesNotDecidable;
                }
            }
            return ComparisionState.NoChangesDetected;
        }

        /// <summary>
        /// A missing stored stream counts as a difference. Otherwise the base method
        /// CompareValueElements compares the reader's content with the stored stream. Any other
        /// column name is treated as equal.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(IDomainElementProperty entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if(fileStreamColumnName == "ValueAsFileStream")
            {
                using(var stream = entity.GetValueAsFileStreamFileStream(FileAccess.Read))
                {
                    if(stream == null || !CompareValueElements(reader, stream))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps only the eight known names and drops any other XML attribute. PropertyName is
        /// always present, empty when missing, while the typed slots appear only when present,
        /// which is what makes UpdateAttributes reset them to null.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var attributes = new Dictionary<string, string>();
            if(xmlAttributes.ContainsKey("PropertyName"))
            {
                attributes.Add("PropertyName", xmlAttributes["PropertyName"]);
            }
            else
            {
                attributes.Add("PropertyName", string.Empty);
            }
            if(xmlAttributes.ContainsKey("ValueAsString"))
            {
                attributes.Add("ValueAsString", xmlAttributes["ValueAsString"]);
            }
            if(xmlAttributes.ContainsKey("ValueAsBool"))
            {
                attributes.Add("ValueAsBool", xmlAttributes["ValueAsBool"]);
            }
            if(xmlAttributes.ContainsKey("ValueAsLong"))
            {
                attributes.Add("ValueAsLong", xmlAttributes["ValueAsLong"]);
            }
            if(xmlAttributes.ContainsKey("ValueAsDouble"))
            {
                attributes.Add("ValueAsDouble", xmlAttributes["ValueAsDouble"]);
            }
            if(xmlAttributes.ContainsKey("ValueAsByteArray"))
            {
                attributes.Add("ValueAsByteArray", xmlAttributes["ValueAsByteArray"]);
            }
            if(xmlAttributes.ContainsKey("ValueAsDateTime"))
            {
                attributes.Add("ValueAsDateTime", xmlAttributes["ValueAsDateTime"]);
            }
            if(xmlAttributes.ContainsKey("ValueAsRtf"))
            {
                attributes.Add("ValueAsRtf", xmlAttributes["ValueAsRtf"]);
            }

            return attributes;
        }

        /// <summary>
        /// Copies only ValueAsReference, null value included, which UpdateReferences then treats as
        /// "leave unchanged".
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var attributes = new Dictionary<string, string>();
            if(xmlReferences.ContainsKey("ValueAsReference"))
            {
                attributes.Add("ValueAsReference", xmlReferences["ValueAsReference"]);
            }

            return attributes;
        }

        /// <summary>
        /// No child entities exist for this type, so there is nothing to read here or to remove
        /// below.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Converts one attribute's text with the same parsers UpdateAttributes uses. Example:
        /// ("ValueAsLong", "42") sets value to a boxed long 42 and returns true. Parse errors throw
        /// instead of returning false; an unknown name returns false with value null.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if(attributeName == "PropertyName")
            {
                value = attributeValue;
                return true;
            }

            if(attributeName == "ValueAsString")
            {
                value = attributeValue;
                return true;
            }

            if(attributeName == "ValueAsBool")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if(attributeName == "ValueAsLong")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if(attributeName == "ValueAsDouble")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if(attributeName == "ValueAsByteArray")
            {
                value = Convert.FromBase64String(attributeValue);
                return true;
            }

            if(attributeName == "ValueAsDateTime")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }

            if(attributeName == "ValueAsRtf")
            {
                value = attributeValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the revision point id of the latest stored revision, falling back to the base
        /// result when the entity has none.
        /// </summary>
        public override long GetLastRevisionId(IDomainElementProperty entity, ImportContext context)
        {
            var entityRevision = entity.GetLastRevision(context.NHibernateSession);

            if(entityRevision != null)
            {
                return entityRevision.IDomainElementPropertyRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Only outside TargetProject mode, and only when conflicts are left to the user, does this
        /// run. It registers each deleted revision of this type in the target project as a deleted
        /// entity, carrying the entity id and its revision point id.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if(context.Configuration.ImportMode != ImportMode.TargetProject 
                && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UserConflictDecision)
            {
                var deletedEntityRevisions = IDomainElementPropertyRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach(var deletedEntityRevision in deletedEntityRevisions)
                {
                    var identifier = new EntityRevisionImportIdentifier(typeof(IDomainElementProperty),
                        deletedEntityRevision.IDomainElementPropertyId,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        deletedEntityRevision.IDomainElementPropertyRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        /// <summary>
        /// The single reference name, matching the key read by GetReferences, UpdateReferences and
        /// CheckEqualityOnReferences.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "ValueAsReference";
        }

        /// <summary>
        /// Same names and order as the checks in UpdateAttributes and CheckEqualityOnAttributes.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "PropertyName";
            yield return "ValueAsString";
            yield return "ValueAsBool";
            yield return "ValueAsLong";
            yield return "ValueAsDouble";
            yield return "ValueAsByteArray";
            yield return "ValueAsDateTime";
            yield return "ValueAsRtf";
        }

        /// <summary>
        /// A new empty list on every call: this type has no single-child collections.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        public override void ResetRequiredReferences(IDomainElementProperty entity, ImportContext context)
        { 
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Null unless the project is a variant and the entity is an IDomainElementProperty whose
        /// PropertyName is exactly "Identifier" (case-sensitive). Only then is the shared list
        /// naming ValueAsString returned.
        /// </summary>
        public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
        {
            if(context.Configuration.IsVariantInProject == false)
            {
                return null;
            }

            // The as cast yields null for any other type, which the following check maps to null.
            var entity = entityInstance as IDomainElementProperty;

            if(entity == null || entity.PropertyName != "Identifier")
            {
                return null;
            }

            return AttributesToIgnore;
        }

        /// <summary>
        /// The property name serves as the identifier, so two properties with the same name return
        /// the same value.
        /// </summary>
        public override string GetDevianceEntityIdentifier(IDomainElementProperty entity, ImportContext context)
        {
            return entity.PropertyName;
        }
    }
}
