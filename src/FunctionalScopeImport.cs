/*
 * Imports a FunctionalScope from XMI by handing most steps to the shared element importer in
 * context.IElementImportInstance and adding its own handling for the Description attribute and the
 * IncludedFunctionalScopes and FunctionalScopeStereotypeConfigurations child collections.
 * Attribute reading, merging and equality checks combine the shared importer's result with the
 * Description step, so an entity is equal only when both parts agree. A child element reaches this
 * class's matching only after the shared importer has not finished with it, and is then matched by
 * namespace and local name. Revision lookups through context.NHibernateSession decide whether the
 * target changed after a replication point and which deleted scopes are recorded when the import
 * starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class FunctionalScopeImport : EntityImportBase<FunctionalScope, ImportContext>
    {

		public override RequiredReferencesState UpdateRequiredReferences(FunctionalScope entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            RequiredReferencesState result = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            
            // Any state from the shared importer other than Complete is passed on; Complete is
            // reported as Completed, because the scope adds no required references of its own.
            if(result != RequiredReferencesState.Complete)
            {
			    return result; 
            }
			return RequiredReferencesState.Completed;
		}

		/// <summary>
		/// Runs the shared attribute update first and then applies Description.
		/// </summary>
		public override void UpdateAttributes(FunctionalScope entity, Dictionary<string, string> attributes, ImportContext context)
        {
		context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
		IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
		// Description is written only when ExecuteAttributeMerge allows it for the ignore list; a
		// missing Description key sets the property to null instead of keeping the old text.
		if (base.ExecuteAttributeMerge("Description", attributesToIgnoreByUpdate))
		{
			if (attributes.ContainsKey("Description"))
			{
				entity.Description = attributes["Description"];
			}
			else
			{
				entity.Description = null;
			}
		}
	}

		public override void ReadFileStreamReference(FunctionalScope entity, XmlReader reader, ImportContext context)
        {
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(FunctionalScope entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(FunctionalScope entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

        /// <summary>
        /// Any state other than InError or Completed from the shared importer falls through to this
        /// entity's own child names.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState baseMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (baseMergeState == ChildMergeState.InError)
            {
                return ChildMergeState.InError;
            }
            else if (baseMergeState == ChildMergeState.Completed)
            {
                return ChildMergeState.Completed;
            }

            // Elements outside the configured entities namespace are reported as NoMatch, while an
            // element inside it without a type name stops the import with an ImportException.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return ChildMergeState.NoMatch;

			var instanceWrapperTypeName = GetEntityTypeName(xmlReader);
			if (instanceWrapperTypeName == null)
				throw new ImportException("Child entity must provide a type name.");

            EntityImportIdentifier childEntityIdentifier = null;
            switch (xmlReader.LocalName)
            {
				case "IncludedFunctionalScopes":
					// In any import mode other than Standard, MergeChildCollection runs first and
					// may set childEntityIdentifier through ref; in Standard mode the identifier
					// stays null when it is passed to MergeOrCreateEntity.
					if (context.Configuration.ImportMode != ImportMode.Standard)
						MergeChildCollection(xmlReader, entityIdentifier, "IncludedFunctionalScopes", instanceWrapperTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childEntityIdentifier);
					return MergeOrCreateEntity(xmlReader, instanceWrapperTypeName, entityIdentifier, "IncludedFunctionalScopes", childEntityIdentifier, context, parentImportMode);
				case "FunctionalScopeStereotypeConfigurations":
					if (context.Configuration.ImportMode != ImportMode.Standard)
						MergeChildCollection(xmlReader, entityIdentifier, "FunctionalScopeStereotypeConfigurations", instanceWrapperTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childEntityIdentifier);
					return MergeOrCreateEntity(xmlReader, instanceWrapperTypeName, entityIdentifier, "FunctionalScopeStereotypeConfigurations", childEntityIdentifier, context, parentImportMode);
			}
            
            return ChildMergeState.NoMatch;
        }
        
        public override void SetParent(FunctionalScope entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(FunctionalScope entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(FunctionalScope entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(FunctionalScope entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(FunctionalScope entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(FunctionalScope entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(FunctionalScope entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(FunctionalScope entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Returns true for any name the shared importer accepts and for the two collection names
        /// that MergeChildElement handles, so the two methods must name the same children.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
                return true;

			var result = false;

			switch (localName)
            {
				case "IncludedFunctionalScopes":
					result = true;
					break;
				case "FunctionalScopeStereotypeConfigurations":
					result = true;
					break;
			}
			return result;
		}

		/// <summary>
		/// Reports a change on the target only when a revision exists for the replication point and
		/// its EntityVersion is lower than the current Version. For example, a revision at version
		/// 3 with the entity at version 5 gives true, and no revision gives false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(FunctionalScope entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			FunctionalScopeRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if(revision != null && revision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Description is compared before the shared attributes, so a mismatch returns false
		/// without calling the shared importer.
		/// </summary>
		public override bool CheckEqualityOnAttributes(FunctionalScope entity, Dictionary<string, string> attributes, ImportContext context)
        {
		IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
		if (base.ExecuteAttributeMerge("Description", attributesToIgnoreByUpdate))
		{
			// The comparison is by string value. An absent attribute matches only a null
			// Description, so an empty description counts as different.
			if (attributes.ContainsKey("Description"))
			{
				if (entity.Description != attributes["Description"])
				{
					return false;
				}
			}
			else if (entity.Description != null)
			{
				return false;
			}
		}
            
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;

            
			return true;
        }

		public override ComparisionState CheckEqualityOnReferences(FunctionalScope entity, Dictionary<string, string> references, ImportContext context)
        {
            ComparisionState result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.Completed)
			{
			return result;
			}
			return ComparisionState.Completed;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(FunctionalScope entity, XmlReader reader, ImportContext context)
        {
            ComparisionState result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (result != ComparisionState.Completed)
			{
			return result;
			}
			return ComparisionState.Completed;
		}

		public override bool CheckEqualityOnFileStreams(FunctionalScope entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
			return true;
        }

		/// <summary>
		/// Copies the shared importer's attributes into a new dictionary and then adds Description
		/// if the XML has it. Dictionary.Add throws if the shared result already holds a
		/// Description key.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
		var result = new Dictionary<string, string>();
		foreach (KeyValuePair<string, string> item in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
		{
			result.Add(item.Key, item.Value);
		}
		if (xmlAttributes.ContainsKey("Description"))
		{
			result.Add("Description", xmlAttributes["Description"]);
		}
		return result;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {           
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> reference  in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(reference.Key, reference.Value);
            }
            return result;
        }

		/// <summary>
		/// Registers every existing child of both collections in context.ImportInformation, after
		/// the shared importer's own children, using the child importers' uuid, ouid, cuid and
		/// deviance identifiers.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
            ReadIncludedFunctionalScopesChild(entityIdentifier, context);
            ReadFunctionalScopeStereotypeConfigurationsChild(entityIdentifier, context);
        }

		/// <summary>
		/// Clears this entity's two collections for the replication point before the shared
		/// importer removes its children.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
		RemoveChildrenFromCollection("IncludedFunctionalScopes", entityIdentifier, context, replicationPoint);
		RemoveChildrenFromCollection("FunctionalScopeStereotypeConfigurations", entityIdentifier, context, replicationPoint);
		context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
	}

		/// <summary>
		/// value is set to null first so the out parameter is assigned on every path. Description
		/// is returned as the raw string, and any other name is resolved by the shared importer.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
		value = null;
		if (attributeName == "Description")
		{
			value = attributeValue;
			return true;
		}
		bool found = context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value);
		if (found)
		{
			return true;
		}
		return false;
	}

		/// <summary>
		/// Uses the revision point id of the scope's latest revision and falls back to the base
		/// implementation when the scope has no revision.
		/// </summary>
		public override long GetLastRevisionId(FunctionalScope entity, ImportContext context)
        {
			FunctionalScopeRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.FunctionalScopeRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
        }

		/// <summary>
		/// Only in a non-Standard import mode with ConflictResolutionMode.None, each deleted scope
		/// revision of the target project is recorded as a deleted entity. It carries empty uuid,
		/// ouid and cuid strings and its revision point id.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.Standard && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
			{
				IEnumerable<FunctionalScopeRevision> deletedRevisions = FunctionalScopeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (FunctionalScopeRevision current in deletedRevisions)
				{
					EntityRevisionImportIdentifier entityImportIdentifier = new EntityRevisionImportIdentifier(typeof(FunctionalScope), current.FunctionalScopeId, string.Empty, string.Empty, string.Empty, current.FunctionalScopeRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityImportIdentifier);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The iterator is lazy, so the shared importer is queried only when the sequence is
            // enumerated.
            foreach(string entry in context.IElementImportInstance.GetReferenceNames(context))
            yield return entry;
        }

		/// <summary>
		/// Description is yielded first and the shared importer's names follow. The shared importer
		/// is called only once enumeration moves past the first name.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Description";
            foreach(string entry in context.IElementImportInstance.GetAttributeNames(context))
            yield return entry;
        }

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach(string entry in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            yield return entry;
        }

        
        public override void ResetRequiredReferences(FunctionalScope entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		/// <summary>
		/// Loads the scope by id and lists every FunctionalScopeComposition in
		/// IncludedFunctionalScopes; the always-true Where predicate keeps all items.
		/// </summary>
		private void ReadIncludedFunctionalScopesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<FunctionalScope>(entityIdentifier.Id, context);
			IEnumerable<FunctionalScopeComposition> EnumerableIncludedFunctionalScopes = entity.IncludedFunctionalScopes.Where( childEntityInstance => true );
			foreach(FunctionalScopeComposition childEntityInstance in EnumerableIncludedFunctionalScopes)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "IncludedFunctionalScopes", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.FunctionalScopeCompositionImportInstance.GetUuid(childEntityInstance, context), context.FunctionalScopeCompositionImportInstance.GetOuid(childEntityInstance, context), context.FunctionalScopeCompositionImportInstance.GetCuid(childEntityInstance, context), context.FunctionalScopeCompositionImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}

		/// <summary>
		/// Works the same way as ReadIncludedFunctionalScopesChild, but for the stereotype
		/// configurations, whose identifiers come from
		/// FunctionalScopeStereotypeConfigurationImportInstance.
		/// </summary>
		private void ReadFunctionalScopeStereotypeConfigurationsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<FunctionalScope>(entityIdentifier.Id, context);
			IEnumerable<FunctionalScopeStereotypeConfiguration> EnumerableFunctionalScopeStereotypeConfigurations = entity.FunctionalScopeStereotypeConfigurations.Where( childEntityInstance => true );
			foreach(FunctionalScopeStereotypeConfiguration childEntityInstance in EnumerableFunctionalScopeStereotypeConfigurations)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "FunctionalScopeStereotypeConfigurations", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.FunctionalScopeStereotypeConfigurationImportInstance.GetUuid(childEntityInstance, context), context.FunctionalScopeStereotypeConfigurationImportInstance.GetOuid(childEntityInstance, context), context.FunctionalScopeStereotypeConfigurationImportInstance.GetCuid(childEntityInstance, context), context.FunctionalScopeStereotypeConfigurationImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}
   }
}
