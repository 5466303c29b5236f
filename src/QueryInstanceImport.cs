/*
 * Reads QueryInstance entities from XML into the entity model during import and merge. It layers
 * this type's own attributes, references and ContextElements children on top of the shared element
 * importer reached through context.IElementImportInstance. Most overrides call that importer first
 * and then handle the QueryInstance-specific names. The same defaults for missing attributes
 * appear in three places: GetAttributes, UpdateAttributes and CheckEqualityOnAttributes. A default
 * changed in one of them must be changed in the other two, or equality checks will disagree with
 * what an update writes. References resolve old XML ids to already imported entities, and an
 * unresolved QueryType defers the entity until it can be resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;



namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  /// <summary>
  /// Each override handles only the QueryInstance-specific names and hands everything else to
  /// context.IElementImportInstance, so the base element's data is processed for the same entity in
  /// the same call.
  /// </summary>
  public class QueryInstanceImport : EntityImportBase<QueryInstance, ImportContext>
  {
    /// <summary>
    /// Resolves the QueryType reference, which must be present before the entity can be saved, and
    /// reports InProgress when the referenced QueryType has not been imported yet.
    /// </summary>
    public override RequiredReferencesState UpdateRequiredReferences(QueryInstance entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
      // If the base element still waits on its own required references, this entity waits too, and
      // QueryType is not touched yet.
      if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.InProgress)
      {
        return RequiredReferencesState.InProgress;
      }
      // With no QueryType key in references, this stays null and the entity's QueryType is cleared
      // at the end.
      QueryType queryType = null;
      if (references.ContainsKey("QueryType"))
      {
        var queryTypeId = references["QueryType"];
        // When the reference fails validation, the method returns Success without assigning
        // QueryType, so the entity keeps whatever QueryType it already had.
        if (!CheckReferenceIsValid(entity, entityId, oldId, queryTypeId, parentEntity, references, context))
        {
          return RequiredReferencesState.Success;
        }
        // Maps the old XML id to the entity created for it in this import, and gets null while
        // that QueryType is still unsaved.
        queryType = context.QueryTypeImportInstance.QueryNewEntityForOldId(queryTypeId, context);
        if (queryType == null)
        {
          // Registers this entity as waiting on queryTypeId and returns InProgress, so it is
          // handled again once the QueryType exists. The matching removal below drops that entry
          // after a later call succeeds.
          context.AddDependentUnsavedEntity(queryTypeId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
          return RequiredReferencesState.InProgress;
        }
        else
        {
          context.RemoveDependentUnsavedEntityIfExists(queryTypeId, oldId, parentEntity, xmlReader);
        }
      }
      // Runs for both a resolved QueryType and an absent key. For example, references without
      // "QueryType" set entity.QueryType to null.
      entity.QueryType = queryType;
      return RequiredReferencesState.Success;
    }

    /// <summary>
    /// Copies each attribute that is not excluded by GetAttributesToIgnoreByUpdate onto the entity.
    /// An absent attribute resets the property to its default instead of leaving the old value in
    /// place.
    /// </summary>
    public override void UpdateAttributes(QueryInstance entity, Dictionary<string, string> attributes, ImportContext context)
    {
      context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
      // Names in this list are skipped by ExecuteAttributeMerge, so those properties keep their
      // current values during a merge.
      IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
      if (ExecuteAttributeMerge("WhereConditions", attributesToIgnore))
      {
        if (attributes.ContainsKey("WhereConditions"))
        {
          entity.WhereConditions = attributes["WhereConditions"];
        }
        else
        {
          // An empty string, not null, is the default here. It matches the value GetAttributes
          // fills in and the value CheckEqualityOnAttributes expects.
          entity.WhereConditions = string.Empty;
        }
      }
      if (ExecuteAttributeMerge("ExecutionKind", attributesToIgnore))
      {
        if (attributes.ContainsKey("ExecutionKind"))
        {
          // The string is turned into an enum through the context's XmlEnumConvert, the same
          // converter GetAttributes uses to write the default back as text.
          entity.ExecutionKind = context.XmlEnumConvert.ToEnum<ExecutionKind>(attributes["ExecutionKind"]);
        }
        else
        {
          // ContainerQuery is the fallback, matching the default string GetAttributes inserts when
          // the attribute is missing.
          entity.ExecutionKind = ExecutionKind.ContainerQuery;
        }
      }
      if (ExecuteAttributeMerge("ContextMenuConfiguration", attributesToIgnore))
      {
        if (attributes.ContainsKey("ContextMenuConfiguration"))
        {
          entity.ContextMenuConfiguration = attributes["ContextMenuConfiguration"];
        }
        else
        {
          entity.ContextMenuConfiguration = null;
        }
      }
      if (ExecuteAttributeMerge("Icon", attributesToIgnore))
      {
        if (attributes.ContainsKey("Icon"))
        {
          // The Icon attribute holds base64 text. Convert.FromBase64String throws FormatException
          // on malformed input, and that aborts the update.
          entity.Icon = Convert.FromBase64String(attributes["Icon"]);
        }
        else
        {
          entity.Icon = null;
        }
      }
      if (ExecuteAttributeMerge("ToCreateEntityType", attributesToIgnore))
      {
        if (attributes.ContainsKey("ToCreateEntityType"))
        {
          entity.ToCreateEntityType = attributes["ToCreateEntityType"];
        }
        else
        {
          entity.ToCreateEntityType = null;
        }
      }
      if (ExecuteAttributeMerge("ToCreateEntityStereotype", attributesToIgnore))
      {
        if (attributes.ContainsKey("ToCreateEntityStereotype"))
        {
          entity.ToCreateEntityStereotype = attributes["ToCreateEntityStereotype"];
        }
        else
        {
          entity.ToCreateEntityStereotype = null;
        }
      }
      if (ExecuteAttributeMerge("ShowToCreateEntityRow", attributesToIgnore))
      {
        if (attributes.ContainsKey("ShowToCreateEntityRow"))
        {
          // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0" (surrounding whitespace
          // allowed) and throws FormatException on anything else, such as "True".
          entity.ShowToCreateEntityRow = XmlConvert.ToBoolean(attributes["ShowToCreateEntityRow"]);
        }
        else
        {
          entity.ShowToCreateEntityRow = false;
        }
      }
      if (ExecuteAttributeMerge("ToCreateEntityDefaultValues", attributesToIgnore))
      {
        if (attributes.ContainsKey("ToCreateEntityDefaultValues"))
        {
          entity.ToCreateEntityDefaultValues = attributes["ToCreateEntityDefaultValues"];
        }
        else
        {
          entity.ToCreateEntityDefaultValues = null;
        }
      }
      if (ExecuteAttributeMerge("ShowMultiLineRTF", attributesToIgnore))
      {
        if (attributes.ContainsKey("ShowMultiLineRTF"))
        {
          entity.ShowMultiLineRTF = XmlConvert.ToBoolean(attributes["ShowMultiLineRTF"]);
        }
        else
        {
          entity.ShowMultiLineRTF = false;
        }
      }
      if (ExecuteAttributeMerge("ContextWhereConditions", attributesToIgnore))
      {
        if (attributes.ContainsKey("ContextWhereConditions"))
        {
          entity.ContextWhereConditions = attributes["ContextWhereConditions"];
        }
        else
        {
          entity.ContextWhereConditions = null;
        }
      }
      if (ExecuteAttributeMerge("ShowRowNumbers", attributesToIgnore))
      {
        if (attributes.ContainsKey("ShowRowNumbers"))
        {
          entity.ShowRowNumbers = XmlConvert.ToBoolean(attributes["ShowRowNumbers"]);
        }
        else
        {
          entity.ShowRowNumbers = false;
        }
      }
      if (ExecuteAttributeMerge("GridPagingIsEnabled", attributesToIgnore))
      {
        if (attributes.ContainsKey("GridPagingIsEnabled"))
        {
          // GridPagingIsEnabled is nullable, so a missing attribute stores null rather than false,
          // unlike the other flags in this method.
          entity.GridPagingIsEnabled = XmlConvert.ToBoolean(attributes["GridPagingIsEnabled"]);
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
          // Parsed as a 64-bit integer. A value such as "20" gives 20L, and non-numeric or
          // out-of-range text throws.
          entity.GridPagingDefaultSize = XmlConvert.ToInt64(attributes["GridPagingDefaultSize"]);
        }
        else
        {
          entity.GridPagingDefaultSize = null;
        }
      }
      if (ExecuteAttributeMerge("ShowRTFAsPlainText", attributesToIgnore))
      {
        if (attributes.ContainsKey("ShowRTFAsPlainText"))
        {
          entity.ShowRTFAsPlainText = XmlConvert.ToBoolean(attributes["ShowRTFAsPlainText"]);
        }
        else
        {
          entity.ShowRTFAsPlainText = false;
        }
      }
    }
    public override void ReadFileStreamReference(QueryInstance entity, XmlReader reader, ImportContext context)
    {
      context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
    }

    public override void UpdateFileStream(QueryInstance entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
    }

    /// <summary>
    /// Resolves the optional ToCreateEntityTarget reference. Unlike QueryType, an unresolved target
    /// does not defer the entity; it is only recorded as a missing reference attribute.
    /// </summary>
    public override void UpdateReferences(QueryInstance entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
      context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
      if (references.ContainsKey("ToCreateEntityTarget"))
      {
        var toCreateEntityTargetId = references["ToCreateEntityTarget"];
        // A key that is present with a null value leaves ToCreateEntityTarget unchanged.
        if (toCreateEntityTargetId != null)
        {
          var toCreateEntityTargetInstance = context.IElementImportInstance.QueryNewEntityForOldId(toCreateEntityTargetId, context);
          if (toCreateEntityTargetInstance != null)
          {
            entity.ToCreateEntityTarget = toCreateEntityTargetInstance;
          }
          else
          {
            // Records the unresolved id together with this entity, its old id and the property
            // name in the import context, and leaves the property unset for now.
            context.AddMissingReferenceAttribute(toCreateEntityTargetId, entity, oldId, "ToCreateEntityTarget");
          }
        }
      }
      else if (removeReferences)
      {
        // Only when removeReferences is set does an absent reference clear the target. Otherwise
        // the existing target survives an import that omits it.
        entity.ToCreateEntityTarget = null;
      }
    }

    /// <summary>
    /// Decides how a child XML element of a QueryInstance is merged. The base importer gets the
    /// first chance, and then ContextElements children in the entities namespace are handled here.
    /// </summary>
    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId,
      string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
    {
      var baseMergeResult = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
      // Success and Failed from the base are final. Any other state means the base did not take
      // the element, and this method goes on to check its own children.
      if (baseMergeResult == ChildMergeState.Success || baseMergeResult == ChildMergeState.Failed)
      {
        return baseMergeResult;
      }
      // Elements from other namespaces are returned as Delegated so that another handler can
      // process them.
      if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
      {
        return ChildMergeState.Delegated;
      }
      // An element in the entities namespace without a type name cannot be matched or created, so
      // the import stops with an exception.
      var entityTypeName = GetEntityTypeName(xmlReader);
      if (entityTypeName == null)
      {
        throw new ImportException("Child entity must provide a type name.");
      }
      
      EntityImportIdentifier newChildIdentifier = null;
      // ContextElements is the only child collection this type handles itself. Every other local
      // name falls through to Delegated at the end.
      if (xmlReader.LocalName == "ContextElements")
      {
        // In Create mode, matching against existing children is skipped and newChildIdentifier
        // stays null. In other modes, MergeChildCollection may set it through the ref parameter.
        if (context.Configuration.ImportMode != ImportMode.Create)
        {
          MergeChildCollection(xmlReader, entityIdentifier, "ContextElements", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref newChildIdentifier);
        }
        // MergeOrCreateEntity receives the identifier found above, or null when no existing child
        // was matched or Create mode skipped the matching.
        return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ContextElements", newChildIdentifier, context, parentImportMode);
      }
      return ChildMergeState.Delegated;
    }

    public override void SetParent(QueryInstance entity, object parent, string parentChildPropertyName, ImportContext context)
    {
      context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
    }

    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
      return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
    }

    public override void SetUuid(QueryInstance entity, string uuid, ImportContext context)
    {
      context.IElementImportInstance.SetUuid(entity, uuid, context);
    }

    public override string GetUuid(QueryInstance entity, ImportContext context)
    {
      return context.IElementImportInstance.GetUuid(entity, context);
    }
    public override void SetOuid(QueryInstance entity, string ouid, ImportContext context)
    {
      context.IElementImportInstance.SetOuid(entity, ouid, context);
    }
    public override string GetOuid(QueryInstance entity, ImportContext context)
    {
      return context.IElementImportInstance.GetOuid(entity, context);
    }

    public override void SetCuid(QueryInstance entity, string cuid, ImportContext context)
    {
      context.IElementImportInstance.SetCuid(entity, cuid, context);
    }
    public override string GetCuid(QueryInstance entity, ImportContext context)
    {
      return context.IElementImportInstance.GetCuid(entity, context);
    }
    public override void SetIsStub(QueryInstance entity, bool value, ImportContext context)
    {
      context.IElementImportInstance.SetIsStub(entity, value, context);
    }
    /// <summary>
    /// Extends the base set of child element names with ContextElements, the same name
    /// MergeChildElement handles.
    /// </summary>
    public override bool IsXmiChildElement(string localName, ImportContext context)
    {
      if (context.IElementImportInstance.IsXmiChildElement(localName, context))
      {
        return true;
      }
      var result = false;
      if (localName == "ContextElements")
      {
        result = true;
      }
      return result;
    }

    /// <summary>
    /// Compares the revision recorded at the merge replication point with the current version. For
    /// example, a revision with EntityVersion 3 and a current Version of 5 return true. When no
    /// revision exists for that point, the result is false.
    /// </summary>
    public override bool CheckForModificationsOnTarget(QueryInstance entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
    {
      var targetEntity = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
      if (targetEntity != null && targetEntity.EntityVersion < entity.Version)
      {
        return true;
      }
      return false;
    }
    /// <summary>
    /// Mirrors UpdateAttributes. It returns false at the first non-ignored attribute whose parsed
    /// value, or the default used for a missing value, differs from the entity, and it asks the
    /// base element only after all own attributes match.
    /// </summary>
    public override bool CheckEqualityOnAttributes(QueryInstance entity, Dictionary<string, string> attributes, ImportContext context)
    {
      IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
      if (ExecuteAttributeMerge("WhereConditions", attributesToIgnore))
      {
        if (attributes.ContainsKey("WhereConditions"))
        {
          if (entity.WhereConditions != attributes["WhereConditions"])
          {
            return false;
          }
        }
        else if (entity.WhereConditions != string.Empty)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("ExecutionKind", attributesToIgnore))
      {
        if (attributes.ContainsKey("ExecutionKind"))
        {
          if (entity.ExecutionKind != context.XmlEnumConvert.ToEnum<ExecutionKind>(attributes["ExecutionKind"]))
          {
            return false;
          }
        }
        else if (entity.ExecutionKind != ExecutionKind.ContainerQuery)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("ContextMenuConfiguration", attributesToIgnore))
      {
        if (attributes.ContainsKey("ContextMenuConfiguration"))
        {
          if (entity.ContextMenuConfiguration != attributes["ContextMenuConfiguration"])
          {
            return false;
          }
        }
        else if (entity.ContextMenuConfiguration != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("Icon", attributesToIgnore))
      {
        if (attributes.ContainsKey("Icon"))
        {
          // Byte arrays are compared element by element with SequenceEqual, because != on arrays
          // compares references. A null entity Icon with a present attribute counts as different.
          if (entity.Icon == null || !entity.Icon.SequenceEqual(Convert.FromBase64String(attributes["Icon"])))
          {
            return false;
          }
        }
        else if (entity.Icon != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("ToCreateEntityType", attributesToIgnore))
      {
        if (attributes.ContainsKey("ToCreateEntityType"))
        {
          if (entity.ToCreateEntityType != attributes["ToCreateEntityType"])
          {
            return false;
          }
        }
        else if (entity.ToCreateEntityType != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("ToCreateEntityStereotype", attributesToIgnore))
      {
        if (attributes.ContainsKey("ToCreateEntityStereotype"))
        {
          if (entity.ToCreateEntityStereotype != attributes["ToCreateEntityStereotype"])
          {
            return false;
          }
        }
        else if (entity.ToCreateEntityStereotype != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("ShowToCreateEntityRow", attributesToIgnore))
      {
        if (attributes.ContainsKey("ShowToCreateEntityRow"))
        {
          if (entity.ShowToCreateEntityRow != XmlConvert.ToBoolean(attributes["ShowToCreateEntityRow"]))
          {
            return false;
          }
        }
        else if (entity.ShowToCreateEntityRow != false)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("ToCreateEntityDefaultValues", attributesToIgnore))
      {
        if (attributes.ContainsKey("ToCreateEntityDefaultValues"))
        {
          if (entity.ToCreateEntityDefaultValues != attributes["ToCreateEntityDefaultValues"])
          {
            return false;
          }
        }
        else if (entity.ToCreateEntityDefaultValues != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("ShowMultiLineRTF", attributesToIgnore))
      {
        if (attributes.ContainsKey("ShowMultiLineRTF"))
        {
          if (entity.ShowMultiLineRTF != XmlConvert.ToBoolean(attributes["ShowMultiLineRTF"]))
          {
            return false;
          }
        }
        else if (entity.ShowMultiLineRTF != false)
        {
          return false;
        }
      }

      if (ExecuteAttributeMerge("ContextWhereConditions", attributesToIgnore))
      {
        if (attributes.ContainsKey("ContextWhereConditions"))
        {
          if (entity.ContextWhereConditions != attributes["ContextWhereConditions"])
          {
            return false;
          }
        }
        else if (entity.ContextWhereConditions != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("ShowRowNumbers", attributesToIgnore))
      {
        if (attributes.ContainsKey("ShowRowNumbers"))
        {
          if (entity.ShowRowNumbers != XmlConvert.ToBoolean(attributes["ShowRowNumbers"]))
          {
            return false;
          }
        }
        else if (entity.ShowRowNumbers != false)
        {
          return false;
        }
      }

      if (ExecuteAttributeMerge("GridPagingIsEnabled", attributesToIgnore))
      {
        if (attributes.ContainsKey("GridPagingIsEnabled"))
        {
          // The lifted comparison of a bool? with a bool treats null as unequal. A null
          // GridPagingIsEnabled against an attribute "false" therefore returns false.
          if (entity.GridPagingIsEnabled != XmlConvert.ToBoolean(attributes["GridPagingIsEnabled"]))
          {
            return false;
          }
        }
        else if (entity.GridPagingIsEnabled != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("GridPagingDefaultSize", attributesToIgnore))
      {
        if (attributes.ContainsKey("GridPagingDefaultSize"))
        {
          // Compares a nullable long with the parsed value. A stored null and a present attribute
          // "20" are reported as different.
          if (entity.GridPagingDefaultSize != XmlConvert.ToInt64(attributes["GridPagingDefaultSize"]))
          {
            return false;
          }
        }
        else if (entity.GridPagingDefaultSize != null)
        {
          return false;
        }
      }
      if (ExecuteAttributeMerge("ShowRTFAsPlainText", attributesToIgnore))
      {
        if (attributes.ContainsKey("ShowRTFAsPlainText"))
        {
          if (entity.ShowRTFAsPlainText != XmlConvert.ToBoolean(attributes["ShowRTFAsPlainText"]))
          {
            return false;
          }
        }
        else if (entity.ShowRTFAsPlainText != false)
        {
          return false;
        }
      }
      // The base element's attributes are checked last, so a difference in this type's own
      // attributes returns before the base is consulted.
      if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Compares the QueryType and ToCreateEntityTarget references with the entity. It returns
    /// Different on a presence or Id mismatch and Deferred when a referenced entity has not been
    /// imported yet, so the comparison can be repeated later.
    /// </summary>
    public override ComparisionState CheckEqualityOnReferences(QueryInstance entity, Dictionary<string, string> references, ImportContext context)
    {
      ComparisionState result;
      if (references.ContainsKey("QueryType"))
      {
        // The key is present but the entity has no QueryType, so the two cannot match no matter
        // what the id resolves to.
        if (entity.QueryType == null)
        {
          return ComparisionState.Different;
        }
        var targetId = references["QueryType"];
        // A present key with a null id passes this check as long as the entity has some QueryType.
        if (targetId != null)
        {
          var queryTypeInstance = context.QueryTypeImportInstance.QueryNewEntityForOldId(targetId, context);
          if (queryTypeInstance == null)
          {
            // Deferred rather than Different, because the target may still be created later in the
            // import.
            return ComparisionState.Deferred;
          }
          if (entity.QueryType.Id != queryTypeInstance.Id)
          {
            return ComparisionState.Different;
          }
        }
      }
      else if (entity.QueryType != null)
      {
        return ComparisionState.Different;
      }

      if (references.ContainsKey("ToCreateEntityTarget"))
      {
        if (entity.ToCreateEntityTarget == null)
        {
          return ComparisionState.Different;
        }
        var targetId = references["ToCreateEntityTarget"];
        if (targetId != null)
        {
          var toCreateEntityTargetInstance = context.IElementImportInstance.QueryNewEntityForOldId(targetId, context);
          if (toCreateEntityTargetInstance == null)
          {
            return ComparisionState.Deferred;
          }
          if (entity.ToCreateEntityTarget.Id != toCreateEntityTargetInstance.Id)
          {
            return ComparisionState.Different;
          }
        }
      }
      else if (entity.ToCreateEntityTarget != null)
      {
        return ComparisionState.Different;
      }

      // The base element's references are compared only after both own references match, and any
      // non-Success base result is passed through unchanged.
      result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
      if (result != ComparisionState.Success)
      {
        return result;
      }
      return ComparisionState.Success;
    }

    /// <summary>
    /// QueryInstance adds no file streams of its own, so only the base element's result matters
    /// here.
    /// </summary>
    public override ComparisionState PerformPreliminaryFileStreamCheck(QueryInstance entity, XmlReader reader, ImportContext context)
    {
      var result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
      if (result != ComparisionState.Success)
      {
        return result;
      }
      return ComparisionState.Success;
    }

    public override bool CheckEqualityOnFileStreams(QueryInstance entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Builds the normalized attribute dictionary from the raw XML attributes. It fills in defaults
    /// for WhereConditions, ExecutionKind and the four non-nullable flags, and leaves the other
    /// attributes out when they are missing.
    /// </summary>
    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
      var result = new Dictionary<string, string>();
      
      // Base attributes come first. Dictionary.Add throws ArgumentException on a duplicate key, so
      // the base must not return any of the names added below.
      foreach (var loopRecord in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
      {
        result.Add(loopRecord.Key, loopRecord.Value);
      }
      if (xmlAttributes.ContainsKey("WhereConditions"))
      {
        result.Add("WhereConditions", xmlAttributes["WhereConditions"]);
      }
      else
      {
        // These defaults match the fallbacks in UpdateAttributes. An absent WhereConditions
        // therefore becomes "" in both places, and CheckEqualityOnAttributes sees no difference.
        result.Add("WhereConditions", string.Empty);
      }      
      if (xmlAttributes.ContainsKey("ExecutionKind"))
      {
        result.Add("ExecutionKind", xmlAttributes["ExecutionKind"]);
      }
      else
      {
        // The default enum value is written back as text through the same converter that
        // UpdateAttributes uses to parse it.
        result.Add("ExecutionKind", context.XmlEnumConvert.ToString(ExecutionKind.ContainerQuery));
      }
      if (xmlAttributes.ContainsKey("ContextMenuConfiguration"))
      {
        result.Add("ContextMenuConfiguration", xmlAttributes["ContextMenuConfiguration"]);
      }
      // Optional attributes get no entry when they are missing, and UpdateAttributes then assigns
      // null to the matching property.
      if (xmlAttributes.ContainsKey("Icon"))
      {
        result.Add("Icon", xmlAttributes["Icon"]);
      }
      if (xmlAttributes.ContainsKey("ToCreateEntityType"))
      {
        result.Add("ToCreateEntityType", xmlAttributes["ToCreateEntityType"]);
      }
      if (xmlAttributes.ContainsKey("ToCreateEntityStereotype"))
      {
        result.Add("ToCreateEntityStereotype", xmlAttributes["ToCreateEntityStereotype"]);
      }
      if (xmlAttributes.ContainsKey("ShowToCreateEntityRow"))
      {
        result.Add("ShowToCreateEntityRow", xmlAttributes["ShowToCreateEntityRow"]);
      }
      else
      {
        result.Add("ShowToCreateEntityRow", XmlConvert.ToString(false));
      }
      if (xmlAttributes.ContainsKey("ToCreateEntityDefaultValues"))
      {
        result.Add("ToCreateEntityDefaultValues", xmlAttributes["ToCreateEntityDefaultValues"]);
      }
      if (xmlAttributes.ContainsKey("ShowMultiLineRTF"))
      {
        result.Add("ShowMultiLineRTF", xmlAttributes["ShowMultiLineRTF"]);
      }
      else
      {
        result.Add("ShowMultiLineRTF", XmlConvert.ToString(false));
      }
      if (xmlAttributes.ContainsKey("ContextWhereConditions"))
      {
        result.Add("ContextWhereConditions", xmlAttributes["ContextWhereConditions"]);
      }      
      if (xmlAttributes.ContainsKey("ShowRowNumbers"))
      {
        result.Add("ShowRowNumbers", xmlAttributes["ShowRowNumbers"]);
      }
      else
      {
        result.Add("ShowRowNumbers", XmlConvert.ToString(false));
      }
      if (xmlAttributes.ContainsKey("GridPagingIsEnabled"))
      {
        result.Add("GridPagingIsEnabled", xmlAttributes["GridPagingIsEnabled"]);
      }
      if (xmlAttributes.ContainsKey("GridPagingDefaultSize"))
      {
        result.Add("GridPagingDefaultSize", xmlAttributes["GridPagingDefaultSize"]);
      }     
      if (xmlAttributes.ContainsKey("ShowRTFAsPlainText"))
      {
        result.Add("ShowRTFAsPlainText", xmlAttributes["ShowRTFAsPlainText"]);
      }
      else
      {
        result.Add("ShowRTFAsPlainText", XmlConvert.ToString(false));
      }
      return result;
    }

    /// <summary>
    /// Collects the base references and adds QueryType and ToCreateEntityTarget only when they
    /// appear in the XML. UpdateRequiredReferences and UpdateReferences treat a missing key as "no
    /// reference".
    /// </summary>
    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
      var result = new Dictionary<string, string>();
      
      foreach (var loopRecord in context.IElementImportInstance.GetReferences(xmlReferences, context))
      {
        result.Add(loopRecord.Key, loopRecord.Value);
      }
      if (xmlReferences.ContainsKey("QueryType"))
      {
        result.Add("QueryType", xmlReferences["QueryType"]);
      }
      if (xmlReferences.ContainsKey("ToCreateEntityTarget"))
      {
        result.Add("ToCreateEntityTarget", xmlReferences["ToCreateEntityTarget"]);
      }
      return result;
    }

    /// <summary>
    /// Registers the existing children of the target entity, first the base element's and then the
    /// ContextElements collection.
    /// </summary>
    public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
    {
      context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
      // Must run after the base registration so that ContextElements entries are added under the
      // same entityIdentifier in ImportInformation.
      ReadContextElementsChild(entityIdentifier ,context);
    }

    /// <summary>
    /// ContextElements are removed before the base element's children are.
    /// </summary>
    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
    {
      RemoveChildrenFromCollection("ContextElements", entityIdentifier, context, replicationPoint);
      context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
    }

    /// <summary>
    /// Converts one named attribute value to the property's runtime type, using the same parsers as
    /// UpdateAttributes. It returns false only when neither this type nor the base element knows
    /// the name.
    /// </summary>
    public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
    {
      value = null;
      if (attributeName == "WhereConditions")
      {
        value = attributeValue;
        return true;
      }      
      if (attributeName == "ExecutionKind")
      {
        value = context.XmlEnumConvert.ToEnum<ExecutionKind>(attributeValue);
        return true;
      }
      if (attributeName == "ContextMenuConfiguration")
      {
        value = attributeValue;
        return true;
      }
      if (attributeName == "Icon")
      {
        // Yields a byte array. Invalid base64 throws FormatException here instead of returning
        // false.
        value = Convert.FromBase64String(attributeValue);
        return true;
      }
      if (attributeName == "ToCreateEntityType")
      {
        value = attributeValue;
        return true;
      }
      if (attributeName == "ToCreateEntityStereotype")
      {
        value = attributeValue;
        return true;
      }
      if (attributeName == "ShowToCreateEntityRow")
      {
        // Boxed as bool. Unrecognized text throws rather than making TryGetValue return false.
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      if (attributeName == "ToCreateEntityDefaultValues")
      {
        value = attributeValue;
        return true;
      }
      if (attributeName == "ShowMultiLineRTF")
      {
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      if (attributeName == "ContextWhereConditions")
      {
        value = attributeValue;
        return true;
      }
      if (attributeName == "ShowRowNumbers")
      {
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      if (attributeName == "GridPagingIsEnabled")
      {
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      if (attributeName == "GridPagingDefaultSize")
      {
        value = XmlConvert.ToInt64(attributeValue);
        return true;
      }
      if (attributeName == "ShowRTFAsPlainText")
      {
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }
      // Names not listed above are passed to the base element, whose out value is returned
      // directly.
      if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the revision point id of the entity's newest QueryInstance revision, or the base
    /// class result when the session holds no revision for it.
    /// </summary>
    public override long GetLastRevisionId(QueryInstance entity, ImportContext context)
    {
      var result = entity.GetLastRevision(context.NHibernateSession);
      if (result != null)
      {
        return result.QueryInstanceRevisionPointId;
      }
      return base.GetLastRevisionId(entity, context);
    }

    /// <summary>
    /// Only for merge-style imports with manual conflict resolution, this registers each deleted
    /// QueryInstance of the target project with the import information before entities are
    /// processed.
    /// </summary>
    public override void Initialize(ImportContextBase context)
    {
      if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Manually)
      {
        // The null first argument is passed to an extension method called statically. The query is
        // scoped by the session and the target project uuid.
        var deletedEntities = QueryInstanceRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
        foreach (var deletedEntity in deletedEntities)
        {
          // Deleted revisions carry no uuid, ouid or cuid here, so empty strings are used and the
          // entity is identified by its id and revision point id.
          var identifier = new EntityRevisionImportIdentifier(typeof(QueryInstance), deletedEntity.QueryInstanceId, string.Empty, string.Empty, string.Empty, deletedEntity.QueryInstanceRevisionPointId);
          context.ImportInformation.AddDeletedEntity(identifier);
        }
      }
    }
    /// <summary>
    /// Base reference names come first, then QueryType and ToCreateEntityTarget, the two keys
    /// GetReferences can add.
    /// </summary>
    public override IEnumerable<string> GetReferenceNames(ImportContext context)
    {
      foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
      {
        yield return item;
      }
      yield return "QueryType";
      yield return "ToCreateEntityTarget";
    }
    /// <summary>
    /// This type's own attribute names come first and the base element's names follow, the opposite
    /// order from GetReferenceNames. The list matches the keys handled in UpdateAttributes and
    /// TryGetValue.
    /// </summary>
    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
            yield return "WhereConditions";
            yield return "ExecutionKind";
            yield return "ContextMenuConfiguration";
            yield return "Icon";
            yield return "ToCreateEntityType";
            yield return "ToCreateEntityStereotype";
            yield return "ShowToCreateEntityRow";
            yield return "ToCreateEntityDefaultValues";
            yield return "ShowMultiLineRTF";
            yield return "ContextWhereConditions";
            yield return "ShowRowNumbers";
            yield return "GridPagingIsEnabled";
            yield return "GridPagingDefaultSize";
            yield return "ShowRTFAsPlainText";
      foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
      {
        yield return item;
      }
    }
    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
      foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
      {
        yield return item;
      }
    }
    /// <summary>
    /// Clears QueryType, the one required reference that UpdateRequiredReferences assigns for this
    /// type.
    /// </summary>
    public override void ResetRequiredReferences(QueryInstance entity, ImportContext context)
    {
      context.IElementImportInstance.ResetRequiredReferences(entity, context);
      entity.QueryType = null;
    }
    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
            
      base.EnsureAttributeExists(attributes, context);
    }
    #region Ensure Children exists to be updated

    /// <summary>
    /// Loads the entity and registers each of its ContextElements as a child, with identifiers
    /// taken from the context element importer. The deviance identifier registered here is what
    /// MergeByDevianceEntityIdentifier later compares against.
    /// </summary>
    private void ReadContextElementsChild(EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entity = EntityManager.Load<QueryInstance>(entityIdentifier.Id, context);
      // The filter returns true for every child, so all context elements are registered.
      var filterValidation = new System.Func<QueryInstanceContextElement, bool>(
          (childEntityInstance) =>
          {
            
            return true;
          });

      // Where is evaluated lazily over the loaded collection. Each child yields one AddChildEntity
      // call under the "ContextElements" collection name.
      foreach (var childEntityInstance in entity.ContextElements.Where(filterValidation))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "ContextElements",
          new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), 
                                      context.QueryInstanceContextElementImportInstance.GetUuid(childEntityInstance, context), 
                                      context.QueryInstanceContextElementImportInstance.GetOuid(childEntityInstance, context), 
                                      context.QueryInstanceContextElementImportInstance.GetCuid(childEntityInstance, context), 
                                      context.QueryInstanceContextElementImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    /// <summary>
    /// Matches an incoming ContextElements XML element to an existing child by the uuid of the
    /// element it points to. It returns null when no match is found or the collection is not
    /// ContextElements.
    /// </summary>
    public override EntityImportIdentifier MergeByDevianceEntityIdentifier(
      ImportContextBase context, EntityIdentifier parentIdentifier,
      XmlReader xmlReader, string collectionName, string childEntityType,
      IEnumerable<EntityImportIdentifier> childCollection)
    {
      // Without a reader or candidate children there is nothing to compare, so null is returned
      // instead of throwing.
      if (xmlReader == null || childCollection == null)
      {
        return null;
      }
      EntityImportIdentifier entityImportIdentifier = null;

      if (collectionName == "ContextElements")
      {
        // The "Element" attribute holds an XMI id. It is resolved through the id mapping to an
        // entity of type IElement, whose Uuid is the key used for the match.
        var xmiId = xmlReader.GetAttribute("Element");
       
        if (context.XmiIdToEntityIdMapping.TryGetEntityByXmiId<IElement>(xmiId, context, out IElement entityId))
        {
          string uuid = entityId.Uuid.ToString();
          // Compares against the DevianceEntityIdentifier strings registered in
          // ReadContextElementsChild. The first child with the same uuid text is returned, or null
          // when there is none.
          entityImportIdentifier = childCollection.FirstOrDefault(ie => ie.DevianceEntityIdentifier == uuid);
        }
      }
      return entityImportIdentifier;
    }

    #endregion
 
  }
}
