/*
 * Imports a Project from XMI into the persisted entity. Attribute strings are parsed onto
 * properties, compared with them, defaulted and converted; three single references are resolved
 * through other entity importers; eighteen child element names are recognised, merged, enumerated
 * and detached. Most overrides call context.IElementImportInstance before or after their own work,
 * so inherited element-level data is handled there and this class adds only the Project-specific
 * names. The shared state is the import context: configuration (import and conflict modes), the
 * NHibernate session, the per-type import instances and the ImportInformation registry of child
 * and deleted entities.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  /// <summary>
  /// The generic base supplies the helpers used here (ExecuteAttributeMerge, MergeChildCollection,
  /// MergeSingleChild, MergeOrCreateEntity, RemoveChildrenFromCollection, GetEntityTypeName); this
  /// class supplies per-name tables for them. Adding a Project attribute means keeping
  /// UpdateAttributes, CheckEqualityOnAttributes, GetAttributes, TryGetValue and GetAttributeNames
  /// in step. Adding a child collection means keeping MergeChildElement, IsXmiChildElement,
  /// ReadChildEntities, RemoveChildren and a Read*Child helper in step, all under the same local
  /// name.
  /// </summary>
  public class ProjectImport : EntityImportBase<Project, ImportContext>
  {
    #region Members of IEntityImport overrides

    /// <summary>
    /// Updates and fills the required references of the element.
    /// </summary>
    public override RequiredReferencesState UpdateRequiredReferences(Project entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
      // The result starts as Unambiguous and is replaced only by the early return below. Any
      // element-level result other than Unresolved is therefore reported as Unambiguous, since
      // this override resolves no required references of its own for Project.
      RequiredReferencesState requiredReferencesState = RequiredReferencesState.Unambiguous;

      // Element-level required references are resolved first by the shared element importer, and
      // an Unresolved answer from it is passed straight back to the caller unchanged.
      if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Unresolved)
      {
        return RequiredReferencesState.Unresolved;
      }

      return requiredReferencesState;
    }

    /// <summary>
    /// Updates the non reference attribute of the element.
    /// </summary>
    public override void UpdateAttributes(Project entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // Inherited element attributes are applied first, then the Project ones below, all sharing
      // one ignore list. Each attribute follows the same pattern: when ExecuteAttributeMerge
      // returns true for its name, a present value is parsed onto the property and an absent one
      // resets it to a default (null, false, 0L or the enum member with value zero). For example,
      // an export without IsPublic sets IsPublic to false even if the target held true.
      context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

      // The list comes from GetAttributesToIgnoreByUpdate below, which builds a new list on every
      // call. It always contains MigrationGuid and IsMigratedFromOtherSystem in addition to
      // whatever names FileSizeLimitImportExtension supplies.
      IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

      if (ExecuteAttributeMerge("CurrencyUnit", attributesToIgnore))
      {
        if (attributes.ContainsKey("CurrencyUnit"))
        {
          entity.CurrencyUnit = attributes["CurrencyUnit"];
        }
        else
        {
          entity.CurrencyUnit = null;
        }
      }

      if (ExecuteAttributeMerge("DefaultActivityCalculationMode", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultActivityCalculationMode"))
        {
          // Enum values are parsed through context.XmlEnumConvert, and GetAttributes writes
          // defaults with the same converter's ToString. The text form of each member is therefore
          // whatever that converter maps, identically in both directions.
          entity.DefaultActivityCalculationMode = context.XmlEnumConvert.ToEnum<ActivityCalculationMode>(attributes["DefaultActivityCalculationMode"]);
        }
        else
        {
          // An absent enum attribute falls back to the member with numeric value zero, the same
          // value GetAttributes inserts as its default. For a dictionary built by GetAttributes
          // the key is always present, so this branch only runs for dictionaries that did not pass
          // through it.
          entity.DefaultActivityCalculationMode = (ActivityCalculationMode)0;
        }
      }

      if (ExecuteAttributeMerge("DefaultActivityRestrictionType", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultActivityRestrictionType"))
        {
          entity.DefaultActivityRestrictionType = context.XmlEnumConvert.ToEnum<ActivityRestrictionKind>(attributes["DefaultActivityRestrictionType"]);
        }
        else
        {
          entity.DefaultActivityRestrictionType = (ActivityRestrictionKind)0;
        }
      }

      if (ExecuteAttributeMerge("SetIgnoreChildrenForActivities", attributesToIgnore))
      {
        if (attributes.ContainsKey("SetIgnoreChildrenForActivities"))
        {
          // XmlConvert.ToBoolean accepts only true, false, 1 and 0 (surrounding whitespace is
          // trimmed) and is case-sensitive. A value such as True or yes throws FormatException
          // part-way through this method, and properties assigned earlier in the method keep their
          // new values.
          entity.SetIgnoreChildrenForActivities = System.Xml.XmlConvert.ToBoolean(attributes["SetIgnoreChildrenForActivities"]);
        }
        else
        {
          entity.SetIgnoreChildrenForActivities = false;
        }
      }

      if (ExecuteAttributeMerge("ProcessName", attributesToIgnore))
      {
        if (attributes.ContainsKey("ProcessName"))
        {
          // String attributes are copied verbatim with no trimming or conversion; a missing one
          // clears the property to null rather than to an empty string.
          entity.ProcessName = attributes["ProcessName"];
        }
        else
        {
          entity.ProcessName = null;
        }
      }

      if (ExecuteAttributeMerge("DisableTimeManager", attributesToIgnore))
      {
        if (attributes.ContainsKey("DisableTimeManager"))
        {
          entity.DisableTimeManager = System.Xml.XmlConvert.ToBoolean(attributes["DisableTimeManager"]);
        }
        else
        {
          entity.DisableTimeManager = false;
        }
      }

      // Unlike most attributes, the working-day start time has no else branch: a missing attribute
      // keeps the current value instead of resetting it, and GetAttributes adds no default for it.
      // XmlDateTimeSerializationMode.Utc converts the parsed value to UTC, so 08:00 with offset
      // +02:00 is stored as 06:00 UTC.
      if (ExecuteAttributeMerge("DefaultWorkingDayStartTime", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultWorkingDayStartTime"))
          entity.DefaultWorkingDayStartTime = System.Xml.XmlConvert.ToDateTime(attributes["DefaultWorkingDayStartTime"], System.Xml.XmlDateTimeSerializationMode.Utc);
      }

      // Same keep-if-missing rule as the start time. The two times are parsed and assigned
      // independently of each other, with no ordering check between them here.
      if (ExecuteAttributeMerge("DefaultWorkingDayEndTime", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultWorkingDayEndTime"))
          entity.DefaultWorkingDayEndTime = System.Xml.XmlConvert.ToDateTime(attributes["DefaultWorkingDayEndTime"], System.Xml.XmlDateTimeSerializationMode.Utc);
      }

      if (ExecuteAttributeMerge("SchedulingPrecision", attributesToIgnore))
      {
        if (attributes.ContainsKey("SchedulingPrecision"))
        {
          entity.SchedulingPrecision = context.XmlEnumConvert.ToEnum<SchedulingPrecision>(attributes["SchedulingPrecision"]);
        }
        else
        {
          entity.SchedulingPrecision = (SchedulingPrecision)0;
        }
      }

      if (ExecuteAttributeMerge("DefaultWorkingTimeUnit", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultWorkingTimeUnit"))
        {
          entity.DefaultWorkingTimeUnit = context.XmlEnumConvert.ToEnum<TimeUnit>(attributes["DefaultWorkingTimeUnit"]);
        }
        else
        {
          entity.DefaultWorkingTimeUnit = (TimeUnit)0;
        }
      }

      if (ExecuteAttributeMerge("DefaultWorkingTimePerDay", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultWorkingTimePerDay"))
        {
          // XmlConvert.ToInt64 throws FormatException for non-numeric text and OverflowException
          // beyond the long range, for example 9223372036854775808. A missing value sets 0L,
          // matching the "0" that GetAttributes inserts for this name.
          entity.DefaultWorkingTimePerDay = System.Xml.XmlConvert.ToInt64(attributes["DefaultWorkingTimePerDay"]);
        }
        else
        {
          entity.DefaultWorkingTimePerDay = 0L;
        }
      }

      if (ExecuteAttributeMerge("SchedulingDirection", attributesToIgnore))
      {
        if (attributes.ContainsKey("SchedulingDirection"))
        {
          entity.SchedulingDirection = context.XmlEnumConvert.ToEnum<SchedulingDirection>(attributes["SchedulingDirection"]);
        }
        else
        {
          entity.SchedulingDirection = (SchedulingDirection)0;
        }
      }

      if (ExecuteAttributeMerge("EarnedValueCalculationMode", attributesToIgnore))
      {
        if (attributes.ContainsKey("EarnedValueCalculationMode"))
        {
          entity.EarnedValueCalculationMode = context.XmlEnumConvert.ToEnum<EarnedValueCalculationMode>(attributes["EarnedValueCalculationMode"]);
        }
        else
        {
          entity.EarnedValueCalculationMode = (EarnedValueCalculationMode)0;
        }
      }

      if (ExecuteAttributeMerge("PlanningRevisionPoint", attributesToIgnore))
      {
        if (attributes.ContainsKey("PlanningRevisionPoint"))
        {
          // PlanningRevisionPoint is nullable: a present value is parsed as a long, a missing one
          // clears it to null rather than to zero. GetAttributes inserts no default for it, so an
          // export without it clears the target value whenever this attribute is merged.
          entity.PlanningRevisionPoint = System.Xml.XmlConvert.ToInt64(attributes["PlanningRevisionPoint"]);
        }
        else
        {
          entity.PlanningRevisionPoint = null;
        }
      }

      if (ExecuteAttributeMerge("ProjectKind", attributesToIgnore))
      {
        if (attributes.ContainsKey("ProjectKind"))
        {
          entity.ProjectKind = context.XmlEnumConvert.ToEnum<ProjectKind>(attributes["ProjectKind"]);
        }
        else
        {
          entity.ProjectKind = (ProjectKind)0;
        }
      }

      if (ExecuteAttributeMerge("IsDeleted", attributesToIgnore))
      {
        if (attributes.ContainsKey("IsDeleted"))
        {
          // IsDeleted is imported like any other boolean, so a merged export can flip the target's
          // deleted flag in either direction, and a missing attribute resets it to false.
          entity.IsDeleted = System.Xml.XmlConvert.ToBoolean(attributes["IsDeleted"]);
        }
        else
        {
          entity.IsDeleted = false;
        }
      }

      if (ExecuteAttributeMerge("ShortName", attributesToIgnore))
      {
        if (attributes.ContainsKey("ShortName"))
        {
          entity.ShortName = attributes["ShortName"];
        }
        else
        {
          entity.ShortName = null;
        }
      }

      if (ExecuteAttributeMerge("Note", attributesToIgnore))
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

      if (ExecuteAttributeMerge("DefaultActivitySchedulingKind", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultActivitySchedulingKind"))
        {
          entity.DefaultActivitySchedulingKind = context.XmlEnumConvert.ToEnum<ActivitySchedulingKind>(attributes["DefaultActivitySchedulingKind"]);
        }
        else
        {
          entity.DefaultActivitySchedulingKind = (ActivitySchedulingKind)0;
        }
      }

      if (ExecuteAttributeMerge("ProjectWizardConfiguration", attributesToIgnore))
      {
        if (attributes.ContainsKey("ProjectWizardConfiguration"))
        {
          entity.ProjectWizardConfiguration = attributes["ProjectWizardConfiguration"];
        }
        else
        {
          entity.ProjectWizardConfiguration = null;
        }
      }

      if (ExecuteAttributeMerge("MailboxConfiguration", attributesToIgnore))
      {
        if (attributes.ContainsKey("MailboxConfiguration"))
        {
          entity.MailboxConfiguration = attributes["MailboxConfiguration"];
        }
        else
        {
          entity.MailboxConfiguration = null;
        }
      }

      if (ExecuteAttributeMerge("IsPublic", attributesToIgnore))
      {
        if (attributes.ContainsKey("IsPublic"))
        {
          entity.IsPublic = System.Xml.XmlConvert.ToBoolean(attributes["IsPublic"]);
        }
        else
        {
          entity.IsPublic = false;
        }
      }

      if (ExecuteAttributeMerge("ProjectStatus", attributesToIgnore))
      {
        if (attributes.ContainsKey("ProjectStatus"))
        {
          // ProjectStatus follows the enum pattern: its XML text is mapped by XmlEnumConvert, and
          // absence falls back to the ProjectStatusKind member with value zero.
          entity.ProjectStatus = context.XmlEnumConvert.ToEnum<ProjectStatusKind>(attributes["ProjectStatus"]);
        }
        else
        {
          entity.ProjectStatus = (ProjectStatusKind)0;
        }
      }

      if (ExecuteAttributeMerge("ShowEventsInDynamicChangeStateCommands", attributesToIgnore))
      {
        if (attributes.ContainsKey("ShowEventsInDynamicChangeStateCommands"))
        {
          entity.ShowEventsInDynamicChangeStateCommands = System.Xml.XmlConvert.ToBoolean(attributes["ShowEventsInDynamicChangeStateCommands"]);
        }
        else
        {
          entity.ShowEventsInDynamicChangeStateCommands = false;
        }
      }

      if (ExecuteAttributeMerge("UploadFileSizeLimit", attributesToIgnore))
      {
        if (attributes.ContainsKey("UploadFileSizeLimit"))
        {
          entity.UploadFileSizeLimit = context.XmlEnumConvert.ToEnum<UploadFileSizeLimit>(attributes["UploadFileSizeLimit"]);
        }
        else
        {
          entity.UploadFileSizeLimit = (UploadFileSizeLimit)0;
        }
      }

      if (ExecuteAttributeMerge("MaxFileSize", attributesToIgnore))
      {
        if (attributes.ContainsKey("MaxFileSize"))
        {
          entity.MaxFileSize = System.Xml.XmlConvert.ToDouble(attributes["MaxFileSize"]);
        }
        else
        {
          entity.MaxFileSize = null;
        }
      }

      if (ExecuteAttributeMerge("SourceTemplateRevisionPointId", attributesToIgnore))
      {
        if (attributes.ContainsKey("SourceTemplateRevisionPointId"))
        {
          entity.SourceTemplateRevisionPointId = System.Xml.XmlConvert.ToInt64(attributes["SourceTemplateRevisionPointId"]);
        }
        else
        {
          entity.SourceTemplateRevisionPointId = null;
        }
      }

      if (ExecuteAttributeMerge("SourceTemplateUuid", attributesToIgnore))
      {
        if (attributes.ContainsKey("SourceTemplateUuid"))
        {
          // XmlConvert.ToGuid throws FormatException for malformed text; a missing
          // SourceTemplateUuid clears the nullable property to null.
          entity.SourceTemplateUuid = System.Xml.XmlConvert.ToGuid(attributes["SourceTemplateUuid"]);
        }
        else
        {
          entity.SourceTemplateUuid = null;
        }
      }

      if (ExecuteAttributeMerge("CustomColor", attributesToIgnore))
      {
        if (attributes.ContainsKey("CustomColor"))
        {
          // CustomColor is parsed as a 64-bit integer into a nullable property; absence clears it
          // to null instead of setting zero.
          entity.CustomColor = System.Xml.XmlConvert.ToInt64(attributes["CustomColor"]);
        }
        else
        {
          entity.CustomColor = null;
        }
      }

      if (ExecuteAttributeMerge("Icon", attributesToIgnore))
      {
        if (attributes.ContainsKey("Icon"))
        {
          // Icon travels as Base64 text and is decoded into a new byte array; invalid Base64
          // throws FormatException, and absence clears the icon. CheckEqualityOnAttributes
          // compares the decoded bytes element by element rather than by reference.
          entity.Icon = System.Convert.FromBase64String(attributes["Icon"]);
        }
        else
        {
          entity.Icon = null;
        }
      }

      if (ExecuteAttributeMerge("ParentActivityProgressCalculation", attributesToIgnore))
      {
        if (attributes.ContainsKey("ParentActivityProgressCalculation"))
        {
          entity.ParentActivityProgressCalculation = context.XmlEnumConvert.ToEnum<ParentActivityProgressCalculationKind>(attributes["ParentActivityProgressCalculation"]);
        }
        else
        {
          entity.ParentActivityProgressCalculation = (ParentActivityProgressCalculationKind)0;
        }
      }

      if (ExecuteAttributeMerge("CheckInOfficeDocumentsOnDocumentClose", attributesToIgnore))
      {
        if (attributes.ContainsKey("CheckInOfficeDocumentsOnDocumentClose"))
        {
          entity.CheckInOfficeDocumentsOnDocumentClose = System.Xml.XmlConvert.ToBoolean(attributes["CheckInOfficeDocumentsOnDocumentClose"]);
        }
        else
        {
          entity.CheckInOfficeDocumentsOnDocumentClose = false;
        }
      }

      if (ExecuteAttributeMerge("DefaultFontName", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultFontName"))
        {
          entity.DefaultFontName = attributes["DefaultFontName"];
        }
        else
        {
          entity.DefaultFontName = null;
        }
      }

      if (ExecuteAttributeMerge("DefaultFontSize", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultFontSize"))
        {
          entity.DefaultFontSize = System.Xml.XmlConvert.ToDouble(attributes["DefaultFontSize"]);
        }
        else
        {
          entity.DefaultFontSize = null;
        }
      }

      if (ExecuteAttributeMerge("DeleteProtectionDisabled", attributesToIgnore))
      {
        if (attributes.ContainsKey("DeleteProtectionDisabled"))
        {
          entity.DeleteProtectionDisabled = System.Xml.XmlConvert.ToBoolean(attributes["DeleteProtectionDisabled"]);
        }
        else
        {
          entity.DeleteProtectionDisabled = false;
        }
      }

      if (ExecuteAttributeMerge("GridPagingIsEnabled", attributesToIgnore))
      {
        if (attributes.ContainsKey("GridPagingIsEnabled"))
        {
          // GridPagingIsEnabled is a nullable boolean, so a missing attribute stores null while an
          // explicit false stores false; GetAttributes adds no default for it.
          entity.GridPagingIsEnabled = System.Xml.XmlConvert.ToBoolean(attributes["GridPagingIsEnabled"]);
        }
        else
        {
          entity.GridPagingIsEnabled = null;
        }
      }

      if (ExecuteAttributeMerge("GridPagingDefaultSize", attributesToIgnore))
      {
        if (attributes.ContainsKey("GridPagingDefaultSize"))
        {
          // GridPagingDefaultSize parses as a nullable long: out-of-range text throws
          // OverflowException, and absence clears it to null.
          entity.GridPagingDefaultSize = System.Xml.XmlConvert.ToInt64(attributes["GridPagingDefaultSize"]);
        }
        else
        {
          entity.GridPagingDefaultSize = null;
        }
      }

      if (ExecuteAttributeMerge("IsMigratedFromOtherSystem", attributesToIgnore))
      {
        if (attributes.ContainsKey("IsMigratedFromOtherSystem"))
        {
          entity.IsMigratedFromOtherSystem = System.Xml.XmlConvert.ToBoolean(attributes["IsMigratedFromOtherSystem"]);
        }
        else
        {
          entity.IsMigratedFromOtherSystem = false;
        }
      }

      if (ExecuteAttributeMerge("MigrationGuid", attributesToIgnore))
      {
        if (attributes.ContainsKey("MigrationGuid"))
        {
          // MigrationGuid and IsMigratedFromOtherSystem are always in the list from
          // GetAttributesToIgnoreByUpdate. Whether these two branches run therefore depends on how
          // ExecuteAttributeMerge treats names that appear in that list.
          entity.MigrationGuid = System.Xml.XmlConvert.ToGuid(attributes["MigrationGuid"]);
        }
        else
        {
          entity.MigrationGuid = System.Guid.Empty;
        }
      }
    }

    /// <summary>
    /// Reads the file stream reference and adds the file stream to the FileStreamIdentifier.FileStreamReferences collection.
    /// </summary>
    public override void ReadFileStreamReference(Project entity, XmlReader reader, ImportContext context)
    {
      // Reading file stream references is done entirely by the element-level importer; this
      // override adds nothing for Project.
      context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
    }

    /// <summary>
    /// Updates the file stream of the specified element.
    /// </summary>
    public override void UpdateFileStream(Project entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      // The file stream update is likewise delegated without any Project-specific handling.
      context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
    }

    /// <summary>
    /// Updates the references of the element.
    /// </summary>
    public override void UpdateReferences(Project entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
      // Element-level references are updated first. Each Project reference then follows one rule:
      // if the key is present with a non-null old id, that id is mapped to the imported target
      // entity through the matching importer. If no mapping exists yet,
      // AddMissingReferenceAttribute records the entity, its old id and the property name instead
      // of assigning anything. A key present with a null value leaves the property as it is. An
      // absent key clears the property only when removeReferences is true.
      context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

      if (references.ContainsKey("MailAttachmentInbox"))
      {
        var referenceValue = references["MailAttachmentInbox"];
        if (referenceValue != null)
        {
          // QueryNewEntityForOldId on the directory product importer translates the exported id
          // into the entity created or matched during this import; a null result means no such
          // entity is known yet.
          var mailAttachmentInbox = context.DirectoryProductImportInstance.QueryNewEntityForOldId(referenceValue, context);
          if (mailAttachmentInbox != null)
          {
            entity.MailAttachmentInbox = mailAttachmentInbox;
          }
          else
          {
            // The unresolved link is recorded rather than raising an error, and
            // MailAttachmentInbox keeps its previous value meanwhile.
            context.AddMissingReferenceAttribute(referenceValue, entity, oldId, "MailAttachmentInbox");
          }
        }
      }
      else
      if (removeReferences)
      {
        // Only a call with removeReferences true clears a reference that the export does not
        // mention; otherwise the current MailAttachmentInbox survives untouched.
        entity.MailAttachmentInbox = null;
      }
      if (references.ContainsKey("ContainedInValueStream"))
      {
        var referenceValue = references["ContainedInValueStream"];
        if (referenceValue != null)
        {
          // ContainedInValueStream resolves through the value stream importer, with the same
          // missing-reference fallback and the same clearing rule as MailAttachmentInbox.
          var containedInValueStream = context.ValueStreamImportInstance.QueryNewEntityForOldId(referenceValue, context);
          if (containedInValueStream != null)
          {
            entity.ContainedInValueStream = containedInValueStream;
          }
          else
          {
            context.AddMissingReferenceAttribute(referenceValue, entity, oldId, "ContainedInValueStream");
          }
        }
      }
      else
      if (removeReferences)
      {
        entity.ContainedInValueStream = null;
      }
      if (references.ContainsKey("GeographicalRegion"))
      {
        var referenceValue = references["GeographicalRegion"];
        if (referenceValue != null)
        {
          // GeographicalRegion resolves through the geographical region importer under the same
          // three-way rule.
          var geographicalRegion = context.GeographicalRegionImportInstance.QueryNewEntityForOldId(referenceValue, context);
          if (geographicalRegion != null)
          {
            entity.GeographicalRegion = geographicalRegion;
          }
          else
          {
            context.AddMissingReferenceAttribute(referenceValue, entity, oldId, "GeographicalRegion");
          }
        }
      }
      else
      if (removeReferences)
      {
        entity.GeographicalRegion = null;
      }
    }

    /// <summary>
    /// Merges and updates the specified child entity via the specified XML stream.
    /// </summary>
    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
    {
      // The element-level importer gets first claim on every child element. FullyProcessed and
      // NullProxy end processing here; any other state lets the Project switch below try the
      // element.
      var importState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
      if (importState == ChildMergeState.FullyProcessed || importState == ChildMergeState.NullProxy)
      {
        return importState;
      }

      // Child elements outside the configured entities namespace return NotProcessed before any
      // type name is read.
      if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
        return ChildMergeState.NotProcessed;

      // A child in the entities namespace without a readable type name cannot be matched or
      // created, so the import stops with ImportException instead of skipping the element.
      var entityTypeName = this.GetEntityTypeName(xmlReader);
      if (entityTypeName == null)
        throw new ImportException("Child entity must provide a type name.");

      // mergedIdentifier stays null unless MergeChildCollection or MergeSingleChild finds an
      // existing target child. In Create mode neither helper runs, so MergeOrCreateEntity always
      // receives null there.
      EntityImportIdentifier mergedIdentifier = null;

      switch (xmlReader.LocalName)
      {
        // Every case follows one pattern: outside Create mode, search the target's existing
        // children for a match, then pass the element and any match found to MergeOrCreateEntity.
        // The case labels are XML local names and must stay identical to those in
        // IsXmiChildElement, ReadChildEntities and RemoveChildren.
        case "CostCategories":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "CostCategories", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "CostCategories", mergedIdentifier, context, parentImportMode);

        case "Calendars":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "Calendars", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "Calendars", mergedIdentifier, context, parentImportMode);

        case "WorkingDays":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "WorkingDays", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "WorkingDays", mergedIdentifier, context, parentImportMode);

        case "SettingGroups":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "SettingGroups", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "SettingGroups", mergedIdentifier, context, parentImportMode);

        case "ContextStereoTypes":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "ContextStereoTypes", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ContextStereoTypes", mergedIdentifier, context, parentImportMode);

        // UniqueIdSettings and UniqueIds are merged like any collection here, but
        // IsRemoveOfChildAllowed lets their existing children be removed only when a variant
        // project or organization is being created.
        case "UniqueIdSettings":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "UniqueIdSettings", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "UniqueIdSettings", mergedIdentifier, context, parentImportMode);

        case "UniqueIds":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "UniqueIds", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "UniqueIds", mergedIdentifier, context, parentImportMode);

        // Matching in ObjectifTaskConfigurations relies on the children that
        // ReadObjectifTaskConfigurationsChild registered, and that helper registers none unless
        // the configuration is variant creation or a merge.
        case "ObjectifTaskConfigurations":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "ObjectifTaskConfigurations", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ObjectifTaskConfigurations", mergedIdentifier, context, parentImportMode);

        case "RemoteProjectReferences":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "RemoteProjectReferences", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "RemoteProjectReferences", mergedIdentifier, context, parentImportMode);

        case "RemoteServiceAuthentications":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "RemoteServiceAuthentications", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "RemoteServiceAuthentications", mergedIdentifier, context, parentImportMode);

        case "StereotypeSettings":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "StereotypeSettings", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "StereotypeSettings", mergedIdentifier, context, parentImportMode);

        case "ExtensionCommands":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "ExtensionCommands", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ExtensionCommands", mergedIdentifier, context, parentImportMode);

        case "HourlyRates":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "HourlyRates", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "HourlyRates", mergedIdentifier, context, parentImportMode);

        case "Budgets":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "Budgets", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "Budgets", mergedIdentifier, context, parentImportMode);

        case "AssignedResourcePools":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "AssignedResourcePools", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "AssignedResourcePools", mergedIdentifier, context, parentImportMode);

        case "EntityDuplicationSettings":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "EntityDuplicationSettings", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "EntityDuplicationSettings", mergedIdentifier, context, parentImportMode);

        // ProjectConfiguration is a single child, not a collection, so it is matched with
        // MergeSingleChild. It is also the only name in GetSingleChildCollectionNames and the only
        // one for which ForceMergeForSingleChild returns true.
        case "ProjectConfiguration":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeSingleChild(xmlReader, entityIdentifier, "ProjectConfiguration", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ProjectConfiguration", mergedIdentifier, context, parentImportMode);

        case "ConfigurableAiAssistantCommands":
          if (context.Configuration.ImportMode != ImportMode.Create)
            this.MergeChildCollection(xmlReader, entityIdentifier, "ConfigurableAiAssistantCommands", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref mergedIdentifier);

          return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ConfigurableAiAssistantCommands", mergedIdentifier, context, parentImportMode);

        // Unrecognised local names are reported as NotProcessed rather than raising an error.
        default:
          return ChildMergeState.NotProcessed;
      }
    }

    /// <summary>
    /// Sets the new parent for this reposoitory entry.
    /// </summary>
    public override void SetParent(Project entity, object parent, string parentChildPropertyName, ImportContext context)
    {
      context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
    }

    /// <summary>
    /// If true, the corresponding entity type supports cross-projects on unique identifiers (e.g. Modelling OMG).
    /// </summary>
    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
      return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
    }

    /// <summary>
    /// Sets the UUID for the specified entity.
    /// </summary>
    public override void SetUuid(Project entity, string uuid, ImportContext context)
    {
      // UUID, OUID and CUID are all stored and read by the element-level importer; Project adds no
      // identity handling. The Read*Child helpers call the same getters on each child type's own
      // importer.
      context.IElementImportInstance.SetUuid(entity, uuid, context);
    }

    /// <summary>
    /// Gets the UUID for the specified entity.
    /// </summary>
    public override string GetUuid(Project entity, ImportContext context)
    {
      return context.IElementImportInstance.GetUuid(entity, context);
    }

    /// <summary>
    /// Sets the OUID for the specified entity.
    /// </summary>
    public override void SetOuid(Project entity, string ouid, ImportContext context)
    {
      context.IElementImportInstance.SetOuid(entity, ouid, context);
    }

    /// <summary>
    /// Gets the OUID for the specified entity.
    /// </summary>
    public override string GetOuid(Project entity, ImportContext context)
    {
      return context.IElementImportInstance.GetOuid(entity, context);
    }

    /// <summary>
    /// Sets the CUID for the specified entity.
    /// </summary>
    public override void SetCuid(Project entity, string cuid, ImportContext context)
    {
      context.IElementImportInstance.SetCuid(entity, cuid, context);
    }

    /// <summary>
    /// Gets the CUID for the specified entity.
    /// </summary>
    public override string GetCuid(Project entity, ImportContext context)
    {
      return context.IElementImportInstance.GetCuid(entity, context);
    }

    /// <summary>
    /// Set the import info about the specified entity to either true or false. This indicates whether the entity is a referenced only
    /// or a real entity for this revision point.
    /// </summary>
    public override void SetIsStub(Project entity, bool value, ImportContext context)
    {
      // Stub status is kept entirely by the element-level importer.
      context.IElementImportInstance.SetIsStub(entity, value, context);
    }

    /// <summary>
    /// Determines whether the specified stream reader is positioned on an XMI child element.
    /// </summary>
    public override bool IsXmiChildElement(string localName, ImportContext context)
    {
      // Element-level child names are checked first. The switch then accepts the same eighteen
      // local names that MergeChildElement handles; a name added to one method but not the other
      // would make the two disagree about which elements are children.
      if (context.IElementImportInstance.IsXmiChildElement(localName, context))
        return true;

      var result = false;
      switch (localName)
      {
        case "CostCategories":
          result = true;
          break;

        case "Calendars":
          result = true;
          break;

        case "WorkingDays":
          result = true;
          break;

        case "SettingGroups":
          result = true;
          break;

        case "ContextStereoTypes":
          result = true;
          break;

        case "UniqueIdSettings":
          result = true;
          break;

        case "UniqueIds":
          result = true;
          break;

        case "ObjectifTaskConfigurations":
          result = true;
          break;

        case "RemoteProjectReferences":
          result = true;
          break;

        case "RemoteServiceAuthentications":
          result = true;
          break;

        case "StereotypeSettings":
          result = true;
          break;

        case "ExtensionCommands":
          result = true;
          break;

        case "HourlyRates":
          result = true;
          break;

        case "Budgets":
          result = true;
          break;

        case "AssignedResourcePools":
          result = true;
          break;

        case "EntityDuplicationSettings":
          result = true;
          break;

        case "ProjectConfiguration":
          result = true;
          break;

        case "ConfigurableAiAssistantCommands":
          result = true;
          break;
      }

      // false is returned for every name matched by neither the element-level check nor the
      // switch.
      return result;
    }

    /// <summary>
    /// Go through the element specific checks for deciding whether we found a matching element for merge in our database.
    /// </summary>
    public override bool CheckForModificationsOnTarget(Project entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
    {
      // Loads the Project revision that was stored at the replication point used for this merge.
      var targetEntityRevision = ProjectRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
      // A stored revision whose EntityVersion is lower than the live Version means the target
      // changed after that point. For example, revision version 4 against current version 6
      // returns true, while equal versions or no stored revision return false.
      if (targetEntityRevision != null && targetEntityRevision.EntityVersion < entity.Version)
      {
        // There is a newer version on the target meaning this element has been modified.
        return true;
      }

      return false;
    }

    /// <summary>
    /// Compares the element attributes and returns a value indicating whether they are different or not.
    /// </summary>
    public override bool CheckEqualityOnAttributes(Project entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // Mirrors UpdateAttributes branch for branch and returns false at the first attribute whose
      // parsed value differs from the entity. An absent attribute counts as equal only when the
      // property holds the default that UpdateAttributes would write; for example, a missing Note
      // matches only a null Note.
      IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

      if (ExecuteAttributeMerge("CurrencyUnit", attributesToIgnore))
      {
        if (attributes.ContainsKey("CurrencyUnit"))
        {
          // String comparison with != is ordinal and case-sensitive, so EUR and Eur count as
          // different.
          if (entity.CurrencyUnit != attributes["CurrencyUnit"])
            return false;
        }
        else
        {
          if (entity.CurrencyUnit != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("DefaultActivityCalculationMode", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultActivityCalculationMode"))
        {
          if (entity.DefaultActivityCalculationMode != context.XmlEnumConvert.ToEnum<ActivityCalculationMode>(attributes["DefaultActivityCalculationMode"]))
            return false;
        }
        else
        {
          if (entity.DefaultActivityCalculationMode != (ActivityCalculationMode)0)
            return false;
        }
      }

      if (ExecuteAttributeMerge("DefaultActivityRestrictionType", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultActivityRestrictionType"))
        {
          if (entity.DefaultActivityRestrictionType != context.XmlEnumConvert.ToEnum<ActivityRestrictionKind>(attributes["DefaultActivityRestrictionType"]))
            return false;
        }
        else
        {
          if (entity.DefaultActivityRestrictionType != (ActivityRestrictionKind)0)
            return false;
        }
      }

      if (ExecuteAttributeMerge("SetIgnoreChildrenForActivities", attributesToIgnore))
      {
        if (attributes.ContainsKey("SetIgnoreChildrenForActivities"))
        {
          if (entity.SetIgnoreChildrenForActivities != System.Xml.XmlConvert.ToBoolean(attributes["SetIgnoreChildrenForActivities"]))
            return false;
        }
        else
        {
          // For a missing boolean attribute the property must be false to count as equal, matching
          // the false that UpdateAttributes would write.
          if (entity.SetIgnoreChildrenForActivities)
            return false;
        }
      }

      if (ExecuteAttributeMerge("ProcessName", attributesToIgnore))
      {
        if (attributes.ContainsKey("ProcessName"))
        {
          if (entity.ProcessName != attributes["ProcessName"])
            return false;
        }
        else
        {
          if (entity.ProcessName != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("DisableTimeManager", attributesToIgnore))
      {
        if (attributes.ContainsKey("DisableTimeManager"))
        {
          if (entity.DisableTimeManager != System.Xml.XmlConvert.ToBoolean(attributes["DisableTimeManager"]))
            return false;
        }
        else
        {
          if (entity.DisableTimeManager)
            return false;
        }
      }

      if (ExecuteAttributeMerge("DefaultWorkingDayStartTime", attributesToIgnore))
      {
        // A missing start time never causes a difference, consistent with UpdateAttributes, which
        // keeps the current value in that case. Present values are compared after the same UTC
        // conversion used when storing.
        if (attributes.ContainsKey("DefaultWorkingDayStartTime"))
          if (entity.DefaultWorkingDayStartTime != System.Xml.XmlConvert.ToDateTime(attributes["DefaultWorkingDayStartTime"], System.Xml.XmlDateTimeSerializationMode.Utc))
            return false;
      }

      if (ExecuteAttributeMerge("DefaultWorkingDayEndTime", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultWorkingDayEndTime"))
          if (entity.DefaultWorkingDayEndTime != System.Xml.XmlConvert.ToDateTime(attributes["DefaultWorkingDayEndTime"], System.Xml.XmlDateTimeSerializationMode.Utc))
            return false;
      }

      if (ExecuteAttributeMerge("SchedulingPrecision", attributesToIgnore))
      {
        if (attributes.ContainsKey("SchedulingPrecision"))
        {
          if (entity.SchedulingPrecision != context.XmlEnumConvert.ToEnum<SchedulingPrecision>(attributes["SchedulingPrecision"]))
            return false;
        }
        else
        {
          if (entity.SchedulingPrecision != (SchedulingPrecision)0)
            return false;
        }
      }

      if (ExecuteAttributeMerge("DefaultWorkingTimeUnit", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultWorkingTimeUnit"))
        {
          if (entity.DefaultWorkingTimeUnit != context.XmlEnumConvert.ToEnum<TimeUnit>(attributes["DefaultWorkingTimeUnit"]))
            return false;
        }
        else
        {
          if (entity.DefaultWorkingTimeUnit != (TimeUnit)0)
            return false;
        }
      }

      if (ExecuteAttributeMerge("DefaultWorkingTimePerDay", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultWorkingTimePerDay"))
        {
          if (entity.DefaultWorkingTimePerDay != System.Xml.XmlConvert.ToInt64(attributes["DefaultWorkingTimePerDay"]))
            return false;
        }
        else
        {
          if (entity.DefaultWorkingTimePerDay != 0L)
            return false;
        }
      }

      if (ExecuteAttributeMerge("SchedulingDirection", attributesToIgnore))
      {
        if (attributes.ContainsKey("SchedulingDirection"))
        {
          if (entity.SchedulingDirection != context.XmlEnumConvert.ToEnum<SchedulingDirection>(attributes["SchedulingDirection"]))
            return false;
        }
        else
        {
          if (entity.SchedulingDirection != (SchedulingDirection)0)
            return false;
        }
      }

      if (ExecuteAttributeMerge("EarnedValueCalculationMode", attributesToIgnore))
      {
        if (attributes.ContainsKey("EarnedValueCalculationMode"))
        {
          if (entity.EarnedValueCalculationMode != context.XmlEnumConvert.ToEnum<EarnedValueCalculationMode>(attributes["EarnedValueCalculationMode"]))
            return false;
        }
        else
        {
          if (entity.EarnedValueCalculationMode != (EarnedValueCalculationMode)0)
            return false;
        }
      }

      if (ExecuteAttributeMerge("PlanningRevisionPoint", attributesToIgnore))
      {
        if (attributes.ContainsKey("PlanningRevisionPoint"))
        {
          // Comparing a nullable long with a parsed long uses lifted operators: with
          // PlanningRevisionPoint null and the attribute 12, null != 12 is true and the method
          // returns false.
          if (entity.PlanningRevisionPoint != System.Xml.XmlConvert.ToInt64(attributes["PlanningRevisionPoint"]))
            return false;
        }
        else
        {
          if (entity.PlanningRevisionPoint != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("ProjectKind", attributesToIgnore))
      {
        if (attributes.ContainsKey("ProjectKind"))
        {
          if (entity.ProjectKind != context.XmlEnumConvert.ToEnum<ProjectKind>(attributes["ProjectKind"]))
            return false;
        }
        else
        {
          if (entity.ProjectKind != (ProjectKind)0)
            return false;
        }
      }

      if (ExecuteAttributeMerge("IsDeleted", attributesToIgnore))
      {
        if (attributes.ContainsKey("IsDeleted"))
        {
          if (entity.IsDeleted != System.Xml.XmlConvert.ToBoolean(attributes["IsDeleted"]))
            return false;
        }
        else
        {
          if (entity.IsDeleted)
            return false;
        }
      }

      if (ExecuteAttributeMerge("ShortName", attributesToIgnore))
      {
        if (attributes.ContainsKey("ShortName"))
        {
          if (entity.ShortName != attributes["ShortName"])
            return false;
        }
        else
        {
          if (entity.ShortName != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("Note", attributesToIgnore))
      {
        if (attributes.ContainsKey("Note"))
        {
          if (entity.Note != attributes["Note"])
            return false;
        }
        else
        {
          if (entity.Note != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("DefaultActivitySchedulingKind", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultActivitySchedulingKind"))
        {
          if (entity.DefaultActivitySchedulingKind != context.XmlEnumConvert.ToEnum<ActivitySchedulingKind>(attributes["DefaultActivitySchedulingKind"]))
            return false;
        }
        else
        {
          if (entity.DefaultActivitySchedulingKind != (ActivitySchedulingKind)0)
            return false;
        }
      }

      if (ExecuteAttributeMerge("ProjectWizardConfiguration", attributesToIgnore))
      {
        if (attributes.ContainsKey("ProjectWizardConfiguration"))
        {
          if (entity.ProjectWizardConfiguration != attributes["ProjectWizardConfiguration"])
            return false;
        }
        else
        {
          if (entity.ProjectWizardConfiguration != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("MailboxConfiguration", attributesToIgnore))
      {
        if (attributes.ContainsKey("MailboxConfiguration"))
        {
          if (entity.MailboxConfiguration != attributes["MailboxConfiguration"])
            return false;
        }
        else
        {
          if (entity.MailboxConfiguration != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("IsPublic", attributesToIgnore))
      {
        if (attributes.ContainsKey("IsPublic"))
        {
          if (entity.IsPublic != System.Xml.XmlConvert.ToBoolean(attributes["IsPublic"]))
            return false;
        }
        else
        {
          if (entity.IsPublic)
            return false;
        }
      }

      if (ExecuteAttributeMerge("ProjectStatus", attributesToIgnore))
      {
        if (attributes.ContainsKey("ProjectStatus"))
        {
          if (entity.ProjectStatus != context.XmlEnumConvert.ToEnum<ProjectStatusKind>(attributes["ProjectStatus"]))
            return false;
        }
        else
        {
          if (entity.ProjectStatus != (ProjectStatusKind)0)
            return false;
        }
      }

      if (ExecuteAttributeMerge("ShowEventsInDynamicChangeStateCommands", attributesToIgnore))
      {
        if (attributes.ContainsKey("ShowEventsInDynamicChangeStateCommands"))
        {
          if (entity.ShowEventsInDynamicChangeStateCommands != System.Xml.XmlConvert.ToBoolean(attributes["ShowEventsInDynamicChangeStateCommands"]))
            return false;
        }
        else
        {
          if (entity.ShowEventsInDynamicChangeStateCommands)
            return false;
        }
      }

      if (ExecuteAttributeMerge("UploadFileSizeLimit", attributesToIgnore))
      {
        if (attributes.ContainsKey("UploadFileSizeLimit"))
        {
          if (entity.UploadFileSizeLimit != context.XmlEnumConvert.ToEnum<UploadFileSizeLimit>(attributes["UploadFileSizeLimit"]))
            return false;
        }
        else
        {
          if (entity.UploadFileSizeLimit != (UploadFileSizeLimit)0)
            return false;
        }
      }

      if (ExecuteAttributeMerge("MaxFileSize", attributesToIgnore))
      {
        if (attributes.ContainsKey("MaxFileSize"))
        {
          // The nullable double is compared with exact equality after parsing; no tolerance is
          // applied.
          if (entity.MaxFileSize != System.Xml.XmlConvert.ToDouble(attributes["MaxFileSize"]))
            return false;
        }
        else
        {
          if (entity.MaxFileSize != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("SourceTemplateRevisionPointId", attributesToIgnore))
      {
        if (attributes.ContainsKey("SourceTemplateRevisionPointId"))
        {
          if (entity.SourceTemplateRevisionPointId != System.Xml.XmlConvert.ToInt64(attributes["SourceTemplateRevisionPointId"]))
            return false;
        }
        else
        {
          if (entity.SourceTemplateRevisionPointId != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("SourceTemplateUuid", attributesToIgnore))
      {
        if (attributes.ContainsKey("SourceTemplateUuid"))
        {
          if (entity.SourceTemplateUuid != System.Xml.XmlConvert.ToGuid(attributes["SourceTemplateUuid"]))
            return false;
        }
        else
        {
          if (entity.SourceTemplateUuid != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("CustomColor", attributesToIgnore))
      {
        if (attributes.ContainsKey("CustomColor"))
        {
          if (entity.CustomColor != System.Xml.XmlConvert.ToInt64(attributes["CustomColor"]))
            return false;
        }
        else
        {
          if (entity.CustomColor != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("Icon", attributesToIgnore))
      {
        if (attributes.ContainsKey("Icon"))
        {
          // A null icon against a present attribute counts as different. Otherwise SequenceEqual
          // compares decoded bytes one by one, so equal content held in distinct arrays still
          // matches.
          if (entity.Icon == null || !entity.Icon.SequenceEqual(System.Convert.FromBase64String(attributes["Icon"])))
            return false;
        }
        else
        {
          if (entity.Icon != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("ParentActivityProgressCalculation", attributesToIgnore))
      {
        if (attributes.ContainsKey("ParentActivityProgressCalculation"))
        {
          if (entity.ParentActivityProgressCalculation != context.XmlEnumConvert.ToEnum<ParentActivityProgressCalculationKind>(attributes["ParentActivityProgressCalculation"]))
            return false;
        }
        else
        {
          if (entity.ParentActivityProgressCalculation != (ParentActivityProgressCalculationKind)0)
            return false;
        }
      }

      if (ExecuteAttributeMerge("CheckInOfficeDocumentsOnDocumentClose", attributesToIgnore))
      {
        if (attributes.ContainsKey("CheckInOfficeDocumentsOnDocumentClose"))
        {
          if (entity.CheckInOfficeDocumentsOnDocumentClose != System.Xml.XmlConvert.ToBoolean(attributes["CheckInOfficeDocumentsOnDocumentClose"]))
            return false;
        }
        else
        {
          if (entity.CheckInOfficeDocumentsOnDocumentClose)
            return false;
        }
      }

      if (ExecuteAttributeMerge("DefaultFontName", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultFontName"))
        {
          if (entity.DefaultFontName != attributes["DefaultFontName"])
            return false;
        }
        else
        {
          if (entity.DefaultFontName != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("DefaultFontSize", attributesToIgnore))
      {
        if (attributes.ContainsKey("DefaultFontSize"))
        {
          if (entity.DefaultFontSize != System.Xml.XmlConvert.ToDouble(attributes["DefaultFontSize"]))
            return false;
        }
        else
        {
          if (entity.DefaultFontSize != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("DeleteProtectionDisabled", attributesToIgnore))
      {
        if (attributes.ContainsKey("DeleteProtectionDisabled"))
        {
          if (entity.DeleteProtectionDisabled != System.Xml.XmlConvert.ToBoolean(attributes["DeleteProtectionDisabled"]))
            return false;
        }
        else
        {
          if (entity.DeleteProtectionDisabled)
            return false;
        }
      }

      if (ExecuteAttributeMerge("GridPagingIsEnabled", attributesToIgnore))
      {
        if (attributes.ContainsKey("GridPagingIsEnabled"))
        {
          if (entity.GridPagingIsEnabled != System.Xml.XmlConvert.ToBoolean(attributes["GridPagingIsEnabled"]))
            return false;
        }
        else
        {
          if (entity.GridPagingIsEnabled != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("GridPagingDefaultSize", attributesToIgnore))
      {
        if (attributes.ContainsKey("GridPagingDefaultSize"))
        {
          if (entity.GridPagingDefaultSize != System.Xml.XmlConvert.ToInt64(attributes["GridPagingDefaultSize"]))
            return false;
        }
        else
        {
          if (entity.GridPagingDefaultSize != null)
            return false;
        }
      }

      if (ExecuteAttributeMerge("IsMigratedFromOtherSystem", attributesToIgnore))
      {
        if (attributes.ContainsKey("IsMigratedFromOtherSystem"))
        {
          if (entity.IsMigratedFromOtherSystem != System.Xml.XmlConvert.ToBoolean(attributes["IsMigratedFromOtherSystem"]))
            return false;
        }
        else
        {
          if (entity.IsMigratedFromOtherSystem)
            return false;
        }
      }

      // MigrationGuid uses the same ignore list as in UpdateAttributes, so the comparison and the
      // update include or skip it together.
      if (ExecuteAttributeMerge("MigrationGuid", attributesToIgnore))
      {
        if (attributes.ContainsKey("MigrationGuid"))
        {
          if (entity.MigrationGuid != System.Xml.XmlConvert.ToGuid(attributes["MigrationGuid"]))
            return false;
        }
        else
        {
          if (entity.MigrationGuid != System.Guid.Empty)
            return false;
        }
      }

      // Element-level attributes are compared only after every Project attribute matched; the
      // first Project difference returns without consulting them. This is the reverse of
      // UpdateAttributes, which applies element-level attributes first.
      if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
        return false;

      return true;
    }

    /// <summary>
    /// Compares the references of the element and returns a value indicating whether they are different or not.
    /// </summary>
    public override ComparisionState CheckEqualityOnReferences(Project entity, Dictionary<string, string> references, ImportContext context)
    {
      // Returns at the first reference that differs or cannot be resolved, checking
      // MailAttachmentInbox, ContainedInValueStream and GeographicalRegion in that order, then the
      // element-level references.
      ComparisionState result;

      if (references.ContainsKey("MailAttachmentInbox"))
      {
        // A key present in the export with no target entity set is Different, even when the
        // exported value is null.
        if (entity.MailAttachmentInbox == null)
        {
          return ComparisionState.Different;
        }
        else
        {
          var referenceValue = references["MailAttachmentInbox"];
          // With a null exported value and a set target, no comparison is made and this reference
          // counts as equal.
          if (referenceValue != null)
          {
            var compareReference = context.DirectoryProductImportInstance.QueryNewEntityForOldId(referenceValue, context);
            if (compareReference == null)
            {
              // An exported id with no mapping yet yields NotImported rather than Different, which
              // keeps an unresolved reference distinct from a real mismatch.
              return ComparisionState.NotImported;
            }
            else
            if (entity.MailAttachmentInbox.Id != compareReference.Id)
            {
              // Targets are compared by Id, not by object reference.
              return ComparisionState.Different;
            }
          }
        }
      }
      else
      {
        // An absent key with a set target is Different, because the export lists no
        // MailAttachmentInbox.
        if (entity.MailAttachmentInbox != null)
        {
          return ComparisionState.Different;
        }
      }
      if (references.ContainsKey("ContainedInValueStream"))
      {
        if (entity.ContainedInValueStream == null)
        {
          return ComparisionState.Different;
        }
        else
        {
          var referenceValue = references["ContainedInValueStream"];
          if (referenceValue != null)
          {
            var compareReference = context.ValueStreamImportInstance.QueryNewEntityForOldId(referenceValue, context);
            if (compareReference == null)
            {
              return ComparisionState.NotImported;
            }
            else
            if (entity.ContainedInValueStream.Id != compareReference.Id)
            {
              return ComparisionState.Different;
            }
          }
        }
      }
      else
      {
        if (entity.ContainedInValueStream != null)
        {
          return ComparisionState.Different;
        }
      }
      if (references.ContainsKey("GeographicalRegion"))
      {
        if (entity.GeographicalRegion == null)
        {
          return ComparisionState.Different;
        }
        else
        {
          var referenceValue = references["GeographicalRegion"];
          if (referenceValue != null)
          {
            var compareReference = context.GeographicalRegionImportInstance.QueryNewEntityForOldId(referenceValue, context);
            if (compareReference == null)
            {
              return ComparisionState.NotImported;
            }
            else
            if (entity.GeographicalRegion.Id != compareReference.Id)
            {
              return ComparisionState.Different;
            }
          }
        }
      }
      else
      {
        if (entity.GeographicalRegion != null)
        {
          return ComparisionState.Different;
        }
      }
      // Element-level references are compared last, and any non-Identical result from them is
      // returned as is.
      result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
      if (result != ComparisionState.Identical)
        return result;

      return ComparisionState.Identical;
    }

    /// <summary>
    /// Performes the preliminary checks based on file stream metadata whether two file streams are equal or not    
    /// </summary>
    public override ComparisionState PerformPreliminaryFileStreamCheck(Project entity, XmlReader reader, ImportContext context)
    {
      // The preliminary file stream check is entirely element-level; only its result is passed on.
      ComparisionState result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
      if (result != ComparisionState.Identical)
        return result;

      return ComparisionState.Identical;
    }

    /// <summary>
    /// Compares the FileStreams and returns a value indicating whether they are different or not.
    /// Calculates the checksum of the FileStream only if it cannot be determined that it is equal to the target element.
    /// </summary>
    public override bool CheckEqualityOnFileStreams(Project entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      // File stream equality is decided by the element-level importer alone; Project adds no
      // stream columns to compare.
      if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
        return false;

      return true;
    }

    /// <summary>
    /// Collects all attribute entries for this key.
    /// </summary>
    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
      // Builds a normalised attribute dictionary: element-level entries first, then each Project
      // attribute copied from the raw XML. Non-nullable attributes the XML omits get an explicit
      // default string, so later parsing in UpdateAttributes and CheckEqualityOnAttributes always
      // finds a value. Nullable attributes and the two working-day times are copied only when
      // present.
      var result = new Dictionary<string, string>();
      // Dictionary.Add throws ArgumentException on a duplicate key, so no name returned by the
      // element-level importer may also be one of the Project names added below.
      foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
        result.Add(attribute.Key, attribute.Value);

      if (xmlAttributes.ContainsKey("CurrencyUnit"))
      {
        result.Add("CurrencyUnit", xmlAttributes["CurrencyUnit"]);
      }

      if (xmlAttributes.ContainsKey("DefaultActivityCalculationMode"))
      {
        result.Add("DefaultActivityCalculationMode", xmlAttributes["DefaultActivityCalculationMode"]);
      }
      else
      {
        // The default is written through XmlEnumConvert.ToString of the zero-valued member, so
        // ToEnum reads it back as the same value UpdateAttributes uses for a missing attribute.
        result.Add("DefaultActivityCalculationMode", context.XmlEnumConvert.ToString((ActivityCalculationMode)0));
      }

      if (xmlAttributes.ContainsKey("DefaultActivityRestrictionType"))
      {
        result.Add("DefaultActivityRestrictionType", xmlAttributes["DefaultActivityRestrictionType"]);
      }
      else
      {
        result.Add("DefaultActivityRestrictionType", context.XmlEnumConvert.ToString((ActivityRestrictionKind)0));
      }

      if (xmlAttributes.ContainsKey("SetIgnoreChildrenForActivities"))
      {
        result.Add("SetIgnoreChildrenForActivities", xmlAttributes["SetIgnoreChildrenForActivities"]);
      }
      else
      {
        // XmlConvert.ToString(false) yields false, which XmlConvert.ToBoolean reads back as false.
        result.Add("SetIgnoreChildrenForActivities", System.Xml.XmlConvert.ToString(false));
      }

      if (xmlAttributes.ContainsKey("ProcessName"))
      {
        result.Add("ProcessName", xmlAttributes["ProcessName"]);
      }

      if (xmlAttributes.ContainsKey("DisableTimeManager"))
      {
        result.Add("DisableTimeManager", xmlAttributes["DisableTimeManager"]);
      }
      else
      {
        result.Add("DisableTimeManager", System.Xml.XmlConvert.ToString(false));
      }

      if (xmlAttributes.ContainsKey("DefaultWorkingDayStartTime"))
      {
        result.Add("DefaultWorkingDayStartTime", xmlAttributes["DefaultWorkingDayStartTime"]);
      }

      if (xmlAttributes.ContainsKey("DefaultWorkingDayEndTime"))
      {
        result.Add("DefaultWorkingDayEndTime", xmlAttributes["DefaultWorkingDayEndTime"]);
      }

      if (xmlAttributes.ContainsKey("SchedulingPrecision"))
      {
        result.Add("SchedulingPrecision", xmlAttributes["SchedulingPrecision"]);
      }
      else
      {
        result.Add("SchedulingPrecision", context.XmlEnumConvert.ToString((SchedulingPrecision)0));
      }

      if (xmlAttributes.ContainsKey("DefaultWorkingTimeUnit"))
      {
        result.Add("DefaultWorkingTimeUnit", xmlAttributes["DefaultWorkingTimeUnit"]);
      }
      else
      {
        result.Add("DefaultWorkingTimeUnit", context.XmlEnumConvert.ToString((TimeUnit)0));
      }

      if (xmlAttributes.ContainsKey("DefaultWorkingTimePerDay"))
      {
        result.Add("DefaultWorkingTimePerDay", xmlAttributes["DefaultWorkingTimePerDay"]);
      }
      else
      {
        // XmlConvert.ToString(0) yields "0", which ToInt64 reads back as 0L, the same value
        // UpdateAttributes assigns when the attribute is missing.
        result.Add("DefaultWorkingTimePerDay", System.Xml.XmlConvert.ToString(0));
      }

      if (xmlAttributes.ContainsKey("SchedulingDirection"))
      {
        result.Add("SchedulingDirection", xmlAttributes["SchedulingDirection"]);
      }
      else
      {
        result.Add("SchedulingDirection", context.XmlEnumConvert.ToString((SchedulingDirection)0));
      }

      if (xmlAttributes.ContainsKey("EarnedValueCalculationMode"))
      {
        result.Add("EarnedValueCalculationMode", xmlAttributes["EarnedValueCalculationMode"]);
      }
      else
      {
        result.Add("EarnedValueCalculationMode", context.XmlEnumConvert.ToString((EarnedValueCalculationMode)0));
      }

      // PlanningRevisionPoint gets no default here; an omitted value stays omitted, and
      // UpdateAttributes then clears the property to null.
      if (xmlAttributes.ContainsKey("PlanningRevisionPoint"))
      {
        result.Add("PlanningRevisionPoint", xmlAttributes["PlanningRevisionPoint"]);
      }

      if (xmlAttributes.ContainsKey("ProjectKind"))
      {
        result.Add("ProjectKind", xmlAttributes["ProjectKind"]);
      }
      else
      {
        result.Add("ProjectKind", context.XmlEnumConvert.ToString((ProjectKind)0));
      }

      if (xmlAttributes.ContainsKey("IsDeleted"))
      {
        result.Add("IsDeleted", xmlAttributes["IsDeleted"]);
      }
      else
      {
        result.Add("IsDeleted", System.Xml.XmlConvert.ToString(false));
      }

      if (xmlAttributes.ContainsKey("ShortName"))
      {
        result.Add("ShortName", xmlAttributes["ShortName"]);
      }

      if (xmlAttributes.ContainsKey("Note"))
      {
        result.Add("Note", xmlAttributes["Note"]);
      }

      if (xmlAttributes.ContainsKey("DefaultActivitySchedulingKind"))
      {
        result.Add("DefaultActivitySchedulingKind", xmlAttributes["DefaultActivitySchedulingKind"]);
      }
      else
      {
        result.Add("DefaultActivitySchedulingKind", context.XmlEnumConvert.ToString((ActivitySchedulingKind)0));
      }

      if (xmlAttributes.ContainsKey("ProjectWizardConfiguration"))
      {
        result.Add("ProjectWizardConfiguration", xmlAttributes["ProjectWizardConfiguration"]);
      }

      if (xmlAttributes.ContainsKey("MailboxConfiguration"))
      {
        result.Add("MailboxConfiguration", xmlAttributes["MailboxConfiguration"]);
      }

      if (xmlAttributes.ContainsKey("IsPublic"))
      {
        result.Add("IsPublic", xmlAttributes["IsPublic"]);
      }
      else
      {
        result.Add("IsPublic", System.Xml.XmlConvert.ToString(false));
      }

      if (xmlAttributes.ContainsKey("ProjectStatus"))
      {
        result.Add("ProjectStatus", xmlAttributes["ProjectStatus"]);
      }
      else
      {
        result.Add("ProjectStatus", context.XmlEnumConvert.ToString((ProjectStatusKind)0));
      }

      if (xmlAttributes.ContainsKey("ShowEventsInDynamicChangeStateCommands"))
      {
        result.Add("ShowEventsInDynamicChangeStateCommands", xmlAttributes["ShowEventsInDynamicChangeStateCommands"]);
      }
      else
      {
        result.Add("ShowEventsInDynamicChangeStateCommands", System.Xml.XmlConvert.ToString(false));
      }

      if (xmlAttributes.ContainsKey("UploadFileSizeLimit"))
      {
        result.Add("UploadFileSizeLimit", xmlAttributes["UploadFileSizeLimit"]);
      }
      else
      {
        result.Add("UploadFileSizeLimit", context.XmlEnumConvert.ToString((UploadFileSizeLimit)0));
      }

      if (xmlAttributes.ContainsKey("MaxFileSize"))
      {
        result.Add("MaxFileSize", xmlAttributes["MaxFileSize"]);
      }

      if (xmlAttributes.ContainsKey("SourceTemplateRevisionPointId"))
      {
        result.Add("SourceTemplateRevisionPointId", xmlAttributes["SourceTemplateRevisionPointId"]);
      }

      if (xmlAttributes.ContainsKey("SourceTemplateUuid"))
      {
        result.Add("SourceTemplateUuid", xmlAttributes["SourceTemplateUuid"]);
      }

      if (xmlAttributes.ContainsKey("CustomColor"))
      {
        result.Add("CustomColor", xmlAttributes["CustomColor"]);
      }

      if (xmlAttributes.ContainsKey("Icon"))
      {
        result.Add("Icon", xmlAttributes["Icon"]);
      }

      if (xmlAttributes.ContainsKey("ParentActivityProgressCalculation"))
      {
        result.Add("ParentActivityProgressCalculation", xmlAttributes["ParentActivityProgressCalculation"]);
      }
      else
      {
        result.Add("ParentActivityProgressCalculation", context.XmlEnumConvert.ToString((ParentActivityProgressCalculationKind)0));
      }

      if (xmlAttributes.ContainsKey("CheckInOfficeDocumentsOnDocumentClose"))
      {
        result.Add("CheckInOfficeDocumentsOnDocumentClose", xmlAttributes["CheckInOfficeDocumentsOnDocumentClose"]);
      }
      else
      {
        result.Add("CheckInOfficeDocumentsOnDocumentClose", System.Xml.XmlConvert.ToString(false));
      }

      if (xmlAttributes.ContainsKey("DefaultFontName"))
      {
        result.Add("DefaultFontName", xmlAttributes["DefaultFontName"]);
      }

      if (xmlAttributes.ContainsKey("DefaultFontSize"))
      {
        result.Add("DefaultFontSize", xmlAttributes["DefaultFontSize"]);
      }

      if (xmlAttributes.ContainsKey("DeleteProtectionDisabled"))
      {
        result.Add("DeleteProtectionDisabled", xmlAttributes["DeleteProtectionDisabled"]);
      }
      else
      {
        result.Add("DeleteProtectionDisabled", System.Xml.XmlConvert.ToString(false));
      }

      if (xmlAttributes.ContainsKey("GridPagingIsEnabled"))
      {
        result.Add("GridPagingIsEnabled", xmlAttributes["GridPagingIsEnabled"]);
      }

      if (xmlAttributes.ContainsKey("GridPagingDefaultSize"))
      {
        result.Add("GridPagingDefaultSize", xmlAttributes["GridPagingDefaultSize"]);
      }

      if (xmlAttributes.ContainsKey("IsMigratedFromOtherSystem"))
      {
        result.Add("IsMigratedFromOtherSystem", xmlAttributes["IsMigratedFromOtherSystem"]);
      }
      else
      {
        result.Add("IsMigratedFromOtherSystem", System.Xml.XmlConvert.ToString(false));
      }

      if (xmlAttributes.ContainsKey("MigrationGuid"))
      {
        result.Add("MigrationGuid", xmlAttributes["MigrationGuid"]);
      }
      else
      {
        result.Add("MigrationGuid", System.Xml.XmlConvert.ToString(System.Guid.Empty));
      }

      return result;
    }

    /// <summary>
    /// Collects all reference entries for this key.
    /// </summary>
    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
      // Element-level references are copied first, then the three Project references when present.
      // An omitted reference stays omitted, which UpdateReferences treats as a request to clear
      // only when removeReferences is true. Add throws if the element-level importer already
      // returned one of these keys.
      var result = new Dictionary<string, string>();
      foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
        result.Add(reference.Key, reference.Value);

      if (xmlReferences.ContainsKey("MailAttachmentInbox"))
      {
        result.Add("MailAttachmentInbox", xmlReferences["MailAttachmentInbox"]);
      }

      if (xmlReferences.ContainsKey("ContainedInValueStream"))
      {
        result.Add("ContainedInValueStream", xmlReferences["ContainedInValueStream"]);
      }

      if (xmlReferences.ContainsKey("GeographicalRegion"))
      {
        result.Add("GeographicalRegion", xmlReferences["GeographicalRegion"]);
      }


      return result;
    }

    /// <summary>
    /// Adds all child entity references to the import information object.
    /// </summary>
    public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
    {
      // Registers the target's existing children in ImportInformation, element-level ones first,
      // then each Project collection in the same order as MergeChildElement's cases. Each helper
      // reloads the Project by id through EntityManager.
      context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);

      this.ReadCostCategoriesChild(entityIdentifier, context);
      this.ReadCalendarsChild(entityIdentifier, context);
      this.ReadWorkingDaysChild(entityIdentifier, context);
      this.ReadSettingGroupsChild(entityIdentifier, context);
      this.ReadContextStereoTypesChild(entityIdentifier, context);
      this.ReadUniqueIdSettingsChild(entityIdentifier, context);
      this.ReadUniqueIdsChild(entityIdentifier, context);
      this.ReadObjectifTaskConfigurationsChild(entityIdentifier, context);
      this.ReadRemoteProjectReferencesChild(entityIdentifier, context);
      this.ReadRemoteServiceAuthenticationsChild(entityIdentifier, context);
      this.ReadStereotypeSettingsChild(entityIdentifier, context);
      this.ReadExtensionCommandsChild(entityIdentifier, context);
      this.ReadHourlyRatesChild(entityIdentifier, context);
      this.ReadBudgetsChild(entityIdentifier, context);
      this.ReadAssignedResourcePoolsChild(entityIdentifier, context);
      this.ReadEntityDuplicationSettingsChild(entityIdentifier, context);
      this.ReadProjectConfigurationChild(entityIdentifier, context);
      this.ReadConfigurableAiAssistantCommandsChild(entityIdentifier, context);
    }

    /// <summary>
    /// Removes the target project's children, which are their child elements, from their parent collection, which should be reset.
    /// Actual deletion of the children is performed later on.
    /// </summary>
    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
    {
      // Project collections are detached before the element-level children, the reverse of
      // ReadChildEntities. IsRemoveOfChildAllowed, below, takes these same collection names.
      this.RemoveChildrenFromCollection("CostCategories", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("Calendars", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("WorkingDays", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("SettingGroups", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("ContextStereoTypes", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("UniqueIdSettings", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("UniqueIds", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("ObjectifTaskConfigurations", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("RemoteProjectReferences", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("RemoteServiceAuthentications", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("StereotypeSettings", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("ExtensionCommands", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("HourlyRates", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("Budgets", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("AssignedResourcePools", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("EntityDuplicationSettings", entityIdentifier, context, replicationPoint);

      // ProjectConfiguration is passed like a collection name even though it is a single child;
      // IsRemoveOfChildAllowed returns false for that name.
      this.RemoveChildrenFromCollection("ProjectConfiguration", entityIdentifier, context, replicationPoint);

      this.RemoveChildrenFromCollection("ConfigurableAiAssistantCommands", entityIdentifier, context, replicationPoint);

      context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
    }

    /// <summary>
    /// Attempts to convert a given attribute value to an generic object value.
    /// </summary>
    public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
    {
      // value is cleared first so the out parameter is assigned on every path. Project names are
      // tried first, then the element-level importer, and only a name unknown to both returns
      // false. Known names with unparsable text throw from the converter instead of returning
      // false.
      value = null;

      if (attributeName == "CurrencyUnit")
      {
        // String attributes are returned as the raw text with no conversion.
        value = attributeValue;
        return true;
      }
      else

      if (attributeName == "DefaultActivityCalculationMode")
      {
        value = context.XmlEnumConvert.ToEnum<ActivityCalculationMode>(attributeValue);
        return true;
      }
      else

      if (attributeName == "DefaultActivityRestrictionType")
      {
        value = context.XmlEnumConvert.ToEnum<ActivityRestrictionKind>(attributeValue);
        return true;
      }
      else

      if (attributeName == "SetIgnoreChildrenForActivities")
      {
        value = System.Xml.XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      else

      if (attributeName == "ProcessName")
      {
        value = attributeValue;
        return true;
      }
      else

      if (attributeName == "DisableTimeManager")
      {
        value = System.Xml.XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      else

      if (attributeName == "DefaultWorkingDayStartTime")
      {
        // Times are converted to UTC exactly as in UpdateAttributes, so the object returned
        // matches what would be stored.
        value = System.Xml.XmlConvert.ToDateTime(attributeValue, System.Xml.XmlDateTimeSerializationMode.Utc);
        return true;
      }
      else

      if (attributeName == "DefaultWorkingDayEndTime")
      {
        value = System.Xml.XmlConvert.ToDateTime(attributeValue, System.Xml.XmlDateTimeSerializationMode.Utc);
        return true;
      }
      else

      if (attributeName == "SchedulingPrecision")
      {
        value = context.XmlEnumConvert.ToEnum<SchedulingPrecision>(attributeValue);
        return true;
      }
      else

      if (attributeName == "DefaultWorkingTimeUnit")
      {
        value = context.XmlEnumConvert.ToEnum<TimeUnit>(attributeValue);
        return true;
      }
      else

      if (attributeName == "DefaultWorkingTimePerDay")
      {
        // DefaultWorkingTimePerDay is returned as a boxed long, consistent with the 0L default in
        // UpdateAttributes.
        value = System.Xml.XmlConvert.ToInt64(attributeValue);
        return true;
      }
      else

      if (attributeName == "SchedulingDirection")
      {
        value = context.XmlEnumConvert.ToEnum<SchedulingDirection>(attributeValue);
        return true;
      }
      else

      if (attributeName == "EarnedValueCalculationMode")
      {
        value = context.XmlEnumConvert.ToEnum<EarnedValueCalculationMode>(attributeValue);
        return true;
      }
      else

      if (attributeName == "PlanningRevisionPoint")
      {
        value = System.Xml.XmlConvert.ToInt64(attributeValue);
        return true;
      }
      else

      if (attributeName == "ProjectKind")
      {
        value = context.XmlEnumConvert.ToEnum<ProjectKind>(attributeValue);
        return true;
      }
      else

      if (attributeName == "IsDeleted")
      {
        value = System.Xml.XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      else

      if (attributeName == "ShortName")
      {
        value = attributeValue;
        return true;
      }
      else

      if (attributeName == "Note")
      {
        value = attributeValue;
        return true;
      }
      else

      if (attributeName == "DefaultActivitySchedulingKind")
      {
        value = context.XmlEnumConvert.ToEnum<ActivitySchedulingKind>(attributeValue);
        return true;
      }
      else

      if (attributeName == "ProjectWizardConfiguration")
      {
        value = attributeValue;
        return true;
      }
      else

      if (attributeName == "MailboxConfiguration")
      {
        value = attributeValue;
        return true;
      }
      else

      if (attributeName == "IsPublic")
      {
        value = System.Xml.XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      else

      if (attributeName == "ProjectStatus")
      {
        value = context.XmlEnumConvert.ToEnum<ProjectStatusKind>(attributeValue);
        return true;
      }
      else

      if (attributeName == "ShowEventsInDynamicChangeStateCommands")
      {
        value = System.Xml.XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      else

      if (attributeName == "UploadFileSizeLimit")
      {
        value = context.XmlEnumConvert.ToEnum<UploadFileSizeLimit>(attributeValue);
        return true;
      }
      else

      if (attributeName == "MaxFileSize")
      {
        value = System.Xml.XmlConvert.ToDouble(attributeValue);
        return true;
      }
      else

      if (attributeName == "SourceTemplateRevisionPointId")
      {
        value = System.Xml.XmlConvert.ToInt64(attributeValue);
        return true;
      }
      else

      if (attributeName == "SourceTemplateUuid")
      {
        value = System.Xml.XmlConvert.ToGuid(attributeValue);
        return true;
      }
      else

      if (attributeName == "CustomColor")
      {
        value = System.Xml.XmlConvert.ToInt64(attributeValue);
        return true;
      }
      else

      if (attributeName == "Icon")
      {
        // Each call decodes the Base64 text into a fresh byte array.
        value = System.Convert.FromBase64String(attributeValue);
        return true;
      }
      else

      if (attributeName == "ParentActivityProgressCalculation")
      {
        value = context.XmlEnumConvert.ToEnum<ParentActivityProgressCalculationKind>(attributeValue);
        return true;
      }
      else

      if (attributeName == "CheckInOfficeDocumentsOnDocumentClose")
      {
        value = System.Xml.XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      else

      if (attributeName == "DefaultFontName")
      {
        value = attributeValue;
        return true;
      }
      else

      if (attributeName == "DefaultFontSize")
      {
        value = System.Xml.XmlConvert.ToDouble(attributeValue);
        return true;
      }
      else

      if (attributeName == "DeleteProtectionDisabled")
      {
        value = System.Xml.XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      else

      if (attributeName == "GridPagingIsEnabled")
      {
        value = System.Xml.XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      else

      if (attributeName == "GridPagingDefaultSize")
      {
        value = System.Xml.XmlConvert.ToInt64(attributeValue);
        return true;
      }
      else

      if (attributeName == "IsMigratedFromOtherSystem")
      {
        value = System.Xml.XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      else

      if (attributeName == "MigrationGuid")
      {
        value = System.Xml.XmlConvert.ToGuid(attributeValue);
        return true;
      }

      // Reached only when no Project name matched; the element-level importer then overwrites the
      // out value.
      if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
        return true;

      return false;
    }

    /// <summary>
    /// Prefers the revision point id of the Project's newest stored revision; a Project with no
    /// stored revision falls back to the base implementation.
    /// </summary>
    public override long GetLastRevisionId(Project entity, ImportContext context)
    {
      var lastProjectRevision = ProjectRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
      if (lastProjectRevision != null)
      {
        return lastProjectRevision.ProjectRevisionPointId;
      }
      else
      {
        return base.GetLastRevisionId(entity, context);
      }
    }

    /// <summary>
    /// Registers the deleted project revisions of the target project as deleted entities when merging with manual conflict resolution.
    /// </summary>
    public override void Initialize(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportContextBase context)
    {
      // Runs only for imports in any mode other than Create with Manual conflict resolution; no
      // other configuration registers deleted entities here.
      if (context.Configuration.ImportMode != ImportMode.Create &&
        context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Manual)
      {
        // The query receives null for the entity argument and the target project's UUID as its
        // scope.
        var deletedRevisions = ProjectRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

        foreach (var deletedRevision in deletedRevisions)
        {
          // Each deleted revision becomes an identifier of type Project keyed by the Project id
          // and its revision point id; UUID, OUID and CUID are left empty.
          var identifier = new EntityRevisionImportIdentifier(typeof(Project), deletedRevision.ProjectId, string.Empty, string.Empty, string.Empty, deletedRevision.ProjectRevisionPointId);
          context.ImportInformation.AddDeletedEntity(identifier);
        }
      }
    }

    /// <summary>
    /// Gets the reference names given by XMI meta data of the currently imported type.
    /// This does not apply to unique identifier transfer.
    /// </summary>
    public override IEnumerable<string> GetReferenceNames(ImportContext context)
    {
      // Element-level reference names come first, followed by the three Project references handled
      // by UpdateReferences and CheckEqualityOnReferences. As an iterator, nothing runs until
      // enumeration, and each enumeration calls the element-level importer again.
      foreach (var reference in context.IElementImportInstance.GetReferenceNames(context))
      {
        yield return reference;
      }

      yield return "MailAttachmentInbox";
      yield return "ContainedInValueStream";
      yield return "GeographicalRegion";
    }

    /// <summary>
    /// Gets the attribute names given by XMI meta data of the currently imported type.
    /// This does not apply to unique identifier transfer.
    /// </summary>
    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
      // Project attribute names come before the element-level ones, the reverse of
      // GetReferenceNames. They are the same names handled by UpdateAttributes, GetAttributes and
      // TryGetValue.
      yield return "CurrencyUnit";
      yield return "DefaultActivityCalculationMode";
      yield return "DefaultActivityRestrictionType";
      yield return "SetIgnoreChildrenForActivities";
      yield return "ProcessName";
      yield return "DisableTimeManager";
      yield return "DefaultWorkingDayStartTime";
      yield return "DefaultWorkingDayEndTime";
      yield return "SchedulingPrecision";
      yield return "DefaultWorkingTimeUnit";
      yield return "DefaultWorkingTimePerDay";
      yield return "SchedulingDirection";
      yield return "EarnedValueCalculationMode";
      yield return "PlanningRevisionPoint";
      yield return "ProjectKind";
      yield return "IsDeleted";
      yield return "ShortName";
      yield return "Note";
      yield return "DefaultActivitySchedulingKind";
      yield return "ProjectWizardConfiguration";
      yield return "MailboxConfiguration";
      yield return "IsPublic";
      yield return "ProjectStatus";
      yield return "ShowEventsInDynamicChangeStateCommands";
      yield return "UploadFileSizeLimit";
      yield return "MaxFileSize";
      yield return "SourceTemplateRevisionPointId";
      yield return "SourceTemplateUuid";
      yield return "CustomColor";
      yield return "Icon";
      yield return "ParentActivityProgressCalculation";
      yield return "CheckInOfficeDocumentsOnDocumentClose";
      yield return "DefaultFontName";
      yield return "DefaultFontSize";
      yield return "DeleteProtectionDisabled";
      yield return "GridPagingIsEnabled";
      yield return "GridPagingDefaultSize";
      yield return "IsMigratedFromOtherSystem";
      yield return "MigrationGuid";

      foreach (var attribute in context.IElementImportInstance.GetAttributeNames(context))
      {
        yield return attribute;
      }
    }

    /// <summary>
    /// Gets the single child collection names given by XMI meta data of the currently imported type.
    /// This does not apply to unique identifier transfer.
    /// </summary>
    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
      foreach (var singleChildCollectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
      {
        yield return singleChildCollectionName;
      }

      // ProjectConfiguration is the only single-child name Project adds. MergeChildElement handles
      // it with MergeSingleChild, and ReadProjectConfigurationChild reads it as one nullable
      // property.
      yield return "ProjectConfiguration";
    }

    /// <summary>
    /// Resets all references that have to be resolved on exit of the type.
    /// </summary>
    public override void ResetRequiredReferences(Project entity, ImportContext context)
    {
      // Project has no required references of its own, so only the element-level ones are reset.
      context.IElementImportInstance.ResetRequiredReferences(entity, context);
    }

    /// <summary>
    /// Ensures that a given XmiExport folder contains all necessary attribute values for an import.
    /// Call this method to update attributes, which have been added to the model in newer versions, and which will break import of older files.
    /// </summary>
    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
      // Only the base behaviour applies here; Project defaults are supplied by GetAttributes
      // instead.
      base.EnsureAttributeExists(attributes, context);
    }

    #endregion

    #region Private methods

    private void ReadCostCategoriesChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      // Loads the Project by the identifier's id through EntityManager; every collection helper
      // below repeats this load for its own collection.
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      // The filter accepts every child, so each CostCategory in the collection is registered.
      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.CostCategory, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.CostCategories.Where(childFilter))
      {
        // The identifier combines the child's runtime type and id with the UUID, OUID, CUID and
        // deviance identifier obtained from the CostCategory importer, filed under CostCategories,
        // the same name MergeChildElement uses.
        context.ImportInformation.AddChildEntity(entityIdentifier, "CostCategories", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.CostCategoryImportInstance.GetUuid(childEntityInstance, context), context.CostCategoryImportInstance.GetOuid(childEntityInstance, context), context.CostCategoryImportInstance.GetCuid(childEntityInstance, context), context.CostCategoryImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadCalendarsChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.Calendar, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.Calendars.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "Calendars", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.CalendarImportInstance.GetUuid(childEntityInstance, context), context.CalendarImportInstance.GetOuid(childEntityInstance, context), context.CalendarImportInstance.GetCuid(childEntityInstance, context), context.CalendarImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadWorkingDaysChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingDay, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.WorkingDays.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "WorkingDays", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.WorkingDayImportInstance.GetUuid(childEntityInstance, context), context.WorkingDayImportInstance.GetOuid(childEntityInstance, context), context.WorkingDayImportInstance.GetCuid(childEntityInstance, context), context.WorkingDayImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadSettingGroupsChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.SettingGroup, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.SettingGroups.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "SettingGroups", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.SettingGroupImportInstance.GetUuid(childEntityInstance, context), context.SettingGroupImportInstance.GetOuid(childEntityInstance, context), context.SettingGroupImportInstance.GetCuid(childEntityInstance, context), context.SettingGroupImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadContextStereoTypesChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      // Children are typed as IStereoType while GetType records each child's concrete runtime
      // type; identity values come from the IStereoType importer. MergeByDevianceEntityIdentifier
      // later matches these records by DevianceEntityIdentifier.
      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.ContextStereoTypes.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "ContextStereoTypes", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.IStereoTypeImportInstance.GetUuid(childEntityInstance, context), context.IStereoTypeImportInstance.GetOuid(childEntityInstance, context), context.IStereoTypeImportInstance.GetCuid(childEntityInstance, context), context.IStereoTypeImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadUniqueIdSettingsChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueIdSettings, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.UniqueIdSettings.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "UniqueIdSettings", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.UniqueIdSettingsImportInstance.GetUuid(childEntityInstance, context), context.UniqueIdSettingsImportInstance.GetOuid(childEntityInstance, context), context.UniqueIdSettingsImportInstance.GetCuid(childEntityInstance, context), context.UniqueIdSettingsImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadUniqueIdsChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.UniqueIds.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "UniqueIds", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.UniqueIdImportInstance.GetUuid(childEntityInstance, context), context.UniqueIdImportInstance.GetOuid(childEntityInstance, context), context.UniqueIdImportInstance.GetCuid(childEntityInstance, context), context.UniqueIdImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadObjectifTaskConfigurationsChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ObjectifTaskConfiguration, bool> childFilter = (childEntityInstance) => { return true; };

      // The always-true filter is replaced by one that returns the same flag for every child. When
      // the configuration is neither variant creation nor a merge, no ObjectifTaskConfiguration is
      // registered; otherwise all of them are.
      var allowMerge = context.Configuration.IsCreateVariantProjectOrOrganization() || context.Configuration.IsMergeProjectOrOrganization();
      childFilter = (childEntityInstance) => { return allowMerge; };

      foreach (var childEntityInstance in entityInstance.ObjectifTaskConfigurations.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "ObjectifTaskConfigurations", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ObjectifTaskConfigurationImportInstance.GetUuid(childEntityInstance, context), context.ObjectifTaskConfigurationImportInstance.GetOuid(childEntityInstance, context), context.ObjectifTaskConfigurationImportInstance.GetCuid(childEntityInstance, context), context.ObjectifTaskConfigurationImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadRemoteProjectReferencesChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.RemoteProject, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.RemoteProjectReferences.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "RemoteProjectReferences", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.RemoteProjectImportInstance.GetUuid(childEntityInstance, context), context.RemoteProjectImportInstance.GetOuid(childEntityInstance, context), context.RemoteProjectImportInstance.GetCuid(childEntityInstance, context), context.RemoteProjectImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadRemoteServiceAuthenticationsChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.RemoteServiceAuthentication, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.RemoteServiceAuthentications.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "RemoteServiceAuthentications", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.RemoteServiceAuthenticationImportInstance.GetUuid(childEntityInstance, context), context.RemoteServiceAuthenticationImportInstance.GetOuid(childEntityInstance, context), context.RemoteServiceAuthenticationImportInstance.GetCuid(childEntityInstance, context), context.RemoteServiceAuthenticationImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadStereotypeSettingsChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeSettings, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.StereotypeSettings.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "StereotypeSettings", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.StereotypeSettingsImportInstance.GetUuid(childEntityInstance, context), context.StereotypeSettingsImportInstance.GetOuid(childEntityInstance, context), context.StereotypeSettingsImportInstance.GetCuid(childEntityInstance, context), context.StereotypeSettingsImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadExtensionCommandsChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.ExtensionCommands.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "ExtensionCommands", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ExtensionCommandImportInstance.GetUuid(childEntityInstance, context), context.ExtensionCommandImportInstance.GetOuid(childEntityInstance, context), context.ExtensionCommandImportInstance.GetCuid(childEntityInstance, context), context.ExtensionCommandImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadHourlyRatesChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.HourlyRates.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "HourlyRates", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.HourlyRateImportInstance.GetUuid(childEntityInstance, context), context.HourlyRateImportInstance.GetOuid(childEntityInstance, context), context.HourlyRateImportInstance.GetCuid(childEntityInstance, context), context.HourlyRateImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadBudgetsChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectBudget, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.Budgets.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "Budgets", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ProjectBudgetImportInstance.GetUuid(childEntityInstance, context), context.ProjectBudgetImportInstance.GetOuid(childEntityInstance, context), context.ProjectBudgetImportInstance.GetCuid(childEntityInstance, context), context.ProjectBudgetImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadAssignedResourcePoolsChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.AssignedResourcePool, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.AssignedResourcePools.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "AssignedResourcePools", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.AssignedResourcePoolImportInstance.GetUuid(childEntityInstance, context), context.AssignedResourcePoolImportInstance.GetOuid(childEntityInstance, context), context.AssignedResourcePoolImportInstance.GetCuid(childEntityInstance, context), context.AssignedResourcePoolImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadEntityDuplicationSettingsChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.EntityDuplicationSettings.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "EntityDuplicationSettings", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.EntityDuplicationSettingsImportInstance.GetUuid(childEntityInstance, context), context.EntityDuplicationSettingsImportInstance.GetOuid(childEntityInstance, context), context.EntityDuplicationSettingsImportInstance.GetCuid(childEntityInstance, context), context.EntityDuplicationSettingsImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadProjectConfigurationChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      // ProjectConfiguration is a single property rather than a collection, so it is read directly
      // and registered only when set; a Project without one adds no entry. Identity values come
      // from the ContextElementConfiguration importer.
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context).ProjectConfiguration;
      if (entityInstance != null)
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "ProjectConfiguration", new EntityImportIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context), context.ContextElementConfigurationImportInstance.GetUuid(entityInstance, context), context.ContextElementConfigurationImportInstance.GetOuid(entityInstance, context), context.ContextElementConfigurationImportInstance.GetCuid(entityInstance, context), context.ContextElementConfigurationImportInstance.GetDevianceEntityIdentifier(entityInstance, context)));
      }
    }

    private void ReadConfigurableAiAssistantCommandsChild(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entityInstance = EntityManager.Load<Project>(entityIdentifier.Id, context);

      Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistantCommand, bool> childFilter = (childEntityInstance) => { return true; };

      foreach (var childEntityInstance in entityInstance.ConfigurableAiAssistantCommands.Where(childFilter))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "ConfigurableAiAssistantCommands", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ConfigurableAiAssistantCommandImportInstance.GetUuid(childEntityInstance, context), context.ConfigurableAiAssistantCommandImportInstance.GetOuid(childEntityInstance, context), context.ConfigurableAiAssistantCommandImportInstance.GetCuid(childEntityInstance, context), context.ConfigurableAiAssistantCommandImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    #endregion
    #region Overriden methods

    /// <summary>
    /// Checks whether the given entity holding this import instance can be merged or not.
    /// </summary>
    public override bool EntityCanBeMerged(ImportContextBase contextBase)
    {
      // Always false for Project, whatever the context holds.
      return false;
    }

    /// <summary>
    /// Checks whether the child entity should be merged in anyway even if it is null. Usually this is not the case as the import progress
    /// skips importing a null proxy child if it cannot be merged with the target element.
    /// </summary>
    public override bool ForceMergeForSingleChild(string propertyOrCollectionName)
    {
      // ProjectConfiguration is the only name answered with true; every other single child follows
      // the default handling.
      if (propertyOrCollectionName == "ProjectConfiguration")
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Gets all attributes which should be ignored when this element is merged.
    /// </summary>
    public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
    {
      // ToList copies the extension's names into a new list, so the two names appended below leave
      // the extension's data unchanged and each call returns a fresh list. Neither name is checked
      // for a duplicate before being added.
      var attributesToIgnore = Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions.FileSizeLimitImportExtension.GetAttributesToIgnoreByImport(context).ToList();
      attributesToIgnore.Add("MigrationGuid");
      attributesToIgnore.Add("IsMigratedFromOtherSystem");

      return attributesToIgnore;
    }

    /// <summary>
    /// Decides per collection whether an existing target child may be removed. UniqueIds and
    /// UniqueIdSettings may be removed only when creating a variant, ObjectifTaskConfigurations
    /// only in merge mode, ProjectConfiguration never, and every other collection always.
    /// </summary>
    protected override bool IsRemoveOfChildAllowed(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, string collection, EntityImportIdentifier childEntityImportIdentifier, ImportContext context)
    {
      bool isMergeMode = context.Configuration.IsMergeProjectOrOrganization();
      switch (collection)
      {
        case "UniqueIds":
        case "UniqueIdSettings":
          return context.Configuration.IsCreateVariantProjectOrOrganization();
        case "ObjectifTaskConfigurations":
          return isMergeMode;
        case "ProjectConfiguration":
          return false;
        default:
          return true;
      }
    }

    /// <summary>
    /// This method finds an element to merge, which has been devianced but the target element still exists within the same parent.
    /// </summary>
    /// <remarks>This situation occurs, if a project has been imported into another organization. If one exports and imports the project back into its original organization,
    /// the elements will not be found by the import object mapping mechanism (because they have another parent and thus have been imported twice). To find them twice, we 
    /// introduced the DevianceEntityIdentifier which saves a path of an XMI identification string pointing to the original element to merge.</remarks>
    public override EntityImportIdentifier MergeByDevianceEntityIdentifier(ImportContextBase context, EntityIdentifier parentIdentifier, XmlReader xmlReader, string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
    {
      EntityImportIdentifier mergeTarget = null;
      // Without a child type name or a candidate collection there is nothing to match, so null is
      // returned.
      if (string.IsNullOrWhiteSpace(childEntityType) || childCollection == null) return mergeTarget;

      // Only ContextStereoTypes children are matched by deviance identifier; every other
      // collection returns null.
      if (collectionName == "ContextStereoTypes")
      {
        // The exported stereotype's deviance id is read from the current element through the
        // GetStereoTypeDevianceId reader extension; a null or whitespace result skips the search.
        var exportFileStereoTypeDevianceId = xmlReader.GetStereoTypeDevianceId(context);
        if (!string.IsNullOrWhiteSpace(exportFileStereoTypeDevianceId))
        {
          // Takes the first registered child whose DevianceEntityIdentifier equals the exported id
          // by ordinal string comparison; if several share the id, the earliest in the collection
          // wins.
          mergeTarget = childCollection.FirstOrDefault(ie => ie.DevianceEntityIdentifier == exportFileStereoTypeDevianceId);
        }
      }
      
      return mergeTarget;
    }

    /// <summary>
    /// There may be collection with just one child, in which case the child may have the identical type but a different tag, like
    /// Glossary inside a Model.OwnedElements. This method shall match such an object ignoring its tag name, thus preventing from creation of a new object instead of merging
    /// </summary>
    /// <returns>null if the standard merging process shall be done, if the object was found among the children collection then its identifier will be returned</returns>
    public override EntityImportIdentifier MergeSubCollectionSingleChild(ImportContextBase context, EntityIdentifier parent, XmlReader xmlReader, string collectionName, string childTypeName, IEnumerable<EntityImportIdentifier> childCollection)
    {
      EntityImportIdentifier result = null;
      // The same guard as in MergeByDevianceEntityIdentifier: a blank type name or null collection
      // yields null.
      if (string.IsNullOrWhiteSpace(childTypeName) || childCollection == null) return result;

      // Exclusively if the Model.OwnedElements collection contains the Glossary, ignore the tag name
      if (collectionName == "OwnedElements" && childTypeName == "Glossary")
        result = childCollection.FirstOrDefault(ie => ie.Type.Name == childTypeName);
      // The match is by type name alone, so for an OwnedElements collection the first child of
      // type Glossary is returned whatever its tag. Every other collection and type combination
      // returns null.
      return result;
    }

    #endregion
  }
}
