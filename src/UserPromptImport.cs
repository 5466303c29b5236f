/*
 * Maps a UserPrompt's Prompt and LastUsed XML attributes onto the entity during import and
 * compares them when merging. GetAttributes fills an empty Prompt when it is absent but passes
 * LastUsed through only when present. UpdateAttributes and CheckEqualityOnAttributes keep that
 * difference: a missing Prompt is written and compared as an empty string, while a missing
 * LastUsed leaves the stored timestamp untouched and unchecked. Timestamps are parsed through
 * XmlConvert in UTC mode. The hooks for references, child entities and file streams do nothing or
 * report Resolved, NotMerged or Equal, and the parent link is set only from a
 * ConfigurableAiAssistantUserPrompts container.
 */
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  #region  -----------  auto-generated Import definition of  UserPromptImport  ----------- begin 

  public class UserPromptImport : EntityImportBase<UserPrompt, ImportContext>
  {
    public override RequiredReferencesState UpdateRequiredReferences(UserPrompt entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
      // The type declares no references, so nothing can remain unresolved.
      return RequiredReferencesState.Resolved;
    }

    public override void UpdateAttributes(UserPrompt entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // Each attribute is written only when ExecuteAttributeMerge accepts it against this list;
      // otherwise the entity keeps its current value.
      IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
      if (base.ExecuteAttributeMerge("Prompt", attributesToIgnore))
      {
        // A missing Prompt resets the entity to the empty string instead of keeping its previous
        // text.
        if (attributes.ContainsKey("Prompt"))
          entity.Prompt = attributes["Prompt"];
        else
          entity.Prompt = string.Empty;
      }
      // LastUsed has no default: when the attribute is absent, the stored value stays as it is.
      // When present, it is parsed in UTC mode, and text that is not a valid XML date-time throws
      // FormatException.
      if (base.ExecuteAttributeMerge("LastUsed", attributesToIgnore) && attributes.ContainsKey("LastUsed"))
        entity.LastUsed = XmlConvert.ToDateTime(attributes["LastUsed"], XmlDateTimeSerializationMode.Utc);
    }

    public override void ReadFileStreamReference(UserPrompt entity, XmlReader reader, ImportContext context)
    {
    }

    public override void UpdateFileStream(UserPrompt entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
    }

    public override void UpdateReferences(UserPrompt entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
    }

    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
    {
      // Elements from a foreign namespace are not treated as children of this entity.
      if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
        return ChildMergeState.NotMerged;
      // An element in the entities namespace must name its type or the import aborts; a named
      // child is still reported as NotMerged because UserPrompt owns no child collections.
      if (base.GetEntityTypeName(xmlReader) == null)
        throw new ImportException("Child entity must provide a type name.");
      return ChildMergeState.NotMerged;
    }

    public override void SetParent(UserPrompt entity, object parent, string parentChildPropertyName, ImportContext context)
    {
      // The container is assigned only when the parent is a ConfigurableAiAssistantUserPrompts and
      // the element came from its UserPrompts collection; any other combination leaves Container
      // unchanged.
      if (parent is ConfigurableAiAssistantUserPrompts && parentChildPropertyName == "UserPrompts")
        entity.Container = (ConfigurableAiAssistantUserPrompts)parent;
    }

    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
      return true;
    }

    public override void SetUuid(UserPrompt entity, string uuid, ImportContext context)
    {
      // XmlConvert.ToGuid throws on text that is not a GUID; GetUuid formats it back with
      // XmlConvert.ToString, so both directions use the same format.
      entity.Uuid = XmlConvert.ToGuid(uuid);
    }

    public override string GetUuid(UserPrompt entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Uuid);
    }

    public override void SetOuid(UserPrompt entity, string ouid, ImportContext context)
    {
      entity.Ouid = XmlConvert.ToGuid(ouid);
    }

    public override string GetOuid(UserPrompt entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Ouid);
    }

    public override void SetCuid(UserPrompt entity, string cuid, ImportContext context)
    {
      entity.Cuid = XmlConvert.ToGuid(cuid);
    }

    public override string GetCuid(UserPrompt entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Cuid);
    }

    public override void SetIsStub(UserPrompt entity, Boolean value, ImportContext context)
    {
      entity.Stub = value;
    }

    public override bool IsXmiChildElement(string localName, ImportContext context)
    {
      return false;
    }

    public override bool CheckEqualityOnAttributes(UserPrompt entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // Uses the same ignore list and defaults as UpdateAttributes and returns false at the first
      // difference; an entity with prompt text compared against attributes lacking Prompt fails,
      // because the missing value counts as "".
      IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
      if (base.ExecuteAttributeMerge("Prompt", attributesToIgnore))
      {
        if (attributes.ContainsKey("Prompt"))
        {
          if (entity.Prompt != attributes["Prompt"])
            return false;
        }
        else if (entity.Prompt != string.Empty)
          return false;
      }
      // The timestamp is compared after parsing, so two texts that denote the same instant count
      // as equal; when LastUsed is absent, this check never makes the result unequal.
      if (base.ExecuteAttributeMerge("LastUsed", attributesToIgnore) && attributes.ContainsKey("LastUsed") && entity.LastUsed != XmlConvert.ToDateTime(attributes["LastUsed"], XmlDateTimeSerializationMode.Utc))
        return false;
      return true;
    }

    public override ComparisionState CheckEqualityOnReferences(UserPrompt entity, Dictionary<string, string> references, ImportContext context)
    {
      return ComparisionState.Equal;
    }

    public override ComparisionState PerformPreliminaryFileStreamCheck(UserPrompt entity, XmlReader reader, ImportContext context)
    {
      return ComparisionState.Equal;
    }

    public override bool CheckEqualityOnFileStreams(UserPrompt entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      return true;
    }

    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
      Dictionary<string, string> attributes = new Dictionary<string, string>();
      // The result always contains Prompt, defaulting to "".
      if (xmlAttributes.ContainsKey("Prompt"))
        attributes.Add("Prompt", xmlAttributes["Prompt"]);
      else
        attributes.Add("Prompt", string.Empty);
      // LastUsed is copied only when present, so the ContainsKey checks in UpdateAttributes and
      // CheckEqualityOnAttributes skip it when it is absent; other XML attributes are dropped.
      if (xmlAttributes.ContainsKey("LastUsed"))
        attributes.Add("LastUsed", xmlAttributes["LastUsed"]);
      return attributes;
    }

    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
      return new Dictionary<string, string>();
    }

    public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
    {
    }

    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
    {
    }

    public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
    {
      // Converts one attribute's text to its typed value: Prompt is passed through and LastUsed is
      // parsed with the same UTC mode as UpdateAttributes. An unknown name returns false with
      // value left null.
      value = null;
      if (attributeName == "Prompt")
      {
        value = attributeValue;
        return true;
      }
      if (attributeName == "LastUsed")
      {
        value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
        return true;
      }
      return false;
    }

    public override IEnumerable<string> GetReferenceNames(ImportContext context)
    {
      return new List<string>();
    }

    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
      // The names are produced lazily in this order, matching the two attributes GetAttributes and
      // TryGetValue handle.
      yield return "Prompt";
      yield return "LastUsed";
    }

    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
      return new List<string>();
    }

    public override void ResetRequiredReferences(UserPrompt entity, ImportContext context)
    {
    }

    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
      base.EnsureAttributeExists(attributes, context);
    }
  }
  #endregion  -----------  auto-generated Import definition of  UserPromptImport  ----------- end
}
