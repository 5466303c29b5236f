/*
 * Imports profile property types from XMI; the only data carried is a required reference to a
 * property type plus the owning profile. UpdateRequiredReferences maps the old property type ID in
 * the import file to the entity the property type importer holds for it, and defers this entity
 * through the context when that target isn't available yet. CheckEqualityOnReferences uses the
 * same mapping to compare an existing entity with the incoming data. No attributes, file streams
 * or child elements are read. Initialize, outside merge mode with KeepOwn conflict resolution,
 * registers deleted property types with the import information.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
/// <summary>
/// Provides import functionality for ProfilePropertyType entities.
/// </summary>
public class ProfilePropertyTypeImport : EntityImportBase<ProfilePropertyType, ImportContext>
{
#region Implementation of abstract methods

/// <summary>
/// Outcomes: no "PropertyType" key sets PropertyType to null and returns Resolved; a failed
/// CheckReferenceIsValid returns Resolved and leaves the entity untouched; an unmapped target
/// returns NotResolved and leaves the entity untouched; a mapped target assigns PropertyType and
/// returns Resolved.
/// </summary>
public override RequiredReferencesState UpdateRequiredReferences(ProfilePropertyType entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, System.Collections.Generic.Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
{
IPropertyType newPropertyType = null;
if (references.ContainsKey("PropertyType"))
{
var oldPropertyTypeId = references["PropertyType"];
if (CheckReferenceIsValid(entity, entityId, oldId, oldPropertyTypeId, parentEntity, references, context) == false)
return RequiredReferencesState.Resolved;
newPropertyType = context.IPropertyTypeImportInstance.QueryNewEntityForOldId(oldPropertyTypeId, context);
if (newPropertyType == null)
{
// Registers this entity as waiting on oldPropertyTypeId, along with its parent, collection name,
// import mode and reader.
context.AddDependentUnsavedEntity(oldPropertyTypeId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
return RequiredReferencesState.NotResolved;
}
// Drops a pending registration for this entity and reference left by an earlier NotResolved pass,
// if one exists.
context.RemoveDependentUnsavedEntityIfExists(oldPropertyTypeId, oldId, parentEntity, xmlReader);
}
// Also reached when the reference key is absent, in which case newPropertyType is still null and
// the reference is cleared.
entity.PropertyType = newPropertyType;
return RequiredReferencesState.Resolved;
}

/// <summary>
/// There are no value attributes to import, matching the empty GetAttributes and GetAttributeNames.
/// </summary>
public override void UpdateAttributes(ProfilePropertyType entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
{
}

public override void ReadFileStreamReference(ProfilePropertyType entity, XmlReader reader, ImportContext context)
{
}

public override void UpdateFileStream(ProfilePropertyType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
{
}

public override void UpdateReferences(ProfilePropertyType entity, string oldId, System.Collections.Generic.Dictionary<string, string> references, bool removeReferences, ImportContext context)
{
}

public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
{
//Skip child element if it is in another namespace
if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
return ChildMergeState.Base;
//Get type name of entity to import
var entityTypeName = GetEntityTypeName(xmlReader);
// A child element with no type name aborts the import with ImportException.
if (entityTypeName == null)
throw new ImportException("Child entity must provide a type name.");
// No child element names are handled, so every child in the entities namespace falls back to
// ChildMergeState.Base, consistent with IsXmiChildElement returning false.
switch (xmlReader.LocalName)
{
default:
return ChildMergeState.Base;
}
}

public override void SetParent(ProfilePropertyType entity, object parent, string parentChildPropertyName, ImportContext context)
{
// Any other parent type or collection name is ignored, leaving Profile unchanged.
if (parent is Profile && parentChildPropertyName == "ProfilePropertyTypes")
entity.Profile = (Profile)parent;
}

public override bool SupportsUniqueIdentifiers(ImportContext context)
{
return true;
}

public override void SetUuid(ProfilePropertyType entity, string uuid, ImportContext context)
{
// XmlConvert.ToGuid throws FormatException when the string is not a valid GUID.
entity.Uuid = XmlConvert.ToGuid(uuid);
}

public override string GetUuid(ProfilePropertyType entity, ImportContext context)
{
return XmlConvert.ToString(entity.Uuid);
}

public override void SetOuid(ProfilePropertyType entity, string ouid, ImportContext context)
{
entity.Ouid = XmlConvert.ToGuid(ouid);
}

public override string GetOuid(ProfilePropertyType entity, ImportContext context)
{
return XmlConvert.ToString(entity.Ouid);
}

public override void SetCuid(ProfilePropertyType entity, string cuid, ImportContext context)
{
entity.Cuid = XmlConvert.ToGuid(cuid);
}

public override string GetCuid(ProfilePropertyType entity, ImportContext context)
{
return XmlConvert.ToString(entity.Cuid);
}

public override void SetIsStub(ProfilePropertyType entity, bool value, ImportContext context)
{
entity.Stub = value;
}

public override bool IsXmiChildElement(string localName, ImportContext context)
{
switch (localName)
{
default:
return false;
}
}

/// <summary>
/// Example: the revision at the merge point has EntityVersion 3 and the entity is at version 5, so
/// the method returns true; equal versions, or no revision at that point, return false.
/// </summary>
public override bool CheckForModificationsOnTarget(ProfilePropertyType entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
{
//Get ProfilePropertyType revision at revision point
var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
//If the corresponding revision is not the active one and entity version is higher then the revision version then merge modifications
//If entity version is lower then the revision version then entity is obviously an old revision and must not being updated
if (revision != null && revision.EntityVersion < entity.Version)
return true;
return false;
}

public override bool CheckEqualityOnAttributes(ProfilePropertyType entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
{
return true;
}

public override ComparisionState CheckEqualityOnReferences(ProfilePropertyType entity, System.Collections.Generic.Dictionary<string, string> references, ImportContext context)
{
// Example with PropertyType "a": no PropertyType on the entity gives NotEqual; "a" not yet mapped
// gives ReferenceBroken; a mapping to an entity with another Id gives NotEqual; the same Id gives
// Equal. A null value for the key counts as Equal once the entity has a PropertyType.
if (references.ContainsKey("PropertyType"))
{
if (entity.PropertyType == null)
return ComparisionState.NotEqual;
var oldPropertyTypeId = references["PropertyType"];
if (oldPropertyTypeId != null)
{
var importPropertyType = context.IPropertyTypeImportInstance.QueryNewEntityForOldId(oldPropertyTypeId, context);
if (importPropertyType == null)
return ComparisionState.ReferenceBroken;
if (entity.PropertyType.Id != importPropertyType.Id)
return ComparisionState.NotEqual;
}
}
else if (entity.PropertyType != null)
return ComparisionState.NotEqual;
return ComparisionState.Equal;
}

public override ComparisionState PerformPreliminaryFileStreamCheck(ProfilePropertyType entity,  XmlReader reader, ImportContext context)
{
return ComparisionState.Equal;
}

public override bool CheckEqualityOnFileStreams(ProfilePropertyType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
{
return true;
}

public override System.Collections.Generic.Dictionary<string, string> GetAttributes(System.Collections.Generic.Dictionary<string, string> xmlAttributes, ImportContext context)
{
var attributesValues = new System.Collections.Generic.Dictionary<string, string>();
return attributesValues;
}

public override System.Collections.Generic.Dictionary<string, string> GetReferences(System.Collections.Generic.Dictionary<string, string> xmlReferences, ImportContext context)
{
var referencesValues = new System.Collections.Generic.Dictionary<string, string>();
// Keeps only PropertyType, the single name GetReferenceNames reports, and drops every other raw
// reference.
if(xmlReferences.ContainsKey("PropertyType"))
referencesValues.Add("PropertyType", xmlReferences["PropertyType"]);
return referencesValues;
}

public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
{
}

public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
{
}

/// <summary>
/// No attribute values are converted; value is null and false is returned for every name.
/// </summary>
public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
{
value = null;
return false;
}

public override long GetLastRevisionId(ProfilePropertyType entity, ImportContext context)
{
// When no revision exists, the base class result is returned instead of a fixed value.
var revision = entity.GetLastRevision(context.NHibernateSession);
if (revision != null)
return revision.ProfilePropertyTypeRevisionPointId;
return base.GetLastRevisionId(entity, context);
}

public override void Initialize(ImportContextBase context)
{
// Example: ImportMode.Merge skips the loop whatever the conflict mode; any other mode combined
// with KeepOwn registers one identifier per deleted revision found for the target project.
if (context.Configuration.ImportMode != ImportMode.Merge && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.KeepOwn)
{
//Add entities to deleted entity to advise the conflict resolution service that deleted ProfilePropertyTypes
//are allowed to be resurrected if needed
foreach (var deletedRevision in ProfilePropertyTypeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
{
// The deleted entity is identified by type, entity ID and revision point ID only; the three string
// identifiers are left empty.
var identifier = new EntityRevisionImportIdentifier(typeof(ProfilePropertyType), deletedRevision.ProfilePropertyTypeId, string.Empty, string.Empty, string.Empty, deletedRevision.ProfilePropertyTypeRevisionPointId);
context.ImportInformation.AddDeletedEntity(identifier);
}
}
}

public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
{
yield return "PropertyType";
}

public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(ImportContext context)
{
return new System.Collections.Generic.List<string>();
}

public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
{
return new System.Collections.Generic.List<string>();
}

/// <summary>
/// Clears the required reference to null, the same value UpdateRequiredReferences assigns when no
/// PropertyType reference is present.
/// </summary>
public override void ResetRequiredReferences(ProfilePropertyType entity, ImportContext context)
{
entity.PropertyType = null;
}

public override void EnsureAttributeExists(System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
{
// Delegates entirely to the base class and adds no checks of its own.
base.EnsureAttributeExists(attributes, context);
}

#endregion

}//End of class
}
