/*
 * Maps XML import data onto WorkingType entities and compares it against them. Only scalar
 * attributes are handled; references, file streams and child entities are empty no-ops or fixed
 * results. GetAttributes builds a normalized attribute dictionary with defaults filled in.
 * UpdateAttributes writes those values to an entity, and CheckEqualityOnAttributes compares them
 * against it. Both apply the same per-attribute default when a key is absent, and both skip
 * attributes excluded through GetAttributesToIgnoreByUpdate and ExecuteAttributeMerge. Revision
 * lookups through context.NHibernateSession drive modification detection, the last revision id,
 * and the registration of deleted entities in Initialize.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Import handler for WorkingType, specialised through EntityImportBase with ImportContext as
    /// the context type.
    /// </summary>
    public class WorkingTypeImport : EntityImportBase<WorkingType, ImportContext>
    {
    /// <summary>
    /// Reports references as fulfilled without reading the reader or the dictionary. This matches
    /// GetReferences and GetReferenceNames, which always return empty collections.
    /// </summary>
    public override RequiredReferencesState UpdateRequiredReferences(WorkingType entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
        return RequiredReferencesState.RequiredReferencesFulfilled;
    }

    /// <summary>
    /// Each attribute that ExecuteAttributeMerge allows is either parsed from the dictionary or
    /// reset to a default when its key is absent. For example, {"Priority":"5"} with nothing
    /// ignored yields Priority 5, Name "", Description null, Color 0, IsDefault false and the
    /// default WorkingKind. Malformed numeric or boolean text makes XmlConvert throw, which leaves
    /// the entity partly updated.
    /// </summary>
    public override void UpdateAttributes(WorkingType entity, Dictionary<string, string> attributes, ImportContext context)
    {
        // The ignore list is fetched once and reused for every attribute check below.
        IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
        if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
        {
            if (attributes.ContainsKey("Name"))
            {
                entity.Name = attributes["Name"];
            }
            else
            {
                // A missing Name becomes an empty string, the same default GetAttributes inserts
                // and CheckEqualityOnAttributes compares against.
                entity.Name = string.Empty;
            }
        }
        if (ExecuteAttributeMerge("Priority", attributesToIgnoreByUpdate))
        {
            if (attributes.ContainsKey("Priority"))
            {
                entity.Priority = XmlConvert.ToInt64(attributes["Priority"]);
            }
            else
            {
                entity.Priority = default(Int64);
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
                // A missing Description becomes null rather than empty. GetAttributes adds no
                // Description default, and the equality check tests for null.
                entity.Description = null;
            }
        }
        if (ExecuteAttributeMerge("Color", attributesToIgnoreByUpdate))
        {
            if (attributes.ContainsKey("Color"))
            {
                entity.Color = XmlConvert.ToInt64(attributes["Color"]);
            }
            else
            {
                entity.Color = default(Int64);
            }
        }
        if (ExecuteAttributeMerge("IsDefault", attributesToIgnoreByUpdate))
        {
            if (attributes.ContainsKey("IsDefault"))
            {
                entity.IsDefault = XmlConvert.ToBoolean(attributes["IsDefault"]);
            }
            else
            {
                entity.IsDefault = default(Boolean);
            }
        }
        if (ExecuteAttributeMerge("WorkingKind", attributesToIgnoreByUpdate))
        {
            if (attributes.ContainsKey("WorkingKind"))
            {
                // Enum text is parsed by the context's converter, not XmlConvert, so the accepted
                // spellings depend on that converter.
                entity.WorkingKind = context.XmlEnumConvert.ToEnum<EntityEnums.WorkingKind>(attributes["WorkingKind"]);
            }
            else
            {
                entity.WorkingKind = default(EntityEnums.WorkingKind);
            }
        }
    }

    /// <summary>
    /// WorkingType has no file-stream columns handled here, so the file-stream and reference update
    /// hooks do nothing.
    /// </summary>
    public override void ReadFileStreamReference(WorkingType entity, XmlReader reader, ImportContext context)
    {
    }

    public override void UpdateFileStream(WorkingType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
    }

    public override void UpdateReferences(WorkingType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
    }

    /// <summary>
    /// Children outside the configured entities namespace pass untouched. A child inside it must
    /// carry a type name or an ImportException is thrown. A named child also returns Passed, so
    /// nothing is merged into this entity.
    /// </summary>
    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
    {
        if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
        {
            return ChildMergeState.Passed;
        }

        string entityTypeName = GetEntityTypeName(xmlReader);
        if (entityTypeName == null)
        {
            throw new ImportException("Child entity must provide a type name.");
        }

        return ChildMergeState.Passed;
    }

    /// <summary>
    /// No parent link is set for WorkingType.
    /// </summary>
    public override void SetParent(WorkingType entity, object parent, string parentChildPropertyName, ImportContext context)
    {

    }
    
    /// <summary>
    /// Declares unique identifier support; the Uuid, Ouid and Cuid accessors below read and write
    /// those identifiers as Guid values.
    /// </summary>
    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
        return true;
    }
    
    /// <summary>
    /// XmlConvert.ToGuid throws FormatException for text that is not a Guid. GetUuid turns the
    /// value back into text through XmlConvert.ToString.
    /// </summary>
    public override void SetUuid(WorkingType entity, string uuid, ImportContext context)
    {
        entity.Uuid = XmlConvert.ToGuid(uuid);
    }
    
    public override string GetUuid(WorkingType entity, ImportContext context)
    {
        return XmlConvert.ToString(entity.Uuid);
    }

    public override void SetOuid(WorkingType entity, string ouid, ImportContext context)
    {
        entity.Ouid = XmlConvert.ToGuid(ouid);
    }
    
    public override string GetOuid(WorkingType entity, ImportContext context)
    {
        return XmlConvert.ToString(entity.Ouid);
    }
    
    public override void SetCuid(WorkingType entity, string cuid, ImportContext context)
    {
        entity.Cuid = XmlConvert.ToGuid(cuid);
    }
    
    public override string GetCuid(WorkingType entity, ImportContext context)
    {
        return XmlConvert.ToString(entity.Cuid);
    }
    
    /// <summary>
    /// Stores the stub flag directly on the entity.
    /// </summary>
    public override void SetIsStub(WorkingType entity, bool value, ImportContext context)
    {
        entity.Stub = value;
    }

    /// <summary>
    /// No local element name is treated as an XMI child of WorkingType.
    /// </summary>
    public override Boolean IsXmiChildElement(string localName, ImportContext context)
    {
        return false;
    }
    
    /// <summary>
    /// The target counts as modified when the revision recorded at the merge replication point has
    /// an older EntityVersion than the entity's current Version. For example, revision version 3
    /// against Version 5 returns true. A missing revision, or an equal version, returns false.
    /// </summary>
    public override bool CheckForModificationsOnTarget(WorkingType entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
    {
        WorkingTypeRevision workingTypeRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
        if (workingTypeRevision != null && workingTypeRevision.EntityVersion < entity.Version)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mirrors UpdateAttributes, using the same absent-key defaults. It returns false at the first
    /// mismatch and true when every merged attribute matches or is ignored. For example, with Color
    /// absent, an entity Color of 0 matches, while 255 returns false.
    /// </summary>
    public override bool CheckEqualityOnAttributes(WorkingType entity, Dictionary<string, string> attributes, ImportContext context)
    {
        IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
        if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
        {
            if (attributes.ContainsKey("Name"))
            {
                if (entity.Name != attributes["Name"])
                {
                    return false;
                }
            }
            else if (entity.Name != string.Empty)
            {
                return false;
            }
        }
        if (ExecuteAttributeMerge("Priority", attributesToIgnoreByUpdate))
        {
            if (attributes.ContainsKey("Priority"))
            {
                if (entity.Priority != XmlConvert.ToInt64(attributes["Priority"]))
                {
                    return false;
                }
            }
            else if (entity.Priority != default(Int64))
            {
                return false;
            }
        }
        if (ExecuteAttributeMerge("Description", attributesToIgnoreByUpdate))
        {
            if (attributes.ContainsKey("Description"))
            {
                // String inequality in C# is ordinal and case-sensitive, so "a" and "A" differ
                // here.
                if (entity.Description != attributes["Description"])
                {
                    return false;
                }
            }
            else if (entity.Description != null)
            {
                return false;
            }
        }
        if (ExecuteAttributeMerge("Color", attributesToIgnoreByUpdate))
        {
            if (attributes.ContainsKey("Color"))
            {
                if (entity.Color != XmlConvert.ToInt64(attributes["Color"]))
                {
                    return false;
                }
            }
            else if (entity.Color != default(Int64))
            {
                return false;
            }
        }
        if (ExecuteAttributeMerge("IsDefault", attributesToIgnoreByUpdate))
        {
            if (attributes.ContainsKey("IsDefault"))
            {
                if (entity.IsDefault != XmlConvert.ToBoolean(attributes["IsDefault"]))
                {
                    return false;
                }
            }
            else if (entity.IsDefault != default(Boolean))
            {
                return false;
            }
        }
        if (ExecuteAttributeMerge("WorkingKind", attributesToIgnoreByUpdate))
        {
            if (attributes.ContainsKey("WorkingKind"))
            {
                if (entity.WorkingKind != context.XmlEnumConvert.ToEnum<EntityEnums.WorkingKind>(attributes["WorkingKind"]))
                {
                    return false;
                }
            }
            else if (entity.WorkingKind != default(EntityEnums.WorkingKind))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// No references are compared, so the result is left Undefined for the caller to interpret.
    /// </summary>
    public override ComparisionState CheckEqualityOnReferences(WorkingType entity, Dictionary<string, string> references, ImportContext context)
    {
        return ComparisionState.Undefined;
    }

    /// <summary>
    /// The preliminary file-stream check is likewise Undefined, and the full file-stream check
    /// below always reports equality.
    /// </summary>
    public override ComparisionState PerformPreliminaryFileStreamCheck(WorkingType entity, XmlReader reader, ImportContext context)
    {
        return ComparisionState.Undefined;
    }

    public override bool CheckEqualityOnFileStreams(WorkingType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
        return true;
    }

    /// <summary>
    /// Builds a fresh dictionary holding only the known attributes; any other XML attribute is
    /// dropped. Missing values get defaults in XML text form. For example, XML with only Name="A"
    /// gives Name "A", Priority "0", Color "0", IsDefault "false" and the converter's text for the
    /// default WorkingKind.
    /// </summary>
    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        if (xmlAttributes.ContainsKey("Name"))
        {
            attributes.Add("Name", xmlAttributes["Name"]);
        }
        else
        {
            attributes.Add("Name", string.Empty);
        }
        if (xmlAttributes.ContainsKey("Priority"))
        {
            attributes.Add("Priority", xmlAttributes["Priority"]);
        }
        else
        {
            attributes.Add("Priority", XmlConvert.ToString(default(Int64)));
        }
        // Description has no else branch, so an absent Description stays absent. Downstream this
        // maps to null rather than an empty string.
        if (xmlAttributes.ContainsKey("Description"))
        {
            attributes.Add("Description", xmlAttributes["Description"]);
        }
        if (xmlAttributes.ContainsKey("Color"))
        {
            attributes.Add("Color", xmlAttributes["Color"]);
        }
        else
        {
            attributes.Add("Color", XmlConvert.ToString(default(Int64)));
        }
        if (xmlAttributes.ContainsKey("IsDefault"))
        {
            attributes.Add("IsDefault", xmlAttributes["IsDefault"]);
        }
        else
        {
            attributes.Add("IsDefault", XmlConvert.ToString(default(Boolean)));
        }
        if (xmlAttributes.ContainsKey("WorkingKind"))
        {
            attributes.Add("WorkingKind", xmlAttributes["WorkingKind"]);
        }
        else
        {
            attributes.Add("WorkingKind", context.XmlEnumConvert.ToString(default(EntityEnums.WorkingKind)));
        }
        return attributes;
    }
    
    /// <summary>
    /// Always empty, because WorkingType carries no references in this import.
    /// </summary>
    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
        Dictionary<string, string> references = new Dictionary<string, string>();
        return references;
    }
    
    public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
    {
    }
    
    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
    {
    }
    
    /// <summary>
    /// Converts raw attribute text to a typed value for the six known names and returns false with
    /// null for any other name. A conversion failure throws instead of returning false. Name and
    /// Description are passed through unchanged, including null.
    /// </summary>
    public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
    {
        value = null;
        if (attributeName == "Name")
        {
            value = attributeValue;
            return true;
        }
        if (attributeName == "Priority")
        {
            value = XmlConvert.ToInt64(attributeValue);
            return true;
        }
        if (attributeName == "Description")
        {
            value = attributeValue;
            return true;
        }
        if (attributeName == "Color")
        {
            value = XmlConvert.ToInt64(attributeValue);
            return true;
        }
        if (attributeName == "IsDefault")
        {
            value = XmlConvert.ToBoolean(attributeValue);
            return true;
        }
        if (attributeName == "WorkingKind")
        {
            value = context.XmlEnumConvert.ToEnum<EntityEnums.WorkingKind>(attributeValue);
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Uses the latest revision's point id when the entity has a revision, and otherwise falls back
    /// to the base implementation's value.
    /// </summary>
    public override Int64 GetLastRevisionId(WorkingType entity, ImportContext context)
    {
        var lastRevisionPoint = entity.GetLastRevision(context.NHibernateSession);
        if (lastRevisionPoint != null)
        {
            return lastRevisionPoint.WorkingTypeRevisionPointId;
        }
        return base.GetLastRevisionId(entity, context);
    }
    
    /// <summary>
    /// Runs only when the import mode is not ExportImport and conflicts are resolved by Assert. In
    /// that case every deleted WorkingType revision of the target project is registered as a
    /// deleted entity.
    /// </summary>
    public override void Initialize(ImportContextBase context)
    {
        if (context.Configuration.ImportMode != ImportMode.ExportImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Assert)
        {
            // The extension method is called statically with null as its receiver, so the lookup
            // depends only on the session and the project Uuid.
            IEnumerable<WorkingTypeRevision> deletedEntities = WorkingTypeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
            foreach (var deletedEntity in deletedEntities)
            {
                // The identifier carries the entity id and revision point id. Its other string
                // identifiers are empty.
                var deletedEntityId = new EntityRevisionImportIdentifier(typeof(WorkingType), deletedEntity.WorkingTypeId, string.Empty, string.Empty, string.Empty, deletedEntity.WorkingTypeRevisionPointId);
                context.ImportInformation.AddDeletedEntity(deletedEntityId);
            }
        }
    }

    public override IEnumerable<string> GetReferenceNames(ImportContext context)
    {
        var referenceNames = new List<string>();
        return referenceNames;
    }
    
    /// <summary>
    /// Yields the same six attribute names, in the same order, that the update, equality and
    /// conversion methods handle. A new attribute has to be added in all of these places.
    /// </summary>
    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
        yield return "Name";
        yield return "Priority";
        yield return "Description";
        yield return "Color";
        yield return "IsDefault";
        yield return "WorkingKind";
    }

    /// <summary>
    /// No single-child collections exist, and ResetRequiredReferences below has nothing to reset.
    /// </summary>
    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
        var singleChildCollectionNames = new List<string>();
        return singleChildCollectionNames;
    }
    
    public override void ResetRequiredReferences(WorkingType entity, ImportContext context)
    {
    }
    
    /// <summary>
    /// Adds no WorkingType-specific checks and defers entirely to the base implementation.
    /// </summary>
    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
        base.EnsureAttributeExists(attributes, context);
    }
    }
}
