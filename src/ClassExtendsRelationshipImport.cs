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
    /// The import implementation for entities of type <see cref="ClassExtendsRelationship" />.
    /// </summary>
    public class ClassExtendsRelationshipImport : EntityImportBase<ClassExtendsRelationship, ImportContext>
  	{
    #region XmiEntityImport<ClassExtendsRelationship, ImportContext> Members

    /// <summary>
    /// Updates all required references of the <see cref="ClassExtendsRelationship" />.
    /// </summary>
    /// <param name="entity">The <see cref="ClassExtendsRelationship" />.</param>
    /// <param name="entityId">The identification of the entity.</param>
    /// <param name="oldId">The old identification of the entity</param>
    /// <param name="parentEntity">The ouid of the parent entity.</param>
    /// <param name="parentChildPropertyName">Name of the property at the parent entity, which contains the actual entity as child.</param>
    /// <param name="references">Dictionary of name value pairs for the required references.</param>
    /// <param name="xmlReader">The XmlReader. Positioned at the start element of the entity being imported.</param>
    /// <param name="elementImportMode">The element import mode for the entity being imported</param>
    /// <param name="context">The context in which this operation must be performed.</param>
    /// \copydoc Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState
    public override RequiredReferencesState UpdateRequiredReferences(ClassExtendsRelationship entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
          // The base behaviour is delegated to the IDependsRelationship importer first; this class
          // adds no required references of its own, so an unresolved result there is passed on
          // unchanged.
          if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId,parentEntity,  parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Unresolved)
          {
              return RequiredReferencesState.Unresolved;
          }

          // Any state other than Unresolved from the delegate is reported as Completed, so a
          // maintainer adding a required reference here must combine its state with the delegate's
          // rather than return early.
          return RequiredReferencesState.Completed;
    }

    /// <summary>
    /// Update attributes for the <see cref="ClassExtendsRelationship" />.
    /// </summary>
    /// <param name="entity">The entity instance.</param>
    /// <param name="attributes">Dictionary of name value pairs for the attributes of the entity..</param>
    /// <param name="context">The context in which this operation must be performed.</param>
    public override void UpdateAttributes(ClassExtendsRelationship entity, Dictionary<string, string> attributes, ImportContext context)
    {
          // All attributes come from the IDependsRelationship importer; GetAttributeNames lists no
          // attribute of this type, so there is nothing extra to update here.
          context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
    }

    /// <summary>
    /// Reads the current element reader (positioned at the start element node of the entity) for any FileStream reference.
    /// </summary>
    /// <param name="entity">The <see cref="ClassExtendsRelationship" />.</param>
    /// <param name="reader">The XmlReader. Positioned at the start element of the entity being imported.</param>
    /// <param name="context">The context in which this operation must be performed.</param>
    public override void ReadFileStreamReference(ClassExtendsRelationship entity, XmlReader reader, ImportContext context)
    {
      context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
    }

    /// <summary>
    /// Updates the file stream for the specified <see cref="ClassExtendsRelationship" />.
    /// </summary>
    /// <param name="entity">The entity.</param>
    /// <param name="fileStreamColumnName">The FileStream column name.</param>
    /// <param name="reader">The XmlReader. Positioned at the start element of the entity being imported.</param>
    /// <param name="context">The context in which this operation must be performed.</param>
    public override void UpdateFileStream(ClassExtendsRelationship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
    }

    /// <summary>
    /// Update all other references (not required ones) of the <see cref="ClassExtendsRelationship" />.
    /// </summary>
    /// <param name="entity">The <see cref="ClassExtendsRelationship" />.</param>
    /// <param name="oldId">The ouid of the <see cref="ClassExtendsRelationship" />.</param>
    /// <param name="references">Dictionary of name value pairs for the non required references.</param>
    /// <param name="removeReferences">true if all existing references must be removed first.</param>
    /// <param name="context">The context in which this operation must be performed.</param>
    public override void UpdateReferences(ClassExtendsRelationship entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
          // The inherited references are updated before ClassExtensionPoint, so removeReferences
          // is applied by the delegate to its own references independently of the handling below.
          context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        
          // Only a key that is present is resolved; a missing key clears the link only when
          // removeReferences is set, so a partial import leaves an existing ClassExtensionPoint
          // untouched.
          if (references.ContainsKey("ClassExtensionPoint"))
          {
              string classExtensionPointOldId = references["ClassExtensionPoint"];
              // A present key with a null value is neither resolved nor cleared, so the current
              // ClassExtensionPoint stays as it is.
              if (classExtensionPointOldId != null)
              {
                  // The old id comes from the imported file and is mapped to the entity created or
                  // matched for it in this import; it is null while that entity has not been
                  // imported yet.
                  ClassExtensionPoint classExtensionPoint = context.ClassExtensionPointImportInstance.QueryNewEntityForOldId(classExtensionPointOldId, context);
                  if (classExtensionPoint != null)
                  {
                      entity.ClassExtensionPoint = classExtensionPoint;
                  }
                  else
                  {
                      // An unresolved target is recorded with this entity's old id and property
                      // name so the link can be set once the target exists, instead of failing the
                      // import.
                      context.AddMissingReferenceAttribute(classExtensionPointOldId, entity, oldId, "ClassExtensionPoint");
                  }
              }
          }
          else if (removeReferences)
          {
                  // Reached only when the file carries no ClassExtensionPoint and a full
                  // replacement was requested, so a dropped link is removed from the existing
                  // entity.
                  entity.ClassExtensionPoint = null;
          }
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
      // The delegate gets the first chance at every child; only NotFound or Ignored fall through
      // to this type's own handling.
      ChildMergeState childMergeState = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
      if (childMergeState != ChildMergeState.NotFound &&
          childMergeState != ChildMergeState.Ignored)
      {
        return childMergeState;
      }
      // Elements outside the entities namespace are not children of this type and are reported as
      // not found rather than rejected.
      if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
      {
        return ChildMergeState.NotFound;
      }
			// A child in the entities namespace must name its type; an element without one is
			// treated as malformed input and stops the import with an exception.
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
    /// Sets the parent of the <see cref="ClassExtendsRelationship" /> thereby connecting it to its parent.
    /// </summary>
    /// <param name="entity">The entity (non-null).</param>
    /// <param name="parent">The parent entity or stereo-type (non-null).</param>
    /// <param name="parentChildPropertyName">Name of the property at the parent entity, which contains the actual entity as child.</param>
    /// <param name="context">Provides infrastructure for the import operation.</param>
    public override void SetParent(ClassExtendsRelationship entity, object parent, string parentChildPropertyName, ImportContext context)
		{
      context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);        
		}

    /// <summary>
    /// Indicates whether the implementing class supports XMI id, UUID, OUID and CUID to match between entities.
    /// </summary>
    /// <param name="context">Provides runtime information for the import.</param>
    public override bool SupportsUniqueIdentifiers(ImportContext context) 
		{
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
		}

		/// <summary>
		/// Sets the Universally Unique Identifier.
		/// </summary>
		/// <param name="entity">The <see cref="ClassExtendsRelationship" />.</param>
    /// <param name="uuid">The UUID to set.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override void SetUuid(ClassExtendsRelationship entity, string uuid, ImportContext context)
		{
      context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
		}

		/// <summary>
		/// Returns the Universally Unique Identifier.
		/// </summary>
		/// <param name="entity">The <see cref="ClassExtendsRelationship" />.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override string GetUuid(ClassExtendsRelationship entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Sets the Originating Universally Unique Identifier.
		/// </summary>
		/// <param name="entity">The <see cref="ClassExtendsRelationship" />.</param>
    /// <param name="ouid">The OUID to set.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override void SetOuid(ClassExtendsRelationship entity, string ouid, ImportContext context)
		{
      context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
		}

		/// <summary>
		/// Returns the Originating Universally Unique Identifier.
		/// </summary>
		/// <param name="entity">The <see cref="ClassExtendsRelationship" />.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override string GetOuid(ClassExtendsRelationship entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
		}     

		/// <summary>
		/// Sets the Client Universally Unique Identifier.
		/// </summary>
		/// <param name="entity">The <see cref="ClassExtendsRelationship" />.</param>
    /// <param name="cuid">The CUID to set.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override void SetCuid(ClassExtendsRelationship entity, string cuid, ImportContext context)
		{
      context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
		}

		/// <summary>
		/// Returns the Client Universally Unique Identifier.
		/// </summary>
		/// <param name="entity">The <see cref="ClassExtendsRelationship" />.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override string GetCuid(ClassExtendsRelationship entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Sets a value indicating whether the entity is a stub. This is only supported for entities implementing
    /// <see cref="IElement" />.
		/// </summary>
		/// <param name="entity">The entity.</param>
    /// <param name="value">The new value of the stub property.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		public override void SetIsStub(ClassExtendsRelationship entity, bool value, ImportContext context)
		{
      context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);

		}

		/// <summary>
		/// Indicates whether localName contains an XMI child element of the current entity.
		/// </summary>
		/// <param name="localName">The XML local tag name.</param>
		/// <param name="context">Provides runtime information for the import.</param>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
      if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
      {
        return true;
      }      

		  // Only children known to the IDependsRelationship importer count as XMI child elements;
		  // this type adds none.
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
		public override bool CheckForModificationsOnTarget(ClassExtendsRelationship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
      // The revision is looked up by the merge replication point; if none exists for that point
      // the target is treated as unmodified.
      ClassExtendsRelationshipRevision revisionToMergeEntityVersionWith = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// A target version greater than the version recorded at the replication point means
			// the entity changed locally since then, e.g. revision at version 3 and entity at
			// version 5 returns true.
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
		public override bool CheckEqualityOnAttributes(ClassExtendsRelationship entity, Dictionary<string, string> attributes, ImportContext context)
		{         
        if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            return false;
		  	
			return true;
		}

		/// <summary>
		/// Checks for equality on the specified references.
		/// </summary>
		/// <param name="entity">The entity to check.</param>
		/// <param name="references">Dictionary of name value pairs for the non required references.</param>
		/// <param name="context">Provides infrastructure for the import operation.</param>
		/// \copydoc Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState
		public override ComparisionState CheckEqualityOnReferences(ClassExtendsRelationship entity, Dictionary<string, string> references, ImportContext context)
		{
        // ClassExtensionPoint is compared before the inherited references so a difference here is
        // reported without asking the delegate.
        if (references.ContainsKey("ClassExtensionPoint"))
        {
            // A reference in the file but none on the entity counts as a difference, even when the
            // file value is null.
            if (entity.ClassExtensionPoint == null)
            {
                return ComparisionState.Diff;
            }
            string classExtensionPointOldId = references["ClassExtensionPoint"];
            if (classExtensionPointOldId != null)
            {
              ClassExtensionPoint classExtensionPoint = context.ClassExtensionPointImportInstance.QueryNewEntityForOldId(classExtensionPointOldId, context);
              if (classExtensionPoint == null)
              {
                // The target of the reference is not imported yet, so equality cannot be decided
                // and Impossible is returned instead of Diff.
                return ComparisionState.Impossible;
              }
              else if (entity.ClassExtensionPoint.Id != classExtensionPoint.Id)
              {
                return ComparisionState.Diff;
              }
            }
        }
        else if (entity.ClassExtensionPoint != null)
        {
          return ComparisionState.Diff;
        }

        // The inherited references decide the result only when ClassExtensionPoint matched; any
        // non-Equal state from the delegate is returned as is.
        ComparisionState compStateIDependsRelationship = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
        if (compStateIDependsRelationship != ComparisionState.Equal)
            return compStateIDependsRelationship;
		    
			return ComparisionState.Equal;
		}

    /// <summary>
    /// Performs the preliminary check of the File stream.
    /// </summary>
    /// <param name="entity">The <see cref="ClassExtendsRelationship"/>.</param>
    /// <param name="reader">Xml reader positioned at the start node of the entity.</param>
    /// <param name="context">The Import context.</param>
    public override ComparisionState PerformPreliminaryFileStreamCheck(ClassExtendsRelationship entity, XmlReader reader, ImportContext context)
    {
      ComparisionState compStateIDependsRelationship = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
      if (compStateIDependsRelationship != ComparisionState.Equal)
          return compStateIDependsRelationship;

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
    public override bool CheckEqualityOnFileStreams(ClassExtendsRelationship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {        
        if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            return false;

        return true;
    }
       
		/// <summary>
		/// Gets the simple attributes of a <see cref="ClassExtendsRelationship" />.
		/// </summary>
    /// <param name="xmlAttributes">Standard attributes of the XML element representing the entity being imported.</param>
    /// <param name="context">Provides infrastructure for the import operation.</param>
    /// <returns>Dictionary of name value pairs for the attributes of the entity.</returns>
    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
      Dictionary<string, string> attributes = new Dictionary<string, string>();
      // Dictionary.Add throws on a duplicate key, so the delegate must not return the same
      // attribute name twice.
      foreach (KeyValuePair<string, string> singleIDependsRelationshipAttribute in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
      {
        attributes.Add(singleIDependsRelationshipAttribute.Key, singleIDependsRelationshipAttribute.Value);
      }
			return attributes;
		}

		/// <summary>
		/// Gets all references of a <see cref="ClassExtendsRelationship" />, both required and semi-required, excluding 
		/// merge-relevant references (parent/child), since these are already included 
		/// in <see cref="GetOuid(Entities.ClassExtendsRelationship,ImportContext)" />.
		/// </summary>
    /// <param name="xmlReferences">References of the XML element representing the entity being imported.</param>
    /// <param name="context">Provides infrastructure for the import operation.</param>
    /// <returns>Dictionary of name value pairs for the required references.</returns>
    /// \copydoc Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState
    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
      Dictionary<string, string> references = new Dictionary<string, string>();
      foreach (KeyValuePair<string, string> singleIDependsRelationshipReferences in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
      {
        references.Add(singleIDependsRelationshipReferences.Key, singleIDependsRelationshipReferences.Value);
      }
			// ClassExtensionPoint is copied only when present, keeping the difference between a
			// missing key and a null value that UpdateReferences and CheckEqualityOnReferences
			// rely on.
			if (xmlReferences.ContainsKey("ClassExtensionPoint"))
			{
				// Add throws if the delegate already returned a ClassExtensionPoint key.
				references.Add("ClassExtensionPoint", xmlReferences["ClassExtensionPoint"]);
			}

			return references;
		}

		/// <summary>
		/// Reads all persistent children of the entity.
    /// </summary>
    /// <param name="entityIdentifier">The identification of the entity.</param>
		/// <param name="context">The context in which this operation must be performed.</param>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
      context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		/// <summary>
		/// Remove all persistent children of the entity.
    /// </summary>
    /// <param name="entityIdentifier">The identification of the entity.</param>
		/// <param name="context">The context in which this operation must be performed.</param>
    /// <param name="replicationPoint">The <see cref="ReplicationPointInformation"/>.</param>
    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
      context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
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
      // The out value is set before the call so it is defined even on paths where the delegate
      // returns false.
      value = null;
      if(context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
      {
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
    public override long GetLastRevisionId(ClassExtendsRelationship entity, ImportContext context)
    {
      // With no stored revision the base class decides the id, which its documentation gives as 0
      // when no revisions are needed.
      ClassExtendsRelationshipRevision latestRevision = entity.GetLastRevision(context.NHibernateSession);
      if (latestRevision != null)
      {
        return latestRevision.ClassExtendsRelationshipRevisionPointId;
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
        List<ClassExtendsRelationshipRevision> deletedClassExtendsRelationshipRevisionCollection = ClassExtendsRelationshipRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);               
        foreach(var deletedClassExtendsRelationshipRevision in deletedClassExtendsRelationshipRevisionCollection)
        {
          // Only the entity id and revision point are known for a deleted entity, so the three
          // identifier strings are empty.
          EntityRevisionImportIdentifier deletedEntity = new EntityRevisionImportIdentifier(typeof(ClassExtendsRelationship), deletedClassExtendsRelationshipRevision.ClassExtendsRelationshipId, string.Empty, string.Empty, string.Empty, deletedClassExtendsRelationshipRevision.ClassExtendsRelationshipRevisionPointId);  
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
      // Inherited reference names come first and ClassExtensionPoint last, matching the order in
      // which UpdateReferences handles them.
      foreach(var refName in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
      {
        yield return refName;
      }
      
      yield return "ClassExtensionPoint";
    }    
        
    /// <summary>
    /// Lists the attribute names of this type, which are exactly those of the IDependsRelationship
    /// importer since this type adds none.
    /// </summary>
    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
      foreach(var attName in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
      {
        yield return attName;
      }      
    }

    /// <summary>
    /// Get the names of single child collection that has parent the same as parent type.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>A enumeration of strings of single child collection names.</returns>
    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
      foreach (var singleChildCollectionName in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
      {
        yield return singleChildCollectionName;
      }      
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
    public override void ResetRequiredReferences(ClassExtendsRelationship entity, ImportContext context)
    {
      // This type has no required reference of its own, so resetting the delegate's references
      // covers everything UpdateRequiredReferences sets.
      context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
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
