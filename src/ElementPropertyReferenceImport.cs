/*
 * Imports ElementPropertyReference entities from XML into the entity model by filling in the
 * per-type hooks that EntityImportBase drives. The entity has one Int64 attribute, Position, which
 * counts as 0 when absent, and one required reference, ReferencedElement, which is resolved
 * through the IElement importer's mapping from old ids to newly imported entities.
 * UpdateRequiredReferences either sets that reference or parks the entity on the context as
 * waiting until the referenced element exists, and ResetRequiredReferences clears it again. The
 * equality checks mirror the update methods, so a merge judges differences by the same defaults
 * and ignore list the update would apply. Child elements, file streams and the non-required
 * reference pass do nothing here or report Ignored, Equal or true.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using NHibernate;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{    

    public class ElementPropertyReferenceImport : EntityImportBase<ElementPropertyReference, ImportContext>
    {
        // Generated Operations

        #region operations
		public override RequiredReferencesState UpdateRequiredReferences(ElementPropertyReference entity, 
                                                                         Object entityId, 
                                                                         String oldId,
                                                                         ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity,
                                                                         String parentChildPropertyName,
                                                                         Dictionary<String, String> references,
                                                                         XmlReader xmlReader, 
                                                                         ElementImportMode elementImportMode, 
                                                                         ImportContext context)
		{
            #region ReferencedElement
            // Starts as null so that when the XML carries no ReferencedElement entry, the
            // assignment below clears any reference the entity already had.
            IElement referencedElement = null;
            if (references.ContainsKey("ReferencedElement"))
            {
                String stubId = references["ReferencedElement"];
                // If the base check rejects the stub id, the method reports Completed without
                // touching entity.ReferencedElement, so the entity keeps its current reference and
                // the import is not held up waiting.
                if (!CheckReferenceIsValid(entity, entityId, oldId, stubId, parentEntity, references, context))
				{
                    return RequiredReferencesState.Completed;
				}

                // Maps the id from the imported file to the entity created for it during this
                // import. A null result means that element has not been saved yet.
                referencedElement = context.IElementImportInstance.QueryNewEntityForOldId(stubId, context);
                if (referencedElement == null)
                {
                    // Records this entity as dependent on stubId, along with its parent,
                    // collection name, import mode and reader, so the context can come back to it.
                    // Waiting tells the caller to defer the entity rather than finish it.
                    context.AddDependentUnsavedEntity(stubId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Waiting;
                }

                // Once the reference resolves, any earlier waiting record for this pair is
                // dropped, so a retry that follows a Waiting result leaves no stale dependency
                // behind.
                context.RemoveDependentUnsavedEntityIfExists(stubId, oldId, parentEntity, xmlReader);
            }
            entity.ReferencedElement = referencedElement;
            #endregion


			return RequiredReferencesState.Completed;
		}



        /// <summary>
        /// Sets Position from the attribute text unless the ignore list excludes it. A missing
        /// Position resets the value to 0 rather than keeping the stored one, and
        /// XmlConvert.ToInt64 throws on text that is not an integer in Int64 range.
        /// </summary>
        public override void UpdateAttributes(ElementPropertyReference entity, Dictionary<String, String> attributes, ImportContext context)
        {
            IList<String> ignoredUpdateAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("Position", ignoredUpdateAttributes))
            {
                if (attributes.ContainsKey("Position"))
                { entity.Position = XmlConvert.ToInt64(attributes["Position"]); }
                else
                { entity.Position = default(Int64); }
            }


            
        }

        public override void ReadFileStreamReference(ElementPropertyReference entity, XmlReader reader, ImportContext context)
        {
            
        }

        public override void UpdateFileStream(ElementPropertyReference entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
             
        }

        public override void UpdateReferences(ElementPropertyReference entity, String oldId, Dictionary<String, String> references, bool removeReferences, ImportContext context)
        {
            
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, 
                                                          ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, 
                                                          String xmiId, String uuid, String ouid, String cuid,
                                                          ImportContext context, ElementImportMode parentImportMode)
        {
            // Children from any other XML namespace are skipped before the type name is read.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Ignored;
            }

            // The type-name check runs before the switch, so an untyped child in the entities
            // namespace aborts the import with ImportException even though it would otherwise be
            // ignored.
            String entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // There are no cases for specific local names, so every typed child in the entities
            // namespace returns Ignored.
            switch (xmlReader.LocalName)
            {
                default:
                {
                    return ChildMergeState.Ignored;
                }
            }
        }

        public override void SetParent(ElementPropertyReference entity, Object parent, String parentChildPropertyName, ImportContext context)
        {
            // Sets the back-reference only when the parent is an IProperty and the child sits in
            // its "ElementPropertyReferences" collection. Any other parent or collection name
            // leaves entity.Property unchanged without an error.
            if (parent is IProperty && parentChildPropertyName == "ElementPropertyReferences")
            {
                entity.Property = (IProperty)parent;
            }
        }


        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(ElementPropertyReference entity, String uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException on text that is not a valid GUID. The same
            // holds for the Ouid and Cuid setters below.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override String GetUuid(ElementPropertyReference entity, ImportContext context)
        {
            // Formats the Guid with XmlConvert, so the string round-trips through SetUuid.
            return XmlConvert.ToString(entity.Uuid);            
        }
        
        public override void SetOuid(ElementPropertyReference entity, String ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override String GetOuid(ElementPropertyReference entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ElementPropertyReference entity, String cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override String GetCuid(ElementPropertyReference entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ElementPropertyReference entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(String localName, ImportContext context)
        {	
        	
			return false;
        }

        public override bool CheckForModificationsOnTarget(ElementPropertyReference entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            ElementPropertyReferenceRevision revision;
            // Loads the revision recorded for this entity at the merge replication point through
            // the NHibernate session.
            revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null)
            {
                // The target counts as modified when the version saved at that point is older than
                // the current one. For example, a revision at version 3 against an entity at
                // version 5 returns true. Equal versions, or no revision at all, return false.
                if (revision.EntityVersion < entity.Version) return true;
            }
            return false;
        }

        public override bool CheckEqualityOnAttributes(ElementPropertyReference entity, Dictionary<String, String> attributes, ImportContext context)
        {
            
            // Uses the same ignore list and the same 0 default as UpdateAttributes, so an
            // attribute that an update would skip never makes the entity look different.
            IList<String> ignoredUpdateAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("Position", ignoredUpdateAttributes))
            {
                if (attributes.ContainsKey("Position"))
                {
                    if (entity.Position != XmlConvert.ToInt64(attributes["Position"])) return false;
                }
                else
                {
                  if (entity.Position != default(Int64)) return false;
                }
            }            


            return true;
        }

        /// <summary>
        /// Compares the stored reference with the XML by resolved identity rather than by id text.
        /// NotFound means the XML's referenced element has not been imported yet, which is kept
        /// separate from Different.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ElementPropertyReference entity, Dictionary<String, String> references, ImportContext context)
        {
			
            #region ReferencedElement
            if (references.ContainsKey("ReferencedElement"))
            {
               // The XML names a reference but the entity has none.
               if (entity.ReferencedElement == null) return ComparisionState.Different;

               String referencedElementOldId = references["ReferencedElement"];
               // A key that is present but holds null counts as equal once the entity has any
               // reference.
               if (referencedElementOldId != null)
               {
                   IElement referencedElement = context.IElementImportInstance.QueryNewEntityForOldId(referencedElementOldId, context);
                   if (referencedElement == null) return ComparisionState.NotFound;
               
                   // Compares database Ids, so the stored reference and the newly resolved element
                   // match only if they are the same entity.
                   if (entity.ReferencedElement.Id != referencedElement.Id) return ComparisionState.Different;
               }
            }
            else
            {
                // The XML has no reference while the entity still holds one.
                if (entity.ReferencedElement != null) return ComparisionState.Different;
            }
            #endregion

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Always reports Equal because this type has no file streams. CheckEqualityOnFileStreams
        /// returns true for the same reason.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ElementPropertyReference entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(ElementPropertyReference entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<String, String> GetAttributes(Dictionary<String, String> xmlAttributes, ImportContext context)
        {
            // Builds a normalised attribute set that always contains Position, filled with
            // XmlConvert.ToString(0L), which is "0", when it is missing. Any other XML attributes
            // are dropped.
            Dictionary<String, String> result = new Dictionary<String, String>();        
            if (xmlAttributes.ContainsKey("Position"))
            { result.Add("Position", xmlAttributes["Position"]); }
            else
            { result.Add("Position", XmlConvert.ToString(default(Int64))); }
            
            return result;
        }

        public override Dictionary<String, String> GetReferences(Dictionary<String, String> xmlReferences, ImportContext context)
        {
            Dictionary<String, String> result = new Dictionary<String, String>();        
            // Keeps only ReferencedElement. When it is absent, the empty result leads
            // UpdateRequiredReferences and CheckEqualityOnReferences down their no-reference
            // branches.
            if (xmlReferences.ContainsKey("ReferencedElement")) { result.Add("ReferencedElement", xmlReferences["ReferencedElement"]); }            
            return result;
        }

        public override void ReadChildEntities(ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, 
                                               ImportContext context)
        {
        }

        public override void RemoveChildren(ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, 
                                            ImportContext context, 
                                            ReplicationPointInformation replicationPoint)
        {
            
        }


        /// <summary>
        /// Parses Position text to a boxed Int64. Any other attribute name returns false with value
        /// left null.
        /// </summary>
        public override bool TryGetValue(String attributeName, string attributeValue, ImportContext context, out Object value)
        {
		    value = null;

            if (attributeName == "Position")
	        {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            return false;
        }
		
			 public override Int64 GetLastRevisionId(ElementPropertyReference entity, ImportContext context) 
			 {
                // Returns the revision point id of the entity's latest revision and falls back to
                // the base implementation when no revision exists yet.
                ElementPropertyReferenceRevision currentRevision = entity.GetLastRevision(context.NHibernateSession);
                if (currentRevision != null)
                {
                    return currentRevision.ElementPropertyReferenceRevisionPointId;
                }

                return base.GetLastRevisionId(entity, context);
            }

        public override void Initialize(ImportContextBase context)
        {
            // Registers deletions only outside Revert mode and only under manual conflict
            // resolution. Each deleted revision of this type in the target project is recorded by
            // entity id and revision point, with the three identifier strings left empty.
            if (context.Configuration.ImportMode != ImportMode.Revert && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Manual)
            {
                foreach (ElementPropertyReferenceRevision revision in ElementPropertyReferenceRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
	            {
                    EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(ElementPropertyReference), revision.ElementPropertyReferenceId, String.Empty, String.Empty, String.Empty, revision.ElementPropertyReferenceRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
	            }
            }
        }

        public override IEnumerable<String> GetReferenceNames(ImportContext context)
        {
            // The single reference name, matching the key that GetReferences keeps.
            yield return "ReferencedElement";            
        }

        public override IEnumerable<String> GetAttributeNames(ImportContext context)
        {
            // The single attribute name, matching the key that GetAttributes always fills.
            yield return "Position";
        }

        public override IEnumerable<String> GetSingleChildCollectionNames(ImportContext context)
        {
            
            // An empty list, because this type has no child collections.
            return new List<String>();
        }

        public override void ResetRequiredReferences(ElementPropertyReference entity, ImportContext context)
        {
            // Undoes what UpdateRequiredReferences assigns, leaving ReferencedElement null.
            entity.ReferencedElement = null;
        }

        #region helper methods

        public override void EnsureAttributeExists(Dictionary<String, String> attributes, ImportContext context)
        {
            // Adds nothing beyond the base behaviour.
            base.EnsureAttributeExists(attributes, context);
        }

        #endregion

        #endregion
    }
}
