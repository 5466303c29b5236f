using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using log4net;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;




namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The import implementation for entities of type <see cref="DescriptionTemplate" />.
    /// </summary>
    public class DescriptionTemplateImport : EntityImportBase<DescriptionTemplate, ImportContext>
  	{
    #region XmiEntityImport<DescriptionTemplate, ImportContext> Members

    /// <summary>
    /// Updates all required references of the <see cref="DescriptionTemplate" />.
    /// </summary>
    /// <param name="entity">The <see cref="DescriptionTemplate" />.</param>
    /// <param name="entityId">The identification of the entity.</param>
    /// <param name="oldId">The old identification of the entity</param>
    /// <param name="parentEntity">The ouid of the parent entity.</param>
    /// <param name="parentChildPropertyName">Name of the property at the parent entity, which contains the actual entity as child.</param>
    /// <param name="references">Dictionary of name value pairs for the required references.</param>
    /// <param name="xmlReader">The XmlReader. Positioned at the start element of the entity being imported.</param>
    /// <param name="elementImportMode">The element import mode for the entity being imported</param>
    /// <param name="context">The context in which this operation must be performed.</param>
    /// \copydoc Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState
    public override RequiredReferencesState UpdateRequiredReferences(DescriptionTemplate entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
      return RequiredReferencesState.Completed;
    }               

    /// <summary>
    /// Update attributes for the <see cref="DescriptionTemplate" />.
    /// </summary>
    /// <param name="entity">The entity instance.</param>
    /// <param name="attributes">Dictionary of name value pairs for the attributes of the entity..</param>
    /// <param name="context">The context in which this operation must be performed.</param>
    public override void UpdateAttributes(DescriptionTemplate entity, Dictionary<string, string> attributes, ImportContext context)
    {
        IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
        // Attributes listed as ignored for this entity are left untouched; otherwise
        // TemplateContent is always overwritten.
        if (ExecuteAttributeMerge("TemplateContent", attributesToIgnoreByUpdate))
        {
            // A missing TemplateContent is stored as an empty string rather than null, matching
            // the default used in GetAttributes and the comparison in CheckEqualityOnAttributes.
            if(attributes.ContainsKey("TemplateContent")){entity.TemplateContent = attributes["TemplateContent"];}else{entity.TemplateContent = string.Empty;};
        }
    }

    /// <summary>
    /// Reads the current element reader (positioned at the start element node of the entity) for any FileStream reference.
    /// </summary>
    /// <param name="entity">The <see cref="DescriptionTemplate" />.</param>
    /// <param name="reader">The XmlReader. Positioned at the start element of the entity being imported.</param>
    /// <param name="context">The context in which this operation must be performed.</param>
    public override void ReadFileStreamReference(DescriptionTemplate entity, XmlReader reader, ImportContext context)
    {
    }

    /// <summary>
    /// Updates the file stream for the specified <see cref="DescriptionTemplate" />.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="fileStreamColumnName">The FileStream column name.</param>
    /// <param name="reader">The XmlReader. Positioned at the start element of the entity being imported.</param>
    /// <param name="context">The context in which this operation must be performed.</param>
    public override void UpdateFileStream(DescriptionTemplate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
    }

    /// <summary>
    /// Update all other references (not required ones) of the <see cref="DescriptionTemplate" />.
    /// </summary>
    /// <param name="entity">The <see cref="DescriptionTemplate" />.</param>
    /// <param name="oldId">The ouid of the <see cref="DescriptionTemplate" />.</param>
    /// <param name="references">Dictionary of name value pairs for the non required references.</param>
    /// <param name="removeReferences">true if all existing references must be removed first.</param>
    /// <param name="context">The context in which this operation must be performed.</param>
    public override void UpdateReferences(DescriptionTemplate entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
    }

    /// <summary>
    /// Merges the child element associated with the current position of the reader.
    /// </summary>
    /// <param name="xmlReader">The XmlReader positioned at the start node of the child.</param>
    /// <param name="entityIdentifier">The identification of the entity.</param>
    /// <param name="xmiId">The xmiId of the child.</param>
    /// <param name="uuid">The uuid of the child.</param>
    /// <param name="ouid">The ouid of the child.</param>
    /// <param name="cuid">The cuid of the child.</param>
    /// <param name="context">The context in which this operation must be performed.</param>
    /// <param name="parentImportMode">The element import mode of the parent</param>
    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
    {
      // Elements outside the entities namespace are not children of this type and are reported as
      // not found rather than rejected.
      if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
      {
        return ChildMergeState.NotFound;
      }
			// A child in the entities namespace must name its type; an element without one stops
			// the import with an exception.
			var entityTypeName = GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			// No child element names are handled for this type, so every typed child in the
			// entities namespace ends as NotFound.
			switch (xmlReader.LocalName)
			{
			}
  
      return ChildMergeState.NotFound;
    }
            
    /// <summary>
    /// Called after both the entity and all its children were created, updated or merged from the file being imported.
    /// Sets the parent of the <see cref="DescriptionTemplate" /> thereby connecting it to its parent.
    /// </summary>
    /// <param name="entity">The entity (non-null).</param>
    /// <param name="parent">The parent entity or stereo-type (non-null).</param>
    /// <param name="parentChildPropertyName">Name of the property at the parent entity, which contains the actual entity as child.</param>
    /// <param name="context">Provides infrastructure for the import operation.</param>
    public override void SetParent(DescriptionTemplate entity, object parent, string parentChildPropertyName, ImportContext context)
		{
      // The parent is linked only when it is a stereotype holding this entity under the
      // DescriptionTemplate property; any other parent leaves StereoType unchanged.
      if (parent is IStereoType && parentChildPropertyName == "DescriptionTemplate")
      {
        entity.StereoType = (IStereoType) parent;
      }        
		}

    /// <summary>
    /// Indicates whether the implementing class supports XMI id, UUID, OUID and CUID to match between entities.
    /// </summary>
    /// <param name="context">Provides runtime information for the import.</param>
    public override bool SupportsUniqueIdentifiers(ImportContext context) 
		{
			return true;
		}

		/// <summary>
		/// Sets the Universally Unique Identifier.
		/// </summary>
		/// <param name="entity">The <see cref="DescriptionTemplate" />.</param>
    /// <param name="uuid">The UUID to set.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override void SetUuid(DescriptionTemplate entity, string uuid, ImportContext context)
		{
      // XmlConvert.ToGuid throws on a null or malformed identifier, so the file must carry a valid
      // GUID here.
      entity.Uuid = XmlConvert.ToGuid(uuid);       
		}

		/// <summary>
		/// Returns the Universally Unique Identifier.
		/// </summary>
		/// <param name="entity">The <see cref="DescriptionTemplate" />.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override string GetUuid(DescriptionTemplate entity, ImportContext context)
		{
			// XmlConvert gives the lowercase hyphenated form, which is what the matching against
			// file identifiers sees.
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Sets the Originating Universally Unique Identifier.
		/// </summary>
		/// <param name="entity">The <see cref="DescriptionTemplate" />.</param>
    /// <param name="ouid">The OUID to set.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override void SetOuid(DescriptionTemplate entity, string ouid, ImportContext context)
		{
      // XmlConvert.ToGuid throws on a null or malformed identifier, so the file must carry a valid
      // GUID here.
      entity.Ouid = XmlConvert.ToGuid(ouid);         
		}

		/// <summary>
		/// Returns the Originating Universally Unique Identifier.
		/// </summary>
		/// <param name="entity">The <see cref="DescriptionTemplate" />.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override string GetOuid(DescriptionTemplate entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}     

		/// <summary>
		/// Sets the Client Universally Unique Identifier.
		/// </summary>
		/// <param name="entity">The <see cref="DescriptionTemplate" />.</param>
    /// <param name="cuid">The CUID to set.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override void SetCuid(DescriptionTemplate entity, string cuid, ImportContext context)
		{
      // XmlConvert.ToGuid throws on a null or malformed identifier, so the file must carry a valid
      // GUID here.
      entity.Cuid = XmlConvert.ToGuid(cuid);  
		}

		/// <summary>
		/// Returns the Client Universally Unique Identifier.
		/// </summary>
		/// <param name="entity">The <see cref="DescriptionTemplate" />.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override string GetCuid(DescriptionTemplate entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Sets a value indicating whether the entity is a stub. This is only supported for entities implementing
    /// <see cref="IElement" />.
		/// </summary>
		/// <param name="entity">The entity.</param>
    /// <param name="value">The new value of the stub property.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override void SetIsStub(DescriptionTemplate entity, bool value, ImportContext context)
		{
 		  entity.Stub = value;
		}

		/// <summary>
		/// Indicates whether localName contains an XMI child element of the current entity.
		/// </summary>
		/// <param name="localName">The XML local tag name.</param>
		/// <param name="context">Provides runtime information for the import.</param>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
      return false;
		}

		/// <summary>
		/// Checks if there are modifications on the target compared to the revision with the given 
		/// ID for the current entity.
		/// </summary>
		/// <param name="entity">The entity to check.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		/// <param name="mergeReplicationPoint">The merge replication point.</param>
    /// <returns><see langword="true" /> if the entity is newer than the revision.</returns>
		public override bool CheckForModificationsOnTarget(DescriptionTemplate entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// The revision is looked up by the merge replication point; if none exists for that
			// point the target is treated as unmodified.
			var revisionToMergeEntityVersionWith = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// A target version above the one recorded at the replication point means local changes
			// since then, e.g. revision at version 2 and entity at version 4 returns true.
			if ((revisionToMergeEntityVersionWith != null) && (revisionToMergeEntityVersionWith.EntityVersion < entity.Version))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks for equality on simple attributes.
		/// </summary>
		/// <param name="entity">The entity to check.</param>
		/// <param name="attributes">Dictionary of name value pairs for the attributes of the entity.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		/// <returns><see langword="true" /> if equal.</returns>
		public override bool CheckEqualityOnAttributes(DescriptionTemplate entity, Dictionary<string, string> attributes, ImportContext context)
		{
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            // Ignored attributes are skipped here exactly as in UpdateAttributes, so an ignored
            // difference never forces an update.
            if (ExecuteAttributeMerge("TemplateContent", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TemplateContent"))
                {
                    if (entity.TemplateContent != attributes["TemplateContent"])
                    {
                        return false;
                    }
                }
                else if (entity.TemplateContent != string.Empty)
                {
                    return false;
                }
            }
            return true;
		}

		/// <summary>
		/// Checks for equality on the specified references.
		/// </summary>
		/// <param name="entity">The entity to check.</param>
		/// <param name="references">Dictionary of name value pairs for the non required references.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		/// \copydoc Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState
		public override ComparisionState CheckEqualityOnReferences(DescriptionTemplate entity, Dictionary<string, string> references, ImportContext context)
		{
			// This type has no references, so the comparison is always Equal.
			return ComparisionState.Equal;
		}

    /// <summary>
    /// Performs the preliminary check of the File stream.
    /// </summary>
    /// <param name="entity">The <see cref="DescriptionTemplate"/>.</param>
    /// <param name="reader">Xml reader positioned at the start node of the entity.</param>
    /// <param name="context">The Import context.</param>
    public override ComparisionState PerformPreliminaryFileStreamCheck(DescriptionTemplate entity, XmlReader reader, ImportContext context)
    {
      return ComparisionState.Equal;
    }

    /// <summary>
    /// Checks for equality on the FileStream.
    /// </summary>
    /// <param name="entity">The entity to check.</param>
    /// <param name="fileStreamColumnName">Name of the column, which is being compared for equality.</param>
		/// <param name="reader">Xml reader positioned at the start node of the entity.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
    /// \copydoc Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState
    public override bool CheckEqualityOnFileStreams(DescriptionTemplate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {        
        return true;
    }
       
		/// <summary>
		/// Gets the simple attributes of a <see cref="DescriptionTemplate" />.
		/// </summary>
    /// <param name="xmlAttributes">Standard attributes of the XML element representing the entity being imported.</param>
    /// <param name="context">Provides infrastructure for the import operation.</param>
    /// <returns>Dictionary of name value pairs for the attributes of the entity.</returns>
    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
      var attributes = new Dictionary<string, string>();     
			// TemplateContent is always present in the result, defaulting to an empty string, so
			// later steps never meet a missing key.
			if (xmlAttributes.ContainsKey("TemplateContent"))
			{
				attributes.Add("TemplateContent", xmlAttributes["TemplateContent"]);
			}
      else 
			{
				attributes.Add("TemplateContent", string.Empty);
			}
			return attributes;
		}

		/// <summary>
		/// Gets all references of a <see cref="DescriptionTemplate" />, both required and semi-required, excluding 
		/// merge-relevant references (parent/child), since these are already included 
		/// in <see cref="GetOuid(Entities.DescriptionTemplate,ImportContext)" />.
		/// </summary>
    /// <param name="xmlReferences">References of the XML element representing the entity being imported.</param>
    /// <param name="context">Provides infrastructure for the import operation.</param>
    /// <returns>Dictionary of name value pairs for the required references.</returns>
    /// \copydoc Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState
    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
      var references = new Dictionary<string, string>();		

			return references;
		}

		/// <summary>
		/// Reads all persistent children of the entity.
    /// </summary>
    /// <param name="entityIdentifier">The identification of the entity.</param>
		/// <param name="context">The context in which this operation must be performed.</param>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		/// <summary>
		/// Remove all persistent children of the entity.
    /// </summary>
    /// <param name="entityIdentifier">The identification of the entity.</param>
		/// <param name="context">The context in which this operation must be performed.</param>
    /// <param name="replicationPoint">The <see cref="ReplicationPointInformation"/>.</param>
    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}
    
    /// <summary>
    /// Tries the get value of an alternate attribute, if value could not be resolved already.
    /// </summary>
    /// <param name="attributeName">The name of the attribute for which the value needs to be retrieved.</param>
    /// <param name="attributeValue">The original attribute value.</param>
    /// <param name="context">The context in which this operation is performed.</param>
    /// <param name="value">The value opf the attribute</param>
    public override bool  TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
    {
      value = null;
      // Only TemplateContent has an alternate value, and the raw attribute text is returned as it
      // is.
      if (attributeName == "TemplateContent")
      {
        value = attributeValue;
        return true;
      }
      return false;
    }
    
    /// <summary>
    /// Gets the last revision ID.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="context">The context in which this operation is performed.</param>
    /// <returns>
    /// the ID of the revision or 0, if no revisions are needed.
    /// </returns>
    public override long GetLastRevisionId(DescriptionTemplate entity, ImportContext context)
    {
      // With no stored revision the base class decides the id, which its documentation gives as 0
      // when no revisions are needed.
      var latestRevision = entity.GetLastRevision(context.NHibernateSession);
      if (latestRevision != null)
      {
        return latestRevision.DescriptionTemplateRevisionPointId;
      }
      else // the Element has never been revised
      {
        return base.GetLastRevisionId(entity, context);
      }
    }

    /// <summary>
    /// Initializes the specified import instance.
    /// </summary>
    /// <param name="context">The context.</param>
    public override void Initialize(ImportContextBase context)
    {
      // Deleted entities are collected only when importing in a mode other than Sync with
      // server-side conflict resolution.
      if (context.Configuration.ImportMode != ImportMode.Sync &&
          context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Server) //Server side
      {
        var deletedDescriptionTemplateRevisionCollection = DescriptionTemplateRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);               
        foreach(var deletedDescriptionTemplateRevision in deletedDescriptionTemplateRevisionCollection)
        {
          // Only the entity id and revision point are known for a deleted entity, so the three
          // identifier strings are empty.
          EntityRevisionImportIdentifier deletedEntity = new EntityRevisionImportIdentifier(typeof(DescriptionTemplate), deletedDescriptionTemplateRevision.DescriptionTemplateId, string.Empty, string.Empty, string.Empty, deletedDescriptionTemplateRevision.DescriptionTemplateRevisionPointId);  
          context.ImportInformation.AddDeletedEntity(deletedEntity);
        }
      }
    }
    
    /// <summary>
    /// Gets a list of references before call to UpdateRequiredReferences
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>A enumeration of strings of references</returns>
    public override IEnumerable<string> GetReferenceNames(ImportContext context)
    {
      return new List<string>();
    }    
        
    /// <summary>
    /// TemplateContent is the only attribute of this type, matching GetAttributes and TryGetValue.
    /// </summary>
    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
      yield return "TemplateContent";      
    }

    /// <summary>
    /// Get the names of single child collection that has parent the same as parent type.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>A enumeration of strings of single child collection names.</returns>
    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
      return new List<string>();
    }

    /// <summary>
    /// Resets required references.
    /// The reset is done before calling 'UpdateRequiredReferences' and then implementaion of 'UpdateRequiredReferences' have to set the new value.
    /// If an implementation of 'UpdateRequiredReferences' cannot assign the value it has to throw exception and that exception is caught and then the object
    /// is discarded with all its contents. If requierd association is not resetted in 'ResetRequiredReferences' it can remain the old value in spite of the
    /// fact that the object is discarded.
    /// </summary>
    /// <param name="entity">The Entity.</param>
    /// <param name="context">Provides infrastructure for the import operation..</param>
    public override void ResetRequiredReferences(DescriptionTemplate entity, ImportContext context)
    {      
    }

    /// <summary>
    /// If required attribute is missing in xml, it must be added with specific amount of trash in it.
    /// </summary>
    /// <param name="attributes">The xmlAttributes.</param>
    /// <param name="context">The Import context.</param>
    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
      base.EnsureAttributeExists(attributes, context);
    }
#endregion
  	}
}
