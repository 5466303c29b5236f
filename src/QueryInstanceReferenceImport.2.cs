/*
 * Imports QueryInstanceReference entities from an XMI-style XML stream by passing almost every
 * step to the IDependsRelationship importer held on the ImportContext, so this type adds no
 * attributes, references or child elements of its own. Its own logic is revision handling. It
 * detects changes made on the target since a replication point and reports the last revision point
 * id. During Initialize it registers deleted revisions as deleted entities when a non-regular
 * import resolves conflicts in favour of the source. Every method except EnsureAttributeExists,
 * CheckForModificationsOnTarget and Initialize dereferences
 * context.IDependsRelationshipImportInstance, so that instance has to be set before import starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   public class QueryInstanceReferenceImport : EntityImportBase<Entities.QueryInstanceReference, ImportContext>
   {
      // Import methods for IDependsRelationship (Generated from milestone 1.42 - Do not change manually) - START

      public override RequiredReferencesState UpdateRequiredReferences(Entities.QueryInstanceReference entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
      {
         // Only ReferencesResolved passes through unchanged; any other state the delegate reports
         // is collapsed into ReferencesNotResolved, so callers see just these two outcomes.
         if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.ReferencesResolved)
            return RequiredReferencesState.ReferencesResolved;

		return RequiredReferencesState.ReferencesNotResolved;
      }

      public override void UpdateAttributes(Entities.QueryInstanceReference entity, Dictionary<string, string> attributes, ImportContext context)
      {
         // Attribute values are applied solely by the delegate, because this type declares no
         // attributes of its own.
         context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);

      }
      public override void ReadFileStreamReference(Entities.QueryInstanceReference entity, XmlReader reader, ImportContext context)
      {
         context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);

      }
      public override void UpdateFileStream(Entities.QueryInstanceReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
      {
         context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);

      }
      public override void UpdateReferences(Entities.QueryInstanceReference entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
      {
         context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

      }
      public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
      {
         // The delegate judges the element first, and its Failed or ElementIdentifierNotFound
         // verdict is returned before any namespace check here.
         ChildMergeState result = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
         if (result == ChildMergeState.Failed || result == ChildMergeState.ElementIdentifierNotFound)
            return result;

         //
         // we are receiving a nonXmi element, e.g. we're inside the XMI tags, and we find i.e. metamodel versioning information on presence.
         //
         if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
         {
            return ChildMergeState.Successfull;
         }

         // For elements in the entities namespace a type name is required, and a missing one
         // aborts the import with an exception instead of returning a failure state.
         string localName = GetEntityTypeName(xmlReader);
         if (localName == null)
            throw new ImportException("Child entity must provide a type name.");

         // This type owns no child collections, so any named child reaching this point is reported
         // as merged without further work here.
         return ChildMergeState.Successfull;
      }
      public override void SetParent(Entities.QueryInstanceReference entity, object parent, string parentChildPropertyName, ImportContext context)
      {
         context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);

      }
      /// <summary>
      /// Identifier support and the uuid, ouid and cuid accessors below are all stored and read by
      /// the delegate, so set and get stay consistent with each other.
      /// </summary>
      public override bool SupportsUniqueIdentifiers(ImportContext context)
      {
         return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
      }
      public override void SetUuid(Entities.QueryInstanceReference entity, string uuid, ImportContext context)
      {
         context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);

      }
      public override string GetUuid(Entities.QueryInstanceReference entity, ImportContext context)
      {
         return context.IDependsRelationshipImportInstance.GetUuid(entity, context);

      }
      public override void SetOuid(Entities.QueryInstanceReference entity, string ouid, ImportContext context)
      {
         context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);

      }
      public override string GetOuid(Entities.QueryInstanceReference entity, ImportContext context)
      {
         return context.IDependsRelationshipImportInstance.GetOuid(entity, context);

      }
      public override void SetCuid(Entities.QueryInstanceReference entity, string cuid, ImportContext context)
      {
         context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);

      }
      public override string GetCuid(Entities.QueryInstanceReference entity, ImportContext context)
      {
         return context.IDependsRelationshipImportInstance.GetCuid(entity, context);

      }
      public override void SetIsStub(Entities.QueryInstanceReference entity, bool value, ImportContext context)
      {
         context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);

      }
      /// <summary>
      /// True only when the delegate recognises the name; this type adds no child element names.
      /// </summary>
      public override bool IsXmiChildElement(string localName, ImportContext context)
      {
         if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
               return true;
	  return false;
      }
      // Import methods for IDependsRelationship (Generated from milestone 1.42 - Do not change manually) - END

      public override bool CheckForModificationsOnTarget(Entities.QueryInstanceReference entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
      {
         // Looks up, through the NHibernate session, the revision recorded at the given
         // replication point.
         QueryInstanceReferenceRevision lastRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
         // Counts as modified only when that revision's EntityVersion is older than the entity's
         // current Version; for example, a revision at version 3 and an entity at version 5 gives
         // true. With no revision at that point the result is false.
         if (lastRevision != null && lastRevision.EntityVersion < entity.Version)
            return true;

         return false;
      }
      public override bool CheckEqualityOnAttributes(Entities.QueryInstanceReference entity, Dictionary<string, string> attributes, ImportContext context)
      {
         // Equality on attributes, references and file streams here is exactly the delegate's
         // verdict, since this type compares nothing extra.
         if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            return false;

                     return true;
      }
      public override ComparisionState CheckEqualityOnReferences(Entities.QueryInstanceReference entity, Dictionary<string, string> references, ImportContext context)
      {
         
         // Any state other than Equal from the delegate is passed on unchanged, so a detailed
         // non-equal state is not lost.
         var equalityState = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
         if (equalityState != ComparisionState.Equal)
            return equalityState;

         return ComparisionState.Equal;
      }
      public override ComparisionState PerformPreliminaryFileStreamCheck(Entities.QueryInstanceReference entity, XmlReader reader, ImportContext context)
      {
         var equalityState = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
         if (equalityState != ComparisionState.Equal)
            return equalityState;

         return ComparisionState.Equal;
      }
      public override bool CheckEqualityOnFileStreams(Entities.QueryInstanceReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
      {
         if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            return false;

                        return true;
      }

      public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
      {
         // Copies the delegate's pairs into a dictionary created here, so callers can change the
         // result without touching the delegate's collection; Add throws if the same key is
         // produced twice.
         Dictionary<string, string> result = new Dictionary<string, string>();

         foreach (var item in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
         {
            result.Add(item.Key, item.Value);
         }

         return result;
      }
      public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
      {
         // Same copying as GetAttributes, applied to references.
         Dictionary<string, string> result = new Dictionary<string, string>();

         foreach (var item in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
         {
            result.Add(item.Key, item.Value);
         }

         return result;
      }

      public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
      {
         context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
      }

      public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
      {
         context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
      }

      public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
      {
         // The out call always assigns value, so on false the caller gets whatever the delegate
         // left in it.
         value = null;
         if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
         {
            return true;
         }

         return false;
      }

      public override long GetLastRevisionId(Entities.QueryInstanceReference entity, ImportContext context)
      {
         // Uses the revision point id of the entity's latest revision; when none is found the base
         // implementation decides the result.
         QueryInstanceReferenceRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
         if (lastRevision != null)
            return lastRevision.QueryInstanceReferenceRevisionPointId;

         return base.GetLastRevisionId(entity, context);
      }

      public override void Initialize(ImportContextBase context)
      {
         // Deleted entities are collected only for non-regular imports that resolve conflicts with
         // UseSource; in every other configuration Initialize does nothing.
         if (context.Configuration.ImportMode != ImportMode.Regular && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UseSource)
         {
            // The typed null only fills the extension method's first parameter; the query is
            // scoped by the session and the target project uuid.
            IEnumerable<QueryInstanceReferenceRevision> deletedEntities = QueryInstanceReferenceRevisionExtension.GetDeletedEntities((Entities.QueryInstanceReference)null, context.NHibernateSession, context.TargetProjectUuid);
            foreach (QueryInstanceReferenceRevision revision in deletedEntities)
            {
               // Each identifier carries the revision's entity id and revision point id, with its
               // three string arguments left empty.
               EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(Entities.QueryInstanceReference), revision.QueryInstanceReferenceId, string.Empty, string.Empty, string.Empty, revision.QueryInstanceReferenceRevisionPointId);
               context.ImportInformation.AddDeletedEntity(entityIdentifier);
            }
         }
      }

      public override IEnumerable<string> GetReferenceNames(ImportContext context)
      {
         // Yields lazily, so the delegate is only asked for names when the caller enumerates the
         // sequence.
         foreach (var item in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
         {
            yield return item;
         }
      }

      public override IEnumerable<string> GetAttributeNames(ImportContext context)
      {
         foreach (var item in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
         {
            yield return item;
         }
      }

      public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
      {
         foreach (var item in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
         {
            yield return item;
         }
      }

      public override void ResetRequiredReferences(Entities.QueryInstanceReference entity, ImportContext context)
      {
         context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
      }

      /// <summary>
      /// Adds no requirements of its own; only the base rules are applied.
      /// </summary>
      public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
      {
         base.EnsureAttributeExists(attributes, context);
      }
   }
}
