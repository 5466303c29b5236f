/*
 * Imports TypeParameter entities by putting one attribute of their own, Specifiers (an Int64 that
 * counts as 0 when absent), on top of the Type importer reached through
 * context.ITypeImportInstance. Nearly every hook hands its arguments straight to that importer, so
 * identifiers, parent, references, file streams and child elements are all handled as they are for
 * a Type. Where both importers contribute, the order is fixed: the Type importer's attributes,
 * names and results come first, and a verdict from it that is not Equal or not Completed is passed
 * through before any TypeParameter logic runs. Revision checks, the last revision id and the
 * registration of deleted entities use the TypeParameter revision tables through the NHibernate
 * session.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{    
    public class TypeParameterImport : EntityImportBase<TypeParameter, ImportContext>
    {
        // Generated Operations

        #region operations
		public override RequiredReferencesState UpdateRequiredReferences(TypeParameter entity, 
                                                                         Object entityId, 
                                                                         String oldId,
                                                                         ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity,
                                                                         String parentChildPropertyName,
                                                                         Dictionary<String, String> references,
                                                                         XmlReader xmlReader, 
                                                                         ElementImportMode elementImportMode, 
                                                                         ImportContext context)
		{
            // Parent type class will update his references for all childs by itself, so we don´t need at this point to iterate the references.
            if (context.ITypeImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Waiting)
            {
                // A Waiting result from the Type importer is passed on, so the TypeParameter stays
                // deferred until its references resolve.
                return RequiredReferencesState.Waiting;
            }

			// Every result other than Waiting from the Type importer is reported as Completed.
			return RequiredReferencesState.Completed;
		}



        public override void UpdateAttributes(TypeParameter entity, Dictionary<String, String> attributes, ImportContext context)
        {
            // The Type attributes are applied first, then Specifiers. A Specifiers key in the
            // dictionary does not affect the Type importer unless that importer reads it.
            context.ITypeImportInstance.UpdateAttributes(entity, attributes, context);

            IList<String> ignoredUpdateAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            // Skipped when the ignore list excludes it. A missing Specifiers resets the value to
            // 0, and text that is not an integer in Int64 range makes XmlConvert.ToInt64 throw.
            if (ExecuteAttributeMerge("Specifiers", ignoredUpdateAttributes))
            {
                if (attributes.ContainsKey("Specifiers"))
                { entity.Specifiers = XmlConvert.ToInt64(attributes["Specifiers"]); }
                else
                { entity.Specifiers = default(Int64); }
            }
        }

        public override void ReadFileStreamReference(TypeParameter entity, XmlReader reader, ImportContext context)
        {
            // TypeParameter has no file streams or non-required references of its own, so this
            // hook and the next two only delegate.
            context.ITypeImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(TypeParameter entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.ITypeImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(TypeParameter entity, String oldId, Dictionary<String, String> references, bool removeReferences, ImportContext context)
        {
            context.ITypeImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, 
                                                          ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, 
                                                          String xmiId, String uuid, String ouid, String cuid,
                                                          ImportContext context, ElementImportMode parentImportMode)
        {
            // The Type importer gets the first chance at the child. Completed and
            // CompletedPostAction are returned unchanged, and any other state falls through to
            // this type's own checks.
            ChildMergeState superd = context.ITypeImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            if (superd == ChildMergeState.Completed || superd == ChildMergeState.CompletedPostAction)
            {
                return superd;
            }

            // Children from a different namespace are ignored whatever the Type importer reported.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Ignored;
            }

            // An untyped child in the entities namespace aborts the import with ImportException,
            // even though no local name is handled below.
            String entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // There are no cases for TypeParameter-specific names, so any child the Type importer
            // did not complete ends up Ignored.
            switch (xmlReader.LocalName)
            {
                default:
                {
                    return ChildMergeState.Ignored;
                }
            }
        }

        /// <summary>
        /// The Type importer decides which parent and collection name it accepts for this entity.
        /// </summary>
        public override void SetParent(TypeParameter entity, Object parent, String parentChildPropertyName, ImportContext context)
        {
            context.ITypeImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Uniqueness support and the Uuid, Ouid and Cuid accessors below all come from the Type
        /// importer, so identifiers round-trip exactly as they do for Type.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.ITypeImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(TypeParameter entity, String uuid, ImportContext context)
        {
            context.ITypeImportInstance.SetUuid(entity, uuid, context);
        }

        public override String GetUuid(TypeParameter entity, ImportContext context)
        {
            return context.ITypeImportInstance.GetUuid(entity, context);       
        }
        
        public override void SetOuid(TypeParameter entity, String ouid, ImportContext context)
        {
            context.ITypeImportInstance.SetOuid(entity, ouid, context);
        }

        public override String GetOuid(TypeParameter entity, ImportContext context)
        {
            return context.ITypeImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(TypeParameter entity, String cuid, ImportContext context)
        {
            context.ITypeImportInstance.SetCuid(entity, cuid, context);
        }

        public override String GetCuid(TypeParameter entity, ImportContext context)
        {
            return context.ITypeImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(TypeParameter entity, bool value, ImportContext context)
        {
            context.ITypeImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(String localName, ImportContext context)
        {	
            // A local name counts as an XMI child only when the Type importer recognises it. This
            // type adds none.
            if (context.ITypeImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

			return false;
        }

        public override bool CheckForModificationsOnTarget(TypeParameter entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            TypeParameterRevision revision;
            // Loads the TypeParameter revision saved at the merge replication point.
            revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null)
            {
                // Modified when that revision's version is lower than the current one. For
                // example, 2 against 4 returns true, while a missing revision or equal versions
                // return false.
                if (revision.EntityVersion < entity.Version)
                return true;
            }
            return false;
        }

        public override bool CheckEqualityOnAttributes(TypeParameter entity, Dictionary<String, String> attributes, ImportContext context)
        {
            // Specifiers is compared first using UpdateAttributes' ignore list and 0 default, so a
            // difference there returns false before the Type importer is asked.
            IList<String> ignoredUpdateAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("Specifiers", ignoredUpdateAttributes))
            {
                if (attributes.ContainsKey("Specifiers"))
                {
                    if (entity.Specifiers != XmlConvert.ToInt64(attributes["Specifiers"])) return false;
                }
                else
                {
                    if (entity.Specifiers != default(Int64)) return false;
                }
            }            

            // The Type importer compares the inherited attributes against the same dictionary.
            if (!context.ITypeImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(TypeParameter entity, Dictionary<String, String> references, ImportContext context)
        {
            // Any state from the Type importer other than Equal, such as Different or NotFound, is
            // returned as is. There are no TypeParameter references to compare beyond it.
            ComparisionState superst = context.ITypeImportInstance.CheckEqualityOnReferences(entity, references, context);

            if (superst != ComparisionState.Equal)
            {
                return superst;
            }

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(TypeParameter entity, XmlReader reader, ImportContext context)
        {
            // Only the Type importer's preliminary file stream check can report a difference here.
            ComparisionState superst = context.ITypeImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);

            if (superst != ComparisionState.Equal)
            {
                return superst;
            }

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(TypeParameter entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
           // Only the Type importer can report unequal file streams.
           if (!context.ITypeImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
           {
                return false;
           }

            return true;
        }

        public override Dictionary<String, String> GetAttributes(Dictionary<String, String> xmlAttributes, ImportContext context)
        {
            // The Type importer's normalised attributes are copied first, then Specifiers is
            // added, using "0" when it is missing. Dictionary.Add throws ArgumentException if the
            // Type importer's result already holds a Specifiers key.
            Dictionary<String, String> result = new Dictionary<String, String>();
            
            foreach (KeyValuePair<String, String> pair in context.ITypeImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(pair.Key, pair.Value);
            }

            if (xmlAttributes.ContainsKey("Specifiers"))
            { result.Add("Specifiers", xmlAttributes["Specifiers"]); }
            else
            { result.Add("Specifiers", XmlConvert.ToString(default(Int64))); }
            return result;
        }

        public override Dictionary<String, String> GetReferences(Dictionary<String, String> xmlReferences, ImportContext context)
        {
            Dictionary<String, String> result = new Dictionary<String, String>();
            
            // Copies only the Type importer's references, because TypeParameter adds none of its
            // own.
            foreach (KeyValuePair<String, String> pair in context.ITypeImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(pair.Key, pair.Value);
            }

            return result;
        }

        public override void ReadChildEntities(ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, 
                                               ImportContext context)
        {
             // Reading and removing children are handled entirely by the Type importer.
             context.ITypeImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, 
                                            ImportContext context, 
                                            ReplicationPointInformation replicationPoint)
        {
            context.ITypeImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }


        public override bool TryGetValue(String attributeName, string attributeValue, ImportContext context, out Object value)
        {
		    value = null;

            // Specifiers is resolved here, and every other name is passed to the Type importer,
            // which overwrites the out value.
            if (attributeName == "Specifiers")
	        {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }


            // The Type importer's result decides the return value. On false, value holds whatever
            // that importer assigned.
            if (context.ITypeImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }
		
		 public override Int64 GetLastRevisionId(TypeParameter entity, ImportContext context) 
		 {
            // Returns the latest TypeParameter revision's point id, or the base implementation's
            // value when there is no revision.
            TypeParameterRevision currentRevision = entity.GetLastRevision(context.NHibernateSession);
            if (currentRevision != null)
            {
                return currentRevision.TypeParameterRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Registers only deleted TypeParameter revisions, under the same condition as other
            // importers: not in Revert mode and with manual conflict resolution. The Type
            // importer's Initialize is not called from here.
            if (context.Configuration.ImportMode != ImportMode.Revert && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Manual)
            {
                foreach (TypeParameterRevision revision in TypeParameterRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
	            {
                    EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(TypeParameter), revision.TypeParameterId, String.Empty, String.Empty, String.Empty, revision.TypeParameterRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
	            }
            }
        }

        public override IEnumerable<String> GetReferenceNames(ImportContext context)
        {
            // Reference names come entirely from the Type importer.
            foreach(String referenceName in context.ITypeImportInstance.GetReferenceNames(context)) { yield return referenceName; }
        }

        public override IEnumerable<String> GetAttributeNames(ImportContext context)
        {
            // Specifiers comes first, followed by the Type importer's attribute names.
            yield return "Specifiers";
            
            foreach (String attributeName in context.ITypeImportInstance.GetAttributeNames(context)) { yield return attributeName; }

            
        }

        public override IEnumerable<String> GetSingleChildCollectionNames(ImportContext context)
        {
            // Child collection names and the reset of required references below come from the Type
            // importer unchanged.
            foreach(String collectionName in context.ITypeImportInstance.GetSingleChildCollectionNames(context)) { yield return collectionName; }
        }

        public override void ResetRequiredReferences(TypeParameter entity, ImportContext context)
        {
            context.ITypeImportInstance.ResetRequiredReferences(entity, context);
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
