using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Provides base import functionality for the type <see cref="ModelActivityPartition"/>.
    /// </summary>
    public class ModelActivityPartitionImport : EntityImportBase<ModelActivityPartition, ImportContext>
    {
        /// <summary>
        /// Updates the required references for the specified ModelActivityPartition entity-
        /// </summary>
        /// <param name="entity">The ModelActivityPartition to update.</param>
        /// <param name="entityId">The identifier of the entity that was couldn't be resolved.</param>
        /// <param name="oldId">The old identifier of the entity that was couldn't be resolved.</param>
        /// <param name="parentEntity">The parent entity containing the ModelActivityPartition.</param>
        /// <param name="parentChildPropertyName">Name of the child collection property of the parent entity.</param>
        /// <param name="references">All references of the ModelActivityPartition entity.</param>
        /// <param name="xmlReader">Provides access to the underlying XML document.</param>
        /// <param name="elementImportMode">Defines if the ModelActivityPartition is merged or copied.</param>
        /// <param name="context">Defines the context in which this import works.</param>        
        /// <returns>
        /// The state of the required references.
        /// </returns>
        public override ExportImportBaseComponent.XmiExportImport.RequiredReferencesState UpdateRequiredReferences(ModelActivityPartition entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // A required reference that the group importer left missing is reported as
            // Unresolved. Every other state it returns is reported as Ok, because partitions add
            // no required references of their own.
            if (context.AbstractModelActivityGroupImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Missing_Dependent_Unsaved_Entity)
            {
                return RequiredReferencesState.Unresolved;
            }


            return RequiredReferencesState.Ok;
        }

        /// <summary>
        /// Updates the attributes of the specified ModelActivityPartition.
        /// </summary>
        /// <param name="entity">The ModelActivityPartition entity to update.</param>
        /// <param name="attributes">All xml parsed attributes.</param>
        /// <param name="context">Defines the context in which this import works.</param>
        public override void UpdateAttributes(ModelActivityPartition entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The shared group attributes are applied before the partition's own ones. The
            // partition's own values therefore win if both ever touch the same property.
            context.AbstractModelActivityGroupImportInstance.UpdateAttributes(entity, attributes, context);
   
        
            // The ignore list is taken per entity. A property named in it keeps its current target
            // value, whatever the source says.
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

            // isDimension
            if (ExecuteAttributeMerge(nameof(entity.IsDimension), attributesToIgnore))
            {
                // A flag that is absent from the source is reset to false rather than kept. This
                // makes an omitted attribute clear the target value, which matches how
                // CheckEqualityOnAttributes treats absence.
                if (attributes.ContainsKey("IsDimension"))
                {
                 // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0", with surrounding
                 // whitespace allowed. Any other text throws a FormatException and aborts the
                 // update.
                 entity.IsDimension = XmlConvert.ToBoolean(attributes["IsDimension"]);
           
                }
                else
                {
                    entity.IsDimension = default(bool);
                }
            }
            // isExternal
            if (ExecuteAttributeMerge(nameof(entity.IsExternal), attributesToIgnore))
            {
                if (attributes.ContainsKey("IsExternal"))
                {
                 entity.IsExternal = XmlConvert.ToBoolean(attributes["IsExternal"]);
           
                }
                else
                {
                    entity.IsExternal = default(bool);
                }
            }
            // note
            if (ExecuteAttributeMerge(nameof(entity.Note), attributesToIgnore))
            {
                if (attributes.ContainsKey("Note"))
                {
                 entity.Note = attributes["Note"];
           
                }
                else
                {
                    // A missing Note clears the target note to null, so an empty source attribute
                    // and an absent one end up with different stored values.
                    entity.Note = default(string);
                }
            }
        }

      /// <summary>
      /// Reads the file stream reference from xml stream
      /// </summary>
      /// <param name="entity">The current ModelActivityPartition entity</param>
      /// <param name="reader">Xml reader instance</param>
      /// <param name="context">The import context</param>
      public override void ReadFileStreamReference(ModelActivityPartition entity, XmlReader reader, ImportContext context)
      {
          context.AbstractModelActivityGroupImportInstance.ReadFileStreamReference(entity, reader, context);
      }


      /// <summary>
      /// Updates the file stream contents
      /// </summary>
      /// <param name="entity">The current ModelActivityPartition entity</param>
      /// <param name="fileStreamColumnName">The intendent filestream column anme</param>
      /// <param name="reader">Xml reader instance used to read values from the xml stream</param>
      /// <param name="context">The current import context</param>
      public override void UpdateFileStream(ModelActivityPartition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
      {
          context.AbstractModelActivityGroupImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
      }


        /// <summary>
        /// Updates the references of the ModelActivityPartition entity.
        /// </summary>
        /// <param name="entity">The ModelActivityPartition entity to update.</param>
        /// <param name="oldId">The intendent external identifier to replace.</param>
        /// <param name="references">All xml parsed references.</param>
        /// <param name="removeReferences">Whether to remove the references or re-resolve them.</param>
        /// <param name="context">Defines the context in which this import works.</param>
        public override void UpdateReferences(ModelActivityPartition entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.AbstractModelActivityGroupImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

                /// <summary>
        /// Determines whether the current xml node can be merged.
        /// </summary>
        /// <param name="xmlReader">The reader.</param>
        /// <param name="entityIdentifier">The entity identifier entity.</param>
        /// <param name="xmiId">The xmi identifier.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        /// <param name="parentImportMode">The import mode of the parent entity.</param>
        /// <returns>
        ///     If the child element must be merged go on with the merge-process, return ChildMergeState.Ok.
        ///     If the child element was already merged, return ChildMergeState.IsMergedAlready.
        ///     If the type of the child element isn't supported by this importer, return ChildMergeState.Unsupported
        /// </returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState baseMergeState = context.AbstractModelActivityGroupImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // Children that the group importer has merged or already merged are handled there, and
            // this importer stops.
            if (baseMergeState == ChildMergeState.Ok || baseMergeState == ChildMergeState.IsMergedAlready)
            {
                return baseMergeState;
            }
        
            // Elements from another namespace are never treated as partition children.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Unsupported;
            }

            // An element in the entities namespace without a type name is an error, not an
            // unsupported child, and it stops the import with an ImportException.
            if (this.GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            

            // Partitions declare no child element types of their own, so every element that
            // reaches this point is unsupported.
            return ChildMergeState.Unsupported;

        }
        /// <summary>
        /// Sets the parent for a given ModelActivityPartition.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentChildPropertyName">Name of the child collection property of the parent entity.</param>
        /// <param name="context">The context.</param>
        public override void SetParent(ModelActivityPartition entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.AbstractModelActivityGroupImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Indicates if the entity by the implementing importer supports unique ids.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// True if the entity supports unique identifiers, false otherwise.
        /// </returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.AbstractModelActivityGroupImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the unique identifier.
        /// </summary>
        /// <param name="entity">The source model activity partition.</param>
        /// <param name="uuid">The unique identifier to set.</param>
        /// <param name="context">The context.</param>
        public override void SetUuid(ModelActivityPartition entity, string uuid, ImportContext context)
        {
            context.AbstractModelActivityGroupImportInstance.SetUuid(entity, uuid, context);
        
        }

        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <param name="entity">The source model activity partition.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The unique identifier.
        /// </returns>
        public override string GetUuid(ModelActivityPartition entity, ImportContext context)
        {
            return context.AbstractModelActivityGroupImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the unique identifier.
        /// </summary>
        /// <param name="entity">The source model activity partition.</param>
        /// <param name="ouid">The unique identifier to set.</param>
        /// <param name="context">The context.</param>
        public override void SetOuid(ModelActivityPartition entity, string ouid, ImportContext context)
        {
            context.AbstractModelActivityGroupImportInstance.SetOuid(entity, ouid, context);
        
        }

        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <param name="entity">The source model activity partition.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The unique identifier.
        /// </returns>
        public override string GetOuid(ModelActivityPartition entity, ImportContext context)
        {
            return context.AbstractModelActivityGroupImportInstance.GetOuid(entity, context);
        }
      
        /// <summary>
        /// Sets the unique identifier.
        /// </summary>
        /// <param name="entity">The source model activity partition.</param>
        /// <param name="cuid">The unique identifier to set.</param>
        /// <param name="context">The context.</param>
        public override void SetCuid(ModelActivityPartition entity, string cuid, ImportContext context)
        {
            context.AbstractModelActivityGroupImportInstance.SetCuid(entity, cuid, context);
        
        }

        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <param name="entity">The source model activity partition.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The unique identifier.
        /// </returns>
        public override string GetCuid(ModelActivityPartition entity, ImportContext context)
        {
            return context.AbstractModelActivityGroupImportInstance.GetCuid(entity, context);
        }
        /// <summary>
        /// Sets the isStub attribute to the specified value.
        /// </summary>
        /// <param name="entity">The model ActivityPartition entity.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="context">The import context.</param>
        public override void SetIsStub(ModelActivityPartition entity, bool value, ImportContext context)
        {            
            context.AbstractModelActivityGroupImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Determines whether [is xmi child element] [the specified local name].
        /// </summary>
        /// <param name="localName">Name of the local.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        ///   <c>true</c> if [is XMI child element] [the specified local name]; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // An element name counts as an XMI child only when the group importer accepts it,
            // because partitions add no names of their own.
            if (context.AbstractModelActivityGroupImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks if the merge source model activity partition have some modifications on target side.
        /// </summary>
        /// <param name="entity">The source model activity partition.</param>
        /// <param name="context">The context.</param>
        /// <param name="mergeReplicationPoint">The merge replication point.</param>
        /// <returns>
        ///   <c>true</c> if the entity has been modified on target side; otherwise, <c>false</c>.
        /// </returns>
        public override bool CheckForModificationsOnTarget(ModelActivityPartition entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // The lookup is keyed by the replication point's Id in the current NHibernate session,
            // so it only sees revisions that are visible to that session.
            var targetMergeRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // A revision must exist at the merge replication point and have an older entity
            // version than the current entity. Only then does the partition count as changed on
            // the target since that replication. For example, a revision version of 3 against a
            // current version of 5 returns true. If there is no revision at that point, the result
            // is false, so the partition is treated as unmodified.
            if (targetMergeRevision != null && targetMergeRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the equality on attributes. 
        /// </summary>      
        /// <param name="entity">The ModelActivityPartition entity to check.</param>
        /// <param name="attributes">The attributes.</param>   
        /// <param name="context">Defines the context in which this import works.</param>
        /// <returns>True if attribute values are available and equal to destination model, otherwise false.</returns>
        public override bool CheckEqualityOnAttributes(ModelActivityPartition entity, Dictionary<string, string> attributes, ImportContext context)
        {
                  
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

            // isDimension
            if (ExecuteAttributeMerge(nameof(entity.IsDimension), attributesToIgnore))
            {
                if (attributes.ContainsKey("IsDimension"))
                {
                    // The source value is parsed with the same rules as in UpdateAttributes, so a
                    // malformed flag throws here instead of counting as unequal.
                    if (entity.IsDimension != XmlConvert.ToBoolean(attributes["IsDimension"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsDimension != default(bool))
                {
                   return false;
                }
            }
            // isExternal
            if (ExecuteAttributeMerge(nameof(entity.IsExternal), attributesToIgnore))
            {
                if (attributes.ContainsKey("IsExternal"))
                {
                    if (entity.IsExternal != XmlConvert.ToBoolean(attributes["IsExternal"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsExternal != default(bool))
                {
                   return false;
                }
            }
            // note
            if (ExecuteAttributeMerge(nameof(entity.Note), attributesToIgnore))
            {
                if (attributes.ContainsKey("Note"))
                {
                    // Notes are compared with ordinal string equality. Case or whitespace
                    // differences count as a change, and a null target note differs from an empty
                    // source note.
                    if (entity.Note != attributes["Note"])
                    {
                        return false;
                    }
                }
                else if (entity.Note != default(string))
                {
                   return false;
                }
            }
            // The partition's own fields are checked first and return at the first mismatch, so
            // the group importer comparison runs only when they all match.
            if (!context.AbstractModelActivityGroupImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Checks the equality on references.
        /// </summary>
        /// <param name="entity">The source ModelActivityPartition  .</param>
        /// <param name="references">The references.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        ///   <c>Equal</c> if reference values are available and equal to destination project, <c>NotEqual</c> if one value isn't and <c>NotAvailable</c> if a reference isn't updated yet.
        /// </returns>
        public override ComparisionState CheckEqualityOnReferences(ModelActivityPartition entity, Dictionary<string, string> references, ImportContext context)
        {
            ComparisionState baseCompareResult = context.AbstractModelActivityGroupImportInstance.CheckEqualityOnReferences(entity, references, context);
            // Any result other than Equal from the group importer, including NotAvailable, is
            // returned unchanged. Partitions add no references to compare beyond these.
            if(baseCompareResult != ComparisionState.Equal)
            {
                return baseCompareResult;
            }

            return ComparisionState.Equal;
        }

      /// <summary>
      /// Check if the given entity file-stream is already up to date<br />
      /// </summary>
      /// <param name="entity">The source entity to check</param>
      /// <param name="reader">XmlReader instance</param>
      /// <param name="context">The current import context</param>
      /// <returns>If one of the attributes is <c>NotAvailable</c> return <c>NotAvailable</c>. Otherwise return collective comparison state for the filestreams</returns>
      public override ComparisionState PerformPreliminaryFileStreamCheck(ModelActivityPartition entity, XmlReader reader, ImportContext context)
      {
          ComparisionState baseCompareResult = context.AbstractModelActivityGroupImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
          // Partitions add no file streams, so any non-Equal state from the group importer is the
          // final answer.
          if (baseCompareResult != ComparisionState.Equal)
          {
              return baseCompareResult;
          }
        return ComparisionState.Equal;
      }

      /// <summary>
      /// Checks the equality on file streams.
      /// </summary>
      /// <param name="entity">The entity.</param>
      /// <param name="fileStreamColumnName">Name of the file stream column.</param>
      /// <param name="reader">The reader.</param>
      /// <param name="context">The context.</param>      
      /// <returns>
      ///   <c>true</c> if the file streams are equal; otherwise, <c>false</c>.
      /// </returns>
      public override bool CheckEqualityOnFileStreams(ModelActivityPartition entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
      {

          if (!context.AbstractModelActivityGroupImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
          {
              return false;
          }

        return true;
      }

        /// <summary>
        /// Returns all attributes from the source elements in the current ImportContext.
        /// </summary>
        /// <param name="xmlAttributes">The XML attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// All attributes that could be important for this Model Activity Partition.
        /// </returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var result = new Dictionary<string, string>();
            // The shared group attributes are copied first, and Dictionary.Add throws on a
            // duplicate key. The group importer must therefore never return IsDimension,
            // IsExternal or Note, or this method fails.
            foreach (var entryAbstractModelActivityGroup in context.AbstractModelActivityGroupImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(entryAbstractModelActivityGroup.Key, entryAbstractModelActivityGroup.Value);
            }
            // isDimension
            // Type: bool
            if (xmlAttributes.ContainsKey("IsDimension"))
            {
             result.Add("IsDimension", xmlAttributes["IsDimension"]);
            }
            else
            {
                // A missing flag is written out as XmlConvert.ToString(false), which gives
                // "false". Callers therefore always find IsDimension in the result, even when the
                // source element omitted it.
                result.Add("IsDimension", XmlConvert.ToString(default(bool)));
            }            
            // isExternal
            // Type: bool
            if (xmlAttributes.ContainsKey("IsExternal"))
            {
             result.Add("IsExternal", xmlAttributes["IsExternal"]);
            }
            else
            {
                // IsExternal is defaulted the same way, so the result always carries both flags.
                result.Add("IsExternal", XmlConvert.ToString(default(bool)));
            }            
            // note
            // Type: string
            if (xmlAttributes.ContainsKey("Note"))
            {
             // Unlike the flags, a missing Note is left out of the result entirely rather than
             // being added with a default. CheckEqualityOnAttributes and UpdateAttributes then
             // treat that absence as a null note.
             result.Add("Note", xmlAttributes["Note"]);
            }
         
            return result;
        }

        /// <summary>
        /// Returns all references from the source elements in the current ImportContext.
        /// </summary>
        /// <param name="xmlReferences">The XML references.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// All references that could be important for this Model Activity Partition.
        /// </returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var result = new Dictionary<string, string>();
            // Partitions add no references of their own, so the result is a plain copy of the
            // group importer's references. Add would throw if that source ever repeated a key.
            foreach (var entrymodelActivityPartitionGroup in context.AbstractModelActivityGroupImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(entrymodelActivityPartitionGroup.Key, entrymodelActivityPartitionGroup.Value);
            }
            return result;
        }

        /// <summary>
        /// Reads the model activity partition child entities.
        /// </summary>
        /// <param name="entityIdentifier">The ModelActivityPartition entity identifier.</param>
        /// <param name="context">Defines the context in which this import works.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
          context.AbstractModelActivityGroupImportInstance.ReadChildEntities(entityIdentifier, context);
          return;
        }

        /// <summary>
        /// Removes all children for the given Entity Identifier
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The import context.</param>
        /// <param name="replicationPoint">The replication point to calculate.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
          context.AbstractModelActivityGroupImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
          return;
        }

        /// <summary>
        /// Tries to get a value from the given element attribute name and value. The value is not already resolved.
        /// </summary>
        /// <param name="attributeName">The name of the element xml attribute.</param>
        /// <param name="attributeValue">The value of the element xml attribute.</param>
        /// <param name="context">The context.</param>
        /// <param name="value">The value can be an id/uuid/etc., not the real value itself.</param>
        /// <returns>
        /// True if a value could be acquired, false otherwise.
        /// </returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Value starts as null, so the out parameter is always assigned even when no name
            // matches.
            value = null;
            // isDimension
            if (attributeName == "IsDimension")
            {
                // The partition's own names are matched before the group importer is asked, so
                // these three names are never resolved by the base. A malformed boolean throws
                // instead of returning false.
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            // isExternal
            if (attributeName == "IsExternal")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            // note
            if (attributeName == "Note")
            {
                // The note is returned as raw text, without conversion.
                value = attributeValue;
                return true;
            }
            // Names unknown to both importers return false, with value left as whatever the group
            // importer assigned.
            if (context.AbstractModelActivityGroupImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the Model Activity Partition last revision identifier.
        /// </summary>
        /// <param name="entity">The source model activity partition.</param>
        /// <param name="context">The context.</param>
        /// <returns>The model Activity Partition last revision identifier.</returns>
        public override long GetLastRevisionId(ModelActivityPartition entity, ImportContext context)
        {
            // The partition's own revision table is preferred. Only when it holds no revision for
            // this entity does the base implementation decide the id.
            ModelActivityPartitionRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ModelActivityPartitionRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes the XmiImportContext for the specified entity type.
        /// </summary>
        /// <param name="context">The context.</param>        
        public override void Initialize(ImportContextBase context)
        {
           // Deleted partitions are collected only for a full import and only when conflicts
           // resolve as DeletedAlways. In stub creation mode, or with any other resolution mode,
           // nothing is recorded here.
           if (context.Configuration.ImportMode != ImportMode.CreateStubs && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.DeletedAlways)
            {
               // The null cast only selects the extension overload for ModelActivityPartition. The
               // query is scoped to the target project uuid, not to a particular entity.
               var deletedEntities = ModelActivityPartitionRevisionExtension.GetDeletedEntities((ModelActivityPartition)null, context.NHibernateSession, context.TargetProjectUuid);
                
               foreach (var deletedEntity in deletedEntities)
               {
                   // The uuid, ouid and cuid are passed as empty strings, so each deleted entity
                   // is identified only by its partition id together with its revision point id.
                   var deletedEntityIdentifier = new EntityRevisionImportIdentifier(typeof(ModelActivityPartition), deletedEntity.ModelActivityPartitionId, string.Empty, string.Empty, string.Empty, deletedEntity.ModelActivityPartitionRevisionPointId);
                   // Initialize records every deleted partition with the import information before
                   // any element is merged, so later merge steps can take the deletions into
                   // account.
                   context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
               }
            }
        }

        /// <summary>
        /// Gets the names of all reference elements
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// All names as IEnumerable.
        /// </returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The reference names are exactly those of the group importer, in its order.
            foreach (string baseName in context.AbstractModelActivityGroupImportInstance.GetReferenceNames(context))
            {
                yield return baseName;
            }
            yield break;
        }

        /// <summary>
        /// Gets the names of all important attribute elements
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// All names as IEnumerable.
        /// </returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The partition's own attribute names come before the group importer's names, so
            // consumers that depend on order see them first.
            yield return "IsDimension";
            yield return "IsExternal";
            yield return "Note";
            foreach (string baseName in context.AbstractModelActivityGroupImportInstance.GetAttributeNames(context))
            {
                yield return baseName;
            }
            yield break;
        }

        /// <summary>
        /// Gets the names of all single child entities.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The collection names of the single child entities.
        /// </returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Partitions add no single child collections, so only the group importer's names are
            // yielded.
            foreach (string baseName in context.AbstractModelActivityGroupImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return baseName;
            }
            yield break;
        }
      /// <summary>
      /// Reset the required references to the state before the first importing.
      /// </summary>
      /// <param name="entity">The entity to reset.</param>
      /// <param name="context">The context.</param>
      public override void ResetRequiredReferences(ModelActivityPartition entity, ImportContext context)
      {
          context.AbstractModelActivityGroupImportInstance.ResetRequiredReferences(entity, context);
          return;
      }
      /// <summary>
      /// Enures the attribute exists.
      /// </summary>
      /// <param name="attributes">The stored attributes of the model activity partition xml element.</param>
      /// <param name="context">The context.</param>
      public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
      {
          base.EnsureAttributeExists(attributes, context);
      }
    }
}
