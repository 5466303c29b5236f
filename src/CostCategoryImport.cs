/*
 * Maps imported attribute and parent data onto CostCategory entities and compares incoming data
 * with entities already stored. Each call works on one attribute dictionary, XmlReader or revision
 * lookup handed in by the caller, and the results go back through the ImportContext.
 * UpdateAttributes and CheckEqualityOnAttributes handle the same two attributes, Name and
 * Description, and skip the same ones when GetAttributesToIgnoreByUpdate names them. The type
 * reports no references and no child elements. Revisions read through the NHibernate session
 * provide the last revision point and the list of deleted entities.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{		
	public class CostCategoryImport : EntityImportBase<CostCategory, ImportContext>
	{

		
		/// <summary>
		/// Reports the required references as complete straight away, since this type keeps no
		/// required references.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(CostCategory entity, Object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<String, String> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
		    return RequiredReferencesState.RequiredReferencesComplete;
		}


		public override void UpdateAttributes(CostCategory entity, Dictionary<String, String> attributes, ImportContext context)
		{
            IList<string> attributesToIgnoreByUpdate;
            // The ignore list is fetched once and applied to both attributes below, so an ignored
            // attribute keeps its current value.
            attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity: entity, context: context);
            if( ExecuteAttributeMerge( "Name" , attributesToIgnoreByUpdate ) )
            {
                // A missing key clears the property: an element without a Description attribute
                // leaves the entity's Description null.
                if( attributes.ContainsKey("Name") )
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    entity.Name = null;
                }
            }
            if( ExecuteAttributeMerge( "Description" , attributesToIgnoreByUpdate ) )
            {
                if( attributes.ContainsKey("Description") )
                {
                    entity.Description = attributes["Description"];
                }
                else
                {
                    entity.Description = null;
                }
            }
		}


		/// <summary>
		/// Does nothing, so no file stream data is read for this type.
		/// </summary>
		public override void ReadFileStreamReference(CostCategory entity, XmlReader reader, ImportContext context)
		{
		}


		public override void UpdateFileStream(CostCategory entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}


		/// <summary>
		/// Does nothing, which matches GetReferenceNames yielding no names.
		/// </summary>
		public override void UpdateReferences(CostCategory entity, String oldId, Dictionary<String, String> references, Boolean removeReferences, ImportContext context)
		{
		}


		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, String xmiId, String uuid, String ouid, String cuid, ImportContext context, ElementImportMode parentImportMode)
		{
		    // Child elements outside the configured entities namespace are passed over and
		    // reported complete.
		    if (!xmlReader.NamespaceURI.Equals(context.Configuration.EntitiesNamespace)) { return ChildMergeState.ChildMergeComplete; }

		    string xsiTypeName = GetEntityTypeName(xmlReader);
		    // A child element in the entities namespace must carry a type name, or the import
		    // stops with ImportException.
		    if (xsiTypeName == null) { throw new ImportException("Child entity must provide a type name."); }

		    // The switch has only a default case, so every child element that reaches it is
		    // reported complete and no child is merged.
		    switch (xmlReader.LocalName)
		    {
		        default: break;
		    }


			return ChildMergeState.ChildMergeComplete;
		}


		public override void SetParent(CostCategory entity, Object parent, string parentChildPropertyName, ImportContext context)
		{
		    // The parent is set only when it is a Project and the property is "CostCategories";
		    // any other parent is ignored without an error.
		    if (parent is Project && parentChildPropertyName == "CostCategories")
		    {
		        entity.Project = (Project)parent;
		    }
		}

		
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
		    return true;
		}


		public override void SetUuid(CostCategory entity, String uuid, ImportContext context)
		{
		    // XmlConvert.ToGuid throws on a string that is not a valid Guid, so a malformed
		    // identifier fails the import here.
		    entity.Uuid = XmlConvert.ToGuid(uuid);
		}


		public override string GetUuid(CostCategory entity, ImportContext context)
		{
		    // Formats the stored Guid with XmlConvert, the inverse of SetUuid.
		    return XmlConvert.ToString(entity.Uuid);
		}


		public override void SetOuid(CostCategory entity, String ouid, ImportContext context)
		{
		    entity.Ouid = XmlConvert.ToGuid(ouid);
		}


		public override string GetOuid(CostCategory entity, ImportContext context)
		{
		    return XmlConvert.ToString(entity.Ouid);
		}


		public override void SetCuid(CostCategory entity, String cuid, ImportContext context)
		{
		    entity.Cuid = XmlConvert.ToGuid(cuid);
		}


		public override string GetCuid(CostCategory entity, ImportContext context)
		{
		    return XmlConvert.ToString(entity.Cuid);
		}


		public override void SetIsStub(CostCategory entity, Boolean value, ImportContext context)
		{
		    entity.Stub = value;
		}


		public override bool IsXmiChildElement(String localName, ImportContext context)
		{
		    // Returns false for every element name, so no XMI element is a child of a cost
		    // category.
		    switch (localName)
		    {
			    default: return false;
		    }
		}


		public override bool CheckForModificationsOnTarget(CostCategory entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
		    // Looks up the entity's revision recorded at the merge replication point.
		    CostCategoryRevision targetRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
		    // The target counts as modified when that revision's version is below the current one:
		    // revision version 3 against entity version 5 gives true. No revision gives false.
		    if (targetRevision != null && (targetRevision.EntityVersion < entity.Version))
		    {
		        return true;
		    }
		    else
		    {
		        return false;
		    }
		}


		/// <summary>
		/// Mirrors UpdateAttributes and returns false on the first mismatch. The same ignore list
		/// applies, so an ignored attribute never causes inequality.
		/// </summary>
		public override bool CheckEqualityOnAttributes(CostCategory entity, Dictionary<String, String> attributes, ImportContext context)
		{
            IList<string> attributesToIgnoreByUpdate;
            attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity: entity, context: context);
            if( ExecuteAttributeMerge( "Name" , attributesToIgnoreByUpdate ) )
            {
                if( attributes.ContainsKey("Name") )
                {
                    if (entity.Name != (attributes["Name"]))
                    {
                        return false;
                    }
                }
                else if (entity.Name != null)
                {
                    // A missing key counts as null, so an absent Description matches only when the
                    // entity's Description is also null.
                    return false;
                }
            }
            if( ExecuteAttributeMerge( "Description" , attributesToIgnoreByUpdate ) )
            {
                if( attributes.ContainsKey("Description") )
                {
                    if (entity.Description != (attributes["Description"]))
                    {
                        return false;
                    }
                }
                else if (entity.Description != null)
                {
                    return false;
                }
            }
		    return true;
		}


		public override ComparisionState CheckEqualityOnReferences(CostCategory entity, Dictionary<String, String> references, ImportContext context)
		{
		    // Always equal, since this type compares no references.
		    return ComparisionState.IsEqual;
		}


		public override ComparisionState PerformPreliminaryFileStreamCheck(CostCategory entity, XmlReader reader, ImportContext context)
		{
		    return ComparisionState.IsEqual;
		}


		public override bool CheckEqualityOnFileStreams(CostCategory entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}


		/// <summary>
		/// Copies only Name and Description from the XML attributes and drops every other key.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
		    Dictionary<String, String> attributes = new Dictionary<String, String>();
		    if (xmlAttributes.ContainsKey("Name"))
		    {
		        attributes.Add("Name", xmlAttributes["Name"]);
		    }
		    if (xmlAttributes.ContainsKey("Description"))
		    {
		        attributes.Add("Description", xmlAttributes["Description"]);
		    }
		    return attributes;
		}


		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
		    Dictionary<String, String> references = new Dictionary<String, String>();
		    return references;
		}


		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}


		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}


        /// <summary>
        /// Both known attributes map to their raw string. Any other name returns false, with value
        /// left null.
        /// </summary>
        public override bool TryGetValue(String attributeName, String attributeValue, ImportContext context, out Object value)
		{
			value = null;
		    if (attributeName == "Name")
		    {
		        value = attributeValue;
				return true;
		    }
		    if (attributeName == "Description")
		    {
		        value = attributeValue;
				return true;
		    }
			return false;
		}


		public override long GetLastRevisionId(CostCategory entity, ImportContext context)
		{
		    // The revision point id of the newest revision wins. The base implementation answers
		    // only when the entity has no revision.
		    CostCategoryRevision revision = entity.GetLastRevision(context.NHibernateSession);
		    if (revision != null) { return revision.CostCategoryRevisionPointId; }
		    else { return base.GetLastRevisionId(entity, context); }
		}


		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are collected only in Merge conflict mode and only when the import
			// is not a replication import.
			if (context.Configuration.ImportMode != ImportMode.ReplicationImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Merge)
			{
                // Passes null as the first argument and limits the query to the target project by
                // its Uuid.
                IEnumerable<CostCategoryRevision> deletedEntities = CostCategoryRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (CostCategoryRevision deletedEntity in deletedEntities)
                {
                    // Each deleted revision becomes an identifier carrying the entity id and its
                    // revision point. The three string slots stay empty.
                    EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(CostCategory), deletedEntity.CostCategoryId, string.Empty, string.Empty, string.Empty, deletedEntity.CostCategoryRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
			}
		}


		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			yield break;
		}


	    public override IEnumerable<string> GetAttributeNames(ImportContext context)
	    {
			// Lists the same two names, in the same order, that GetAttributes and UpdateAttributes
			// handle.
			yield return "Name";
			yield return "Description";
		}


		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			yield break;
		}


		public override void ResetRequiredReferences(CostCategory entity, ImportContext context)
		{
		}


		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Adds nothing of its own and passes the call to the base class.
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
