/*
 * Reads VariationConfiguration entities from XMI, with nearly every override forwarding to
 * context.IDependsRelationshipImportInstance. Attributes, references, file streams, unique ids,
 * stub flag, parent and child handling therefore behave exactly as that importer defines them, and
 * this type adds no members of its own. Several methods are a little more than direct forwarding.
 * MergeChildElement falls back to a namespace and type-name check, and
 * CheckForModificationsOnTarget compares the entity's version with the revision stored at a
 * replication point. GetLastRevisionId reads this type's own revision table. Initialize registers
 * deleted VariationConfiguration revisions for imports that are not full and that resolve
 * conflicts by surrogate keys.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    #region Using Directives
    
    using System.Xml;
    using log4net;
    using NHibernate;
    using NHibernate.Linq;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


    #endregion

    /// <summary>
    /// Provides methods for reading xmi into entities of type "VariationConfiguration". 
    /// </summary>
    public class VariationConfigurationImport : EntityImportBase<VariationConfiguration, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(VariationConfiguration entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName,
                                                           Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Only ReferencesMissing is passed through. Any other state the delegate returns is
            // reported as ReferencesSolved, because this type resolves no references of its own.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader,
                                                                    elementImportMode, context) == RequiredReferencesState.ReferencesMissing)
            {
                return RequiredReferencesState.ReferencesMissing;
            }

            return RequiredReferencesState.ReferencesSolved;
        }

        public override void UpdateAttributes(VariationConfiguration entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
        }

        public override void ReadFileStreamReference(VariationConfiguration entity, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(VariationConfiguration entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(VariationConfiguration entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateReferences(entity,oldId,references,removeReferences,context);
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // A child that the delegate merged or skipped is finished. Any other result falls
            // through to the checks below.
            var childMergeState = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader,entityIdentifier,xmiId,uuid,ouid,cuid,context,parentImportMode);
            if (childMergeState==ChildMergeState.ChildMerged||childMergeState==ChildMergeState.ChildSkipped)
            {
                return childMergeState;
            }
            // Elements outside the configured entities namespace are never children of this type
            // and are reported as not found.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.ChildNotFound;
            }
            string typeName = GetEntityTypeName(xmlReader);
            // An entity-namespace element without a type name is treated as malformed input and
            // aborts the import with an ImportException.
            if (typeName == null)
            {
               throw new ImportException("Child entity must provide a type name.");
            }
            
                // Even with a valid type name the result is ChildNotFound, since this type
                // declares no child collections beyond those its delegate handles.
                return ChildMergeState.ChildNotFound;
        }

        public override void SetParent(VariationConfiguration entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetParent(entity,parent,parentChildPropertyName,context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(VariationConfiguration entity, string uuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
        }
        
        public override string GetUuid(VariationConfiguration entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }
        
        public override void SetOuid(VariationConfiguration entity,
                           string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
        }
        
        public override string GetOuid(VariationConfiguration entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }
        
        public override void SetCuid(VariationConfiguration entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }
        
        public override string GetCuid(VariationConfiguration entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(VariationConfiguration entity, bool value, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // True only when the delegate recognises the local name, so this type accepts no child
            // element names of its own.
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
            {
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the entity has been modified after rev point import on target project.
        /// </summary>
        public override bool CheckForModificationsOnTarget(VariationConfiguration entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision written at the replication point's id. If that revision has
            // EntityVersion 3 and the entity is now at Version 5, the entity changed on the target
            // afterwards and the method returns true. If no revision exists for that point, or the
            // versions are equal, it returns false.
            var revisionAfterImport = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            if (revisionAfterImport != null)
            {
                if (revisionAfterImport.EntityVersion < entity.Version)
                {
                    return true;
                }
            }
            return false;
        }

        public override bool CheckEqualityOnAttributes(VariationConfiguration entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Equality rests entirely on the delegate's attribute comparison.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                    return false;
            }
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(VariationConfiguration entity, Dictionary<string, string> references, ImportContext context)
        {
            var result = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            // Any non-Equal state, whatever kind it is, is returned unchanged; otherwise Equal is
            // returned. The method therefore always yields the delegate's value.
            if (result!=ComparisionState.Equal)
            {
                return result;
            }
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(VariationConfiguration entity, XmlReader reader, ImportContext context)
        {
            var result = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            // Same pass-through as for references: the delegate's file stream check decides the
            // result.
            if (result!=ComparisionState.Equal)
            {
                return result;
            }
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(VariationConfiguration entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                    return false;
            }
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The delegate's pairs are copied into a new dictionary, so the caller receives a
            // separate instance. Add throws ArgumentException if the delegate yields the same key
            // twice.
            var attributes = new Dictionary<string, string>();
            foreach (var localDict in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(localDict.Key, localDict.Value);
            }
            return attributes;
        }
        
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Built the same way as the attributes: a fresh dictionary holding the delegate's
            // references.
            var references = new Dictionary<string, string>();
            foreach (var localDict in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(localDict.Key, localDict.Value);
            }

            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier,context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out parameter is cleared first, as C# requires an assignment on every path. The
            // delegate's own out assignment then replaces it.
            value = null;

            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName,attributeValue,context,out value))
            {
                return true;
            }

            return false;
        }

        public override long GetLastRevisionId(VariationConfiguration entity, ImportContext context)
        {
            // Reads this type's own revision table. When no revision exists it defers to the base
            // implementation rather than returning -1 as the exporters do.
            VariationConfigurationRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.VariationConfigurationRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only for imports that are not full and that resolve
            // conflicts by surrogate keys. Each deleted revision in the target project is
            // registered so the import knows about it.
            if (context.Configuration.ImportMode != ImportMode.FullImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.MergeBySurrogateKeys)
            {
                foreach (var entityRevision in VariationConfigurationRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Only the entity type, the entity id and the revision point id come from the
                    // revision row; the three string arguments are passed empty.
                    EntityRevisionImportIdentifier deletedEntity = new EntityRevisionImportIdentifier(typeof(VariationConfiguration), entityRevision.VariationConfigurationId, string.Empty, string.Empty, string.Empty, entityRevision.VariationConfigurationRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedEntity);
                }
            }

        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Iterator method: the delegate's names are read lazily, only when the caller
            // enumerates the result.
            foreach (var x in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
            {
                yield return x;
            }
            yield break;
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            {
                // The names are exactly the delegate's, yielded one at a time when the result is
                // enumerated.
                foreach (var x in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
                {
                    yield return x;
                }
            }
            yield break;
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            {
                // Single-child collection names also come solely from the delegate.
                foreach (var x in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
                {
                    yield return x;
                }
            }
            yield break;
        }

        public override void ResetRequiredReferences(VariationConfiguration entity, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity,context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // No checks beyond the base implementation; this type has no attributes of its own to
            // require.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
