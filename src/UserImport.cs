/*
 * Imports User entities from XMI XML into an NHibernate session, comparing incoming elements with
 * stored users and merging them. Most overrides first hand the shared part of the work to
 * context.IElementImportInstance and then add the User-specific part: ten scalar attributes, the
 * DatabaseUser reference resolved as a required reference, the GeographicalRegion reference, five
 * child collections and the single UserAccessRights child. Attribute and reference dictionaries
 * built by GetAttributes and GetReferences are what the equality checks and update methods read.
 * Outside plain Import mode, revision records come into play: Initialize registers deleted users,
 * and the modification and last-revision checks read the user's revision history.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Linq;
  using System.Xml;

  using NHibernate.Linq;
  using NHibernate.Criterion;

  using log4net;

  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

  /// <summary>
  /// Contains import handling of the entity User.
  /// </summary>
  public class UserImport : EntityImportBase<User, ImportContext>
  {
    /// <summary>
    /// Resolves the DatabaseUser reference. The IElement importer runs first, and if it reports
    /// Pending the user stays pending and nothing here is touched. The result is Completed once the
    /// reference is set, absent or rejected. It is Pending while the referenced DatabaseUser has no
    /// entity yet for its old XML id.
    /// </summary>
    public override RequiredReferencesState UpdateRequiredReferences(User entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
      var superResult = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
      // A Pending result from the shared part wins, so DatabaseUser is only resolved once the
      // shared required references are done.
      if(superResult == RequiredReferencesState.Pending)
      {
        return RequiredReferencesState.Pending;
      }

      // Stays null when the references carry no DatabaseUser key, so the assignment below then
      // clears any DatabaseUser the user already had.
      global::Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser databaseUser = null;
      if (references.ContainsKey("DatabaseUser"))
      {
        var xmlIdRefDatabaseUser = references["DatabaseUser"];
        // An invalid reference ends the method with Completed and skips the assignment, leaving
        // the user's current DatabaseUser as it was.
        if(!CheckReferenceIsValid(entity, entityId, oldId, xmlIdRefDatabaseUser, parentEntity, references, context))
        {
          return RequiredReferencesState.Completed;
        }
        // Looks up the entity the DatabaseUser importer holds for this old XML id; null means none
        // is available yet.
        databaseUser = context.DatabaseUserImportInstance.QueryNewEntityForOldId(xmlIdRefDatabaseUser, context);
        if (databaseUser == null)
        {
          // Records this user as waiting on the referenced DatabaseUser, passing the parent,
          // property name, import mode and reader along, then reports Pending.
          context.AddDependentUnsavedEntity(xmlIdRefDatabaseUser, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
          return RequiredReferencesState.Pending;
        }
        else
        {
          // Drops a waiting entry recorded by AddDependentUnsavedEntity for the same pair of ids,
          // if there is one.
          context.RemoveDependentUnsavedEntityIfExists(xmlIdRefDatabaseUser, oldId, parentEntity, xmlReader);
        }
      }

      ((User)entity).DatabaseUser = databaseUser;

      return RequiredReferencesState.Completed;
    }

    /// <summary>
    /// Copies the User's scalar attributes onto the entity after the IElement importer has set the
    /// shared ones. Each attribute is written only when ExecuteAttributeMerge allows it for the
    /// ignore list. A present value is parsed with XmlConvert or the context's enum converter. An
    /// absent one resets the property to its default (null, 0, false or ExportImportRights.None).
    /// For example, a dictionary without LockedOut sets LockedOut to 0 even if the stored user had
    /// 3. A value that fails to parse throws part way, after earlier properties were already
    /// written.
    /// </summary>
    public override void UpdateAttributes(User entity, Dictionary<string, string> attributes, ImportContext context)
    {
      context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
      // The ignore list is computed from the entity and context, so which attributes get merged
      // can differ between users.
      var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

      if (ExecuteAttributeMerge("Password", attributesToIgnore))
      {
        if (attributes.ContainsKey("Password"))
        {
                   ((User)entity).Password = attributes["Password"];
        }
        else
        {
                   ((User)entity).Password = null;
        }
      }
      // Numeric attributes go through XmlConvert.ToInt64, so they must be xs:long lexical values
      // such as "5" or "-1"; "5.0" or an empty string throws.
      if (ExecuteAttributeMerge("LockedOut", attributesToIgnore))
      {
        if (attributes.ContainsKey("LockedOut"))
        {
                   ((User)entity).LockedOut = XmlConvert.ToInt64(attributes["LockedOut"]);
        }
        else
        {
                   ((User)entity).LockedOut = 0;
        }
      }
      if (ExecuteAttributeMerge("UserType", attributesToIgnore))
      {
        if (attributes.ContainsKey("UserType"))
        {
                   ((User)entity).UserType = XmlConvert.ToInt64(attributes["UserType"]);
        }
        else
        {
                   ((User)entity).UserType = 0;
        }
      }
      if (ExecuteAttributeMerge("Rights", attributesToIgnore))
      {
        if (attributes.ContainsKey("Rights"))
        {
                   ((User)entity).Rights = XmlConvert.ToInt64(attributes["Rights"]);
        }
        else
        {
                   ((User)entity).Rights = 0;
        }
      }
      if (ExecuteAttributeMerge("LastLogin", attributesToIgnore))
      {
        if (attributes.ContainsKey("LastLogin"))
        {
                   ((User)entity).LastLogin = attributes["LastLogin"];
        }
        else
        {
                   ((User)entity).LastLogin = null;
        }
      }
      // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" after trimming whitespace;
      // anything else throws.
      if (ExecuteAttributeMerge("IsDisabled", attributesToIgnore))
      {
        if (attributes.ContainsKey("IsDisabled"))
        {
                   ((User)entity).IsDisabled = XmlConvert.ToBoolean(attributes["IsDisabled"]);
        }
        else
        {
                   ((User)entity).IsDisabled = false;
        }
      }
      if (ExecuteAttributeMerge("IsAdministrator", attributesToIgnore))
      {
        if (attributes.ContainsKey("IsAdministrator"))
        {
                   ((User)entity).IsAdministrator = XmlConvert.ToBoolean(attributes["IsAdministrator"]);
        }
        else
        {
                   ((User)entity).IsAdministrator = false;
        }
      }
      if (ExecuteAttributeMerge("DefaultRootPath", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultRootPath"))
        {
                   ((User)entity).DefaultRootPath = attributes["DefaultRootPath"];
        }
        else
        {
                   ((User)entity).DefaultRootPath = null;
        }
      }
      // The enum goes through context.XmlEnumConvert rather than XmlConvert, and a missing value
      // falls back to ExportImportRights.None.
      if (ExecuteAttributeMerge("ExportImportRights", attributesToIgnore))
      {
        if (attributes.ContainsKey("ExportImportRights"))
        {
                   ((User)entity).ExportImportRights = context.XmlEnumConvert.ToEnum<global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights>(attributes["ExportImportRights"]);
        }
        else
        {
                   ((User)entity).ExportImportRights = global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights.None;
        }
      }
      if (ExecuteAttributeMerge("OverrideExportImportRights", attributesToIgnore))
      {
        if (attributes.ContainsKey("OverrideExportImportRights"))
        {
                   ((User)entity).OverrideExportImportRights = XmlConvert.ToBoolean(attributes["OverrideExportImportRights"]);
        }
        else
        {
                   ((User)entity).OverrideExportImportRights = false;
        }
      }
    }

    /// <summary>
    /// File stream handling here and in UpdateFileStream is left entirely to the IElement importer;
    /// User contributes nothing beyond the delegation.
    /// </summary>
    public override void ReadFileStreamReference(User entity, XmlReader reader, ImportContext context)
    {
      context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
    }

    public override void UpdateFileStream(User entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
    }

    /// <summary>
    /// Applies the GeographicalRegion reference after the shared references. Unlike DatabaseUser,
    /// an unresolved region does not make the import pending. It is reported through
    /// AddMissingReferenceAttribute and the current region is kept. A missing key clears the region
    /// only when removeReferences is true, and a present key with a null value changes nothing.
    /// </summary>
    public override void UpdateReferences(User entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
      context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

      if (references.ContainsKey("GeographicalRegion"))
      {
        var xmlIdRefGeographicalRegion = references["GeographicalRegion"];
        if (xmlIdRefGeographicalRegion != null) //Handling of null xml attrib value e.g. xsi:nil="true"
        {
          var geographicalRegion = context.GeographicalRegionImportInstance.QueryNewEntityForOldId(xmlIdRefGeographicalRegion, context);
          if (geographicalRegion != null)
          {
            entity.GeographicalRegion = geographicalRegion;
          }
          else
          {
            context.AddMissingReferenceAttribute(xmlIdRefGeographicalRegion, entity, oldId, "GeographicalRegion");
          }
        }
      }
      else if(removeReferences)
      {
        entity.GeographicalRegion = null;
      }
    }

    /// <summary>
    /// Decides how a child XML element under a user is merged. The IElement importer gets the first
    /// say: Stop and SkipElement are returned as they are, and elements outside the configured
    /// entities namespace get ContinueWithDatabaseEntities. Known child names then go to
    /// MergeOrCreateEntity. In any mode other than Import, a matching child is first looked up
    /// through MergeChildCollection (five collections) or MergeSingleChild (UserAccessRights).
    /// Unknown names return ContinueWithDatabaseEntities.
    /// </summary>
    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
    {
      var childMergeResult = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
      if (childMergeResult == ChildMergeState.Stop || childMergeResult == ChildMergeState.SkipElement)
      {
        return childMergeResult;
      }
      else if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
      {
        return ChildMergeState.ContinueWithDatabaseEntities;
      }

      var entityTypeName = this.GetEntityTypeName(xmlReader);
      // The type name is checked before the switch, so even an unknown child element in the
      // entities namespace throws ImportException when it lacks one.
      if (entityTypeName == null) { throw new ImportException("Child entity must provide a type name."); }

      // Passed by ref to the merge helpers; in Import mode no helper runs and it reaches
      // MergeOrCreateEntity as null.
      EntityImportIdentifier createdOrFoundEntityIdentifierNew = null;
      switch (xmlReader.LocalName)
      {
        case "Calendars":
          if (context.Configuration.ImportMode != ImportMode.Import)
          {
            this.MergeChildCollection(xmlReader, entityIdentifier, "Calendars", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref createdOrFoundEntityIdentifierNew);
          }
          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "Calendars", createdOrFoundEntityIdentifierNew, context, parentImportMode);
        case "WorkingDays":
          if (context.Configuration.ImportMode != ImportMode.Import)
          {
            this.MergeChildCollection(xmlReader, entityIdentifier, "WorkingDays", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref createdOrFoundEntityIdentifierNew);
          }
          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "WorkingDays", createdOrFoundEntityIdentifierNew, context, parentImportMode);
        case "SettingGroups":
          if (context.Configuration.ImportMode != ImportMode.Import)
          {
            this.MergeChildCollection(xmlReader, entityIdentifier, "SettingGroups", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref createdOrFoundEntityIdentifierNew);
          }
          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "SettingGroups", createdOrFoundEntityIdentifierNew, context, parentImportMode);
        case "ViewGroupUserRelationships":
          if (context.Configuration.ImportMode != ImportMode.Import)
          {
            this.MergeChildCollection(xmlReader, entityIdentifier, "ViewGroupUserRelationships", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref createdOrFoundEntityIdentifierNew);
          }
          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ViewGroupUserRelationships", createdOrFoundEntityIdentifierNew, context, parentImportMode);
        case "HourlyRates":
          if (context.Configuration.ImportMode != ImportMode.Import)
          {
            this.MergeChildCollection(xmlReader, entityIdentifier, "HourlyRates", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref createdOrFoundEntityIdentifierNew);
          }
          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "HourlyRates", createdOrFoundEntityIdentifierNew, context, parentImportMode);
        case "UserAccessRights":
          if (context.Configuration.ImportMode != ImportMode.Import)
          {
            // UserAccessRights is the one single child, hence MergeSingleChild instead of
            // MergeChildCollection; it is also the name GetSingleChildCollectionNames adds.
            this.MergeSingleChild(xmlReader, entityIdentifier, "UserAccessRights", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref createdOrFoundEntityIdentifierNew);
          }
          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "UserAccessRights", createdOrFoundEntityIdentifierNew, context, parentImportMode);
        default:
         return ChildMergeState.ContinueWithDatabaseEntities;
      }
    }

    public override void SetParent(User entity, object parent, string parentChildPropertyName, ImportContext context)
    {
      context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
    }

    /// <summary>
    /// Identifier support and the uuid, ouid, cuid and stub setters and getters below are forwarded
    /// unchanged to the IElement importer; User stores none of these itself.
    /// </summary>
    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
      return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
    }

    public override void SetUuid(User entity, string uuid, ImportContext context)
    {
      context.IElementImportInstance.SetUuid(entity, uuid, context);
    }

    public override string GetUuid(User entity, ImportContext context)
    {
      return context.IElementImportInstance.GetUuid(entity, context);
    }

    public override void SetOuid(User entity, string ouid, ImportContext context)
    {
      context.IElementImportInstance.SetOuid(entity, ouid, context);
    }

    public override string GetOuid(User entity, ImportContext context)
    {
      return context.IElementImportInstance.GetOuid(entity, context);
    }

    public override void SetCuid(User entity, string cuid, ImportContext context)
    {
      context.IElementImportInstance.SetCuid(entity, cuid, context);
    }

    public override string GetCuid(User entity, ImportContext context)
    {
      return context.IElementImportInstance.GetCuid(entity, context);
    }

    public override void SetIsStub(User entity, bool value, ImportContext context)
    {
      context.IElementImportInstance.SetIsStub(entity, value, context);
    }

    /// <summary>
    /// Returns true when the IElement importer knows the name, otherwise only for the six User
    /// child names MergeChildElement handles. Any other name, such as DatabaseUser, gives false
    /// unless the IElement importer claims it.
    /// </summary>
    public override bool IsXmiChildElement(string localName, ImportContext context)
    {
      if (context.IElementImportInstance.IsXmiChildElement(localName, context)) { return true; }
      var isXmiChildElement = false;
      switch (localName)
      {
        case "Calendars":
        isXmiChildElement = true;
        break;
        case "WorkingDays":
        isXmiChildElement = true;
        break;
        case "SettingGroups":
        isXmiChildElement = true;
        break;
        case "ViewGroupUserRelationships":
        isXmiChildElement = true;
        break;
        case "HourlyRates":
        isXmiChildElement = true;
        break;
        case "UserAccessRights":
        isXmiChildElement = true;
        break;
      }
      return isXmiChildElement;
    }

    /// <summary>
    /// Reports whether the user changed on the target since the given replication point by loading
    /// the revision stored for that point and comparing versions. A revision at EntityVersion 3
    /// with the user now at Version 5 returns true. Equal versions return false, and so does a
    /// point with no revision.
    /// </summary>
    public override bool CheckForModificationsOnTarget(User entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
    {
      var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
      if (revision != null && revision.EntityVersion < entity.Version)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Mirrors UpdateAttributes for the same ten attributes and the same ignore list. A missing
    /// attribute is compared against the default (null, 0, false, None). The first difference
    /// returns false before the IElement importer is asked, since its check runs last.
    /// </summary>
    public override bool CheckEqualityOnAttributes(User entity, Dictionary<string, string> attributes, ImportContext context)
    {
      var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
      if (ExecuteAttributeMerge("Password", attributesToIgnore))
      {
        if (attributes.ContainsKey("Password"))
        {
          if (entity.Password != attributes["Password"]) { return false; }
        }
        else if (entity.Password != null) { return false; }
      }
      if (ExecuteAttributeMerge("LockedOut", attributesToIgnore))
      {
        if (attributes.ContainsKey("LockedOut"))
        {
          // Parsing happens here too, so a malformed number throws instead of counting as a
          // difference.
          if (entity.LockedOut != XmlConvert.ToInt64(attributes["LockedOut"])) { return false; }
        }
        else if (entity.LockedOut != 0) { return false; }
      }
      if (ExecuteAttributeMerge("UserType", attributesToIgnore))
      {
        if (attributes.ContainsKey("UserType"))
        {
          if (entity.UserType != XmlConvert.ToInt64(attributes["UserType"])) { return false; }
        }
        else if (entity.UserType != 0) { return false; }
      }
      if (ExecuteAttributeMerge("Rights", attributesToIgnore))
      {
        if (attributes.ContainsKey("Rights"))
        {
          if (entity.Rights != XmlConvert.ToInt64(attributes["Rights"])) { return false; }
        }
        else if (entity.Rights != 0) { return false; }
      }
      if (ExecuteAttributeMerge("LastLogin", attributesToIgnore))
      {
        if (attributes.ContainsKey("LastLogin"))
        {
          if (entity.LastLogin != attributes["LastLogin"]) { return false; }
        }
        else if (entity.LastLogin != null) { return false; }
      }
      if (ExecuteAttributeMerge("IsDisabled", attributesToIgnore))
      {
        if (attributes.ContainsKey("IsDisabled"))
        {
          if (entity.IsDisabled != XmlConvert.ToBoolean(attributes["IsDisabled"])) { return false; }
        }
        else if (entity.IsDisabled) { return false; }
      }
      if (ExecuteAttributeMerge("IsAdministrator", attributesToIgnore))
      {
        if (attributes.ContainsKey("IsAdministrator"))
        {
          if (entity.IsAdministrator != XmlConvert.ToBoolean(attributes["IsAdministrator"])) { return false; }
        }
        else if (entity.IsAdministrator) { return false; }
      }
      if (ExecuteAttributeMerge("DefaultRootPath", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultRootPath"))
        {
          if (entity.DefaultRootPath != attributes["DefaultRootPath"]) { return false; }
        }
        else if (entity.DefaultRootPath != null) { return false; }
      }
      if (ExecuteAttributeMerge("ExportImportRights", attributesToIgnore))
      {
        if (attributes.ContainsKey("ExportImportRights"))
        {
          if (entity.ExportImportRights != context.XmlEnumConvert.ToEnum<global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights>(attributes["ExportImportRights"])) { return false; }
        }
        else if (entity.ExportImportRights != global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights.None) { return false; }
      }
      if (ExecuteAttributeMerge("OverrideExportImportRights", attributesToIgnore))
      {
        if (attributes.ContainsKey("OverrideExportImportRights"))
        {
          if (entity.OverrideExportImportRights != XmlConvert.ToBoolean(attributes["OverrideExportImportRights"])) { return false; }
        }
        else if (entity.OverrideExportImportRights) { return false; }
      }
      if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context)) { return false; }
      return true;
    }

    /// <summary>
    /// Compares DatabaseUser and then GeographicalRegion with the entities their XML ids map to,
    /// then defers to the IElement importer. NotEqual comes when the key is present but the entity
    /// has no reference, when the key is absent but the entity has one, or when the Ids differ.
    /// NotCheckable comes when a referenced id has no mapped entity yet, and it stops the
    /// comparison before later references are looked at.
    /// </summary>
    public override ComparisionState CheckEqualityOnReferences(User entity, Dictionary<string, string> references, ImportContext context)
    {
        if (references.ContainsKey("DatabaseUser"))
        {
            if (entity.DatabaseUser == null) { return ComparisionState.NotEqual; }
            var xmlIdRefDatabaseUser = references["DatabaseUser"];
            if (xmlIdRefDatabaseUser != null) //Handling of null xml attrib value e.g. xsi:nil="true"
            {
                var proxyEntityDatabaseUser = context.DatabaseUserImportInstance.QueryNewEntityForOldId(xmlIdRefDatabaseUser, context);
                if (proxyEntityDatabaseUser == null) { return ComparisionState.NotCheckable; }
                // Ids are compared rather than instances, so two different instances with the same
                // Id count as equal.
                if (entity.DatabaseUser.Id != proxyEntityDatabaseUser.Id) { return ComparisionState.NotEqual; }
            }
        }
        else if (entity.DatabaseUser != null) { return ComparisionState.NotEqual; }
        if (references.ContainsKey("GeographicalRegion"))
        {
            if (entity.GeographicalRegion == null) { return ComparisionState.NotEqual; }
            var xmlIdRefGeographicalRegion = references["GeographicalRegion"];
            if (xmlIdRefGeographicalRegion != null) //Handling of null xml attrib value e.g. xsi:nil="true"
            {
                var proxyEntityGeographicalRegion = context.GeographicalRegionImportInstance.QueryNewEntityForOldId(xmlIdRefGeographicalRegion, context);
                if (proxyEntityGeographicalRegion == null) { return ComparisionState.NotCheckable; }
                if (entity.GeographicalRegion.Id != proxyEntityGeographicalRegion.Id) { return ComparisionState.NotEqual; }
            }
        }
        else if (entity.GeographicalRegion != null) { return ComparisionState.NotEqual; }
      // The result stays Equal only when the IElement importer also reports Equal; NotEqual or
      // NotCheckable from it is passed through.
      var result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
      if(result != ComparisionState.Equal) { return result; }
return ComparisionState.Equal;
    }

    /// <summary>
    /// No User-specific file streams are checked here or in CheckEqualityOnFileStreams, so the
    /// result is what the IElement importer reports.
    /// </summary>
    public override ComparisionState PerformPreliminaryFileStreamCheck(User entity, XmlReader reader, ImportContext context)
    {
      var superResult = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
      if(superResult != ComparisionState.Equal)
      {
        return superResult;
      }
      return ComparisionState.Equal;
    }

    public override bool CheckEqualityOnFileStreams(User entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      if(!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)) { return false; };
      return true;
    }

    /// <summary>
    /// Builds a new attribute dictionary: the IElement importer's attributes first, then each User
    /// attribute copied from the XML or filled with its default text. For an element with only
    /// Password="x", the result gets Password "x"; LockedOut, UserType and Rights "0"; IsDisabled,
    /// IsAdministrator and OverrideExportImportRights "false"; and ExportImportRights as the
    /// converter's text for None. LastLogin and DefaultRootPath stay absent.
    /// </summary>
    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
      var result = new Dictionary<string, string>();
      foreach(var i in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
      {
        // Dictionary.Add throws ArgumentException on a duplicate key, so the IElement importer
        // must not return any of the User attribute names added below.
        result.Add(i.Key, i.Value);
      }
        if (xmlAttributes.ContainsKey("Password"))
        {
          result.Add("Password", xmlAttributes["Password"]);
        }
        if (xmlAttributes.ContainsKey("LockedOut"))
        {
          result.Add("LockedOut", xmlAttributes["LockedOut"]);
        }
        else
        {
          result.Add("LockedOut", XmlConvert.ToString(0L));
        }
        if (xmlAttributes.ContainsKey("UserType"))
        {
          result.Add("UserType", xmlAttributes["UserType"]);
        }
        else
        {
          result.Add("UserType", XmlConvert.ToString(0L));
        }
        if (xmlAttributes.ContainsKey("Rights"))
        {
          result.Add("Rights", xmlAttributes["Rights"]);
        }
        else
        {
          result.Add("Rights", XmlConvert.ToString(0L));
        }
        if (xmlAttributes.ContainsKey("LastLogin"))
        {
          result.Add("LastLogin", xmlAttributes["LastLogin"]);
        }
        if (xmlAttributes.ContainsKey("IsDisabled"))
        {
          result.Add("IsDisabled", xmlAttributes["IsDisabled"]);
        }
        else
        {
          result.Add("IsDisabled", XmlConvert.ToString(false));
        }
        if (xmlAttributes.ContainsKey("IsAdministrator"))
        {
          result.Add("IsAdministrator", xmlAttributes["IsAdministrator"]);
        }
        else
        {
          result.Add("IsAdministrator", XmlConvert.ToString(false));
        }
        if (xmlAttributes.ContainsKey("DefaultRootPath"))
        {
          result.Add("DefaultRootPath", xmlAttributes["DefaultRootPath"]);
        }
        if (xmlAttributes.ContainsKey("ExportImportRights"))
        {
          result.Add("ExportImportRights", xmlAttributes["ExportImportRights"]);
        }
        else
        {
          result.Add("ExportImportRights", context.XmlEnumConvert.ToString(global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights.None));
        }
        if (xmlAttributes.ContainsKey("OverrideExportImportRights"))
        {
          result.Add("OverrideExportImportRights", xmlAttributes["OverrideExportImportRights"]);
        }
        else
        {
          result.Add("OverrideExportImportRights", XmlConvert.ToString(false));
        }
      return result;
    }

    /// <summary>
    /// Collects reference XML ids: those of the IElement importer, then DatabaseUser and
    /// GeographicalRegion when the XML has them. Absent references get no entry and no default, so
    /// the update methods take their no-key paths.
    /// </summary>
    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
      var result = new Dictionary<string, string>();
      foreach(var i in context.IElementImportInstance.GetReferences(xmlReferences, context))
      {
        result.Add(i.Key, i.Value);
      }
        if (xmlReferences.ContainsKey("DatabaseUser"))
        {
          result.Add("DatabaseUser", xmlReferences["DatabaseUser"]);
        }
        if (xmlReferences.ContainsKey("GeographicalRegion"))
        {
          result.Add("GeographicalRegion", xmlReferences["GeographicalRegion"]);
        }
      return result;
    }

    /// <summary>
    /// Registers the user's existing children with ImportInformation: shared children first, then
    /// each User collection, then the single UserAccessRights child. Each helper loads the user
    /// through EntityManager.Load by the identifier's Id.
    /// </summary>
    public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
    {
      context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
      ReadCalendarsChild(entityIdentifier, context);
      ReadWorkingDaysChild(entityIdentifier, context);
      ReadSettingGroupsChild(entityIdentifier, context);
      ReadViewGroupUserRelationshipsChild(entityIdentifier, context);
      ReadHourlyRatesChild(entityIdentifier, context);
      ReadUserAccessRightsChild(entityIdentifier, context);
    }

    /// <summary>
    /// Removes children from the six User child properties before the IElement importer removes its
    /// own, the reverse of the order ReadChildEntities uses. The replication point is passed
    /// through to each call.
    /// </summary>
    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
    {
      this.RemoveChildrenFromCollection("Calendars", entityIdentifier, context, replicationPoint);
      this.RemoveChildrenFromCollection("WorkingDays", entityIdentifier, context, replicationPoint);
      this.RemoveChildrenFromCollection("SettingGroups", entityIdentifier, context, replicationPoint);
      this.RemoveChildrenFromCollection("ViewGroupUserRelationships", entityIdentifier, context, replicationPoint);
      this.RemoveChildrenFromCollection("HourlyRates", entityIdentifier, context, replicationPoint);
      this.RemoveChildrenFromCollection("UserAccessRights", entityIdentifier, context, replicationPoint);
      context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
    }

    /// <summary>
    /// Converts one raw attribute value to the typed value its User property holds. Strings pass
    /// unchanged, LockedOut, UserType and Rights become long, the flags become bool, and
    /// ExportImportRights goes through the context's enum converter. For example ("Rights", "7")
    /// yields the long 7 and returns true. Names not handled here go to the IElement importer,
    /// whose answer is returned. A malformed value throws rather than returning false.
    /// </summary>
    public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
    {
      // Out parameters must be assigned on every path; for names not handled here the IElement
      // importer call assigns it again.
      value = null;
      if (attributeName == "Password")
      {
        value = attributeValue;
        return true;
      }
      if (attributeName == "LockedOut")
      {
        value = XmlConvert.ToInt64(attributeValue);
        return true;
      }
      if (attributeName == "UserType")
      {
        value = XmlConvert.ToInt64(attributeValue);
        return true;
      }
      if (attributeName == "Rights")
      {
        value = XmlConvert.ToInt64(attributeValue);
        return true;
      }
      if (attributeName == "LastLogin")
      {
        value = attributeValue;
        return true;
      }
      if (attributeName == "IsDisabled")
      {
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      if (attributeName == "IsAdministrator")
      {
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      if (attributeName == "DefaultRootPath")
      {
        value = attributeValue;
        return true;
      }
      if (attributeName == "ExportImportRights")
      {
        value = context.XmlEnumConvert.ToEnum<global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights>(attributeValue);
        return true;
      }
      if (attributeName == "OverrideExportImportRights")
      {
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value)) { return true; }
      return false;
    }

    /// <summary>
    /// Returns the revision point id of the user's latest revision; a user without revisions falls
    /// back to the base class result.
    /// </summary>
    public override long GetLastRevisionId(User entity, ImportContext context)
    {
      var lastRevision = entity.GetLastRevision(context.NHibernateSession);
      if (lastRevision != null) { return lastRevision.UserRevisionPointId; }
      return base.GetLastRevisionId(entity, context);
    }

    /// <summary>
    /// Acts only outside plain Import mode and only when ConflictResolutionMode is None. It
    /// registers every User revision reported deleted for the target project as a deleted entity,
    /// keyed by user id and revision point id, with empty uuid, ouid and cuid strings. Other mode
    /// combinations register nothing.
    /// </summary>
    public override void Initialize(ImportContextBase context)
    {
      if (context.Configuration.ImportMode != ImportMode.Import && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
      {
        foreach (var revision in global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
        {
          var entityIdentifier = new EntityRevisionImportIdentifier(typeof(User), revision.UserId, string.Empty, string.Empty, string.Empty, revision.UserRevisionPointId);
          context.ImportInformation.AddDeletedEntity(entityIdentifier);
        }
      }
    }

    /// <summary>
    /// Yields the IElement importer's reference names first, then DatabaseUser and
    /// GeographicalRegion; the iterator is lazy, so nothing runs until it is enumerated.
    /// </summary>
    public override IEnumerable<string> GetReferenceNames(ImportContext context)
    {
      foreach(var i in context.IElementImportInstance.GetReferenceNames(context))
      {
        yield return i;
      }
        yield return "DatabaseUser";
        yield return "GeographicalRegion";
    }

    /// <summary>
    /// Unlike GetReferenceNames, the ten User attribute names come first, and the IElement importer
    /// is only asked once they have been consumed.
    /// </summary>
    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
        yield return "Password";
        yield return "LockedOut";
        yield return "UserType";
        yield return "Rights";
        yield return "LastLogin";
        yield return "IsDisabled";
        yield return "IsAdministrator";
        yield return "DefaultRootPath";
        yield return "ExportImportRights";
        yield return "OverrideExportImportRights";
foreach(var i in context.IElementImportInstance.GetAttributeNames(context))
{
  yield return i;
}
    }

    /// <summary>
    /// UserAccessRights is the only User child added here; the other five User children are
    /// collections.
    /// </summary>
    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
      foreach(var i in context.IElementImportInstance.GetSingleChildCollectionNames(context))
      {
        yield return i;
      }
      yield return "UserAccessRights";
    }

    /// <summary>
    /// Clears DatabaseUser, the reference UpdateRequiredReferences sets, after the shared required
    /// references are reset.
    /// </summary>
    public override void ResetRequiredReferences(User entity, ImportContext context)
    {
      context.IElementImportInstance.ResetRequiredReferences(entity, context);
            entity.DatabaseUser = null;
    }

    /// <summary>
    /// Adds ExportImportRights with the converter's text for All when the dictionary lacks it; an
    /// existing value is kept whatever it is. The caller's dictionary is changed in place.
    /// </summary>
    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
      if (!attributes.ContainsKey("ExportImportRights"))
      {
        attributes.Add("ExportImportRights", context.XmlEnumConvert.ToString(global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights.All));
      }
    }
/// <summary>
/// Records each Calendar of the user as a child under "Calendars". The identifier is built from the
/// child's runtime type, its EntityManager identifier, the Calendar importer's uuid, ouid and cuid,
/// and its deviance identifier. The Where filter accepts every element, so every calendar is
/// listed; an empty collection records nothing.
/// </summary>
private void ReadCalendarsChild(EntityIdentifier entityIdentifier, ImportContext context)
{
var user = EntityManager.Load<User>(entityIdentifier.Id, context);
IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Calendar> filteredChildEntities = user.Calendars.Where(childEntityInstance => true);

foreach(var childEntityInstanceCalendars in filteredChildEntities)
{
          context.ImportInformation.AddChildEntity(entityIdentifier, "Calendars", new EntityImportIdentifier(childEntityInstanceCalendars.GetType(), EntityManager.GetIdentifier(childEntityInstanceCalendars, context), context.CalendarImportInstance.GetUuid(childEntityInstanceCalendars, context), context.CalendarImportInstance.GetOuid(childEntityInstanceCalendars, context), context.CalendarImportInstance.GetCuid(childEntityInstanceCalendars, context), context.CalendarImportInstance.GetDevianceEntityIdentifier(childEntityInstanceCalendars, context)));
}
}
/// <summary>
/// Same pattern as ReadCalendarsChild for WorkingDays, taking the identifier parts from the
/// WorkingDay importer.
/// </summary>
private void ReadWorkingDaysChild(EntityIdentifier entityIdentifier, ImportContext context)
{
var user = EntityManager.Load<User>(entityIdentifier.Id, context);
IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingDay> filteredChildEntities = user.WorkingDays.Where(childEntityInstance => true);

foreach(var childEntityInstanceWorkingDays in filteredChildEntities)
{
          context.ImportInformation.AddChildEntity(entityIdentifier, "WorkingDays", new EntityImportIdentifier(childEntityInstanceWorkingDays.GetType(), EntityManager.GetIdentifier(childEntityInstanceWorkingDays, context), context.WorkingDayImportInstance.GetUuid(childEntityInstanceWorkingDays, context), context.WorkingDayImportInstance.GetOuid(childEntityInstanceWorkingDays, context), context.WorkingDayImportInstance.GetCuid(childEntityInstanceWorkingDays, context), context.WorkingDayImportInstance.GetDevianceEntityIdentifier(childEntityInstanceWorkingDays, context)));
}
}
/// <summary>
/// Same pattern for SettingGroups, taking the identifier parts from the SettingGroup importer.
/// </summary>
private void ReadSettingGroupsChild(EntityIdentifier entityIdentifier, ImportContext context)
{
var user = EntityManager.Load<User>(entityIdentifier.Id, context);
IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.SettingGroup> filteredChildEntities = user.SettingGroups.Where(childEntityInstance => true);

foreach(var childEntityInstanceSettingGroups in filteredChildEntities)
{
          context.ImportInformation.AddChildEntity(entityIdentifier, "SettingGroups", new EntityImportIdentifier(childEntityInstanceSettingGroups.GetType(), EntityManager.GetIdentifier(childEntityInstanceSettingGroups, context), context.SettingGroupImportInstance.GetUuid(childEntityInstanceSettingGroups, context), context.SettingGroupImportInstance.GetOuid(childEntityInstanceSettingGroups, context), context.SettingGroupImportInstance.GetCuid(childEntityInstanceSettingGroups, context), context.SettingGroupImportInstance.GetDevianceEntityIdentifier(childEntityInstanceSettingGroups, context)));
}
}
/// <summary>
/// Same pattern for ViewGroupUserRelationships, taking the identifier parts from the
/// ViewGroupUserRelationship importer.
/// </summary>
private void ReadViewGroupUserRelationshipsChild(EntityIdentifier entityIdentifier, ImportContext context)
{
var user = EntityManager.Load<User>(entityIdentifier.Id, context);
IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroupUserRelationship> filteredChildEntities = user.ViewGroupUserRelationships.Where(childEntityInstance => true);

foreach(var childEntityInstanceViewGroupUserRelationships in filteredChildEntities)
{
          context.ImportInformation.AddChildEntity(entityIdentifier, "ViewGroupUserRelationships", new EntityImportIdentifier(childEntityInstanceViewGroupUserRelationships.GetType(), EntityManager.GetIdentifier(childEntityInstanceViewGroupUserRelationships, context), context.ViewGroupUserRelationshipImportInstance.GetUuid(childEntityInstanceViewGroupUserRelationships, context), context.ViewGroupUserRelationshipImportInstance.GetOuid(childEntityInstanceViewGroupUserRelationships, context), context.ViewGroupUserRelationshipImportInstance.GetCuid(childEntityInstanceViewGroupUserRelationships, context), context.ViewGroupUserRelationshipImportInstance.GetDevianceEntityIdentifier(childEntityInstanceViewGroupUserRelationships, context)));
}
}
/// <summary>
/// Same pattern for HourlyRates, taking the identifier parts from the HourlyRate importer.
/// </summary>
private void ReadHourlyRatesChild(EntityIdentifier entityIdentifier, ImportContext context)
{
var user = EntityManager.Load<User>(entityIdentifier.Id, context);
IEnumerable<global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate> filteredChildEntities = user.HourlyRates.Where(childEntityInstance => true);

foreach(var childEntityInstanceHourlyRates in filteredChildEntities)
{
          context.ImportInformation.AddChildEntity(entityIdentifier, "HourlyRates", new EntityImportIdentifier(childEntityInstanceHourlyRates.GetType(), EntityManager.GetIdentifier(childEntityInstanceHourlyRates, context), context.HourlyRateImportInstance.GetUuid(childEntityInstanceHourlyRates, context), context.HourlyRateImportInstance.GetOuid(childEntityInstanceHourlyRates, context), context.HourlyRateImportInstance.GetCuid(childEntityInstanceHourlyRates, context), context.HourlyRateImportInstance.GetDevianceEntityIdentifier(childEntityInstanceHourlyRates, context)));
}
}
/// <summary>
/// Single-child form of the pattern: a user without UserAccessRights records no child.
/// </summary>
private void ReadUserAccessRightsChild(EntityIdentifier entityIdentifier, ImportContext context)
{
var user = EntityManager.Load<User>(entityIdentifier.Id, context);
global::Ixtevo.Objectif.Components.EntityComponent.Entities.UserAccessRights singleChildEntityUserAccessRights = user.UserAccessRights;
if(singleChildEntityUserAccessRights != null) { context.ImportInformation.AddChildEntity(entityIdentifier, "UserAccessRights", new EntityImportIdentifier(singleChildEntityUserAccessRights.GetType(), EntityManager.GetIdentifier(singleChildEntityUserAccessRights, context), context.UserAccessRightsImportInstance.GetUuid(singleChildEntityUserAccessRights, context), context.UserAccessRightsImportInstance.GetOuid(singleChildEntityUserAccessRights, context), context.UserAccessRightsImportInstance.GetCuid(singleChildEntityUserAccessRights, context), context.UserAccessRightsImportInstance.GetDevianceEntityIdentifier(singleChildEntityUserAccessRights, context)));
}
}
    /// <summary>
    /// Tries to find an existing entity for an incoming element through its DatabaseUser. The XML
    /// id is read from the attributes dictionary and mapped to a DatabaseUser via
    /// XmiIdToEntityIdMapping. The first of that DatabaseUser's OrganizationUsers then gives the
    /// identifier. It returns false with childIdentifier null if the key is missing, the id is
    /// unmapped or maps to null, or there are no OrganizationUsers. With several OrganizationUsers,
    /// FirstOrDefault takes whichever comes first in the collection's order.
    /// </summary>
    public override bool TryGetUniqueEntityIdentifier(EntityIdentifier parentIdentifier, Dictionary<string, string> attributes, ImportContext context, out EntityIdentifier childIdentifier)
    {
      childIdentifier = null;
      string databaseUserXmlId;
      if (!attributes.TryGetValue("DatabaseUser", out databaseUserXmlId)) { return false; }
      DatabaseUser databaseUserEntity;
      if (!context.XmiIdToEntityIdMapping.TryGetEntityByXmiId(databaseUserXmlId, context, out databaseUserEntity)) { return false; }
      if (databaseUserEntity == null) { return false; }
      var entityUserOrganizationUsers = databaseUserEntity.OrganizationUsers.FirstOrDefault();
      if(entityUserOrganizationUsers != null)
{
  childIdentifier = EntityIdentifier.CreateFromEntity(entityUserOrganizationUsers, context);
}
      return childIdentifier != null;
    }
  }
}
