/*
 * Maps the Position and Prompt XML attributes of an imported element onto a
 * ConfigurableAiAssistantPrompt and compares them with the stored entity when merging.
 * GetAttributes fills defaults for missing attributes. UpdateAttributes and
 * CheckEqualityOnAttributes apply the same defaults, so an absent attribute is written as, and
 * compared against, 0 or an empty string. The type has no references, child entities or file
 * streams, so those hooks do nothing or report Resolved, NotMerged or Equal. Revision lookups
 * through the NHibernate session detect changes made on the target, and in merge mode Initialize
 * registers deleted entities before import.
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
  #region  -----------  auto-generated Import definition of  ConfigurableAiAssistantPromptImport  ----------- begin 

  public class ConfigurableAiAssistantPromptImport : EntityImportBase<ConfigurableAiAssistantPrompt, ImportContext>
  {
    /// <summary>
    /// Returns Resolved unconditionally; GetReferenceNames lists no references, so nothing can be
    /// left pending.
    /// </summary>
    public override RequiredReferencesState UpdateRequiredReferences(ConfigurableAiAssistantPrompt entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
      return RequiredReferencesState.Resolved;
    }

    public override void UpdateAttributes(ConfigurableAiAssistantPrompt entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // Each attribute below is written only when ExecuteAttributeMerge accepts it against this
      // list; otherwise the entity keeps its current value.
      IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
      if (base.ExecuteAttributeMerge("Position", attributesToIgnore))
      {
        // A missing Position resets the entity to 0 rather than keeping the old value, matching
        // the default GetAttributes inserts; XmlConvert.ToInt64 turns "12" into 12 but throws on
        // text such as "1.5" or a value beyond the long range.
        if (attributes.ContainsKey("Position"))
          entity.Position = XmlConvert.ToInt64(attributes["Position"]);
        else
          entity.Position = 0L;
      }
      if (base.ExecuteAttributeMerge("Prompt", attributesToIgnore))
      {
        // A missing Prompt becomes the empty string, never null, so later comparisons against
        // string.Empty stay consistent.
        if (attributes.ContainsKey("Prompt"))
          entity.Prompt = attributes["Prompt"];
        else
          entity.Prompt = string.Empty;
      }
    }

    public override void ReadFileStreamReference(ConfigurableAiAssistantPrompt entity, XmlReader reader, ImportContext context)
    {
    }

    public override void UpdateFileStream(ConfigurableAiAssistantPrompt entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
    }

    public override void UpdateReferences(ConfigurableAiAssistantPrompt entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
    }

    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
    {
      // Elements from a foreign namespace are not treated as children of this entity.
      if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
        return ChildMergeState.NotMerged;
      // An element in the entities namespace without a type name aborts the import; one with a
      // type name is still reported as NotMerged because this entity owns no child collections.
      if (base.GetEntityTypeName(xmlReader) == null)
        throw new ImportException("Child entity must provide a type name.");
      return ChildMergeState.NotMerged;
    }

    public override void SetParent(ConfigurableAiAssistantPrompt entity, object parent, string parentChildPropertyName, ImportContext context)
    {
      // The link is set only when the parent is a ConfigurableAiAssistant and the element came
      // from its ConfiguredChainOfThought collection; any other parent or property name leaves the
      // entity's parent unchanged.
      if (parent is ConfigurableAiAssistant && parentChildPropertyName == "ConfiguredChainOfThought")
        entity.ConfigurableAiAssistant = (ConfigurableAiAssistant)parent;
    }

    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
      return true;
    }

    public override void SetUuid(ConfigurableAiAssistantPrompt entity, string uuid, ImportContext context)
    {
      // XmlConvert.ToGuid throws on text that is not a GUID; GetUuid writes the value back with
      // XmlConvert.ToString, so both directions use the same format.
      entity.Uuid = XmlConvert.ToGuid(uuid);
    }

    public override string GetUuid(ConfigurableAiAssistantPrompt entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Uuid);
    }

    public override void SetOuid(ConfigurableAiAssistantPrompt entity, string ouid, ImportContext context)
    {
      entity.Ouid = XmlConvert.ToGuid(ouid);
    }

    public override string GetOuid(ConfigurableAiAssistantPrompt entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Ouid);
    }

    public override void SetCuid(ConfigurableAiAssistantPrompt entity, string cuid, ImportContext context)
    {
      entity.Cuid = XmlConvert.ToGuid(cuid);
    }

    public override string GetCuid(ConfigurableAiAssistantPrompt entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Cuid);
    }

    public override void SetIsStub(ConfigurableAiAssistantPrompt entity, Boolean value, ImportContext context)
    {
      entity.Stub = value;
    }

    public override bool IsXmiChildElement(string localName, ImportContext context)
    {
      return false;
    }

    public override Boolean CheckForModificationsOnTarget(ConfigurableAiAssistantPrompt entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
    {
      // Fetches the revision recorded at the merge replication point. The target counts as
      // modified only if the entity's Version has moved past that revision's EntityVersion:
      // EntityVersion 3 with Version 5 gives true, equal versions give false. With no revision at
      // that point, the method returns false.
      ConfigurableAiAssistantPromptRevision revision = ConfigurableAiAssistantPromptRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
      if (revision != null && revision.EntityVersion < entity.Version)
        return true;
      return false;
    }

    public override bool CheckEqualityOnAttributes(ConfigurableAiAssistantPrompt entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // Uses the same ignore list and defaults as UpdateAttributes and returns false at the first
      // difference; for example, an entity with Position 2 compared against attributes without
      // Position fails, because the missing value counts as 0.
      IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
      if (base.ExecuteAttributeMerge("Position", attributesToIgnore))
      {
        if (attributes.ContainsKey("Position"))
        {
          if (entity.Position != XmlConvert.ToInt64(attributes["Position"]))
            return false;
        }
        else if (entity.Position != 0L)
          return false;
      }
      if (base.ExecuteAttributeMerge("Prompt", attributesToIgnore))
      {
        if (attributes.ContainsKey("Prompt"))
        {
          // C# string inequality is ordinal and case-sensitive, so "Abc" and "abc" count as
          // different prompts.
          if (entity.Prompt != attributes["Prompt"])
            return false;
        }
        else if (entity.Prompt != string.Empty)
          return false;
      }
      return true;
    }

    /// <summary>
    /// No references exist for this type, so references always compare as Equal.
    /// </summary>
    public override ComparisionState CheckEqualityOnReferences(ConfigurableAiAssistantPrompt entity, Dictionary<string, string> references, ImportContext context)
    {
      return ComparisionState.Equal;
    }

    public override ComparisionState PerformPreliminaryFileStreamCheck(ConfigurableAiAssistantPrompt entity, XmlReader reader, ImportContext context)
    {
      return ComparisionState.Equal;
    }

    public override bool CheckEqualityOnFileStreams(ConfigurableAiAssistantPrompt entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      return true;
    }

    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
      // Builds a dictionary that holds both keys whatever the input contains: a missing Position
      // becomes "0" via XmlConvert.ToString(0) and a missing Prompt becomes "". Any other XML
      // attributes are dropped.
      Dictionary<string, string> attributes = new Dictionary<string, string>();
      if (xmlAttributes.ContainsKey("Position"))
        attributes.Add("Position", xmlAttributes["Position"]);
      else
        attributes.Add("Position", XmlConvert.ToString(0));
      if (xmlAttributes.ContainsKey("Prompt"))
        attributes.Add("Prompt", xmlAttributes["Prompt"]);
      else
        attributes.Add("Prompt", string.Empty);
      return attributes;
    }

    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
      // The type has no references, so the result is always empty.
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
      // Converts one attribute's text to its typed value, with Position parsed exactly as in
      // UpdateAttributes and Prompt passed through; an unknown name returns false with value left
      // null.
      value = null;
      if (attributeName == "Position")
      {
        value = XmlConvert.ToInt64(attributeValue);
        return true;
      }
      if (attributeName == "Prompt")
      {
        value = attributeValue;
        return true;
      }
      return false;
    }

    public override long GetLastRevisionId(ConfigurableAiAssistantPrompt entity, ImportContext context)
    {
      // Uses the revision point id of the entity's latest revision and falls back to the base
      // result only when no revision exists.
      ConfigurableAiAssistantPromptRevision revision = ConfigurableAiAssistantPromptRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
      if (revision != null)
        return revision.ConfigurableAiAssistantPromptRevisionPointId;
      return base.GetLastRevisionId(entity, context);
    }

    public override void Initialize(ImportContextBase context)
    {
      // Runs only when the import mode is something other than plain Import and conflicts are
      // resolved by merging.
      if (context.Configuration.ImportMode != ImportMode.Import && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Merge)
      {
        // The lookup is called with a null entity and scoped by TargetProjectUuid, and each
        // deleted revision found is registered with ImportInformation.
        foreach (ConfigurableAiAssistantPromptRevision deletedRevision in ConfigurableAiAssistantPromptRevisionExtension.GetDeletedEntities((ConfigurableAiAssistantPrompt)null, context.NHibernateSession, context.TargetProjectUuid))
        {
          // The identifier carries the entity id and the revision point id; its three string
          // arguments are left empty.
          EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(ConfigurableAiAssistantPrompt), deletedRevision.ConfigurableAiAssistantPromptId, string.Empty, string.Empty, string.Empty, deletedRevision.ConfigurableAiAssistantPromptRevisionPointId);
          context.ImportInformation.AddDeletedEntity(identifier);
        }
      }
    }

    public override IEnumerable<string> GetReferenceNames(ImportContext context)
    {
      return new List<string>();
    }

    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
      // The names are produced lazily in this order, one per attribute that GetAttributes fills
      // and TryGetValue converts.
      yield return "Position";
      yield return "Prompt";
    }

    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
      return new List<string>();
    }

    public override void ResetRequiredReferences(ConfigurableAiAssistantPrompt entity, ImportContext context)
    {
    }

    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
      base.EnsureAttributeExists(attributes, context);
    }
  }
  #endregion  -----------  auto-generated Import definition of  ConfigurableAiAssistantPromptImport  ----------- end
}
