/*
 * Imports Release entities from XML by overriding the steps of the generic entity import base. Raw
 * XML attributes and references are first normalized by GetAttributes and GetReferences. They are
 * then compared with an existing entity by CheckEqualityOnAttributes and
 * CheckEqualityOnReferences, and written with UpdateAttributes and UpdateReferences. Links to
 * other Release and Update entities are resolved through the import instances held by the
 * ImportContext, and links that cannot be resolved yet are recorded on that context. Five child
 * collections are recognized by name in MergeChildElement, IsXmiChildElement, ReadChildEntities
 * and RemoveChildren, so adding a collection means adding it in all four places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Import handler for Release overriding EntityImportBase; it has no fields, so any state
	/// shared between calls lives in the entity and the ImportContext passed to each method.
	/// </summary>
	public class ReleaseImport : EntityImportBase<Release, ImportContext>
	{
    /// <summary>
    /// Returns Completed at once, without reading xmlReader and without changing the entity or the
    /// references.
    /// </summary>
    public override RequiredReferencesState UpdateRequiredReferences(Release entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {

      return RequiredReferencesState.Completed;
    }
    /// <summary>
    /// Writes each of the fourteen attributes onto the entity, one guarded block per attribute, in
    /// the same order as GetAttributeNames. A block runs only when ExecuteAttributeMerge accepts
    /// the name against the ignore list; otherwise the property keeps its current value. A missing
    /// attribute resets the property to a fixed default: Guid.Empty, false, string.Empty or null,
    /// depending on the property. For example, no MajorVersion key sets MajorVersion to null, while
    /// "MajorVersion"="3" sets it to 3.
    /// </summary>
    public override void UpdateAttributes(Release entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // Fetched once and reused by every ExecuteAttributeMerge check below, so the same ignore
      // list governs the whole update.
      System.Collections.Generic.IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
      if (ExecuteAttributeMerge("ServerProductCode", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("ServerProductCode"))
        {
          // XmlConvert.ToGuid throws FormatException for text that is not a Guid, which stops the
          // update partway, with the attributes before this one already written.
          entity.ServerProductCode = XmlConvert.ToGuid(attributes["ServerProductCode"]);
        }
        else
        {
          // This default matches the value GetAttributes inserts for this key, so a dictionary
          // built by GetAttributes never reaches this branch.
          entity.ServerProductCode = Guid.Empty;
        }
      }
      if (ExecuteAttributeMerge("ClientProductCode", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("ClientProductCode"))
        {
          entity.ClientProductCode = XmlConvert.ToGuid(attributes["ClientProductCode"]);
        }
        else
        {
          entity.ClientProductCode = Guid.Empty;
        }
      }
      if (ExecuteAttributeMerge("Path", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("Path"))
        {
          entity.Path = attributes["Path"];
        }
        else
        {
          // GetAttributes gives Path no default, so a Path missing from the XML clears the
          // property to null here.
          entity.Path = null;
        }
      }
      if (ExecuteAttributeMerge("IsRelativePath", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("IsRelativePath"))
        {
          // XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; for example "1" sets
          // IsRelativePath to true, and any other text throws FormatException.
          entity.IsRelativePath = XmlConvert.ToBoolean(attributes["IsRelativePath"]);
        }
        else
        {
          entity.IsRelativePath = false;
        }
      }
      if (ExecuteAttributeMerge("MajorVersion", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("MajorVersion"))
        {
          // XmlConvert.ToInt64 parses invariant integer text; "12" gives 12, text outside the long
          // range throws OverflowException, and non-numeric text throws FormatException.
          entity.MajorVersion = XmlConvert.ToInt64(attributes["MajorVersion"]);
        }
        else
        {
          // The version properties take null here, so a missing attribute means no value at all
          // rather than 0.
          entity.MajorVersion = null;
        }
      }
      if (ExecuteAttributeMerge("MinorVersion", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("MinorVersion"))
        {
          entity.MinorVersion = XmlConvert.ToInt64(attributes["MinorVersion"]);
        }
        else
        {
          entity.MinorVersion = null;
        }
      }
      if (ExecuteAttributeMerge("LicenseServerProductCode", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("LicenseServerProductCode"))
        {
          entity.LicenseServerProductCode = XmlConvert.ToInt64(attributes["LicenseServerProductCode"]);
        }
        else
        {
          entity.LicenseServerProductCode = null;
        }
      }
      if (ExecuteAttributeMerge("LicenseClientProductCode", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("LicenseClientProductCode"))
        {
          entity.LicenseClientProductCode = XmlConvert.ToInt64(attributes["LicenseClientProductCode"]);
        }
        else
        {
          entity.LicenseClientProductCode = null;
        }
      }
      if (ExecuteAttributeMerge("WebClientProductCode", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("WebClientProductCode"))
        {
          // Unlike ServerProductCode and ClientProductCode, this Guid property falls back to null,
          // not Guid.Empty, when the attribute is missing.
          entity.WebClientProductCode = XmlConvert.ToGuid(attributes["WebClientProductCode"]);
        }
        else
        {
          entity.WebClientProductCode = null;
        }
      }
      if (ExecuteAttributeMerge("LicenseWebClientProductCode", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("LicenseWebClientProductCode"))
        {
          entity.LicenseWebClientProductCode = XmlConvert.ToInt64(attributes["LicenseWebClientProductCode"]);
        }
        else
        {
          entity.LicenseWebClientProductCode = null;
        }
      }
      if (ExecuteAttributeMerge("BatchFilePath", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("BatchFilePath"))
        {
          entity.BatchFilePath = attributes["BatchFilePath"];
        }
        else
        {
          entity.BatchFilePath = null;
        }
      }
      if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("Name"))
        {
          entity.Name = attributes["Name"];
        }
        else
        {
          // Name falls back to an empty string rather than null, matching the empty Name that
          // GetAttributes inserts.
          entity.Name = string.Empty;
        }
      }
      if (ExecuteAttributeMerge("IsMajorRelease", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("IsMajorRelease"))
        {
          entity.IsMajorRelease = XmlConvert.ToBoolean(attributes["IsMajorRelease"]);
        }
        else
        {
          entity.IsMajorRelease = false;
        }
      }
      if (ExecuteAttributeMerge("TempDefaultBuildTime", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("TempDefaultBuildTime"))
        {
          entity.TempDefaultBuildTime = XmlConvert.ToInt64(attributes["TempDefaultBuildTime"]);
        }
        else
        {
          entity.TempDefaultBuildTime = null;
        }
      }
    }
    /// <summary>
    /// Does nothing; no file-stream data is read for a Release.
    /// </summary>
    public override void ReadFileStreamReference(Release entity, XmlReader reader, ImportContext context)
    {

    }
    public override void UpdateFileStream(Release entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {

    }
    /// <summary>
    /// Resolves the three reference slots by mapping each old id from the XML to the entity that
    /// the import has created or matched for it. Each slot has four outcomes. If the key is present
    /// and its id resolves, the property is set. If the id does not resolve, the gap is recorded on
    /// the context. If the key is present with a null value, nothing changes. If the key is absent,
    /// the property is cleared only when removeReferences is true.
    /// </summary>
    public override void UpdateReferences(Release entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
      if (references.ContainsKey("ExtendingRelease"))
      {
        string delegateEntityOldId = references["ExtendingRelease"];
        if (delegateEntityOldId != null)
        {
          // ExtendingRelease targets another Release, so the old id is looked up through the
          // Release import instance held by the context.
          Release delegateEntity = context.ReleaseImportInstance.QueryNewEntityForOldId(delegateEntityOldId, context);
          if (delegateEntity != null)
          {
            entity.ExtendingRelease = delegateEntity;
          }
          else
          {
            // Recorded with the target old id, this entity, its own oldId and the slot name; the
            // property itself keeps its current value.
            context.AddMissingReferenceAttribute(delegateEntityOldId, entity, oldId, "ExtendingRelease");
          }
        }
      }
      else if (removeReferences)
      {
        // Without removeReferences, an absent key leaves the existing link untouched, so XML that
        // omits a reference does not clear it.
        entity.ExtendingRelease = null;
      }
      if (references.ContainsKey("ExtendedRelease"))
      {
        string delegateEntityOldId = references["ExtendedRelease"];
        if (delegateEntityOldId != null)
        {
          // Same lookup as for ExtendingRelease, also through the Release import instance.
          Release delegateEntity = context.ReleaseImportInstance.QueryNewEntityForOldId(delegateEntityOldId, context);
          if (delegateEntity != null)
          {
            entity.ExtendedRelease = delegateEntity;
          }
          else
          {
            context.AddMissingReferenceAttribute(delegateEntityOldId, entity, oldId, "ExtendedRelease");
          }
        }
      }
      else if (removeReferences)
      {
        entity.ExtendedRelease = null;
      }
      if (references.ContainsKey("ExtendedUpdate"))
      {
        string delegateEntityOldId = references["ExtendedUpdate"];
        if (delegateEntityOldId != null)
        {
          // ExtendedUpdate targets an Update entity, so resolution goes through
          // UpdateImportInstance rather than the Release importer.
          Update delegateEntity = context.UpdateImportInstance.QueryNewEntityForOldId(delegateEntityOldId, context);
          if (delegateEntity != null)
          {
            entity.ExtendedUpdate = delegateEntity;
          }
          else
          {
            context.AddMissingReferenceAttribute(delegateEntityOldId, entity, oldId, "ExtendedUpdate");
          }
        }
      }
      else if (removeReferences)
      {
        entity.ExtendedUpdate = null;
      }

    }
    /// <summary>
    /// Handles one child XML element of a Release. Elements outside the configured entities
    /// namespace go to the default merge. Inside that namespace a type name is required before the
    /// element name is even checked, so an element without one throws ImportException even when it
    /// is not one of the five collections. For a known collection, MergeOrCreateEntity is given the
    /// collection name as the parent property.
    /// </summary>
    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
    {
      if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
      {
        return ChildMergeState.UseDefaultMerge;
      }
      string typeName = GetEntityTypeName(xmlReader);
      if (typeName == null)
      {
        throw new ImportException("Child entity must provide a type name.");
      }
      // Stays null unless MergeChildCollection fills it through ref, so in Default import mode
      // MergeOrCreateEntity always receives null here.
      EntityImportIdentifier importIdentifier = null;

      switch (xmlReader.LocalName)
      {
        case "ComponentReferences":
          // Outside Default mode the collection is matched first, and that call may set
          // importIdentifier for the merge below; the same pattern repeats for each collection.
          if(context.Configuration.ImportMode != ImportMode.Default)
          {
            MergeChildCollection(xmlReader, entityIdentifier, "ComponentReferences", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref importIdentifier);
          }
          return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "ComponentReferences", importIdentifier, context, parentImportMode);
        case "DevTemplateReferences":
          if(context.Configuration.ImportMode != ImportMode.Default)
          {
            MergeChildCollection(xmlReader, entityIdentifier, "DevTemplateReferences", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref importIdentifier);
          }
          return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "DevTemplateReferences", importIdentifier, context, parentImportMode);
        case "ProductionSnapshots":
          if(context.Configuration.ImportMode != ImportMode.Default)
          {
            MergeChildCollection(xmlReader, entityIdentifier, "ProductionSnapshots", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref importIdentifier);
          }
          return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "ProductionSnapshots", importIdentifier, context, parentImportMode);
        case "Updates":
          if(context.Configuration.ImportMode != ImportMode.Default)
          {
            MergeChildCollection(xmlReader, entityIdentifier, "Updates", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref importIdentifier);
          }
          return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "Updates", importIdentifier, context, parentImportMode);
        case "Patches":
          if(context.Configuration.ImportMode != ImportMode.Default)
          {
            MergeChildCollection(xmlReader, entityIdentifier, "Patches", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref importIdentifier);
          }
          return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "Patches", importIdentifier, context, parentImportMode);
      }

      // Entities-namespace elements that carry a type name but are not one of the five collections
      // also fall back to the default merge.
      return ChildMergeState.UseDefaultMerge;
    }
    /// <summary>
    /// Links the release to its owner only when the parent is a SoftwareProduct and the child
    /// arrives through the Releases property; any other parent or property name is ignored without
    /// error.
    /// </summary>
    public override void SetParent(Release entity, object parent, string parentChildPropertyName, ImportContext context)
    {
      if (parent is SoftwareProduct && parentChildPropertyName == "Releases")
      {
        entity.SoftwareProduct = (SoftwareProduct)parent;
      }
    }
    /// <summary>
    /// Declares that Release supports the uuid, ouid and cuid accessors that follow.
    /// </summary>
    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
      return true;
    }
    /// <summary>
    /// The text must be Guid text that XmlConvert.ToGuid accepts, or FormatException is thrown;
    /// GetUuid writes the value back with XmlConvert.ToString, so a parsed value round-trips.
    /// </summary>
    public override void SetUuid(Release entity, string uuid, ImportContext context)
    {
      entity.Uuid = XmlConvert.ToGuid(uuid);
    }
    public override string GetUuid(Release entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Uuid);
    }
    /// <summary>
    /// Same parsing rule as SetUuid, applied to the ouid.
    /// </summary>
    public override void SetOuid(Release entity, string ouid, ImportContext context)
    {
      entity.Ouid = XmlConvert.ToGuid(ouid);
    }
    public override string GetOuid(Release entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Ouid);
    }
    /// <summary>
    /// Same parsing rule as SetUuid, applied to the cuid.
    /// </summary>
    public override void SetCuid(Release entity, string cuid, ImportContext context)
    {
      entity.Cuid = XmlConvert.ToGuid(cuid);
    }
    public override string GetCuid(Release entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Cuid);
    }
    /// <summary>
    /// Stores the stub flag as given, with no checks.
    /// </summary>
    public override void SetIsStub(Release entity, bool value, ImportContext context)
    {
      entity.Stub = value;
    }
    /// <summary>
    /// Recognizes the same five collection names as MergeChildElement; any other name, including an
    /// empty one, returns false.
    /// </summary>
    public override bool IsXmiChildElement(string localName, ImportContext context)
    {
      bool isChildElement = false;

      switch (localName)
      {
        case "ComponentReferences":
          isChildElement = true;
          break;
        case "DevTemplateReferences":
          isChildElement = true;
          break;
        case "ProductionSnapshots":
          isChildElement = true;
          break;
        case "Updates":
          isChildElement = true;
          break;
        case "Patches":
          isChildElement = true;
          break;
      }
      return isChildElement;
    }
    /// <summary>
    /// Mirrors UpdateAttributes as a read-only test. Each attribute that passes
    /// ExecuteAttributeMerge is compared with the value UpdateAttributes would assign, and the
    /// first mismatch returns false. A missing attribute is compared with the same default
    /// UpdateAttributes would write, so after a true result, UpdateAttributes would leave every
    /// checked property unchanged. Ignored attributes never affect the result.
    /// </summary>
    public override bool CheckEqualityOnAttributes(Release entity, Dictionary<string, string> attributes, ImportContext context)
    {
      System.Collections.Generic.IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
      if (ExecuteAttributeMerge("ServerProductCode", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("ServerProductCode"))
        {
          // The text is parsed before comparing, so malformed Guid text throws instead of
          // returning false.
          if (entity.ServerProductCode != XmlConvert.ToGuid(attributes["ServerProductCode"]))
          {
            return false;
          }
        }
        else if (entity.ServerProductCode != Guid.Empty)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("ClientProductCode", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("ClientProductCode"))
        {
          if (entity.ClientProductCode != XmlConvert.ToGuid(attributes["ClientProductCode"]))
          {
            return false;
          }
        }
        else if (entity.ClientProductCode != Guid.Empty)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("Path", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("Path"))
        {
          // Strings are compared with the ordinal == operator, so a difference in case alone
          // counts as a mismatch.
          if (entity.Path != attributes["Path"])
          {
            return false;
          }
        }
        else if (entity.Path != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("IsRelativePath", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("IsRelativePath"))
        {
          // With "1" as the text and IsRelativePath true, the values match and the loop of checks
          // continues.
          if (entity.IsRelativePath != XmlConvert.ToBoolean(attributes["IsRelativePath"]))
          {
            return false;
          }
        }
        else if (entity.IsRelativePath != false)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("MajorVersion", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("MajorVersion"))
        {
          // This is a lifted comparison on a nullable value: a null MajorVersion against "3" is
          // unequal and returns false, while 3 against "3" passes.
          if (entity.MajorVersion != XmlConvert.ToInt64(attributes["MajorVersion"]))
          {
            return false;
          }
        }
        else if (entity.MajorVersion != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("MinorVersion", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("MinorVersion"))
        {
          if (entity.MinorVersion != XmlConvert.ToInt64(attributes["MinorVersion"]))
          {
            return false;
          }
        }
        else if (entity.MinorVersion != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("LicenseServerProductCode", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("LicenseServerProductCode"))
        {
          if (entity.LicenseServerProductCode != XmlConvert.ToInt64(attributes["LicenseServerProductCode"]))
          {
            return false;
          }
        }
        else if (entity.LicenseServerProductCode != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("LicenseClientProductCode", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("LicenseClientProductCode"))
        {
          if (entity.LicenseClientProductCode != XmlConvert.ToInt64(attributes["LicenseClientProductCode"]))
          {
            return false;
          }
        }
        else if (entity.LicenseClientProductCode != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("WebClientProductCode", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("WebClientProductCode"))
        {
          // A null WebClientProductCode compared with any parsed Guid is unequal, so an entity
          // without this value fails whenever the XML carries one.
          if (entity.WebClientProductCode != XmlConvert.ToGuid(attributes["WebClientProductCode"]))
          {
            return false;
          }
        }
        else if (entity.WebClientProductCode != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("LicenseWebClientProductCode", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("LicenseWebClientProductCode"))
        {
          if (entity.LicenseWebClientProductCode != XmlConvert.ToInt64(attributes["LicenseWebClientProductCode"]))
          {
            return false;
          }
        }
        else if (entity.LicenseWebClientProductCode != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("BatchFilePath", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("BatchFilePath"))
        {
          if (entity.BatchFilePath != attributes["BatchFilePath"])
          {
            return false;
          }
        }
        else if (entity.BatchFilePath != null)
        {
          return false;
        }
      }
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
          // A missing Name matches only an empty string; a null Name counts as different.
          return false;
        }
      }
      if (ExecuteAttributeMerge("IsMajorRelease", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("IsMajorRelease"))
        {
          if (entity.IsMajorRelease != XmlConvert.ToBoolean(attributes["IsMajorRelease"]))
          {
            return false;
          }
        }
        else if (entity.IsMajorRelease != false)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("TempDefaultBuildTime", attributesToIgnoreByUpdate))
      {
        if (attributes.ContainsKey("TempDefaultBuildTime"))
        {
          if (entity.TempDefaultBuildTime != XmlConvert.ToInt64(attributes["TempDefaultBuildTime"]))
          {
            return false;
          }
        }
        else if (entity.TempDefaultBuildTime != null)
        {
          return false;
        }
      }
      // Reached only when every attribute that was checked matched.
      return true;
    }
    /// <summary>
    /// Compares the three reference slots in the same order as UpdateReferences and stops at the
    /// first decisive result. A slot present in the XML but empty on the entity is NotEqual. A slot
    /// absent from the XML but set on the entity is also NotEqual. If an old id cannot be mapped
    /// yet, the result is Undetermined, and later slots are not checked.
    /// </summary>
    public override ComparisionState CheckEqualityOnReferences(Release entity, Dictionary<string, string> references, ImportContext context)
    {
      if (references.ContainsKey("ExtendingRelease"))
      {
        // This check runs before the null-value test below, so a key with a null old id still
        // counts as NotEqual when the entity has no link.
        if (entity.ExtendingRelease == null)
        {
          return ComparisionState.NotEqual;
        }

        string delegateEntityOldId = references["ExtendingRelease"];
        // With a null old id and an existing link, the lookup is skipped and this slot counts as
        // matching.
        if (delegateEntityOldId != null)
        {
          Release delegateEntity = context.ReleaseImportInstance.QueryNewEntityForOldId(delegateEntityOldId, context);
          if (delegateEntity == null)
          {
            return ComparisionState.Undetermined;
          }
          // The existing link and the resolved target are compared by their Id values rather than
          // by instance.
          if (entity.ExtendingRelease.Id != delegateEntity.Id)
          {
            return ComparisionState.NotEqual;
          }
        }
      }
      else if (entity.ExtendingRelease != null)
      {
        return ComparisionState.NotEqual;
      }
      if (references.ContainsKey("ExtendedRelease"))
      {
        if (entity.ExtendedRelease == null)
        {
          return ComparisionState.NotEqual;
        }

        string delegateEntityOldId = references["ExtendedRelease"];
        if (delegateEntityOldId != null)
        {
          Release delegateEntity = context.ReleaseImportInstance.QueryNewEntityForOldId(delegateEntityOldId, context);
          if (delegateEntity == null)
          {
            return ComparisionState.Undetermined;
          }
          if (entity.ExtendedRelease.Id != delegateEntity.Id)
          {
            return ComparisionState.NotEqual;
          }
        }
      }
      else if (entity.ExtendedRelease != null)
      {
        return ComparisionState.NotEqual;
      }
      if (references.ContainsKey("ExtendedUpdate"))
      {
        if (entity.ExtendedUpdate == null)
        {
          return ComparisionState.NotEqual;
        }

        string delegateEntityOldId = references["ExtendedUpdate"];
        if (delegateEntityOldId != null)
        {
          // Update targets resolve through UpdateImportInstance, as in UpdateReferences.
          Update delegateEntity = context.UpdateImportInstance.QueryNewEntityForOldId(delegateEntityOldId, context);
          if (delegateEntity == null)
          {
            return ComparisionState.Undetermined;
          }
          if (entity.ExtendedUpdate.Id != delegateEntity.Id)
          {
            return ComparisionState.NotEqual;
          }
        }
      }
      else if (entity.ExtendedUpdate != null)
      {
        return ComparisionState.NotEqual;
      }
      return ComparisionState.Equal;
    }
    /// <summary>
    /// Reports Equal without reading the reader; together with CheckEqualityOnFileStreams returning
    /// true, file streams never make a Release differ.
    /// </summary>
    public override ComparisionState PerformPreliminaryFileStreamCheck(Release entity, XmlReader reader, ImportContext context)
    {
      return ComparisionState.Equal;
    }
    public override bool CheckEqualityOnFileStreams(Release entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      return true;
    }
    /// <summary>
    /// Builds a new dictionary holding only the fourteen known attributes and drops any other keys.
    /// Five attributes with non-null defaults are always present, filled with the text of their
    /// default when missing; the rest are copied only when present. For example,
    /// {"Name":"R1","Foo":"x"} gives Name "R1", both product codes as Guid.Empty text,
    /// IsRelativePath and IsMajorRelease as "false", and no Foo.
    /// </summary>
    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
      Dictionary<string, string> newXmlAttributeDictionary = new Dictionary<string, string>();
      if (xmlAttributes.ContainsKey("ServerProductCode"))
      {
        newXmlAttributeDictionary.Add("ServerProductCode", xmlAttributes["ServerProductCode"]);
      }
      else
      {
        // The default is stored as text, so parsing it later with XmlConvert.ToGuid yields
        // Guid.Empty again.
        newXmlAttributeDictionary.Add("ServerProductCode", XmlConvert.ToString(Guid.Empty));
      }
      if (xmlAttributes.ContainsKey("ClientProductCode"))
      {
        newXmlAttributeDictionary.Add("ClientProductCode", xmlAttributes["ClientProductCode"]);
      }
      else
      {
        newXmlAttributeDictionary.Add("ClientProductCode", XmlConvert.ToString(Guid.Empty));
      }
      if (xmlAttributes.ContainsKey("Path"))
      {
        newXmlAttributeDictionary.Add("Path", xmlAttributes["Path"]);
      }
      if (xmlAttributes.ContainsKey("IsRelativePath"))
      {
        newXmlAttributeDictionary.Add("IsRelativePath", xmlAttributes["IsRelativePath"]);
      }
      else
      {
        // XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean reads back as
        // false.
        newXmlAttributeDictionary.Add("IsRelativePath", XmlConvert.ToString(false));
      }
      if (xmlAttributes.ContainsKey("MajorVersion"))
      {
        newXmlAttributeDictionary.Add("MajorVersion", xmlAttributes["MajorVersion"]);
      }
      if (xmlAttributes.ContainsKey("MinorVersion"))
      {
        newXmlAttributeDictionary.Add("MinorVersion", xmlAttributes["MinorVersion"]);
      }
      if (xmlAttributes.ContainsKey("LicenseServerProductCode"))
      {
        newXmlAttributeDictionary.Add("LicenseServerProductCode", xmlAttributes["LicenseServerProductCode"]);
      }
      if (xmlAttributes.ContainsKey("LicenseClientProductCode"))
      {
        newXmlAttributeDictionary.Add("LicenseClientProductCode", xmlAttributes["LicenseClientProductCode"]);
      }
      if (xmlAttributes.ContainsKey("WebClientProductCode"))
      {
        newXmlAttributeDictionary.Add("WebClientProductCode", xmlAttributes["WebClientProductCode"]);
      }
      if (xmlAttributes.ContainsKey("LicenseWebClientProductCode"))
      {
        newXmlAttributeDictionary.Add("LicenseWebClientProductCode", xmlAttributes["LicenseWebClientProductCode"]);
      }
      if (xmlAttributes.ContainsKey("BatchFilePath"))
      {
        newXmlAttributeDictionary.Add("BatchFilePath", xmlAttributes["BatchFilePath"]);
      }
      if (xmlAttributes.ContainsKey("Name"))
      {
        newXmlAttributeDictionary.Add("Name", xmlAttributes["Name"]);
      }
      else
      {
        newXmlAttributeDictionary.Add("Name", string.Empty);
      }
      if (xmlAttributes.ContainsKey("IsMajorRelease"))
      {
        newXmlAttributeDictionary.Add("IsMajorRelease", xmlAttributes["IsMajorRelease"]);
      }
      else
      {
        newXmlAttributeDictionary.Add("IsMajorRelease", XmlConvert.ToString(false));
      }
      if (xmlAttributes.ContainsKey("TempDefaultBuildTime"))
      {
        newXmlAttributeDictionary.Add("TempDefaultBuildTime", xmlAttributes["TempDefaultBuildTime"]);
      }
      return newXmlAttributeDictionary;
    }

    /// <summary>
    /// Keeps only the three known reference keys and copies their values as given, null included; a
    /// missing key stays missing, which UpdateReferences treats differently from a null value.
    /// </summary>
    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
      Dictionary<string, string> newXmlReferencesDictionary = new Dictionary<string, string>();
      if (xmlReferences.ContainsKey("ExtendingRelease"))
      {
        newXmlReferencesDictionary.Add("ExtendingRelease", xmlReferences["ExtendingRelease"]);
      }
      if (xmlReferences.ContainsKey("ExtendedRelease"))
      {
        newXmlReferencesDictionary.Add("ExtendedRelease", xmlReferences["ExtendedRelease"]);
      }
      if (xmlReferences.ContainsKey("ExtendedUpdate"))
      {
        newXmlReferencesDictionary.Add("ExtendedUpdate", xmlReferences["ExtendedUpdate"]);
      }
      return newXmlReferencesDictionary;
    }

    /// <summary>
    /// Registers the existing children of the stored Release in ImportInformation, one collection
    /// after another; each helper loads the Release again by entityIdentifier.Id.
    /// </summary>
    public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
    {
      ReadComponentReferencesChild(entityIdentifier, context);
      ReadDevTemplateReferencesChild(entityIdentifier, context);
      ReadProductionSnapshotsChild(entityIdentifier, context);
      ReadUpdatesChild(entityIdentifier, context);
      ReadPatchesChild(entityIdentifier, context);
    }
    /// <summary>
    /// Passes each of the five collection names, together with the replication point, to
    /// RemoveChildrenFromCollection, in the same order as ReadChildEntities.
    /// </summary>
    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context,
        ReplicationPointInformation replicationPoint)
    {
      this.RemoveChildrenFromCollection("ComponentReferences", entityIdentifier, context, replicationPoint);
      this.RemoveChildrenFromCollection("DevTemplateReferences", entityIdentifier, context, replicationPoint);
      this.RemoveChildrenFromCollection("ProductionSnapshots", entityIdentifier, context, replicationPoint);
      this.RemoveChildrenFromCollection("Updates", entityIdentifier, context, replicationPoint);
      this.RemoveChildrenFromCollection("Patches", entityIdentifier, context, replicationPoint);
    }
    /// <summary>
    /// Converts one attribute's text to the type used on the entity: Guid for the product codes and
    /// WebClientProductCode, bool for the two flags, long for versions, license codes and
    /// TempDefaultBuildTime, and the raw string for the paths and Name. An unknown name returns
    /// false with value null. A known name with unparsable text throws rather than returning false;
    /// for example, "abc" for MajorVersion raises FormatException.
    /// </summary>
    public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
    {
      value = null;
      if (attributeName == "ServerProductCode")
      {
        value = XmlConvert.ToGuid(attributeValue);
        return true;
      }
      if (attributeName == "ClientProductCode")
      {
        value = XmlConvert.ToGuid(attributeValue);
        return true;
      }
      if (attributeName == "Path")
      {
        value = attributeValue;
        return true;
      }
      if (attributeName == "IsRelativePath")
      {
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      if (attributeName == "MajorVersion")
      {
        value = XmlConvert.ToInt64(attributeValue);
        return true;
      }
      if (attributeName == "MinorVersion")
      {
        value = XmlConvert.ToInt64(attributeValue);
        return true;
      }
      if (attributeName == "LicenseServerProductCode")
      {
        value = XmlConvert.ToInt64(attributeValue);
        return true;
      }
      if (attributeName == "LicenseClientProductCode")
      {
        value = XmlConvert.ToInt64(attributeValue);
        return true;
      }
      if (attributeName == "WebClientProductCode")
      {
        value = XmlConvert.ToGuid(attributeValue);
        return true;
      }
      if (attributeName == "LicenseWebClientProductCode")
      {
        value = XmlConvert.ToInt64(attributeValue);
        return true;
      }
      if (attributeName == "BatchFilePath")
      {
        value = attributeValue;
        return true;
      }
      if (attributeName == "Name")
      {
        value = attributeValue;
        return true;
      }
      if (attributeName == "IsMajorRelease")
      {
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      if (attributeName == "TempDefaultBuildTime")
      {
        value = XmlConvert.ToInt64(attributeValue);
        return true;
      }
      return false;
    }
    /// <summary>
    /// Lists the three reference slots used by UpdateReferences and CheckEqualityOnReferences; the
    /// sequence is produced lazily each time it is enumerated.
    /// </summary>
    public override IEnumerable<string> GetReferenceNames(ImportContext context)
    {
      yield return "ExtendingRelease";
      yield return "ExtendedRelease";
      yield return "ExtendedUpdate";
    }
    /// <summary>
    /// These are the same fourteen names, in the same order, as the blocks in UpdateAttributes and
    /// CheckEqualityOnAttributes.
    /// </summary>
    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
      yield return "ServerProductCode";
      yield return "ClientProductCode";
      yield return "Path";
      yield return "IsRelativePath";
      yield return "MajorVersion";
      yield return "MinorVersion";
      yield return "LicenseServerProductCode";
      yield return "LicenseClientProductCode";
      yield return "WebClientProductCode";
      yield return "LicenseWebClientProductCode";
      yield return "BatchFilePath";
      yield return "Name";
      yield return "IsMajorRelease";
      yield return "TempDefaultBuildTime";
    }
    /// <summary>
    /// Returns a new empty list on each call, so no Release collection is reported as a
    /// single-child collection.
    /// </summary>
    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
      return new List<string>();
    }
    public override void ResetRequiredReferences(Release entity, ImportContext context)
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
    /// Loads the Release named by entityIdentifier and records each ComponentReference child under
    /// "ComponentReferences". Each record holds the runtime type, the identifier from
    /// EntityManager, and the uuid, ouid, cuid and deviance identifier supplied by the
    /// ComponentReference importer.
    /// </summary>
    private void ReadComponentReferencesChild(EntityIdentifier entityIdentifier, ImportContext context)
    {
      Release release = EntityManager.Load<Release>(entityIdentifier.Id, context);
      // Accepts every child, so the Where call passes the whole collection through.
      System.Func<ComponentReference, bool> childFilter = delegate (ComponentReference childEntityInstance)
      {
        return true;
      };
      // Where is lazy; the collection is only walked by the foreach below.
      System.Collections.Generic.IEnumerable<ComponentReference> childEntities = release.ComponentReferences.Where(childFilter);
      foreach (ComponentReference childEntity in childEntities)
      {
        // The type from GetType is recorded, so a child of a derived type is registered under its
        // own type rather than as ComponentReference.
        context.ImportInformation.AddChildEntity(entityIdentifier, "ComponentReferences",
          new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.ComponentReferenceImportInstance.GetUuid(childEntity, context),
                                     context.ComponentReferenceImportInstance.GetOuid(childEntity, context), context.ComponentReferenceImportInstance.GetCuid(childEntity, context), context.ComponentReferenceImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
      }
    }
    /// <summary>
    /// Same pattern as ReadComponentReferencesChild, for the Updates collection, with identifiers
    /// taken from UpdateImportInstance.
    /// </summary>
    private void ReadUpdatesChild(EntityIdentifier entityIdentifier, ImportContext context)
    {
      Release release = EntityManager.Load<Release>(entityIdentifier.Id, context);
      System.Func<Update, bool> childFilter = delegate (Update childEntityInstance)
      {
        return true;
      };
      System.Collections.Generic.IEnumerable<Update> childEntities = release.Updates.Where(childFilter);
      foreach (Update childEntity in childEntities)
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "Updates", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.UpdateImportInstance.GetUuid(childEntity, context),
                                                                       context.UpdateImportInstance.GetOuid(childEntity, context), context.UpdateImportInstance.GetCuid(childEntity, context), context.UpdateImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
      }
    }
    /// <summary>
    /// Same pattern as ReadComponentReferencesChild, for DevTemplateReferences, with identifiers
    /// taken from DevTemplateReferenceImportInstance.
    /// </summary>
    private void ReadDevTemplateReferencesChild(EntityIdentifier entityIdentifier, ImportContext context)
    {
      Release release = EntityManager.Load<Release>(entityIdentifier.Id, context);
      System.Func<DevTemplateReference, bool> childFilter = delegate (DevTemplateReference childEntityInstance)
      {
        return true;
      };
      System.Collections.Generic.IEnumerable<DevTemplateReference> childEntities = release.DevTemplateReferences.Where(childFilter);
      foreach (DevTemplateReference childEntity in childEntities)
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "DevTemplateReferences", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.DevTemplateReferenceImportInstance.GetUuid(childEntity, context),
                                                                       context.DevTemplateReferenceImportInstance.GetOuid(childEntity, context), context.DevTemplateReferenceImportInstance.GetCuid(childEntity, context), context.DevTemplateReferenceImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
      }
    }
    /// <summary>
    /// Same pattern as ReadComponentReferencesChild, for Patches, with identifiers taken from
    /// PatchImportInstance.
    /// </summary>
    private void ReadPatchesChild(EntityIdentifier entityIdentifier, ImportContext context)
    {
      Release release = EntityManager.Load<Release>(entityIdentifier.Id, context);
      System.Func<Patch, bool> childFilter = delegate (Patch childEntityInstance)
      {
        return true;
      };
      System.Collections.Generic.IEnumerable<Patch> childEntities = release.Patches.Where(childFilter);
      foreach (Patch childEntity in childEntities)
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "Patches", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.PatchImportInstance.GetUuid(childEntity, context),
                                                                       context.PatchImportInstance.GetOuid(childEntity, context), context.PatchImportInstance.GetCuid(childEntity, context), context.PatchImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
      }
    }
    /// <summary>
    /// Same pattern as ReadComponentReferencesChild, for ProductionSnapshots, with identifiers
    /// taken from ProductionSnapshotImportInstance.
    /// </summary>
    private void ReadProductionSnapshotsChild(EntityIdentifier entityIdentifier, ImportContext context)
    {
      Release release = EntityManager.Load<Release>(entityIdentifier.Id, context);
      System.Func<ProductionSnapshot, bool> childFilter = delegate (ProductionSnapshot childEntityInstance)
      {
        return true;
      };
      System.Collections.Generic.IEnumerable<ProductionSnapshot> childEntities = release.ProductionSnapshots.Where(childFilter);
      foreach (ProductionSnapshot childEntity in childEntities)
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "ProductionSnapshots", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context),
                                                                       context.ProductionSnapshotImportInstance.GetUuid(childEntity, context),
                                                                       context.ProductionSnapshotImportInstance.GetOuid(childEntity, context),
                                                                       context.ProductionSnapshotImportInstance.GetCuid(childEntity, context),
                                                                       context.ProductionSnapshotImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
      }
    }
  }
}
