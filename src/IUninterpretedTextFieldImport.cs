/*
 * Imports IUninterpretedTextField entities from an XML entity stream by passing almost every step
 * to the element-level importer held in the context as IElementImportInstance. This type adds no
 * attributes, references or children of its own. Reading of attributes, references, file streams,
 * identifiers and parents passes through unchanged, and the equality checks either return the base
 * result or report equality. Its own logic serves merging: it compares the entity version with the
 * revision recorded at a replication point, and it reports the last revision point id. Before
 * import it also registers revisions that the target project records as deleted.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

using System.Xml.XPath;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The generic base is bound to IUninterpretedTextField and ImportContext, and each override
    /// takes that context, whose IElementImportInstance does the actual work.
    /// </summary>
    public class IUninterpretedTextFieldImport : EntityImportBase<IUninterpretedTextField, ImportContext>
    { 
        /// <summary>
        /// Unresolved is passed on only when the element importer reports it; any other state it
        /// returns is turned into Complete, because this type has no required references of its own
        /// to resolve.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IUninterpretedTextField entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
                                  
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Unresolved)
                    return RequiredReferencesState.Unresolved;

            return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// Attribute values are applied entirely by the element importer, since no attributes
        /// beyond the element-level ones are handled for this type.
        /// </summary>
        public override void UpdateAttributes(IUninterpretedTextField entity, Dictionary<string, string> attributes, ImportContext context)
        {
                                                      
            
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
        }

        /// <summary>
        /// Both file stream steps, reading the reference and updating the column content, go
        /// straight to the element importer with the same reader.
        /// </summary>
        public override void ReadFileStreamReference(IUninterpretedTextField entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IUninterpretedTextField entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// The removeReferences flag is passed through unchanged, so whether existing references
        /// are cleared is decided at element level.
        /// </summary>
        public override void UpdateReferences(IUninterpretedTextField entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
                                                      
            
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Children are first offered to the element importer, and its result is returned only when
        /// it actually merged the element.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var importChildResult = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // Both Merged and MergedGroupedByName count as success; any other result falls through
            // to the checks on the current element below.
            if (importChildResult == ChildMergeState.Merged || importChildResult == ChildMergeState.MergedGroupedByName)
            {
                return importChildResult;
            }

            // An element outside the configured entities namespace is not an entity child, so it
            // yields NotFound without any type-name check.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotFound;
            }

            // Inside the entities namespace, an element without a type name is treated as
            // malformed input, and import stops with an ImportException instead of skipping it.
            if (this.GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            
            // No local name has a case of its own, so every entity child that reaches this point
            // ends in NotFound.
            switch (xmlReader.LocalName)
            {                
                default:
                    {
                        // This indicates that the specified child element could not be 
                        // merged under this parent. Set the return value accordingly
                        // and don't process further.
                        return ChildMergeState.NotFound;
                    }
            }
        }

        /// <summary>
        /// The parent link is set by the element importer, using the property name under which the
        /// parent holds this child.
        /// </summary>
        public override void SetParent(IUninterpretedTextField entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Determines if entity of type IUninterpretedTextField supports unique identifiers.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// The uuid, ouid and cuid setters and getters all delegate, so how the identifiers are
        /// stored on the entity is decided by the element importer.
        /// </summary>
        public override void SetUuid(IUninterpretedTextField entity, string uuid, ImportContext context)
                              
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IUninterpretedTextField entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IUninterpretedTextField entity, string ouid, ImportContext context)
                              
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IUninterpretedTextField entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IUninterpretedTextField entity, string cuid, ImportContext context)
                              
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IUninterpretedTextField entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Marking the entity as a stub is handled at element level as well.
        /// </summary>
        public override void SetIsStub(IUninterpretedTextField entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Only names that the element importer recognises count as XMI child elements; this type
        /// adds none.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
                return true;

            return false;
        }

        /// <summary>
        /// The entity counts as modified on the target when its current version is newer than the
        /// version captured at the merge replication point.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IUninterpretedTextField entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // The revision is looked up through the NHibernate session by the replication point
            // id.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null)
            {
                // For example, a recorded EntityVersion of 3 with entity.Version 5 gives true;
                // equal versions, or no revision for that point, give false.
                if (revision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }

            return false;
        }
        
        public override bool CheckEqualityOnAttributes(IUninterpretedTextField entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // First ask the base to check their attributes:
            // Has a change occurred in one of the base classes.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;

            // No type-specific attributes remain to compare, so passing the element-level check
            // means the attributes are equal.
            return true;
        }

        /// <summary>
        /// Any state other than AreEqual from the element importer is returned as it is; otherwise
        /// the references are equal, since none are added here.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IUninterpretedTextField entity, Dictionary<string, string> references, ImportContext context)
        {
            ComparisionState baseComparisionState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);

            if (baseComparisionState != ComparisionState.AreEqual)
            {
                return baseComparisionState;
            }

            return ComparisionState.AreEqual;
        }

        /// <summary>
        /// The preliminary file stream check follows the same rule: a differing base state wins,
        /// and otherwise the result is AreEqual.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IUninterpretedTextField entity, XmlReader reader, ImportContext context)
        {
            ComparisionState baseComparisionState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);

            if (baseComparisionState != ComparisionState.AreEqual)
            {
                return baseComparisionState;
            }

            return ComparisionState.AreEqual;
        }

        /// <summary>
        /// The file stream comparison is false only when the element importer reports a difference.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(IUninterpretedTextField entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;

            return true;
        }

      
        /// <summary>
        /// The caller receives a new dictionary filled with the element importer's entries, not the
        /// collection that call returned.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            var elementImportAttributes = context.IElementImportInstance.GetAttributes(xmlAttributes, context);
            foreach (var attribute in elementImportAttributes)
            {
                attributes.Add(attribute.Key, attribute.Value);
            }
            return attributes;
        }

        /// <summary>
        /// References are copied in the same way into a fresh dictionary.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            var elementReferences = context.IElementImportInstance.GetReferences(xmlReferences, context);
            foreach (var reference in elementReferences)
            {
                references.Add(reference.Key, reference.Value);
            }
            return references;
        }

        /// <summary>
        /// Child entities are read and removed only by the element importer; removal receives the
        /// replication point so it can be judged against that point.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Value is assigned before the call so the out parameter is always set; the element
        /// importer's call then supplies the actual result.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;

            return false;
        }

        /// <summary>
        /// Prefers the revision point id of the entity's last stored revision and falls back to the
        /// base implementation when no revision exists.
        /// </summary>
        public override long GetLastRevisionId(IUninterpretedTextField entity, ImportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)

                return revision.IUninterpretedTextFieldRevisionPointId;

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Called once before the start of the import 
        /// </summary>
        /// <remarks>
        /// Allows import entities to initialize themselves prior to import
        /// </remarks>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted revisions are collected only when the import mode is not zero and conflicts
            // are set to Detect; in every other configuration the method does nothing.
            if(context.Configuration.ImportMode !=0)
            {                  
                if(context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Detect)
                {
                   

                    // The extension is called with a typed null entity, so the query depends only
                    // on the session and the target project uuid.
                    IEnumerable<IUninterpretedTextFieldRevision> deletedEntities = IUninterpretedTextFieldRevisionExtension.GetDeletedEntities((IUninterpretedTextField)null, context.NHibernateSession, context.TargetProjectUuid); 

                    foreach (var deletedEntity in deletedEntities)
                    {
                        // Each deleted revision becomes an identifier carrying the entity id and
                        // its revision point id, with empty strings for the three unique
                        // identifiers.
                        EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(IUninterpretedTextField), deletedEntity.IUninterpretedTextFieldId, String.Empty, String.Empty, String.Empty, deletedEntity.IUninterpretedTextFieldRevisionPointId);
                        // Registering it with ImportInformation makes the deletion known to the
                        // rest of the import that shares this context.
                        context.ImportInformation.AddDeletedEntity(entityIdentifier);
                    }
                }
            }
           
        }

        /// <summary>
        /// These name lists are iterators, so the element importer is only called when the caller
        /// enumerates them, and each name is yielded unchanged.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var s in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return s;
            }
           
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            foreach (var s in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return s;
            }
            
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
           
            foreach (var s in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return s;
            }

        }

        /// <summary>
        /// Resetting required references is left to the element importer, matching
        /// UpdateRequiredReferences above.
        /// </summary>
        public override void ResetRequiredReferences(IUninterpretedTextField entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Attribute presence is checked only by the base class, with no extra attributes required
        /// for this type.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
