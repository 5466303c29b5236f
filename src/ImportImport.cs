/*
 * Imports entities of type Import from XMI-style XML by forwarding almost every step to the shared
 * importer on the context, context.IDependsRelationshipImportInstance, and adding handling for the
 * one attribute of its own, "Kind". Each attribute-related method treats "Kind" the same way: a
 * value in the XML is converted with context.XmlEnumConvert, and a missing value counts as
 * ImportKind.UCCopySource. Keeping that default identical across GetAttributes, UpdateAttributes,
 * CheckEqualityOnAttributes and TryGetValue makes an entity that was just updated compare as equal
 * afterwards. Revision lookups through ImportRevisionExtension and the NHibernate session support
 * the conflict checks, the last revision id and the collection of deleted entities in Initialize.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   using System;
   using NHibernate;
   using System.Xml;
   using log4net;
   using System.Collections;
   using System.Collections.Generic;
   using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
   using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
   
   public class ImportImport : EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.Import, ImportContext>
   {
      /// <summary>
      /// Decides how a child XML element under an Import is merged, once the shared importer has
      /// had its chance to claim it.
      /// </summary>
      public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
      {
          // The shared importer runs first. When it reports any state other than NotFound,
          // that result is final and the checks below are skipped.
          ChildMergeState state = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
          if (state != ChildMergeState.NotFound)
              return state;

          // Elements from any namespace other than the configured entities namespace are rejected
          // without further checks.
          if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
              return ChildMergeState.InvalidChild;

          // An element in the entities namespace that has no entity type name cannot be processed
          // at all, so it aborts the import instead of being reported as invalid.
          if (this.GetEntityTypeName(xmlReader) == null)
              throw new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportException("Child entity must provide a type name.");

          // Import adds no child element types of its own, so any entities-namespace element that
          // the shared importer did not recognise is invalid.
          return ChildMergeState.InvalidChild;
      }

		/// <summary>
		/// Import adds no references of its own, so the names are exactly those the shared importer
		/// yields, in its order.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
      {
          foreach (var reference in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
              yield return reference;
      }
		
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
      {
          // "Kind" comes first, followed by the shared importer's names; nothing here removes
          // duplicates.
          yield return "Kind";

          foreach (var attribute in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
              yield return attribute;

          yield break;
      }
		
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
      {
          foreach (var element in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
              yield return element;

          yield break;
      }
		
		/// <summary>
		/// Only the shared importer can change required references here, so its Changed result is
		/// passed on and any other result becomes Unchanged.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ElementImportMode elementImportMode, ImportContext context)
      {

          if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Changed)
              return RequiredReferencesState.Changed;

          return RequiredReferencesState.Unchanged;

      }

		public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
		}

		/// <summary>
		/// Adds nothing for "Kind"; the default for a missing Kind is supplied later by
		/// GetAttributes and UpdateAttributes.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		/// <summary>
		/// The shared importer's attributes are written first, then Kind, unless
		/// ExecuteAttributeMerge rules it out for the ignore list from
		/// GetAttributesToIgnoreByUpdate.
		/// </summary>
		public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
			
			IList<string> clientIgnoreUpdateList = GetAttributesToIgnoreByUpdate(entity, context);
         
         // When Kind is merged but absent from the XML, the entity is reset to UCCopySource rather
         // than keeping its current value. For example, an entity with some other Kind and no
         // "Kind" key ends up as UCCopySource.
         if(ExecuteAttributeMerge("Kind", clientIgnoreUpdateList))
				if(attributes.ContainsKey("Kind"))
					entity.Kind = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind>(attributes["Kind"]);
				else
		           entity.Kind = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind.UCCopySource;

		}

		public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);	
		}

		public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}
		
		public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		/// <summary>
		/// Unique identifier support, and every uuid, ouid and cuid getter and setter below, are
		/// handled entirely by the shared importer.
		/// </summary>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
		}
		
		public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, string uuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, string ouid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, string cuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, bool value, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
		}
		
		/// <summary>
		/// The result comes only from the shared importer, so no element name is a child of Import
		/// on its own account.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
         // Is this element a child handled by the generic implementation?
			if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
				return true;

         return false;

		}

      public override bool CheckForModificationsOnTarget(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ReplicationPointInformation mergeReplicationPoint)
      {

         // Looks up the entity's revision recorded at the merge replication point.
         var revision = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ImportRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);

         // If an entity has been modified since the last merge point, we must not apply any incoming changes on it
         if (revision != null && revision.EntityVersion < entity.Version)
             return true;

         // No revision at that point, or a recorded version not lower than the current one, counts
         // as unmodified. For example, a recorded EntityVersion of 3 against a current Version of
         // 5 returns true, while 5 against 5 returns false.
         return false;
      }

		/// <summary>
		/// Uses the same rules as UpdateAttributes, so an entity reports as equal exactly when an
		/// update would leave Kind as it is; Kind is checked before the shared attributes.
		/// </summary>
		public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> clientIgnoreUpdateList = GetAttributesToIgnoreByUpdate(entity, context);
			// When the ignore list rules Kind out, the Kind value plays no part in the comparison.
			if(ExecuteAttributeMerge("Kind", clientIgnoreUpdateList))
				if(attributes.ContainsKey("Kind"))
				{
					if(entity.Kind != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind>(attributes["Kind"]))
						return false;
				}
				else
				{
					// A missing "Kind" matches only an entity whose Kind is UCCopySource, which
					// mirrors the default written by UpdateAttributes.
					if(entity.Kind != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind.UCCopySource)
						return false;
				}

			if(context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
				return false;

			return true;
		}

		/// <summary>
		/// Any result other than IsEqual from the shared importer is passed on unchanged; Import
		/// adds no reference comparison of its own.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, Dictionary<string, string> references, ImportContext context)
		{
		  var result = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
		  if (result != ComparisionState.IsEqual)
		    return result;
		
		  return ComparisionState.IsEqual;
		}
		
		/// <summary>
		/// Import has no file streams of its own, so the shared importer's preliminary verdict is
		/// final.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, XmlReader reader, ImportContext context)
		{
		  var result = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
		  if (result != ComparisionState.IsEqual)
		    return result;
		
		  return ComparisionState.IsEqual;
		}

		public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if(context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
				return false;

		    return true;
		}
	 
		/// <summary>
		/// Builds a fresh dictionary from the shared importer's attributes and adds Kind, supplying
		/// the UCCopySource string when the XML has none. Dictionary.Add throws on a duplicate key,
		/// so the shared importer's result must not already contain "Kind".
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			var attributes = new Dictionary<string, string>();
			foreach (var attribute in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
				attributes.Add(attribute.Key, attribute.Value);

			if(xmlAttributes.ContainsKey("Kind"))
				attributes.Add("Kind", xmlAttributes["Kind"]);
			else
				attributes.Add("Kind", context.XmlEnumConvert.ToString(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind.UCCopySource));

           return attributes;
		}
		 
		/// <summary>
		/// Copies the shared importer's references into a new dictionary; Import contributes none
		/// of its own.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var references = new Dictionary<string, string>();
			foreach (var reference in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
				references.Add(reference.Key, reference.Value);
           return references;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
      {
		   context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
      }

		/// <summary>
		/// Converts a raw attribute string to its typed value; value starts as null so every path
		/// leaves it assigned.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			switch (attributeName)
			{
				// Kind is converted here and always reports success; conversion of unexpected text
				// is left to XmlEnumConvert.ToEnum.
				case "Kind":
					value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ImportKind>(attributeValue);
					return true;
			}

         // Any other name goes to the shared importer, which sets value through its out parameter.
         if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            return true;

			return false;
		}
		
		/// <summary>
		/// Returns the revision point id of the entity's latest Import revision, and falls back to
		/// the base implementation when no revision exists.
		/// </summary>
		public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.Import entity, ImportContext context)
		{
            var revision = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ImportRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

			if (revision != null)
				return revision.ImportRevisionPointId;

			return base.GetLastRevisionId(entity, context);
		}

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are gathered only when the import is not in Artifact mode and
            // conflicts are being filtered; otherwise initialization does nothing.
            if (context.Configuration.ImportMode != ImportMode.Artifact && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.FilterConflicts)
            {
                // Collect deleted entities
                var deletedEntities = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ImportRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var revision in deletedEntities)
                {
                    // Each deleted entity is identified by its type, ImportId and revision point
                    // id, with the three string fields left empty.
                    var deletedEntity = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Import), revision.ImportId, string.Empty, string.Empty, string.Empty, revision.ImportRevisionPointId);
                    // Registering the entity in context.ImportInformation makes the deletion known
                    // to the later import steps that read it.
                    context.ImportInformation.AddDeletedEntity(deletedEntity);
                }
            }
        }
   }
}
