/*
 * Maps a Patch entity to and from XMI import data: it copies and compares four attributes (Path,
 * IsRelativePath, PatchVersion, Name), one ProductionSnapshot reference and two child collections,
 * ComponentReferences and DevTemplateReferences. GetAttributes and GetReferences reduce raw XML
 * dictionaries to those keys and fill defaults for IsRelativePath and Name. UpdateAttributes and
 * CheckEqualityOnAttributes then apply or compare the same keys with matching defaults, and
 * UpdateReferences and CheckEqualityOnReferences do the same for the reference. Child elements go
 * through MergeChildElement, while ReadChildEntities and RemoveChildren work on stored children by
 * collection name. ProductionSnapshot targets are resolved from old ids through the import
 * instance held on the shared ImportContext.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  public class PatchImport : EntityImportBase<Patch, ImportContext>
  {
    #region Functions for updating required references
    /// <summary>
    /// Patch has no required references to fix up, so this reports success without reading the
    /// reader, references or context.
    /// </summary>
    public override RequiredReferencesState UpdateRequiredReferences( Patch entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
      return RequiredReferencesState.RequiredReferencesUpdated;
    }
    #endregion // Functions for updating required references

    #region Functions for updating attributes
    public override void UpdateAttributes(Patch entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // Fetched once and consulted for each attribute; an attribute for which
      // ExecuteAttributeMerge returns false keeps its current value on the entity.
      IList<string> ignoredExecuteAttributeMerge = GetAttributesToIgnoreByUpdate(entity, context);

      if (ExecuteAttributeMerge("Path", ignoredExecuteAttributeMerge))
      {
        // A missing key clears Path to null; a present key is copied as is, even when it holds an
        // empty string.
        if (attributes.ContainsKey("Path"))
        {
          entity.Path = attributes["Path"];
        }
        else
        {
          entity.Path = null;
        }
      }
      if (ExecuteAttributeMerge("IsRelativePath", ignoredExecuteAttributeMerge))
      {
        if (attributes.ContainsKey("IsRelativePath"))
        {
          // XmlConvert accepts only xsd:boolean text ("true", "false", "1", "0") and throws
          // FormatException otherwise; for example "1" sets IsRelativePath to true.
          entity.IsRelativePath = XmlConvert.ToBoolean(attributes["IsRelativePath"]);
        }
        else
        {
          // Missing means false; GetAttributes already inserts "false" for this key, so this
          // branch matters only for dictionaries not produced by GetAttributes.
          entity.IsRelativePath = false;
        }
      }
      if (ExecuteAttributeMerge("PatchVersion", ignoredExecuteAttributeMerge))
      {
        if (attributes.ContainsKey("PatchVersion"))
        {
          // Parsed as xsd:long, so "42" becomes 42, and non-numeric text or a value outside the
          // Int64 range throws. PatchVersion is nullable, so an absent key stores null rather than
          // 0.
          entity.PatchVersion = XmlConvert.ToInt64(attributes["PatchVersion"]);
        }
        else
        {
          entity.PatchVersion = null;
        }
      }
      if (ExecuteAttributeMerge("Name", ignoredExecuteAttributeMerge))
      {
        if (attributes.ContainsKey("Name"))
        {
          entity.Name = attributes["Name"];
        }
        else
        {
          // Name defaults to an empty string, not null, matching the default that GetAttributes
          // supplies and the comparison in CheckEqualityOnAttributes.
          entity.Name = string.Empty;
        }
      }
    }
    #endregion // Functions for updating attributes

    #region Functions for updating file streams
    /// <summary>
    /// Patch carries no file streams here, so both methods leave the entity untouched; the matching
    /// checks further down report equality.
    /// </summary>
    public override void ReadFileStreamReference(Patch entity, XmlReader reader, ImportContext context)
    {
    }

    public override void UpdateFileStream(Patch entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
    }
    #endregion // Functions for updating file streams

    #region Function for updating references
    public override void UpdateReferences(Patch entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
      // A present key has three outcomes: a resolved snapshot is assigned, an unresolved old id is
      // recorded as missing on the context, or a null value is ignored and the current reference
      // stays.
      if (references.ContainsKey("ProductionSnapshot"))
      {
        string productionSnapshotOldId = references["ProductionSnapshot"];
        if (productionSnapshotOldId != null)
        {
          var child = context.ProductionSnapshotImportInstance.QueryNewEntityForOldId(productionSnapshotOldId, context);
          if (child != null)
          {
            entity.ProductionSnapshot = child;
          }
          else
          {
            // Records the old snapshot id together with this entity, its old id and the property
            // name on the context instead of assigning anything.
            context.AddMissingReferenceAttribute(productionSnapshotOldId, entity, oldId, "ProductionSnapshot");
          }
        }
      }
      else
      {
        // Only an absent key combined with removeReferences clears the reference; without the flag
        // an absent key leaves it unchanged.
        if (removeReferences == true)
        {
          entity.ProductionSnapshot = null;
        }
      }
    }
    #endregion // Function for updating references

    #region Functions for updating child entities
    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode )
    {
      // Elements outside the configured entities namespace are reported as not handled.
      if (Equals( xmlReader.NamespaceURI, context.Configuration.EntitiesNamespace) == false)
      {
        return ChildMergeState.NonHandledChild;
      }

      string entityTypeName = GetEntityTypeName(xmlReader);

      // This check runs before the local name is examined, so any element in the entities
      // namespace that lacks a type name throws, even one that would otherwise fall to the default
      // case.
      if (entityTypeName == null )
      {
        throw new ImportException( "Child entity must provide a type name.");
      }
      EntityImportIdentifier childEntityIdentifier = null;
      switch (xmlReader.LocalName)
      {
        case "ComponentReferences":
        {
          // Outside Update mode, MergeChildCollection may fill childEntityIdentifier through the
          // ref argument; in Update mode it stays null when handed to MergeOrCreateEntity.
          if (context.Configuration.ImportMode != ImportMode.Update)
          {
            MergeChildCollection( xmlReader, entityIdentifier, "ComponentReferences", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childEntityIdentifier);
          }
          return MergeOrCreateEntity( xmlReader, entityTypeName, entityIdentifier, "ComponentReferences", childEntityIdentifier, context, parentImportMode);
        }
        case "DevTemplateReferences":
        {
          if (context.Configuration.ImportMode != ImportMode.Update)
          {
            MergeChildCollection( xmlReader, entityIdentifier, "DevTemplateReferences", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childEntityIdentifier);
          }
          return MergeOrCreateEntity( xmlReader, entityTypeName, entityIdentifier, "DevTemplateReferences", childEntityIdentifier, context, parentImportMode);
        }
        // Any other child name is reported as not handled; the two handled names are the same ones
        // IsXmiChildElement accepts.
        default:
          return ChildMergeState.NonHandledChild;
      }
    }
    #endregion // Functions for updating child entities

    #region Function for updating Parent
    public override void SetParent( Patch entity, object parent, string parentChildPropertyName, ImportContext context)
    {
      // The parent is attached only through a property named "Patches": a Release parent sets
      // Release, an Update parent sets Update, and any other parent or property name changes
      // nothing.
      if (parent is Release && Equals( parentChildPropertyName, "Patches"))
      {
        entity.Release = (Release)parent;
      }
      if (parent is Update && Equals( parentChildPropertyName, "Patches"))
      {
        entity.Update = (Update)parent;
      }
    }
    #endregion // Function for updating Parent

    #region Functions for updating identifiers
    /// <summary>
    /// True because Patch stores Uuid, Ouid and Cuid, which the getters and setters below convert
    /// between Guid and string.
    /// </summary>
    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
      return true;
    }

    public override void SetUuid( Patch entity, string uuid, ImportContext context)
    {
      // XmlConvert.ToGuid throws FormatException on text that is not a GUID instead of storing a
      // default; the Ouid and Cuid setters behave the same way.
      entity.Uuid = XmlConvert.ToGuid( uuid);
    }

    public override string GetUuid( Patch entity, ImportContext context)
    {
      // XmlConvert writes the Guid in lowercase hyphenated form, which ToGuid in the setters reads
      // back.
      return XmlConvert.ToString( entity.Uuid);
    }

    public override void SetOuid( Patch entity, string ouid, ImportContext context)
    {
      entity.Ouid = XmlConvert.ToGuid( ouid);
    }

    public override string GetOuid( Patch entity, ImportContext context)
    {
      return XmlConvert.ToString( entity.Ouid);
    }

    public override void SetCuid( Patch entity, string cuid, ImportContext context)
    {
      entity.Cuid = XmlConvert.ToGuid( cuid);
    }

    public override string GetCuid( Patch entity, ImportContext context)
    {
      return XmlConvert.ToString( entity.Cuid);
    }
    #endregion // Functions for updating identifiers

    public override void SetIsStub( Patch entity, bool value, ImportContext context)
    {
      entity.Stub = value;
    }

    #region Determine element container
    /// <summary>
    /// Accepts the same two collection names that MergeChildElement handles; any other name returns
    /// false.
    /// </summary>
    public override bool IsXmiChildElement(string localName, ImportContext context)
    {
      var isChild = false;
      switch (localName)
      {
        case "ComponentReferences":
        {
          isChild = true;
          break;
        }
        case "DevTemplateReferences":
        {
          isChild = true;
          break;
        }
      }

      return isChild;
    }
    #endregion // Determine element container

    #region Functions for checking attribute values
    public override bool CheckEqualityOnAttributes( Patch entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // Mirrors UpdateAttributes with the same ignore list and the same defaults, so an entity
      // just updated from these attributes compares equal.
      var ignoredExecuteAttributeMerge = GetAttributesToIgnoreByUpdate(entity, context);

      if (ExecuteAttributeMerge("Path", ignoredExecuteAttributeMerge))
      {
        if (attributes.ContainsKey("Path"))
        {
          if (entity.Path != attributes["Path"])
          {
            return false;
          }
        }
        else
        {
          if (entity.Path != null)
          {
           return false;
          }
        }
      }
      if (ExecuteAttributeMerge("IsRelativePath", ignoredExecuteAttributeMerge))
      {
        if (attributes.ContainsKey("IsRelativePath"))
        {
          if (entity.IsRelativePath != XmlConvert.ToBoolean(attributes["IsRelativePath"]))
          {
            return false;
          }
        }
        else
        {
          // A missing key counts as false, so IsRelativePath true checked against a dictionary
          // without the key returns false.
          if (entity.IsRelativePath == true)
          {
           return false;
          }
        }
      }
      if (ExecuteAttributeMerge("PatchVersion", ignoredExecuteAttributeMerge))
      {
        if (attributes.ContainsKey("PatchVersion"))
        {
          // Lifted comparison: a null PatchVersion checked against "5" is unequal. Malformed
          // numbers throw here, as they do in UpdateAttributes.
          if (entity.PatchVersion != XmlConvert.ToInt64(attributes["PatchVersion"]))
          {
            return false;
          }
        }
        else
        {
          if (entity.PatchVersion != null)
          {
           return false;
          }
        }
      }
      if (ExecuteAttributeMerge("Name", ignoredExecuteAttributeMerge))
      {
        if (attributes.ContainsKey("Name"))
        {
          if (entity.Name != attributes["Name"])
          {
            return false;
          }
        }
        else
        {
          // A null Name also differs from the empty-string default, so a stored null returns
          // false.
          if (entity.Name != string.Empty)
          {
           return false;
          }
        }
      }

      // Reached only when every attribute not on the ignore list matched.
      return true;
    }
    #endregion // Functions for checking attribute values

    #region Functions for checking reference values
    public override ComparisionState CheckEqualityOnReferences( Patch entity, Dictionary<string, string> references, ImportContext context)
    {
      if (references.ContainsKey("ProductionSnapshot"))
      {
        // A present key with no stored snapshot counts as a difference before the old id is even
        // resolved.
        if (entity.ProductionSnapshot == null)
        {
          return ComparisionState.ExistingNotEqualToImport;
        }

        string productionSnapshotOldId = references["ProductionSnapshot"];
        // When the key holds null and a snapshot is stored, control falls through and the result
        // is equal.
        if (productionSnapshotOldId != null)
        {
          var child = context.ProductionSnapshotImportInstance.QueryNewEntityForOldId(productionSnapshotOldId, context);

          if (child == null)
          {
            // An old id that cannot yet be mapped to a new snapshot yields PreservationRequired
            // rather than a verdict.
            return ComparisionState.PreservationRequired;
          }
          // Snapshots are compared by Id, not by instance.
          if (entity.ProductionSnapshot.Id != child.Id)
          {
            return ComparisionState.ExistingNotEqualToImport;
          }
        }
      }
      else
      {
        if (entity.ProductionSnapshot != null)
        {
          return ComparisionState.ExistingNotEqualToImport;
        }
      }

      return ComparisionState.ExistingEqualToImport;
    }
    #endregion // Functions for checking reference values

    #region Functions for checking file stream values
    /// <summary>
    /// File streams are not compared for Patch; both checks always report equality.
    /// </summary>
    public override ComparisionState PerformPreliminaryFileStreamCheck(Patch entity, XmlReader reader, ImportContext context)
    {
      return ComparisionState.ExistingEqualToImport;
    }

    public override bool CheckEqualityOnFileStreams(Patch entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      return true;
    }
    #endregion // Functions for checking file stream values

    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
      Dictionary<string, string> returnValue = new Dictionary<string, string>();

      // Only the four Patch attributes are copied; other XML attributes are dropped.
      if (xmlAttributes.ContainsKey("Path"))
      {
        returnValue.Add("Path", xmlAttributes["Path"]);
      }
      if (xmlAttributes.ContainsKey("IsRelativePath"))
      {
        returnValue.Add("IsRelativePath", xmlAttributes["IsRelativePath"]);
      }
      else
      {
        // Defaults are filled here for IsRelativePath and Name only. Path and PatchVersion stay
        // absent, so UpdateAttributes sets them to null.
        returnValue.Add("IsRelativePath", XmlConvert.ToString(false));
      }
      if (xmlAttributes.ContainsKey("PatchVersion"))
      {
        returnValue.Add("PatchVersion", xmlAttributes["PatchVersion"]);
      }
      if (xmlAttributes.ContainsKey("Name"))
      {
        returnValue.Add("Name", xmlAttributes["Name"]);
      }
      else
      {
        returnValue.Add("Name", string.Empty);
      }
      return returnValue;
    }

    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
      var returnValue = new Dictionary<string,string>();

      // Only ProductionSnapshot is kept; an absent key is what UpdateReferences treats as a
      // reference it may remove.
      if (xmlReferences.ContainsKey("ProductionSnapshot"))
      {
        returnValue.Add("ProductionSnapshot", xmlReferences["ProductionSnapshot"]);
      }

      return returnValue;
    }

    /// <summary>
    /// Registers the stored children of both collections with context.ImportInformation, keyed by
    /// this entity and the collection name.
    /// </summary>
    public override void ReadChildEntities( EntityIdentifier entityIdentifier, ImportContext context)
    {
      ReadComponentReferencesChild( entityIdentifier, context);
      ReadDevTemplateReferencesChild( entityIdentifier, context);
    }

    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
    {
      // Uses the same collection names as MergeChildElement and ReadChildEntities.
      RemoveChildrenFromCollection("ComponentReferences", entityIdentifier, context, replicationPoint);
      RemoveChildrenFromCollection("DevTemplateReferences", entityIdentifier, context, replicationPoint);
    }

    /// <summary>
    /// Converts one attribute to its typed value. Unknown names return false with value null, while
    /// a malformed boolean or number throws instead of returning false.
    /// </summary>
    public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
    {
      value = null;
      if (Equals(attributeName,"Path"))
      {
        value = attributeValue;
        return true;
      }
      if (Equals(attributeName,"IsRelativePath"))
      {
        value = XmlConvert.ToBoolean( attributeValue);
        return true;
      }
      if (Equals(attributeName,"PatchVersion"))
      {
        value = XmlConvert.ToInt64( attributeValue);
        return true;
      }
      if (Equals(attributeName,"Name"))
      {
        value = attributeValue;
        return true;
      }

      return false;
    }

    public override IEnumerable<string> GetReferenceNames( ImportContext context)
    {
      // ProductionSnapshot is the only reference name, matching GetReferences.
      yield return "ProductionSnapshot";

    }

    public override IEnumerable<string> GetAttributeNames( ImportContext context)
    {
      // Yields the four attribute names in the order this class processes them elsewhere.
      yield return "Path";

      yield return "IsRelativePath";

      yield return "PatchVersion";

      yield return "Name";
    }

    public override IEnumerable<string> GetSingleChildCollectionNames( ImportContext context)
    {
      // Patch has no single-child collections, so an empty list is returned.
      return new List<string>();
    }

    /// <summary>
    /// Patch has no required references, so there is nothing to reset.
    /// </summary>
    public override void ResetRequiredReferences( Patch entity, ImportContext context)
    {
    }

    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
      // Adds nothing specific to Patch; GetAttributes already supplies the defaults for
      // IsRelativePath and Name.
      base.EnsureAttributeExists(attributes, context);
    }
    #region Private functions for Loading child entities
    private void ReadComponentReferencesChild( EntityIdentifier entityIdentifier, ImportContext context)
    {
      // Loads the Patch by id through EntityManager; ReadDevTemplateReferencesChild loads it again
      // separately.
      var parentEntity = EntityManager.Load<Ixtevo.Objectif.Components.EntityComponent.Entities.Patch>(entityIdentifier.Id, context);
      // The predicate accepts every child, so all ComponentReferences are registered.
      var childEntities = parentEntity.ComponentReferences.Where( childEntityInstance => true);

      foreach (var childEntity in childEntities)
      {
        // Each child's identifier combines its runtime type, its EntityManager identifier, and the
        // Uuid, Ouid, Cuid and deviance identifier from the ComponentReference import instance.
        context.ImportInformation.AddChildEntity( entityIdentifier, "ComponentReferences",
          new EntityImportIdentifier(
          childEntity.GetType(),
          EntityManager.GetIdentifier(childEntity, context),
          context.ComponentReferenceImportInstance.GetUuid(childEntity, context),
          context.ComponentReferenceImportInstance.GetOuid(childEntity, context),
          context.ComponentReferenceImportInstance.GetCuid(childEntity, context),
          context.ComponentReferenceImportInstance.GetDevianceEntityIdentifier(childEntity, context)
          ));
      }
    }

    private void ReadDevTemplateReferencesChild( EntityIdentifier entityIdentifier, ImportContext context)
    {
      var parentEntity = EntityManager.Load<Ixtevo.Objectif.Components.EntityComponent.Entities.Patch>(entityIdentifier.Id, context);
      // As with ComponentReferences, every DevTemplateReference is taken, and its identifiers come
      // from the DevTemplateReference import instance.
      var childEntities = parentEntity.DevTemplateReferences.Where( childEntityInstance => true);

      foreach (var childEntity in childEntities)
      {
        context.ImportInformation.AddChildEntity( entityIdentifier, "DevTemplateReferences",
          new EntityImportIdentifier(
          childEntity.GetType(),
          EntityManager.GetIdentifier(childEntity, context),
          context.DevTemplateReferenceImportInstance.GetUuid(childEntity, context),
          context.DevTemplateReferenceImportInstance.GetOuid(childEntity, context),
          context.DevTemplateReferenceImportInstance.GetCuid(childEntity, context),
          context.DevTemplateReferenceImportInstance.GetDevianceEntityIdentifier(childEntity, context)
          ));
      }
    }
    #endregion // Private functions for Loading child entities
  }
}
