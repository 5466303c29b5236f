/*
 * Imports HierarchicalQuery entities from XML by adding type-specific handling on top of a shared
 * element importer, reached through context.IElementImportInstance, to which most methods delegate
 * first or last. Fourteen scalar attributes are given defaults by GetAttributes, compared by
 * CheckEqualityOnAttributes, written by UpdateAttributes and parsed singly by TryGetValue. Each
 * attribute is gated by the ignore list from GetAttributesToIgnoreByUpdate through
 * ExecuteAttributeMerge. Two stereotype references are mapped from old XMI ids to target entities
 * through context.IStereoTypeImportInstance. Four child collections are recognized, merged,
 * recorded in context.ImportInformation and removed by collection name, while revision lookups
 * through the NHibernate session support conflict checks and registering deleted entities.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  /// <summary>
  /// Import handler for HierarchicalQuery that closes the generic base over that entity and
  /// ImportContext; it declares no fields, so all state it uses comes from the context passed to
  /// each call.
  /// </summary>
  public class HierarchicalQueryImport : EntityImportBase<HierarchicalQuery, ImportContext>
	{
    /// <summary>
    /// Only the shared element importer fills required references here; its Failure is passed
    /// through, and any other state it returns is reported as Success.
    /// </summary>
    public override RequiredReferencesState UpdateRequiredReferences(HierarchicalQuery entity, Object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
      if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Failure)
      {
        return RequiredReferencesState.Failure;
      }

      return RequiredReferencesState.Success;
    }
    
    /// <summary>
    /// Lets the shared element importer apply its own attributes first, then sets each
    /// HierarchicalQuery attribute that ExecuteAttributeMerge admits. A merged attribute missing
    /// from the dictionary is reset to a default rather than left unchanged: empty string for
    /// EntityOrWrapperTypeFullName, false for the non-nullable flags, Full for ExecutionKind, Hours
    /// for both units and null for the rest.
    /// </summary>
    public override void UpdateAttributes(HierarchicalQuery entity, Dictionary<string, string> attributes, ImportContext context)
    {
      context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
      // Computed once per call and reused for every attribute gate below.
      var attributesToIgnoreWhileUpdate = GetAttributesToIgnoreByUpdate(entity, context);
      
      // When ExecuteAttributeMerge returns false for a name, the property keeps its current value
      // even if the XML carries a new one.
      if (base.ExecuteAttributeMerge("EntityOrWrapperTypeFullName", attributesToIgnoreWhileUpdate))
      {
 
        if (attributes.ContainsKey("EntityOrWrapperTypeFullName"))
        {
          entity.EntityOrWrapperTypeFullName = attributes["EntityOrWrapperTypeFullName"];
        }
        else
        {
          // Defaults to the empty string rather than null, which matches the value GetAttributes
          // inserts and the value CheckEqualityOnAttributes expects when the attribute is absent.
          entity.EntityOrWrapperTypeFullName = String.Empty;
        }
      }

      if (base.ExecuteAttributeMerge("IsRow", attributesToIgnoreWhileUpdate))
      {
 
        if (attributes.ContainsKey("IsRow"))
        {
          // XmlConvert.ToBoolean accepts only the XML Schema forms "true", "false", "1" and "0"
          // and throws FormatException on anything else, so a malformed flag aborts the update.
          entity.IsRow = XmlConvert.ToBoolean(attributes["IsRow"]);
        }
        else
        {
          entity.IsRow = false;
        }
      }

      if (base.ExecuteAttributeMerge("WhereConditions", attributesToIgnoreWhileUpdate))
      {
 
        if (attributes.ContainsKey("WhereConditions"))
        {
          entity.WhereConditions = attributes["WhereConditions"];
        }
        else
        {
          entity.WhereConditions = null;
        }
      }

      if (base.ExecuteAttributeMerge("Icon", attributesToIgnoreWhileUpdate))
      {
 
        if (attributes.ContainsKey("Icon"))
        {
          // The icon arrives as Base64 text; Convert.FromBase64String throws FormatException on
          // invalid input.
          entity.Icon = Convert.FromBase64String(attributes["Icon"]);
        }
        else
        {
          entity.Icon = null;
        }
      }

      if (base.ExecuteAttributeMerge("ContextMenuConfiguration", attributesToIgnoreWhileUpdate))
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

      if (base.ExecuteAttributeMerge("ExecutionKind", attributesToIgnoreWhileUpdate))
      {
 
        if (attributes.ContainsKey("ExecutionKind"))
        {
          // Enum text is parsed with the context's XmlEnumConvert, the same converter
          // GetAttributes uses to write the default strings, so parsed values and defaults share
          // one text format.
          entity.ExecutionKind = context.XmlEnumConvert.ToEnum<ExecutionKind>(attributes["ExecutionKind"]);
        }
        else
        {
          // Must stay equal to the ExecutionKind default written by GetAttributes and checked by
          // CheckEqualityOnAttributes, or an entity with no ExecutionKind in the XML would never
          // compare as equal.
          entity.ExecutionKind = ExecutionKind.Full;
        }
      }

      if (base.ExecuteAttributeMerge("Color", attributesToIgnoreWhileUpdate))
      {
 
        if (attributes.ContainsKey("Color"))
        {
          // Color is nullable here, so an absent attribute clears it to null rather than to zero;
          // XmlConvert.ToInt64 throws on text outside the 64-bit range.
          entity.Color = XmlConvert.ToInt64(attributes["Color"]);
        }
        else
        {
          entity.Color = null;
        }
      }

      if (base.ExecuteAttributeMerge("WorkloadUnit", attributesToIgnoreWhileUpdate))
      {
 
        if (attributes.ContainsKey("WorkloadUnit"))
        {
          entity.WorkloadUnit = context.XmlEnumConvert.ToEnum<WorkloadUnit>(attributes["WorkloadUnit"]);
        }
        else
        {
          // Both WorkloadUnit and TimeUnit fall back to Hours, matching their defaults in
          // GetAttributes.
          entity.WorkloadUnit = WorkloadUnit.Hours;
        }
      }

      if (base.ExecuteAttributeMerge("TimeUnit", attributesToIgnoreWhileUpdate))
      {
 
        if (attributes.ContainsKey("TimeUnit"))
        {
          entity.TimeUnit = context.XmlEnumConvert.ToEnum<TimeUnit>(attributes["TimeUnit"]);
        }
        else
        {
          entity.TimeUnit = TimeUnit.Hours;
        }
      }

      if (base.ExecuteAttributeMerge("ShowMultiLineRTF", attributesToIgnoreWhileUpdate))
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

      if (base.ExecuteAttributeMerge("DerivedEntityOrWrapperTypeFullName", attributesToIgnoreWhileUpdate))
      {
 
        if (attributes.ContainsKey("DerivedEntityOrWrapperTypeFullName"))
        {
          entity.DerivedEntityOrWrapperTypeFullName = attributes["DerivedEntityOrWrapperTypeFullName"];
        }
        else
        {
          entity.DerivedEntityOrWrapperTypeFullName = null;
        }
      }

      if (base.ExecuteAttributeMerge("GridPagingIsEnabled", attributesToIgnoreWhileUpdate))
      {
 
        if (attributes.ContainsKey("GridPagingIsEnabled"))
        {
          // Unlike IsRow, this flag is nullable, so an absent attribute clears it to null instead
          // of false.
          entity.GridPagingIsEnabled = XmlConvert.ToBoolean(attributes["GridPagingIsEnabled"]);
        }
        else
        {
          entity.GridPagingIsEnabled = null;
        }
      }

      if (base.ExecuteAttributeMerge("GridPagingDefaultSize", attributesToIgnoreWhileUpdate))
      {
 
        if (attributes.ContainsKey("GridPagingDefaultSize"))
        {
          entity.GridPagingDefaultSize = XmlConvert.ToInt64(attributes["GridPagingDefaultSize"]);
        }
        else
        {
          entity.GridPagingDefaultSize = null;
        }
      }

      if (base.ExecuteAttributeMerge("ShowRTFAsPlainText", attributesToIgnoreWhileUpdate))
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
    
    /// <summary>
    /// File stream references are handled entirely by the shared element importer.
    /// </summary>
    public override void ReadFileStreamReference(HierarchicalQuery entity, XmlReader reader, ImportContext context)
    {
      context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
    }
    
    public override void UpdateFileStream(HierarchicalQuery entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
    }
    
    /// <summary>
    /// Applies the shared references first, then maps each stereotype reference from its old XMI id
    /// to the corresponding target entity.
    /// </summary>
    public override void UpdateReferences(HierarchicalQuery entity, String oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
      context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
      // If the key is present and resolves, the property is set; if it does not resolve,
      // AddMissingReferenceAttribute records the old id, this entity and the property name, and
      // the property is left unchanged. If the key is present with a null value, nothing changes.
      // If the key is absent, the property is cleared only when removeReferences is true.
      if (references.ContainsKey("ContextStereoType"))
      {
        var xmiReference = references["ContextStereoType"];
        if (xmiReference != null)
        {
          var newEntityReference = context.IStereoTypeImportInstance.QueryNewEntityForOldId(xmiReference, context);
        
          if (newEntityReference != null) 
          {
            entity.ContextStereoType = newEntityReference;
          }
          else
          {
            context.AddMissingReferenceAttribute(xmiReference, entity, oldId, "ContextStereoType");
          }
        }
      }
      else if (removeReferences)
      {
        entity.ContextStereoType = null;
      }

      // Same resolve-or-record steps for the derived stereotype, which is also looked up through
      // the stereotype importer.
      if (references.ContainsKey("DerivedContextStereoType"))
      {
        var xmiReference = references["DerivedContextStereoType"];
        if (xmiReference != null)
        {
          var newEntityReference = context.IStereoTypeImportInstance.QueryNewEntityForOldId(xmiReference, context);
        
          if (newEntityReference != null) 
          {
            entity.DerivedContextStereoType = newEntityReference;
          }
          else
          {
            context.AddMissingReferenceAttribute(xmiReference, entity, oldId, "DerivedContextStereoType");
          }
        }
      }
      else if (removeReferences)
      {
        entity.DerivedContextStereoType = null;
      }

    }
    
    /// <summary>
    /// The shared element importer gets the first chance at the child element. A Success or Failure
    /// from it ends the call, and any other state falls through to the HierarchicalQuery
    /// collections.
    /// </summary>
    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
    {
      var childMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
      if (childMergeState == ChildMergeState.Success || childMergeState == ChildMergeState.Failure)
      {
        return childMergeState;
      }

      // Elements outside the configured entities namespace are deferred before any type lookup, so
      // no type name is required of them.
      if(xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
      {
        return ChildMergeState.DeferToOtherComponent;
      }

      // A child in the entities namespace must carry a type name; without one it cannot be mapped
      // and the import stops with ImportException.
      string typeName = GetEntityTypeName(xmlReader);
      if (typeName == null)
      {
        throw new ImportException("Child entity must provide a type name.");
      }
      
      // Starts null and is filled only through the ref argument of MergeChildCollection; in
      // NoChildUpdate mode that call is skipped, so MergeOrCreateEntity receives null.
      EntityImportIdentifier entityWritingIdentifier = null;
      switch (xmlReader.LocalName)
      {
        
        // Each of the four collections follows the same two steps, with the element's local name
        // passed on as the collection property name.
        case "ContextElements": 
        {
          if (context.Configuration.ImportMode != ImportMode.NoChildUpdate) 
          {
            base.MergeChildCollection(xmlReader, entityIdentifier, "ContextElements", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref entityWritingIdentifier);
          }
          return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "ContextElements", entityWritingIdentifier, context, parentImportMode);
        }
        
        case "QueryJoins": 
        {
          if (context.Configuration.ImportMode != ImportMode.NoChildUpdate) 
          {
            base.MergeChildCollection(xmlReader, entityIdentifier, "QueryJoins", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref entityWritingIdentifier);
          }
          return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "QueryJoins", entityWritingIdentifier, context, parentImportMode);
        }
        
        case "QueryProperties": 
        {
          if (context.Configuration.ImportMode != ImportMode.NoChildUpdate) 
          {
            base.MergeChildCollection(xmlReader, entityIdentifier, "QueryProperties", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref entityWritingIdentifier);
          }
          return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "QueryProperties", entityWritingIdentifier, context, parentImportMode);
        }
        
        case "QueryNavigationInfos": 
        {
          if (context.Configuration.ImportMode != ImportMode.NoChildUpdate) 
          {
            base.MergeChildCollection(xmlReader, entityIdentifier, "QueryNavigationInfos", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref entityWritingIdentifier);
          }
          return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "QueryNavigationInfos", entityWritingIdentifier, context, parentImportMode);
        }
        
        // Local names in the entities namespace that are not one of the four collections are
        // deferred, just like elements from other namespaces.
        default:
          break;
        
      }
      return ChildMergeState.DeferToOtherComponent;

    }
    
    /// <summary>
    /// Parent assignment is handled entirely by the shared element importer.
    /// </summary>
    public override void SetParent(HierarchicalQuery entity, object parent, string parentChildPropertyName, ImportContext context)
    {
      context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
    }

    
    /// <summary>
    /// Whether unique identifiers are supported is decided entirely by the shared element importer.
    /// </summary>
    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
      return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
    }

    /// <summary>
    /// The Uuid, Ouid and Cuid getters and setters that follow all pass straight to the shared
    /// element importer, so this class adds no identity storage of its own.
    /// </summary>
    public override void SetUuid(HierarchicalQuery entity, string uuid, ImportContext context)
    {
      context.IElementImportInstance.SetUuid(entity, uuid, context);
    }
    
    public override string GetUuid(HierarchicalQuery entity, ImportContext context)
    {
      return context.IElementImportInstance.GetUuid(entity, context);
    }
    

    public override void SetOuid(HierarchicalQuery entity, string ouid, ImportContext context)
    {
      context.IElementImportInstance.SetOuid(entity, ouid, context);
    }
    
    public override string GetOuid(HierarchicalQuery entity, ImportContext context)
    {
      return context.IElementImportInstance.GetOuid(entity, context);
    }
    

    public override void SetCuid(HierarchicalQuery entity, string cuid, ImportContext context)
    {
      context.IElementImportInstance.SetCuid(entity, cuid, context);
    }
    
    public override string GetCuid(HierarchicalQuery entity, ImportContext context)
    {
      return context.IElementImportInstance.GetCuid(entity, context);
    }


    /// <summary>
    /// The stub flag is stored by the shared element importer.
    /// </summary>
    public override void SetIsStub(HierarchicalQuery entity, bool value, ImportContext context)
    {
      context.IElementImportInstance.SetIsStub(entity, value, context);
    }
    
    /// <summary>
    /// Returns true for any name the shared importer recognizes or for one of the four
    /// HierarchicalQuery collections. These are the same names MergeChildElement switches on, so
    /// adding a collection means updating both switches.
    /// </summary>
    public override bool IsXmiChildElement(string localName, ImportContext context)
    {
      if (context.IElementImportInstance.IsXmiChildElement(localName, context)) return true;
      bool isCollection = false;
      switch (localName)
      {
        
        case "ContextElements":
          isCollection = true;
          break;
        
        case "QueryJoins":
          isCollection = true;
          break;
        
        case "QueryProperties":
          isCollection = true;
          break;
        
        case "QueryNavigationInfos":
          isCollection = true;
          break;

        default:
          break;
      }
      return isCollection;
    }
    
    /// <summary>
    /// Reports whether the target was changed after the replication point: a revision recorded at
    /// that point with an EntityVersion below the entity's current Version means it was. For
    /// example, a revision at version 3 with the entity now at 5 gives true; equal versions, or no
    /// recorded revision, give false.
    /// </summary>
    public override bool CheckForModificationsOnTarget(HierarchicalQuery entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
    {
      // The revision is looked up by the replication point id in the current NHibernate session;
      // null means nothing was recorded at that point.
      var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
      if (revision != null && revision.EntityVersion < entity.Version)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Read-only mirror of UpdateAttributes: each admitted attribute must equal the incoming value,
    /// or its default when absent, and the first mismatch returns false. Attributes on the ignore
    /// list are skipped, so they may differ without making the entity unequal.
    /// </summary>
    public override bool CheckEqualityOnAttributes(HierarchicalQuery entity, Dictionary<string, string> attributes, ImportContext context)
    {      
      var attributesToIgnoreWhileUpdate = GetAttributesToIgnoreByUpdate(entity, context);
      
      if (base.ExecuteAttributeMerge("EntityOrWrapperTypeFullName", attributesToIgnoreWhileUpdate))
      {
      
        if (attributes.ContainsKey("EntityOrWrapperTypeFullName"))
        {
          if (entity.EntityOrWrapperTypeFullName != attributes["EntityOrWrapperTypeFullName"])
          {
            return false;
          }
        }
        else if (entity.EntityOrWrapperTypeFullName != String.Empty)
        {
          return false;
        }
      }

      if (base.ExecuteAttributeMerge("IsRow", attributesToIgnoreWhileUpdate))
      {
      
        if (attributes.ContainsKey("IsRow"))
        {
          if (entity.IsRow != XmlConvert.ToBoolean(attributes["IsRow"]))
          {
            return false;
          }
        }
        else if (entity.IsRow != false)
        {
          return false;
        }
      }

      if (base.ExecuteAttributeMerge("WhereConditions", attributesToIgnoreWhileUpdate))
      {
      
        if (attributes.ContainsKey("WhereConditions"))
        {
          if (entity.WhereConditions != attributes["WhereConditions"])
          {
            return false;
          }
        }
        else if (entity.WhereConditions != null)
        {
          return false;
        }
      }

      if (base.ExecuteAttributeMerge("Icon", attributesToIgnoreWhileUpdate))
      {
      
        if (attributes.ContainsKey("Icon"))
        {
          // Byte arrays are compared with SequenceEqual because != would compare only references;
          // a stored null icon counts as different whenever the attribute is present.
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

      if (base.ExecuteAttributeMerge("ContextMenuConfiguration", attributesToIgnoreWhileUpdate))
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

      if (base.ExecuteAttributeMerge("ExecutionKind", attributesToIgnoreWhileUpdate))
      {
      
        if (attributes.ContainsKey("ExecutionKind"))
        {
          if (entity.ExecutionKind != context.XmlEnumConvert.ToEnum<ExecutionKind>(attributes["ExecutionKind"]))
          {
            return false;
          }
        }
        else if (entity.ExecutionKind != ExecutionKind.Full)
        {
          return false;
        }
      }

      if (base.ExecuteAttributeMerge("Color", attributesToIgnoreWhileUpdate))
      {
      
        if (attributes.ContainsKey("Color"))
        {
          // With a nullable Color, the lifted != treats a stored null as different from any parsed
          // number, so a present attribute never matches a null Color.
          if (entity.Color != XmlConvert.ToInt64(attributes["Color"]))
          {
            return false;
          }
        }
        else if (entity.Color != null)
        {
          return false;
        }
      }

      if (base.ExecuteAttributeMerge("WorkloadUnit", attributesToIgnoreWhileUpdate))
      {
      
        if (attributes.ContainsKey("WorkloadUnit"))
        {
          if (entity.WorkloadUnit != context.XmlEnumConvert.ToEnum<WorkloadUnit>(attributes["WorkloadUnit"]))
          {
            return false;
          }
        }
        else if (entity.WorkloadUnit != WorkloadUnit.Hours)
        {
          return false;
        }
      }

      if (base.ExecuteAttributeMerge("TimeUnit", attributesToIgnoreWhileUpdate))
      {
      
        if (attributes.ContainsKey("TimeUnit"))
        {
          if (entity.TimeUnit != context.XmlEnumConvert.ToEnum<TimeUnit>(attributes["TimeUnit"]))
          {
            return false;
          }
        }
        else if (entity.TimeUnit != TimeUnit.Hours)
        {
          return false;
        }
      }

      if (base.ExecuteAttributeMerge("ShowMultiLineRTF", attributesToIgnoreWhileUpdate))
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

      if (base.ExecuteAttributeMerge("DerivedEntityOrWrapperTypeFullName", attributesToIgnoreWhileUpdate))
      {
      
        if (attributes.ContainsKey("DerivedEntityOrWrapperTypeFullName"))
        {
          if (entity.DerivedEntityOrWrapperTypeFullName != attributes["DerivedEntityOrWrapperTypeFullName"])
          {
            return false;
          }
        }
        else if (entity.DerivedEntityOrWrapperTypeFullName != null)
        {
          return false;
        }
      }

      if (base.ExecuteAttributeMerge("GridPagingIsEnabled", attributesToIgnoreWhileUpdate))
      {
      
        if (attributes.ContainsKey("GridPagingIsEnabled"))
        {
          // The nullable flag compares the same way: a stored null differs from a parsed true or
          // false.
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

      if (base.ExecuteAttributeMerge("GridPagingDefaultSize", attributesToIgnoreWhileUpdate))
      {
      
        if (attributes.ContainsKey("GridPagingDefaultSize"))
        {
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

      if (base.ExecuteAttributeMerge("ShowRTFAsPlainText", attributesToIgnoreWhileUpdate))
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

      // The shared element importer's attributes are compared only after every HierarchicalQuery
      // attribute has matched.
      if (context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
      {
        return false;
      }

      return true;
    }
    
    /// <summary>
    /// Compares the stored stereotypes with the incoming references by Id after mapping old XMI ids
    /// to target entities. A present key with a null property, or an absent key with a set
    /// property, gives ReferencesDifferent. A non-null id that cannot be resolved gives
    /// ErrorOccured, and a present key with a null value only requires the property to be set.
    /// </summary>
    public override ComparisionState CheckEqualityOnReferences(HierarchicalQuery entity, Dictionary<string, string> references, ImportContext context)
    {

      if (references.ContainsKey("ContextStereoType"))
      {
        if (entity.ContextStereoType == null)
        {
          return ComparisionState.ReferencesDifferent;
        }
        var xmiReference = references["ContextStereoType"];

        if(xmiReference != null)
        {
          var newEntityReference = context.IStereoTypeImportInstance.QueryNewEntityForOldId(xmiReference, context);

          if (newEntityReference == null)
          {
            return ComparisionState.ErrorOccured;
          }

          if (entity.ContextStereoType.Id != newEntityReference.Id)
          {
            return ComparisionState.ReferencesDifferent;
          }
        }
      }
      else if (entity.ContextStereoType != null) 
      {
        return ComparisionState.ReferencesDifferent;
      }

      if (references.ContainsKey("DerivedContextStereoType"))
      {
        if (entity.DerivedContextStereoType == null)
        {
          return ComparisionState.ReferencesDifferent;
        }
        var xmiReference = references["DerivedContextStereoType"];

        if(xmiReference != null)
        {
          var newEntityReference = context.IStereoTypeImportInstance.QueryNewEntityForOldId(xmiReference, context);

          if (newEntityReference == null)
          {
            return ComparisionState.ErrorOccured;
          }

          if (entity.DerivedContextStereoType.Id != newEntityReference.Id)
          {
            return ComparisionState.ReferencesDifferent;
          }
        }
      }
      else if (entity.DerivedContextStereoType != null) 
      {
        return ComparisionState.ReferencesDifferent;
      }

      // The shared element importer's references are compared only after both stereotypes match,
      // and any result other than Same is returned unchanged.
      var state = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
      if (state != ComparisionState.Same)
      {
        return state;
      }


      return ComparisionState.Same;
    }
   
    /// <summary>
    /// Both branches return the shared element importer's result, so the outcome is exactly what it
    /// reports.
    /// </summary>
    public override ComparisionState PerformPreliminaryFileStreamCheck(HierarchicalQuery entity, XmlReader reader, ImportContext context)
    {
      var state = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
      if (state != ComparisionState.Same)
      {
        return state;
      }
      
      return ComparisionState.Same;
    }

    /// <summary>
    /// The result equals the shared element importer's answer; no HierarchicalQuery file streams
    /// are compared here.
    /// </summary>
    public override bool CheckEqualityOnFileStreams(HierarchicalQuery entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      if (context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
      {
        return false;
      }


      return true;
    }
    
    /// <summary>
    /// Builds the normalized attribute set: the shared element importer's attributes first, then
    /// each HierarchicalQuery attribute copied from the XML. Attributes whose defaults are not null
    /// are filled in when absent, in the text form the parsers read back, while nullable ones are
    /// simply left out. Dictionary.Add throws ArgumentException if the shared importer already
    /// returned one of these names.
    /// </summary>
    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
      Dictionary<string, string> attributes = new Dictionary<string, string>();
      foreach (var additionalAttribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
      {
        attributes.Add(additionalAttribute.Key, additionalAttribute.Value);
      }

      if (xmlAttributes.ContainsKey("EntityOrWrapperTypeFullName"))
      {
        attributes.Add("EntityOrWrapperTypeFullName", xmlAttributes["EntityOrWrapperTypeFullName"]);
      }
      else
      {
        attributes.Add("EntityOrWrapperTypeFullName", String.Empty);
      }

      if (xmlAttributes.ContainsKey("IsRow"))
      {
        attributes.Add("IsRow", xmlAttributes["IsRow"]);
      }
      else
      {
        // XmlConvert.ToString(false) yields "false", so XML without IsRow arrives in
        // UpdateAttributes as "false" and is parsed back to false.
        attributes.Add("IsRow", XmlConvert.ToString(false));
      }

      // No default is added here; an absent WhereConditions stays absent, and UpdateAttributes
      // turns that into null.
      if (xmlAttributes.ContainsKey("WhereConditions"))
      {
        attributes.Add("WhereConditions", xmlAttributes["WhereConditions"]);
      }

      if (xmlAttributes.ContainsKey("Icon"))
      {
        attributes.Add("Icon", xmlAttributes["Icon"]);
      }

      if (xmlAttributes.ContainsKey("ContextMenuConfiguration"))
      {
        attributes.Add("ContextMenuConfiguration", xmlAttributes["ContextMenuConfiguration"]);
      }

      if (xmlAttributes.ContainsKey("ExecutionKind"))
      {
        attributes.Add("ExecutionKind", xmlAttributes["ExecutionKind"]);
      }
      else
      {
        // Written with XmlEnumConvert so that ToEnum<ExecutionKind> in UpdateAttributes and
        // CheckEqualityOnAttributes can read it back.
        attributes.Add("ExecutionKind", context.XmlEnumConvert.ToString(ExecutionKind.Full));
      }

      if (xmlAttributes.ContainsKey("Color"))
      {
        attributes.Add("Color", xmlAttributes["Color"]);
      }

      if (xmlAttributes.ContainsKey("WorkloadUnit"))
      {
        attributes.Add("WorkloadUnit", xmlAttributes["WorkloadUnit"]);
      }
      else
      {
        attributes.Add("WorkloadUnit", context.XmlEnumConvert.ToString(WorkloadUnit.Hours));
      }

      if (xmlAttributes.ContainsKey("TimeUnit"))
      {
        attributes.Add("TimeUnit", xmlAttributes["TimeUnit"]);
      }
      else
      {
        attributes.Add("TimeUnit", context.XmlEnumConvert.ToString(TimeUnit.Hours));
      }

      if (xmlAttributes.ContainsKey("ShowMultiLineRTF"))
      {
        attributes.Add("ShowMultiLineRTF", xmlAttributes["ShowMultiLineRTF"]);
      }
      else
      {
        attributes.Add("ShowMultiLineRTF", XmlConvert.ToString(false));
      }

      if (xmlAttributes.ContainsKey("DerivedEntityOrWrapperTypeFullName"))
      {
        attributes.Add("DerivedEntityOrWrapperTypeFullName", xmlAttributes["DerivedEntityOrWrapperTypeFullName"]);
      }

      if (xmlAttributes.ContainsKey("GridPagingIsEnabled"))
      {
        attributes.Add("GridPagingIsEnabled", xmlAttributes["GridPagingIsEnabled"]);
      }

      if (xmlAttributes.ContainsKey("GridPagingDefaultSize"))
      {
        attributes.Add("GridPagingDefaultSize", xmlAttributes["GridPagingDefaultSize"]);
      }

      if (xmlAttributes.ContainsKey("ShowRTFAsPlainText"))
      {
        attributes.Add("ShowRTFAsPlainText", xmlAttributes["ShowRTFAsPlainText"]);
      }
      else
      {
        attributes.Add("ShowRTFAsPlainText", XmlConvert.ToString(false));
      }


      return attributes;
    }
    
    /// <summary>
    /// Adds only the two stereotype keys to the shared importer's references, with no defaults,
    /// because an absent key is how UpdateReferences and CheckEqualityOnReferences recognize that
    /// there is no reference.
    /// </summary>
    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
      Dictionary<string, string> references = new Dictionary<string, string>();
      foreach (var additionalReference in context.IElementImportInstance.GetReferences(xmlReferences, context))
      {
        references.Add(additionalReference.Key, additionalReference.Value);
      }
      if (xmlReferences.ContainsKey("ContextStereoType"))
      {
        references.Add("ContextStereoType", xmlReferences["ContextStereoType"]);
      }

      if (xmlReferences.ContainsKey("DerivedContextStereoType"))
      {
        references.Add("DerivedContextStereoType", xmlReferences["DerivedContextStereoType"]);
      }


      return references;
    }
    
    /// <summary>
    /// Registers every existing child of the stored entity in context.ImportInformation, with the
    /// shared children first and then the four collections in a fixed order; each helper reloads
    /// the entity by id.
    /// </summary>
    public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
    {
      context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
      ReadContextElementsChild(entityIdentifier, context);
      ReadQueryJoinsChild(entityIdentifier, context);
      ReadQueryPropertiesChild(entityIdentifier, context);
      ReadQueryNavigationInfosChild(entityIdentifier, context);
    }
    
    /// <summary>
    /// Processes the four HierarchicalQuery collections before the shared element importer's
    /// children, the reverse of the order in ReadChildEntities.
    /// </summary>
    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
    {
      RemoveChildrenFromCollection("ContextElements", entityIdentifier, context, replicationPoint);
      RemoveChildrenFromCollection("QueryJoins", entityIdentifier, context, replicationPoint);
      RemoveChildrenFromCollection("QueryProperties", entityIdentifier, context, replicationPoint);
      RemoveChildrenFromCollection("QueryNavigationInfos", entityIdentifier, context, replicationPoint);
      context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
    }

    /// <summary>
    /// Converts one attribute's text into a typed value with the same parsers UpdateAttributes
    /// uses, returning true for each of the fourteen names here. Other names go to the shared
    /// element importer, and the method returns false only when that importer also rejects them.
    /// Malformed text throws instead of returning false.
    /// </summary>
    public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
    {
      value = null;

      if (attributeName == "EntityOrWrapperTypeFullName")
      {
        value = attributeValue;
        return true;
      }

      if (attributeName == "IsRow")
      {
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }

      if (attributeName == "WhereConditions")
      {
        value = attributeValue;
        return true;
      }

      if (attributeName == "Icon")
      {
        value = Convert.FromBase64String(attributeValue);
        return true;
      }

      if (attributeName == "ContextMenuConfiguration")
      {
        value = attributeValue;
        return true;
      }

      if (attributeName == "ExecutionKind")
      {
        value = context.XmlEnumConvert.ToEnum<ExecutionKind>(attributeValue);
        return true;
      }

      if (attributeName == "Color")
      {
        value = XmlConvert.ToInt64(attributeValue);
        return true;
      }

      if (attributeName == "WorkloadUnit")
      {
        value = context.XmlEnumConvert.ToEnum<WorkloadUnit>(attributeValue);
        return true;
      }

      if (attributeName == "TimeUnit")
      {
        value = context.XmlEnumConvert.ToEnum<TimeUnit>(attributeValue);
        return true;
      }

      if (attributeName == "ShowMultiLineRTF")
      {
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }

      if (attributeName == "DerivedEntityOrWrapperTypeFullName")
      {
        value = attributeValue;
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

      // The shared importer's out argument overwrites the null set above, so value is whatever
      // that importer produced.
      if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns the revision point id of the entity's last HierarchicalQuery revision, or falls back
    /// to the base implementation when no revision exists.
    /// </summary>
    public override long GetLastRevisionId(HierarchicalQuery entity, ImportContext context)
    {
      
     var lastRevision = entity.GetLastRevision(context.NHibernateSession);
      if (lastRevision != null)
      {
        return lastRevision.HierarchicalQueryRevisionPointId;
      }
      else
      {
        return base.GetLastRevisionId(entity, context);
      }

      
    }
    
    /// <summary>
    /// Runs only when child updates are allowed and conflicts are resolved in favor of the source.
    /// It then registers every deleted HierarchicalQuery revision of the target project as a
    /// deleted entity in ImportInformation.
    /// </summary>
    public override void Initialize(ImportContextBase context)
    {
      if (context.Configuration.ImportMode != ImportMode.NoChildUpdate && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UseSource)
      {
        foreach (var revision in HierarchicalQueryRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
        {
          // The Uuid, Ouid and Cuid slots are passed as empty strings, so these identifiers are
          // distinguished by type, entity id and revision point id.
          EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(HierarchicalQuery), revision.HierarchicalQueryId, string.Empty, string.Empty, string.Empty, revision.HierarchicalQueryRevisionPointId);
          context.ImportInformation.AddDeletedEntity(identifier);
        }
      }
    }
    

    /// <summary>
    /// Yields the shared importer's reference names first, then the two stereotypes, which match
    /// the keys that GetReferences can produce.
    /// </summary>
    public override IEnumerable<string> GetReferenceNames(ImportContext context) 
    {
      foreach(var referenceName in context.IElementImportInstance.GetReferenceNames(context))
      {
        yield return referenceName;
      }

      yield return "ContextStereoType";
      yield return "DerivedContextStereoType";

    }

    /// <summary>
    /// Here the HierarchicalQuery names come before the shared importer's names, the reverse of
    /// GetReferenceNames. This list has to match the names used by GetAttributes, TryGetValue and
    /// both attribute methods.
    /// </summary>
    public override IEnumerable<string> GetAttributeNames(ImportContext context) 
    {
      yield return "EntityOrWrapperTypeFullName";
      yield return "IsRow";
      yield return "WhereConditions";
      yield return "Icon";
      yield return "ContextMenuConfiguration";
      yield return "ExecutionKind";
      yield return "Color";
      yield return "WorkloadUnit";
      yield return "TimeUnit";
      yield return "ShowMultiLineRTF";
      yield return "DerivedEntityOrWrapperTypeFullName";
      yield return "GridPagingIsEnabled";
      yield return "GridPagingDefaultSize";
      yield return "ShowRTFAsPlainText";

      foreach(var attributeName in context.IElementImportInstance.GetAttributeNames(context))
      {
        yield return attributeName;
      }
    }

    /// <summary>
    /// HierarchicalQuery adds no single-child collections, so only the shared importer's names are
    /// yielded.
    /// </summary>
    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context) 
    {
      foreach(var childrenName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
      {
        yield return childrenName;
      }
      
    }
    
    /// <summary>
    /// Resetting required references is handled entirely by the shared element importer.
    /// </summary>
    public override void ResetRequiredReferences(HierarchicalQuery entity, ImportContext context)
    {
      context.IElementImportInstance.ResetRequiredReferences(entity, context);
    }
    
    /// <summary>
    /// Only the base check runs; no HierarchicalQuery-specific attribute is required to be present.
    /// </summary>
    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
      base.EnsureAttributeExists(attributes, context);

      
    }

    /// <summary>
    /// Loads the stored query and records each ContextElements child with its type, identifier,
    /// Uuid, Ouid, Cuid and deviance identifier. The filter accepts every child, so the whole
    /// collection is registered.
    /// </summary>
    private void ReadContextElementsChild(EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entity = EntityManager.Load<HierarchicalQuery>(entityIdentifier.Id, context);

      Func<HierarchicalQueryContextElement, bool> childEntityFilter = (childEntityInstance) =>
      { 
                  
        return true;
      };
      foreach (var childEntity in entity.ContextElements.Where(childEntityFilter))
      {
        
        // The child's identity values come from the importer for its own element type on the
        // context, not from this class.
        context.ImportInformation.AddChildEntity(entityIdentifier, "ContextElements", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.HierarchicalQueryContextElementImportInstance.GetUuid(childEntity, context), context.HierarchicalQueryContextElementImportInstance.GetOuid(childEntity, context), context.HierarchicalQueryContextElementImportInstance.GetCuid(childEntity, context), context.HierarchicalQueryContextElementImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
      }
    }
    
    /// <summary>
    /// Same steps for QueryJoins, with identity values read through the join importer.
    /// </summary>
    private void ReadQueryJoinsChild(EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entity = EntityManager.Load<HierarchicalQuery>(entityIdentifier.Id, context);

      Func<HierarchicalQueryJoin, bool> childEntityFilter = (childEntityInstance) =>
      { 
                  
        return true;
      };
      foreach (var childEntity in entity.QueryJoins.Where(childEntityFilter))
      {
        
        context.ImportInformation.AddChildEntity(entityIdentifier, "QueryJoins", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.HierarchicalQueryJoinImportInstance.GetUuid(childEntity, context), context.HierarchicalQueryJoinImportInstance.GetOuid(childEntity, context), context.HierarchicalQueryJoinImportInstance.GetCuid(childEntity, context), context.HierarchicalQueryJoinImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
      }
    }
    
    /// <summary>
    /// Same steps for QueryProperties, with identity values read through the property importer.
    /// </summary>
    private void ReadQueryPropertiesChild(EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entity = EntityManager.Load<HierarchicalQuery>(entityIdentifier.Id, context);

      Func<HierarchicalQueryProperty, bool> childEntityFilter = (childEntityInstance) =>
      { 
                  
        return true;
      };
      foreach (var childEntity in entity.QueryProperties.Where(childEntityFilter))
      {
        
        context.ImportInformation.AddChildEntity(entityIdentifier, "QueryProperties", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.HierarchicalQueryPropertyImportInstance.GetUuid(childEntity, context), context.HierarchicalQueryPropertyImportInstance.GetOuid(childEntity, context), context.HierarchicalQueryPropertyImportInstance.GetCuid(childEntity, context), context.HierarchicalQueryPropertyImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
      }
    }
    
    /// <summary>
    /// Same steps for QueryNavigationInfos, with identity values read through the navigation-info
    /// importer.
    /// </summary>
    private void ReadQueryNavigationInfosChild(EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entity = EntityManager.Load<HierarchicalQuery>(entityIdentifier.Id, context);

      Func<HierarchicalQueryNavigationInfo, bool> childEntityFilter = (childEntityInstance) =>
      { 
                  
        return true;
      };
      foreach (var childEntity in entity.QueryNavigationInfos.Where(childEntityFilter))
      {
        
        context.ImportInformation.AddChildEntity(entityIdentifier, "QueryNavigationInfos", new EntityImportIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context), context.HierarchicalQueryNavigationInfoImportInstance.GetUuid(childEntity, context), context.HierarchicalQueryNavigationInfoImportInstance.GetOuid(childEntity, context), context.HierarchicalQueryNavigationInfoImportInstance.GetCuid(childEntity, context), context.HierarchicalQueryNavigationInfoImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
      }
    }
	}
}
