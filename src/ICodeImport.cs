/*
 * Imports ICode entities from XMI into the entity store. An ICode has no attributes, references or
 * file streams of its own, so those overrides return empty or neutral results; its real content is
 * its two child collections, NamedCodes and FromCodeReferences, plus its unique identifiers.
 * MergeChildElement passes child XML elements of those two names to the base class merge routines.
 * ReadChildEntities loads the stored ICode and registers its existing children in the context's
 * ImportInformation, and RemoveChildren clears the same two collections. Initialize records
 * deleted ICode revisions before the import runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  /// <summary>
  /// Identifier accessors convert between the Guid properties and XML strings with XmlConvert, so a
  /// value written by a getter can be read back by the matching setter.
  /// </summary>
  public class ICodeImport : EntityImportBase<ICode, ImportContext>
  {
    #region EntityImportBase overrides

    public override RequiredReferencesState UpdateRequiredReferences(ICode entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
      // Always reports ModelElement whatever the input, because no references are resolved for
      // ICode.
      return RequiredReferencesState.ModelElement;
    }

    public override void UpdateAttributes(ICode entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // noting to do in case of ICode
    }

    public override void ReadFileStreamReference(ICode entity, XmlReader reader, ImportContext context)
    {
      // nothing to do in case of ICodeImport
    }

    public override void UpdateFileStream(ICode entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      // nothing to do in case of ICode
    }

    public override void UpdateReferences(ICode entity, String oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
      // noting to do in case of ICodeImport
    }

    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
    {
      // Elements from any namespace other than the configured entities namespace are not treated
      // as children and are skipped.
      if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
      {
        return ChildMergeState.SkipEntity;
      }
      var t = GetEntityTypeName(xmlReader);
      if (t == null)
      {
        // A child element in the entities namespace with no type name stops the import instead of
        // being skipped.
        throw new ImportException("Child entity must provide a type name.");
      }
      // Stays null in AllOrNothing mode, so MergeOrCreateEntity then gets no replacement
      // identifier; in other modes MergeChildCollection may set it through its out parameter.
      EntityImportIdentifier replacementImportIdentifier = null;
      switch (xmlReader.LocalName)
      {
        case "NamedCodes":
          // Outside AllOrNothing mode, the incoming child is first matched against the existing
          // NamedCodes collection, and the result is handed on to MergeOrCreateEntity.
          if (context.Configuration.ImportMode != ImportMode.AllOrNothing)
          {
            MergeChildCollection(xmlReader, entityIdentifier, "NamedCodes", t, xmiId, uuid, ouid, cuid, context, parentImportMode, out replacementImportIdentifier);
          }
          return MergeOrCreateEntity(xmlReader, t, entityIdentifier, "NamedCodes", replacementImportIdentifier, context, parentImportMode);
        case "FromCodeReferences":
          if (context.Configuration.ImportMode != ImportMode.AllOrNothing)
          {
            MergeChildCollection(xmlReader, entityIdentifier, "FromCodeReferences", t, xmiId, uuid, ouid, cuid, context, parentImportMode, out replacementImportIdentifier);
          }
          return MergeOrCreateEntity(xmlReader, t, entityIdentifier, "FromCodeReferences", replacementImportIdentifier, context, parentImportMode);
      }

      // Local names other than the two collections are skipped; this list has to match the names
      // accepted by IsXmiChildElement.
      return ChildMergeState.SkipEntity;
    }

    public override void SetParent(ICode entity, object parent, string parentChildPropertyName, ImportContext context)
    {
      // The parent is attached only when it is an IElement and the property name is "Code"; with
      // any other parent or name, Element is left unchanged.
      if (parent is IElement && string.Format("{0}", parentChildPropertyName) == "Code")
      {
        entity.Element = (IElement)parent;
      }
    }

    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
      return true;
    }

    public override void SetUuid(ICode entity, string uuid, ImportContext context)
    {
      // XmlConvert.ToGuid throws a FormatException if the string is not a valid Guid.
      entity.Uuid = XmlConvert.ToGuid(uuid);
    }

    public override string GetUuid(ICode entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Uuid);
    }

    public override void SetOuid(ICode entity, string ouid, ImportContext context)
    {
      entity.Ouid = XmlConvert.ToGuid(ouid);
    }

    public override string GetOuid(ICode entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Ouid);
    }

    public override void SetCuid(ICode entity, string cuid, ImportContext context)
    {
      entity.Cuid = XmlConvert.ToGuid(cuid);
    }

    public override string GetCuid(ICode entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Cuid);
    }

    public override void SetIsStub(ICode entity, bool value, ImportContext context)
    {
      entity.Stub = value;
    }

    public override bool IsXmiChildElement(string localName, ImportContext context)
    {
      // Returns true only for the two collection names that MergeChildElement handles.
      bool isXmiChildElement = false;

      switch (localName)
      {
        case "NamedCodes":
        case "FromCodeReferences":
          isXmiChildElement = true;
          break;
      }

      return isXmiChildElement;
    }

    public override bool CheckForModificationsOnTarget(ICode entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
    {
      // Looks up the revision recorded at the merge replication point; if there is none, the
      // method reports no modification.
      var entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
      if (entityRevision != null)
      {
        // For example, EntityVersion 3 at the replication point against a current Version of 5
        // returns true, meaning the target changed after that point.
        if (entityRevision.EntityVersion < entity.Version)
        {
          return true;
        }
      }
      return false;
    }

    public override bool CheckEqualityOnAttributes(ICode entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // With no attributes to compare, attributes always count as equal.
      return true;
    }

    public override ComparisionState CheckEqualityOnReferences(ICode entity, Dictionary<string, string> references, ImportContext context)
    {
      // References and file streams are never compared, so the result is left Undetermined for the
      // caller to decide.
      return ComparisionState.Undetermined;
    }

    public override ComparisionState PerformPreliminaryFileStreamCheck(ICode entity, XmlReader reader, ImportContext context)
    {
      return ComparisionState.Undetermined;
    }

    public override bool CheckEqualityOnFileStreams(ICode entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      return true;
    }

    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
      return new Dictionary<string, string>();
    }

    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
      return new Dictionary<string, string>();
    }

    public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
    {
      // Both collections are registered in the same way; each call loads the ICode separately.
      ReadNamedCodesChild(entityIdentifier, context);
      ReadFromCodeReferencesChild(entityIdentifier, context);
    }

    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
    {
      // Removes children of the same two collections that ReadChildEntities registers, relative to
      // the given replication point.
      RemoveChildrenFromCollection("NamedCodes", entityIdentifier, context, replicationPoint);
      RemoveChildrenFromCollection("FromCodeReferences", entityIdentifier, context, replicationPoint);
    }

    public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
    {
      // No attribute value is ever converted, so callers always get false and a null value.
      value = default(object);
      return false;
    }

    public override long GetLastRevisionId(ICode entity, ImportContext context)
    {
      var revision = entity.GetLastRevision(context.NHibernateSession);
      if (revision != null)
      {
        // Returns the revision point id of the latest revision, not the revision's own id.
        return revision.ICodeRevisionPointId;
      }
      // With no stored revision, the base class decides the id.
      return base.GetLastRevisionId(entity, context);
    }

    public override void Initialize(ImportContextBase context)
    {
      // Deleted entities are collected only when import is not AllOrNothing and conflict
      // resolution is ApplyNothingOnChanges.
      if ((context.Configuration.ImportMode != ImportMode.AllOrNothing) && (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ApplyNothingOnChanges))
      {
        // Cast throws InvalidCastException if any returned item is not an ICodeRevision.
        foreach (var deletedRevision in ((ICode)null).GetDeletedEntities(context.NHibernateSession, context.TargetProjectUuid).Cast<ICodeRevision>())
        {
          // The Uuid, Ouid and Cuid are left empty; a deleted entity is identified only by its
          // ICodeId and the revision point id.
          var entityRevisionIdentifier = new EntityRevisionImportIdentifier(
              typeof(ICode),
              deletedRevision.ICodeId,
              string.Empty,
              string.Empty,
              string.Empty,
              deletedRevision.ICodeRevisionPointId);
          context.ImportInformation.AddDeletedEntity(entityRevisionIdentifier);
        }
      }
    }

    #endregion

    public override IEnumerable<string> GetReferenceNames(ImportContext context)
    {
      // A new empty list on each call, because ICode has no reference, attribute or single-child
      // collection names.
      var result = new List<string>();
      return result;
    }

    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
      var result = new List<string>();
      return result;
    }

    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
      var result = new List<string>();
      return result;
    }

    #region private methods

    private void ReadNamedCodesChild(EntityIdentifier entityIdentifier, ImportContext context)
    {
      // Loads the parent ICode by the Id taken from the identifier.
      var entity = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.Load<ICode>(entityIdentifier.Id, context);
      // The predicate accepts every child, so all NamedCodes are registered.
      Func<INamedCode, bool> predicate = childEntityInstance => true;
      foreach (INamedCode childEntityInstance in entity.NamedCodes.Where(predicate))
      {
        // Each child is registered with its runtime type, its stored identifier, and the Uuid,
        // Ouid, Cuid and deviance identifier from the INamedCode import handler held in the
        // context.
        context.ImportInformation.AddChildEntity(entityIdentifier, "NamedCodes",
            new EntityImportIdentifier(
                childEntityInstance.GetType(),
                Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(childEntityInstance, context),
                context.INamedCodeImportInstance.GetUuid(childEntityInstance, context),
                context.INamedCodeImportInstance.GetOuid(childEntityInstance, context),
                context.INamedCodeImportInstance.GetCuid(childEntityInstance, context),
                context.INamedCodeImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    private void ReadFromCodeReferencesChild(EntityIdentifier entityIdentifier, ImportContext context)
    {
      var entity = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.Load<ICode>(entityIdentifier.Id, context);
      // As with NamedCodes, every FromCodeReference is registered, using the FromCodeReference
      // import handler from the context for its identifiers.
      Func<FromCodeReference, bool> predicate = childEntityInstance => true;
      foreach (FromCodeReference childEntityInstance in entity.FromCodeReferences.Where(predicate))
      {
        context.ImportInformation.AddChildEntity(entityIdentifier, "FromCodeReferences",
            new EntityImportIdentifier(
                childEntityInstance.GetType(),
                Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(childEntityInstance, context),
                context.FromCodeReferenceImportInstance.GetUuid(childEntityInstance, context),
                context.FromCodeReferenceImportInstance.GetOuid(childEntityInstance, context),
                context.FromCodeReferenceImportInstance.GetCuid(childEntityInstance, context),
                context.FromCodeReferenceImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
      }
    }

    #endregion

    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
      // Adds nothing of its own and defers entirely to the base class.
      base.EnsureAttributeExists(attributes, context);
    }

    public override void ResetRequiredReferences(ICode entity, ImportContext context)
    {
      // nothing to do in case of ICode
    }
  }
}
