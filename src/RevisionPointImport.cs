/*
 * Imports RevisionPoint entities from XMI, matching what RevisionPointExport writes: six value
 * attributes and one VersionControlCommit reference. GetAttributes and GetReferences first narrow
 * the raw XML maps to those names. UpdateAttributes then parses the values with XmlConvert into
 * the entity, and UpdateReferences maps the commit's exported identifier to the commit created in
 * this import. CheckEqualityOnAttributes and CheckEqualityOnReferences apply the same rules to
 * decide whether an existing entity already matches, and both honour the same ignore set that
 * UpdateAttributes uses. The type has no children, file streams, identifiers or required
 * references, so those members return fixed results or do nothing.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class RevisionPointImport : EntityImportBase<RevisionPoint, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(RevisionPoint entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // RevisionPoint has no required references, so it is always reported complete. The
            // optional commit is handled by UpdateReferences.
            return RequiredReferencesState.Complete;
        }

        public override void UpdateAttributes(RevisionPoint entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // ExecuteAttributeMerge returns false for names in this ignore set, and each block
            // below is guarded by it, so ignored fields keep their current value. Example: with
            // nothing ignored and attributes {Description: "x"}, Time stays as it was, Description
            // becomes "x", and SystemUuid, UserName, DatabaseUserId and IsPublished become null.
            var ignoreAttributesByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge("Time", ignoreAttributesByUpdate))
            {
                // Unlike the other attributes, a missing Time leaves the current value in place
                // instead of clearing it.
                if (attributes.ContainsKey("Time"))
                {
                    // XmlConvert throws FormatException on malformed text, which ends the update
                    // part way through. Fields assigned before the failing one keep their new
                    // values.
                    entity.Time = XmlConvert.ToDateTime(attributes["Time"], XmlDateTimeSerializationMode.Utc);
                }
            }        
            if (this.ExecuteAttributeMerge("Description", ignoreAttributesByUpdate))
            {
                if (attributes.ContainsKey("Description"))
                {
                    entity.Description = attributes["Description"];
                }
                else
                {
                    // The exporter omits null values, so an absent attribute means null and the
                    // field is cleared.
                    entity.Description = null;
                }
            }        
            if (this.ExecuteAttributeMerge("SystemUuid", ignoreAttributesByUpdate))
            {
                if (attributes.ContainsKey("SystemUuid"))
                {
                    entity.SystemUuid = XmlConvert.ToGuid(attributes["SystemUuid"]);
                }
                else
                {
                    entity.SystemUuid = null;
                }
            }        
            if (this.ExecuteAttributeMerge("UserName", ignoreAttributesByUpdate))
            {
                if (attributes.ContainsKey("UserName"))
                {
                    entity.UserName = attributes["UserName"];
                }
                else
                {
                    entity.UserName = null;
                }
            }        
            if (this.ExecuteAttributeMerge("DatabaseUserId", ignoreAttributesByUpdate))
            {
                if (attributes.ContainsKey("DatabaseUserId"))
                {
                    entity.DatabaseUserId = XmlConvert.ToInt64(attributes["DatabaseUserId"]);
                }
                else
                {
                    entity.DatabaseUserId = null;
                }
            }        
            if (this.ExecuteAttributeMerge("IsPublished", ignoreAttributesByUpdate))
            {
                if (attributes.ContainsKey("IsPublished"))
                {
                    entity.IsPublished = XmlConvert.ToBoolean(attributes["IsPublished"]);
                }
                else
                {
                    entity.IsPublished = null;
                }
            }        
        }

        public override void ReadFileStreamReference(RevisionPoint entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(RevisionPoint entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(RevisionPoint entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {          
            // A missing key clears the commit only when removeReferences is set. A key that is
            // present but holds a null value changes nothing.
            if (references.ContainsKey("VersionControlCommit"))
            {
                var referenceOid = references["VersionControlCommit"];

                if (referenceOid != null)
                {
                    // The reference holds the identifier used on the exporting side. It is mapped
                    // to the commit entity created for that identifier in this import.
                    var targetEntity = context.VersionControlCommitImportInstance.QueryNewEntityForOldId(referenceOid, context);

                    if (targetEntity != null)
                    {
                        entity.VersionControlCommit = targetEntity;
                    }
                    else
                    {
                        // If the commit has not been mapped yet, the reference is recorded on the
                        // context as missing, together with this entity, oldId and the property
                        // name. The field is left unchanged.
                        context.AddMissingReferenceAttribute(referenceOid, entity, oldId, "VersionControlCommit");
                    }
                }
            }
            else
            {
                if (removeReferences)
                {
                    entity.VersionControlCommit = null;
                }
            }
        }

        public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Child elements outside the entities namespace are skipped, an untyped element in the
            // namespace throws, and a typed one is accepted without merging.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Complete;
            }

            if(GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            switch(xmlReader.LocalName)
            {
                 default:
                    break;
            }

            return ChildMergeState.Complete;
        }

        public override void SetParent(RevisionPoint entity, object parent, string parentChildPropertyName, ImportContext context)
        {
        }
        /// <summary>
        /// No identifier is supported. The UUID, OUID and CUID setters discard their argument, and
        /// the getters return null.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return false;
        }
        public override void SetUuid(RevisionPoint entity, string uuid, ImportContext context)
        {                    
        }

        public override string GetUuid(RevisionPoint entity, ImportContext context)
        {
            return null;
        }

        public override void SetOuid(RevisionPoint entity, string ouid, ImportContext context)
        {                    
        }

        public override string GetOuid(RevisionPoint entity, ImportContext context)
        {
            return null;
        }

        public override void SetCuid(RevisionPoint entity, string cuid, ImportContext context)
        {
        }

        public override string GetCuid(RevisionPoint entity, ImportContext context)
        {
            return null;
        }

        /// <summary>
        /// The stub flag is not recorded for this type.
        /// </summary>
        public override void SetIsStub(RevisionPoint entity, bool value, ImportContext context)
        {
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        public override bool CheckEqualityOnAttributes(RevisionPoint entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Walks the attributes in the same order and by the same rules as UpdateAttributes,
            // returning false at the first difference. Attributes in the ignore set are not
            // compared.
            var ignoreAttributesByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge("Time", ignoreAttributesByUpdate))
            {
                // As in UpdateAttributes, a missing Time is not treated as a difference.
                if (attributes.ContainsKey("Time"))
                {
                    // A malformed value throws from XmlConvert here, just as it would during the
                    // update.
                    if (entity.Time != XmlConvert.ToDateTime(attributes["Time"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
            }        
            if (this.ExecuteAttributeMerge("Description", ignoreAttributesByUpdate))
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
                    if(entity.Description != null)
                    {
                        return false;
                    }
                }
            }        
            if (this.ExecuteAttributeMerge("SystemUuid", ignoreAttributesByUpdate))
            {
                if (attributes.ContainsKey("SystemUuid"))
                {
                    if (entity.SystemUuid != XmlConvert.ToGuid(attributes["SystemUuid"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.SystemUuid != null)
                    {
                        return false;
                    }
                }
            }        
            if (this.ExecuteAttributeMerge("UserName", ignoreAttributesByUpdate))
            {
                if (attributes.ContainsKey("UserName"))
                {
                    if (entity.UserName != attributes["UserName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.UserName != null)
                    {
                        return false;
                    }
                }
            }        
            if (this.ExecuteAttributeMerge("DatabaseUserId", ignoreAttributesByUpdate))
            {
                if (attributes.ContainsKey("DatabaseUserId"))
                {
                    // Example: an entity DatabaseUserId of 42 and an attribute of "42" are equal.
                    // With the attribute absent, the non-null 42 makes the result false.
                    if (entity.DatabaseUserId != XmlConvert.ToInt64(attributes["DatabaseUserId"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.DatabaseUserId != null)
                    {
                        return false;
                    }
                }
            }        
            if (this.ExecuteAttributeMerge("IsPublished", ignoreAttributesByUpdate))
            {
                if (attributes.ContainsKey("IsPublished"))
                {
                    if (entity.IsPublished != XmlConvert.ToBoolean(attributes["IsPublished"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if(entity.IsPublished != null)
                    {
                        return false;
                    }
                }
            }        

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(RevisionPoint entity, Dictionary<string, string> references, ImportContext context)
        {                                                
            // A present key against an entity with no commit is Different, even when the key's
            // value is null.
            if (references.ContainsKey("VersionControlCommit"))
            {
                if (entity.VersionControlCommit == null)
                {
                    return ComparisionState.Different;
                }
                var referenceOid = references["VersionControlCommit"];
                // A null value while a commit is already set falls through to Identical.
                if (referenceOid != null)
                {
                    var targetEntity = context.VersionControlCommitImportInstance.QueryNewEntityForOldId(referenceOid, context);

                    if (targetEntity == null)
                    {
                        // Unknown means the commit cannot be compared yet because no imported
                        // entity is mapped to the given identifier.
                        return ComparisionState.Unknown;
                    }
                    else
                    {
                        // The commits are compared by Id, not by object reference.
                        if (entity.VersionControlCommit.Id != targetEntity.Id)
                        {
                            return ComparisionState.Different;
                        }
                    }
                }
            }
            else
            {
                if(entity.VersionControlCommit != null)
                {
                    return ComparisionState.Different;
                }
            }

            return ComparisionState.Identical;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(RevisionPoint entity, XmlReader reader, ImportContext context)
        {
            // RevisionPoint has no file streams, so both file stream checks report no difference.
            return ComparisionState.Identical;
        }

        public override bool CheckEqualityOnFileStreams(RevisionPoint entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Only the six known attribute names are copied, and any other XML attribute is
            // dropped. Values are passed on as unparsed strings.
            var attributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("Time"))
            {
                attributes.Add("Time", xmlAttributes["Time"]);
            }
            if (xmlAttributes.ContainsKey("Description"))
            {
                attributes.Add("Description", xmlAttributes["Description"]);
            }
            if (xmlAttributes.ContainsKey("SystemUuid"))
            {
                attributes.Add("SystemUuid", xmlAttributes["SystemUuid"]);
            }
            if (xmlAttributes.ContainsKey("UserName"))
            {
                attributes.Add("UserName", xmlAttributes["UserName"]);
            }
            if (xmlAttributes.ContainsKey("DatabaseUserId"))
            {
                attributes.Add("DatabaseUserId", xmlAttributes["DatabaseUserId"]);
            }
            if (xmlAttributes.ContainsKey("IsPublished"))
            {
                attributes.Add("IsPublished", xmlAttributes["IsPublished"]);
            }

            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();
            // Only the VersionControlCommit entry is kept from the raw reference map. A null value
            // is copied as null.
            if (xmlReferences.ContainsKey("VersionControlCommit"))
            {
                references.Add("VersionControlCommit", xmlReferences["VersionControlCommit"]);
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
            // value stays null whenever false is returned.
            value = null;

            if (attributeName == "Time")
            {
                // Each known name is parsed to the same type UpdateAttributes assigns. Malformed
                // text throws from XmlConvert rather than returning false.
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }
            if (attributeName == "Description")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "SystemUuid")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            if (attributeName == "UserName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "DatabaseUserId")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "IsPublished")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            // Any name outside the six known attributes returns false, including the
            // VersionControlCommit reference name.
            return false;
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {        
            // These names match the keys GetReferences copies.
            yield return "VersionControlCommit";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // These six names match the keys GetAttributes copies and the cases in TryGetValue.
            yield return "Time";
            yield return "Description";
            yield return "SystemUuid";
            yield return "UserName";
            yield return "DatabaseUserId";
            yield return "IsPublished";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {            
            // A new empty list is returned on each call, since the type has no single-child
            // collections.
            return new List<string>();        
        }

        public override void ResetRequiredReferences(RevisionPoint entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {

            // Defers entirely to the base class. No RevisionPoint-specific defaults are added.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
