/*
 * Imports GlobalSetting entities: it maps the Name and Value attributes, links each setting to its
 * GlobalSettingGroup, and compares incoming data with stored entities. GetReferences keeps only
 * the GlobalSettingGroup entry from the XML references. UpdateReferences and
 * CheckEqualityOnReferences then turn that old id into a group through
 * context.GlobalSettingGroupImportInstance.QueryNewEntityForOldId. Attribute updates and attribute
 * comparisons skip the same attributes, the ones in the list from GetAttributesToIgnoreByUpdate.
 * Initialize runs before entities are processed. In a non-replication Merge import it records
 * deleted settings of the target project on context.ImportInformation.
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
	public class GlobalSettingImport : EntityImportBase<GlobalSetting, ImportContext>
	{

		
		/// <summary>
		/// Reports the required references as complete straight away; the group link is set in
		/// UpdateReferences instead.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(GlobalSetting entity, Object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<String, String> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
		    return RequiredReferencesState.RequiredReferencesComplete;
		}


		public override void UpdateAttributes(GlobalSetting entity, Dictionary<String, String> attributes, ImportContext context)
		{
            IList<string> attributesToIgnoreByUpdate;
            // The ignore list is fetched once and applied to both attributes, so an ignored
            // attribute keeps its stored value.
            attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity: entity, context: context);
            if( ExecuteAttributeMerge( "Name" , attributesToIgnoreByUpdate ) )
            {
                if( attributes.ContainsKey("Name") )
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    entity.Name = null;
                }
            }
            if( ExecuteAttributeMerge( "Value" , attributesToIgnoreByUpdate ) )
            {
                // A missing key sets the property to null, so an element without a Value attribute
                // clears the setting's Value.
                if( attributes.ContainsKey("Value") )
                {
                    entity.Value = attributes["Value"];
                }
                else
                {
                    entity.Value = null;
                }
            }
		}


		/// <summary>
		/// Does nothing, so no file stream data is read for this type.
		/// </summary>
		public override void ReadFileStreamReference(GlobalSetting entity, XmlReader reader, ImportContext context)
		{
		}


		public override void UpdateFileStream(GlobalSetting entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}


		public override void UpdateReferences(GlobalSetting entity, String oldId, Dictionary<String, String> references, Boolean removeReferences, ImportContext context)
		{
		    // Four cases follow. If the key is present with an id, the id is resolved. If the key
		    // is present with a null id, the group stays unchanged. If the key is absent and
		    // removeReferences is true, the group is cleared. If the key is absent otherwise, the
		    // group stays unchanged.
		    if (references.ContainsKey("GlobalSettingGroup"))
		    {
		        String referencedId = references["GlobalSettingGroup"];
		        if (referencedId != null)
		        {
		            // Turns the old id from the XML into the entity that the group importer has
		            // already created or matched.
		            GlobalSettingGroup referencedEntity = context.GlobalSettingGroupImportInstance.QueryNewEntityForOldId(referencedId, context);
		            if (referencedEntity != null)
		            {
		                entity.GlobalSettingGroup = referencedEntity;
		            }
		            else
		            {
		                // When no group matches yet, the context records the old id, this entity,
		                // its old id and the property name instead of failing.
		                context.AddMissingReferenceAttribute(referencedId, entity, oldId, "GlobalSettingGroup");
		            }
		        }
		    }
		    else if (removeReferences == true)
		    {
		        entity.GlobalSettingGroup = null;
		    }
		}


		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, String xmiId, String uuid, String ouid, String cuid, ImportContext context, ElementImportMode parentImportMode)
		{
		    // Child elements outside the configured entities namespace are passed over and
		    // reported complete.
		    if (!xmlReader.NamespaceURI.Equals(context.Configuration.EntitiesNamespace)) { return ChildMergeState.ChildMergeComplete; }

		    string xsiTypeName = GetEntityTypeName(xmlReader);
		    // A child element in the entities namespace must carry a type name, or ImportException
		    // ends the import.
		    if (xsiTypeName == null) { throw new ImportException("Child entity must provide a type name."); }

		    // Only a default case exists, so every child element that reaches it is reported
		    // complete.
		    switch (xmlReader.LocalName)
		    {
		        default: break;
		    }


			return ChildMergeState.ChildMergeComplete;
		}


		/// <summary>
		/// Does nothing: a setting keeps no parent property here, so the parent argument is
		/// ignored.
		/// </summary>
		public override void SetParent(GlobalSetting entity, Object parent, string parentChildPropertyName, ImportContext context)
		{
		}

		
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
		    return true;
		}


		public override void SetUuid(GlobalSetting entity, String uuid, ImportContext context)
		{
		    // XmlConvert.ToGuid throws on text that is not a valid Guid, so a malformed identifier
		    // fails the import.
		    entity.Uuid = XmlConvert.ToGuid(uuid);
		}


		public override string GetUuid(GlobalSetting entity, ImportContext context)
		{
		    return XmlConvert.ToString(entity.Uuid);
		}


		public override void SetOuid(GlobalSetting entity, String ouid, ImportContext context)
		{
		    entity.Ouid = XmlConvert.ToGuid(ouid);
		}


		public override string GetOuid(GlobalSetting entity, ImportContext context)
		{
		    return XmlConvert.ToString(entity.Ouid);
		}


		public override void SetCuid(GlobalSetting entity, String cuid, ImportContext context)
		{
		    entity.Cuid = XmlConvert.ToGuid(cuid);
		}


		public override string GetCuid(GlobalSetting entity, ImportContext context)
		{
		    return XmlConvert.ToString(entity.Cuid);
		}


		public override void SetIsStub(GlobalSetting entity, Boolean value, ImportContext context)
		{
		    entity.Stub = value;
		}


		public override bool IsXmiChildElement(String localName, ImportContext context)
		{
		    // Returns false for every element name, so a global setting has no XMI child elements.
		    switch (localName)
		    {
			    default: return false;
		    }
		}


		public override bool CheckForModificationsOnTarget(GlobalSetting entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
		    // Looks up the revision recorded for this setting at the merge replication point.
		    GlobalSettingRevision targetRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
		    // Modified when that revision is older than the entity: revision version 2 against
		    // entity version 4 gives true. No revision gives false.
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
		/// Uses the same attribute order and ignore list as UpdateAttributes and returns false on
		/// the first mismatch.
		/// </summary>
		public override bool CheckEqualityOnAttributes(GlobalSetting entity, Dictionary<String, String> attributes, ImportContext context)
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
                    // An absent key counts as null: a missing Name attribute matches only an
                    // entity whose Name is null.
                    return false;
                }
            }
            if( ExecuteAttributeMerge( "Value" , attributesToIgnoreByUpdate ) )
            {
                if( attributes.ContainsKey("Value") )
                {
                    if (entity.Value != (attributes["Value"]))
                    {
                        return false;
                    }
                }
                else if (entity.Value != null)
                {
                    return false;
                }
            }
		    return true;
		}


		public override ComparisionState CheckEqualityOnReferences(GlobalSetting entity, Dictionary<String, String> references, ImportContext context)
		{
		    // The key is present, so the entity must already have a group. This holds even when
		    // the incoming id is null.
		    if (references.ContainsKey("GlobalSettingGroup"))
		    {
		        if (entity.GlobalSettingGroup == null)
		        {
		            return ComparisionState.IsDifferent;
		        }

		        String referencedId = references["GlobalSettingGroup"];
		        if (referencedId != null)
		        {
		            // With a null id the checks below are skipped, so an entity that has any group
		            // counts as equal.
		            GlobalSettingGroup reference = context.GlobalSettingGroupImportInstance.QueryNewEntityForOldId(referencedId, context);
		            if (reference == null)
		            {
		                // An id that does not yet map to a group yields ReferenceNotExisting
		                // rather than IsDifferent, which keeps an unresolved link apart from a
		                // real change.
		                return ComparisionState.ReferenceNotExisting;
		            }

		            // Groups are compared by Id rather than by reference: the entity's group Id 7
		            // against a resolved Id 9 gives IsDifferent.
		            if (entity.GlobalSettingGroup.Id != reference.Id)
		            {
		                return ComparisionState.IsDifferent;
		            }
		        }
		    }
		    else
		    {
		        // With no incoming reference, only an entity without a group counts as equal.
		        if (entity.GlobalSettingGroup != null)
		        {
		            return ComparisionState.IsDifferent;
		        }
		    }

		    return ComparisionState.IsEqual;
		}


		public override ComparisionState PerformPreliminaryFileStreamCheck(GlobalSetting entity, XmlReader reader, ImportContext context)
		{
		    return ComparisionState.IsEqual;
		}


		public override bool CheckEqualityOnFileStreams(GlobalSetting entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}


		/// <summary>
		/// Copies only Name and Value from the XML attributes and drops every other key.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
		    Dictionary<String, String> attributes = new Dictionary<String, String>();
		    if (xmlAttributes.ContainsKey("Name"))
		    {
		        attributes.Add("Name", xmlAttributes["Name"]);
		    }
		    if (xmlAttributes.ContainsKey("Value"))
		    {
		        attributes.Add("Value", xmlAttributes["Value"]);
		    }
		    return attributes;
		}


		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
		    Dictionary<String, String> references = new Dictionary<String, String>();
		    // Only the GlobalSettingGroup entry is kept, and its value stays the old id until
		    // UpdateReferences resolves it.
		    if (xmlReferences.ContainsKey("GlobalSettingGroup"))
		    {
		       references.Add("GlobalSettingGroup", xmlReferences["GlobalSettingGroup"]);
		    }
		    return references;
		}


		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}


		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}


        /// <summary>
        /// Both known attributes map to their raw string; any other name returns false with value
        /// null.
        /// </summary>
        public override bool TryGetValue(String attributeName, String attributeValue, ImportContext context, out Object value)
		{
			value = null;
		    if (attributeName == "Name")
		    {
		        value = attributeValue;
				return true;
		    }
		    if (attributeName == "Value")
		    {
		        value = attributeValue;
				return true;
		    }
			return false;
		}


		public override long GetLastRevisionId(GlobalSetting entity, ImportContext context)
		{
		    // Returns the revision point of the newest revision, and the base result only when the
		    // setting has no revision.
		    GlobalSettingRevision revision = entity.GetLastRevision(context.NHibernateSession);
		    if (revision != null) { return revision.GlobalSettingRevisionPointId; }
		    else { return base.GetLastRevisionId(entity, context); }
		}


		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are collected only for a Merge import that is not a replication
			// import.
			if (context.Configuration.ImportMode != ImportMode.ReplicationImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Merge)
			{
                // Passes null as the first argument and limits the query to the target project's
                // Uuid.
                IEnumerable<GlobalSettingRevision> deletedEntities = GlobalSettingRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (GlobalSettingRevision deletedEntity in deletedEntities)
                {
                    // Each deleted revision is registered by its entity id and revision point,
                    // with the three string slots empty.
                    EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(GlobalSetting), deletedEntity.GlobalSettingId, string.Empty, string.Empty, string.Empty, deletedEntity.GlobalSettingRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
			}
		}


		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// Names the single reference that GetReferences, UpdateReferences and
			// CheckEqualityOnReferences handle.
			yield return "GlobalSettingGroup";
		}


	    public override IEnumerable<string> GetAttributeNames(ImportContext context)
	    {
			yield return "Name";
			// Same names and order as GetAttributes and UpdateAttributes.
			yield return "Value";
		}


		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			yield break;
		}


		public override void ResetRequiredReferences(GlobalSetting entity, ImportContext context)
		{
		}


		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Adds nothing of its own and passes the call to the base class.
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
